/*
 * Serializable RESNET 380 duct-test checklist: flags for air handler, vents and auditing, probe
 * and tester locations as free text, and an optional pressurization type.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudResnet380DuctTest : BaseDTOClass
    {

        [DataMember]
        public bool AirHandler422 { get; set; }

        [DataMember]
        public string ProbeLocation434 { get; set; }

        [DataMember]
        public string TesterLocation434 { get; set; }

        [DataMember]
        public bool Vents4411 { get; set; }

        /// <summary>
        /// Nullable, so the pressurization type can be left unset.
        /// </summary>
        [DataMember]
        public EnumTestPressurizationType? PressurizationType4413 { get; set; }

        [DataMember]
        public bool Auditing453 { get; set; }

    }
}
