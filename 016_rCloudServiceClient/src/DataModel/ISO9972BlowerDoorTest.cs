using Microsoft.WindowsAzure.MobileServices;
using RalraRio.Enums;
using System;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// ISO 9972 results per test. Each quantity is stored as a value, a measurement uncertainty and
    /// an upper and lower confidence level.
    /// </summary>
    public class ISO9972BlowerDoorTest
    {
        public string Id { get; set; }

        /// <summary>
        /// To be used for incremental sends/syncs.
        /// </summary>
        [Version]
        public string Version { get; set; }

        /// <summary>
        /// FK
        /// </summary>
        public string TestId { get; set; }

        public string TechnicianId { get; set; }

        /// <summary>
        /// Baseline Air Flow Rate
        /// </summary>
        public double AirFlow { get; set; }

        /// <summary>
        /// Baseline Air Flow Rate Measurement Uncertainty
        /// </summary>
        public double AirFlowUncert { get; set; }

        /// <summary>
        /// Baseline Air Flow Rate Uppper Confidence Level
        /// </summary>
        public double AirFlowUpConf { get; set; }

        /// <summary>
        /// Baseline Air Flow Rate Lower Confidence Level
        /// </summary>
        public double AirFlowLowConf { get; set; }

        /// <summary>
        /// Target Air Flow Rate
        /// </summary>
        public double AirFlow2 { get; set; }

        /// <summary>
        /// Target Air Flow Rate Measurement Uncertainty
        /// </summary>
        public double AirFlow2Uncert { get; set; }

        /// <summary>
        /// Target Air Flow Rate Uppper Confidence Level
        /// </summary>
        public double AirFlow2UpConf { get; set; }

        /// <summary>
        /// Target Air Flow Rate lower Confidence Level
        /// </summary>
        public double AirFlow2LowConf { get; set; }

        /// <summary>
        /// EqLA
        /// </summary>
        public double EquivalentLeakageArea { get; set; }

        /// <summary>
        /// EqLA Measurement Uncertainty
        /// </summary>
        public double EquivalentLeakageAreaUncert { get; set; }

        /// <summary>
        /// EqLA Upper Confidence Level
        /// </summary>
        public double EquivalentLeakageAreaUpConf { get; set; }

        /// <summary>
        /// EqLA Lower Confidence Level
        /// </summary>
        public double EquivalentLeakageAreaLowConf { get; set; }

        /// <summary>
        /// Air Changes Per Hour
        /// </summary>
        public double AirChanges { get; set; }

        /// <summary>
        /// Air Changes Per Hour Measurement Uncertainty
        /// </summary>
        public double AirChangesUncert { get; set; }

        /// <summary>
        /// Air Changes Per Hour Upper Confidence Level
        /// </summary>
        public double AirChangesUpConf { get; set; }

        /// <summary>
        /// Air Changes Per Hour Lower Confidence Level
        /// </summary>
        public double AirChangesLowConf { get; set; }

        /// <summary>
        /// Effective Leakage Area 
        /// </summary>
        public double EffectiveLeakageArea { get; set; }

        /// <summary>
        /// Effective Leakage Area Measurement Uncertainty
        /// </summary>
        public double EffectiveLeakageAreaUncert { get; set; }

        /// <summary>
        /// Effective Leakage Area Upper Confidence Level 
        /// </summary>
        public double EffectiveLeakageAreaUpConf { get; set; }

        /// <summary>
        /// Effective Leakage Area Lower Confidence Level 
        /// </summary>
        public double EffectiveLeakageAreaLowConf { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal in mˆ3/h/m²
        /// </summary>
        public double FlowPerEnvelopeArea { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal in mˆ3/h/m² Measurement Uncertainty
        /// </summary>
        public double FlowPerEnvelopeAreaUncert { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal in mˆ3/h/m² Upper Confidence Level
        /// </summary>
        public double FlowPerEnvelopeAreaUpConf { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal in mˆ3/h/m² Lower Confidence Level
        /// </summary>
        public double FlowPerEnvelopeAreaLowConf { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal per m² of floor area
        /// </summary>
        public double FlowPerFloorArea { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal per m² of floor area Measurement Uncertainty
        /// </summary>
        public double FlowPerFloorAreaUncert { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal per m² of floor area Upper Confidence Level
        /// </summary>
        public double FlowPerFloorAreaUpConf { get; set; }

        /// <summary>
        /// The Air Flow through the Building Envelope at 4 Pascal per m² of floor area Lower Confidence Level
        /// </summary>
        public double FlowPerFloorAreaLowConf { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Area of the Building Envelope
        /// </summary>
        public double SpecificLeakageAreaEnvelope { get; set; }
        
        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Area of the Building Envelope Measurement Uncertainty
        /// </summary>
        public double SpecificLeakageAreaEnvelopeUncert { get; set; }
        
        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Area of the Building Envelope Upper Confidence Level
        /// </summary>
        public double SpecificLeakageAreaEnvelopeUpConf { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Area of the Building Envelope Lower Confidence Level
        /// </summary>
        public double SpecificLeakageAreaEnvelopeLowConf { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Floor Area
        /// </summary>
        public double SpecificLeakageAreaFloor { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Floor Area Measurement Uncertainty
        /// </summary>
        public double SpecificLeakageAreaFloorUncert { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Floor Area Upper Confidence Level
        /// </summary>
        public double SpecificLeakageAreaFloorUpConf { get; set; }

        /// <summary>
        /// The Ratio of the Air Leakage Area of the Building Envelope to the Floor Area Lower Confidence Level
        /// </summary>
        public double SpecificLeakageAreaFloorLowConf { get; set; }

        /// <summary>
        /// Recorded with the results, so consumers can tell which ISO method produced them.
        /// </summary>
        public EnumISOTestMethod ISOTestMethod { get; set; }

    }
}
