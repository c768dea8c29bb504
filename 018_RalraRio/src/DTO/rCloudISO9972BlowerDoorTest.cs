/*
 * Serializable ISO 9972 blower-door results plus the test method. Each of nine quantities is
 * stored as four doubles: the value, its uncertainty, and an upper and a lower confidence bound,
 * named with the suffixes Uncert, UpConf and LowConf. The class computes nothing and checks no
 * ranges. Whoever fills it must keep each value consistent with its bounds.
 */
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    [DataContract]
    public class rCloudISO9972BlowerDoorTest : BaseDTOClass
    {

        /// <summary>
        /// First airflow result with its uncertainty and confidence bounds; all four are plain
        /// doubles.
        /// </summary>
        [DataMember]
        public double AirFlow { get; set; }

        [DataMember]
        public double AirFlowUncert { get; set; }

        [DataMember]
        public double AirFlowUpConf { get; set; }

        [DataMember]
        public double AirFlowLowConf { get; set; }

        /// <summary>
        /// Second airflow result, with the same four-part layout. The class defines no link between
        /// it and the first airflow result.
        /// </summary>
        [DataMember]
        public double AirFlow2 { get; set; }

        [DataMember]
        public double AirFlow2Uncert { get; set; }

        [DataMember]
        public double AirFlow2UpConf { get; set; }

        [DataMember]
        public double AirFlow2LowConf { get; set; }

        /// <summary>
        /// The leakage-area and air-change results follow the same order: value, then Uncert,
        /// UpConf and LowConf.
        /// </summary>
        [DataMember]
        public double EquivalentLeakageArea { get; set; }

        [DataMember]
        public double EquivalentLeakageAreaUncert { get; set; }

        [DataMember]
        public double EquivalentLeakageAreaUpConf { get; set; }

        [DataMember]
        public double EquivalentLeakageAreaLowConf { get; set; }

        [DataMember]
        public double AirChanges { get; set; }

        [DataMember]
        public double AirChangesUncert { get; set; }

        [DataMember]
        public double AirChangesUpConf { get; set; }

        [DataMember]
        public double AirChangesLowConf { get; set; }

        [DataMember]
        public double EffectiveLeakageArea { get; set; }

        [DataMember]
        public double EffectiveLeakageAreaUncert { get; set; }

        [DataMember]
        public double EffectiveLeakageAreaUpConf { get; set; }

        [DataMember]
        public double EffectiveLeakageAreaLowConf { get; set; }

        /// <summary>
        /// Flow normalized by envelope area and by floor area. Only the results are stored, not the
        /// areas used to derive them.
        /// </summary>
        [DataMember]
        public double FlowPerEnvelopeArea { get; set; }

        [DataMember]
        public double FlowPerEnvelopeAreaUncert { get; set; }

        [DataMember]
        public double FlowPerEnvelopeAreaUpConf { get; set; }

        [DataMember]
        public double FlowPerEnvelopeAreaLowConf { get; set; }

        [DataMember]
        public double FlowPerFloorArea { get; set; }

        [DataMember]
        public double FlowPerFloorAreaUncert { get; set; }

        [DataMember]
        public double FlowPerFloorAreaUpConf { get; set; }

        [DataMember]
        public double FlowPerFloorAreaLowConf { get; set; }

        /// <summary>
        /// Specific leakage area, given once per envelope area and once per floor area, each with
        /// its own bounds.
        /// </summary>
        [DataMember]
        public double SpecificLeakageAreaEnvelope { get; set; }

        [DataMember]
        public double SpecificLeakageAreaEnvelopeUncert { get; set; }

        [DataMember]
        public double SpecificLeakageAreaEnvelopeUpConf { get; set; }

        [DataMember]
        public double SpecificLeakageAreaEnvelopeLowConf { get; set; }

        [DataMember]
        public double SpecificLeakageAreaFloor { get; set; }

        [DataMember]
        public double SpecificLeakageAreaFloorUncert { get; set; }

        [DataMember]
        public double SpecificLeakageAreaFloorUpConf { get; set; }

        [DataMember]
        public double SpecificLeakageAreaFloorLowConf { get; set; }

        /// <summary>
        /// Enum from RalraRio.Enums that names which ISO test method these results belong to.
        /// </summary>
        [DataMember]
        public EnumISOTestMethod ISOTestMethod { get; set; }

        public rCloudISO9972BlowerDoorTest()
        {
        }
    }
}
