/*
 * Links a fan to a technician: fan id, serial number, model, name, FlowEP fan id, the source of
 * that FlowEP data and whether it is the factory default.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class FanInformationForTechnicianDTO : BaseDTOClass
    {
        [DataMember]
        public string FanId { get; set; }

        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string Model { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string TechnicianId { get; set; }

        [DataMember]
        public string FlowEPFanId { get; set; }

        /// <summary>
        /// The enum is written with its full namespace because this file imports only
        /// System.Runtime.Serialization.
        /// </summary>
        [DataMember]
        public PelneVia.Enums.EnumFlowEPFanDataSource FlowEPFanDataSource { get; set; }

        [DataMember]
        public bool IsFactoryDefault { get; set; }
    }
}
