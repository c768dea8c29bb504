/*
 * Blower door test record made of the shared test fields from BaseTestDTOClass plus six sections,
 * A to F, each with its own data contract.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    /// <summary>
    /// The contract name is set here, so the serialized name comes from this attribute and not from
    /// the class name; renaming the class keeps the wire name.
    /// </summary>
    [DataContract(Name = "cF2RENV20bH")]
    public class BlowerDoorTestDTO : BaseTestDTOClass
    {
        /// <summary>
        /// Runs after the base constructor has made Technician and Location, then gives each
        /// section an empty instance so callers can fill fields without null checks.
        /// </summary>
        public BlowerDoorTestDTO()
        {
            Section_A = new BlowerDoorTestSectionADTO();
            Section_B = new BlowerDoorTestSectionBDTO();
            Section_C = new BlowerDoorTestSectionCDTO();
            Section_D = new BlowerDoorTestSectionDDTO();
            Section_E = new BlowerDoorTestSectionEDTO();
            Section_F = new BlowerDoorTestSectionFDTO();
        }

        [DataMember]
        public BlowerDoorTestSectionADTO Section_A { get; set; }

        [DataMember]
        public BlowerDoorTestSectionBDTO Section_B { get; set; }

        [DataMember]
        public BlowerDoorTestSectionCDTO Section_C { get; set; }

        [DataMember]
        public BlowerDoorTestSectionDDTO Section_D { get; set; }

        [DataMember]
        public BlowerDoorTestSectionEDTO Section_E { get; set; }

        [DataMember]
        public BlowerDoorTestSectionFDTO Section_F { get; set; }
    }
}
