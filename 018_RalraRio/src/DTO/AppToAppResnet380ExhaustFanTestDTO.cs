/*
 * One entry of AppToAppDTO's exhaust fan location array: a location label, a nullable pass
 * criterion and threshold, and free-text notes.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380ExhaustFanTestDTO 
    {
        [DataMember]
        public string Location { get; set; }

        [DataMember]
        public EnumResnet380ExhaustFanTestPassingResult? PassingResult { get; set; }

        [DataMember]
        public double? PassingValue { get; set; }

        [DataMember]
        public string Notes { get; set; }
    }
}
