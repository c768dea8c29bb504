/*
 * Extends rCloudResnet380_2019BlowerDoorTest with a nullable fan location, pass criterion,
 * threshold and tested volume, making up AppToAppDTO's Resnet380_2019 blower door parameters.
 */
using RalraRio.Enums;
using System.Runtime.Serialization;


namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380_2019BlowerDoorTestDTO : rCloudResnet380_2019BlowerDoorTest
    {
        //Test Fan Location
        [DataMember]
        public EnumTestFanLocation? TestFanLocation { get; set; }

        [DataMember]
        public EnumResnet380_2019BlowerDoorTestPassingResult? PassingResult { get; set; }

        [DataMember]
        public double? PassingValue { get; set; }

        [DataMember]
        public double? TestedVolume { get; set; }
    }
}
