/*
 * Optional parameter set for the ATTMA blower door test, nested in AppToAppDTO as
 * ATTMABlowerDoorTestParameters. Every member is either nullable or a string, so any of them may
 * be absent from the serialized payload without being read as zero or as a default enum value.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppATTMABlowerDoorTestDTO
    {
        [DataMember]
        public EnumBuildingUse? BuildingUse { get; set; }

        [DataMember]
        public EnumATTMATestMethod? TestMethod { get; set; }

        [DataMember]
        public EnumGaugeLocation? GaugeLocation { get; set; }

        [DataMember]
        public double? EnvelopeArea { get; set; }

        [DataMember]
        public double? Accuracy { get; set; }

        [DataMember]
        public double? TargetPermeability { get; set; }

        [DataMember]
        public string LegalPlotId { get; set; }

        [DataMember]
        public string UniquePropertyId { get; set; }
    }
}
