/*
 * One fan entry in section B: make, model, serial number and configuration, all strings, numbered
 * B08 to B11.
 */
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Fan")]
    public class BlowerDoorTestSectionBFanDTO : BaseDTOClass
    {
        public BlowerDoorTestSectionBFanDTO()
        {

        }

        [DataMember]
        public string B08_FanMake { get; set; }

        [DataMember]
        public string B09_FanModel { get; set; }

        [DataMember]
        public string B10_FanSerialNumber { get; set; }

        [DataMember]
        public string B11_FanConfiguration { get; set; }
    }
}
