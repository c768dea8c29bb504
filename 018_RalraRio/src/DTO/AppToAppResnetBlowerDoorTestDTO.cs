/*
 * Resnet blower door parameters nested in AppToAppDTO: a nullable comparison used for passing, a
 * target ACH value and the tested volume.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnetBlowerDoorTestDTO 
    {
        [DataMember]
        public EnumTestTargetComparison? PassingResult { get; set; }

        [DataMember]
        public double? ACHValue { get; set; }

        [DataMember]
        public double? TestedVolume { get; set; }
    }
}
