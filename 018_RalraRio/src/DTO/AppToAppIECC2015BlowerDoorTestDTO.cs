/*
 * IECC2015 blower door parameters nested in AppToAppDTO: the volume of the tested area and a
 * climate zone, both nullable.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppIECC2015BlowerDoorTestDTO
    {
        [DataMember]
        public double? VolumeOfTestedArea { get; set; }

        [DataMember]
        public EnumClimateZone? ClimateZone { get; set; }
    }
    
}
