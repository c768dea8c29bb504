/*
 * Duct test record made of the shared test fields plus sections A and B, with its contract name
 * set in the attribute.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "cF2RMCH20_H")]
    public class DuctTestDTO : BaseTestDTOClass
    {
        /// <summary>
        /// Runs after the base constructor, so Technician, Location and both sections start
        /// non-null.
        /// </summary>
        public DuctTestDTO()
        {
            Section_A = new DuctTestSectionADTO();
            Section_B = new DuctTestSectionBDTO();
        }

        [DataMember]
        public DuctTestSectionADTO Section_A { get; set; }

        [DataMember]
        public DuctTestSectionBDTO Section_B { get; set; }
    }
}
