/*
 * Identifies a fan by serial number, model and firmware model id, with a certificate number and
 * the time its parameters were created.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class CheckForExcaliburDataDTO : BaseDTOClass
    {
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string FanModel { get; set; }

        [DataMember]
        public int FirmwareModelId { get; set; }

        [DataMember]
        public string CertificateNumber { get; set; }

        [DataMember]
        public DateTime ParametersCreatedOn { get; set; }
    }
}
