/*
 * Nullable inputs for a custom blower door test, nested in AppToAppDTO: a result unit, a
 * comparison and a threshold value that together set the pass condition, plus the tested floor
 * area, volume and envelope area.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class AppToAppCustomBlowerDoorTestDTO
    {
        [DataMember]
        public EnumTestTypePassFailResultUnit? PassingUnit { get; set; }

        [DataMember]
        public EnumTestTargetComparison? PassingResult { get; set; }

        [DataMember]
        public double? PassingValue { get; set; }

        [DataMember]
        public double? TestedFloorArea { get; set; }

        [DataMember]
        public double? TestedVolume { get; set; }

        [DataMember]
        public double? TestedEnvelopeArea { get; set; }
    }
}
