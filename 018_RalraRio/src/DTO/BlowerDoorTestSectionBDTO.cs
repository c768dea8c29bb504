/*
 * Section B lists the manometers and fans used, each as a nested contract; the B prefixes continue
 * across them, B02 to B06 per manometer and B08 to B11 per fan.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace RalraRio.DTO
{
    [DataContract(Name = "Section_B")]
    public class BlowerDoorTestSectionBDTO : BaseDTOClass
    {
        /// <summary>
        /// Both lists start empty rather than null; the counts B01 and B07 are separate fields, and
        /// nothing here keeps them equal to the list lengths.
        /// </summary>
        public BlowerDoorTestSectionBDTO()
        {
            Manometers = new List<BlowerDoorTestSectionBManometerDTO>();
            Fans = new List<BlowerDoorTestSectionBFanDTO>();
        }

        [DataMember]
        public int B01_ManometerCount { get; set; }

        [DataMember]
        public List<BlowerDoorTestSectionBManometerDTO> Manometers { get; set; }

        [DataMember]
        public int B07_FanCount { get; set; }

        [DataMember]
        public List<BlowerDoorTestSectionBFanDTO> Fans { get; set; }
    }
}
