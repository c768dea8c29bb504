/*
 * Extends rCloudResnet380BlowerDoorTest with a nullable fan location, pass criterion, threshold
 * value and tested volume, making up AppToAppDTO's Resnet380 blower door parameters.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380BlowerDoorTestDTO : rCloudResnet380BlowerDoorTest
    {
        [DataMember]
        public EnumTestFanLocation? TestFanLocation { get; set; }

        [DataMember]
        public EnumResnet380BlowerDoorTestPassingResult? PassingResult { get; set; }

        [DataMember]
        public double? PassingValue { get; set; }

        [DataMember]
        public double? TestedVolume { get; set; }
    }
}
