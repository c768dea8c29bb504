/*
 * Adds its own protocol permission flags, a technician list and switches limiting gauges, fans and
 * technicians in a test to the shared license fields from SelsatoLicenseBaseDTO.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;

namespace PelneVia.DTO
{
    public class FantesticIntegrityLicenseDTO : SelsatoLicenseBaseDTO
    {
        [DataMember]
        public bool AllowNFPA { get; set; }

        [DataMember]
        public bool AllowISO14520 { get; set; }

        [DataMember]
        public bool AllowVDS { get; set; }

        [DataMember]
        public bool AllowEN15004 { get; set; }


        /// <summary>
        /// A single string rather than a collection, so any per-technician splitting is left to the
        /// code that reads it.
        /// </summary>
        [DataMember]
        public string TechnicianList { get; set; }

        [DataMember]
        public bool LimitGaugesInTestToInventory { get; set; }

        [DataMember]
        public bool LimitFansInTestToInventory { get; set; }

        [DataMember]
        public bool LimitTechniciansToLicensed { get; set; }

        [DataMember]
        public bool AllowedToControlUnlimitedGauges { get; set; }
    }
}
