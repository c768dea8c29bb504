/*
 * Extends rCloudResnet380DuctTest with a nullable pass criterion, threshold value and area served,
 * making up AppToAppDTO's Resnet380 duct test parameters.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppResnet380DuctTestDTO : rCloudResnet380DuctTest
    {
        /// <summary>
        /// Total duct leakage passing result
        /// </summary>
        [DataMember]
        public EnumResnet380DuctTestPassingResult? PassingResult { get; set; }

        [DataMember]
        public double? PassingValue { get; set; }

        [DataMember]
        public double? AreaServed { get; set; }
    }
}
