/*
 * Holds a certificate number with its calibration date and an int calibration test type whose
 * values this class does not define.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract]
    public class GetCertSummariesExcaliburDataDTO : BaseDTOClass
    {
        [DataMember]
        public string CertificateNumber { get; set; }

        [DataMember]
        public DateTime CalibrationDate { get; set; }

        [DataMember]
        public int CalibrationTestType { get; set; }
    }
}
