/*
 * Resnet duct test parameters nested in AppToAppDTO: a nullable comparison used for passing, a
 * target CFM value and the area served.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnetDuctTestDTO 
    {
        [DataMember]
        public EnumTestTargetComparison? PassingResult { get; set; }

        [DataMember]
        public double? CFMValue { get; set; }

        [DataMember]
        public double? AreaServed { get; set; }
    }
}
