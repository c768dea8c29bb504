/*
 * Describes a gauge certificate check: the gauge's serial number, model and sensor type, with a
 * certificate number and calibration date.
 */
using System;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    public class CheckForGaugeCertificateDTO : BaseDTOClass
    {
        [DataMember]
        public string SerialNumber { get; set; }

        [DataMember]
        public string GaugeModel { get; set; }

        [DataMember]
        public string CertificateNumber { get; set; }

        [DataMember]
        public DateTime CalibrationDate { get; set; }

        [DataMember]
        public string SensorType { get; set; }
    }
}
