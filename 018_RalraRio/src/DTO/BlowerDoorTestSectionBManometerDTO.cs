/*
 * One manometer entry in section B: make, model, serial number, calibration date and whether that
 * calibration is current, numbered B02 to B06.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Manometer")]
    public class BlowerDoorTestSectionBManometerDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionBManometerDTO()
        {

        }

        [DataMember]
        public string B02_ManometerMake { get; set; }

        [DataMember]
        public string B03_ManometerModel { get; set; }

        [DataMember]
        public string B04_ManometerSerialNumber { get; set; }

        [DataMember]
        public string B05_ManometerCalibrationDate { get; set; }

        /// <summary>
        /// Calibration currency is a string, not a bool, so its values are whatever the producer
        /// writes.
        /// </summary>
        [DataMember]
        public string B06_IsManometerCalibrationCurrent { get; set; }
    }
}
