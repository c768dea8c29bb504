using System;
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    /// <summary>
    /// One test run's data set within a test, tied to a pressurization direction and gauge
    /// position. Every result is a nullable double, so a value that was not produced serializes as
    /// null rather than as zero. Most measures come as a group: the value plus Uncert, UpConf and
    /// LowConf members. AirPermeability and EquivalentLeakageArea carry only an Uncert companion,
    /// and NormalizedLeakageArea has none. Keep each group together when adding or renaming
    /// members, since the members are matched by name in the data contract.
    /// </summary>
    [DataContract]
    public class rCloudTestDataSetDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// Unique Index for the test data
        /// </summary>
        [DataMember]
        public int TestSetNumber { get; set; }

        /// <summary>
        /// Std/Reverse
        /// </summary>
        [DataMember]
        public EnumTestPressurizationType TestDirection { get; set; }

        /// <summary>
        /// Position of pressure gauge hose attached to the test fan.  (Base Enclosed, Upper Enclosed, Open To Outdoors, 
        /// Single Point, Multi-point)
        /// </summary>
        [DataMember]
        public EnumGaugeLocation GaugeLocation { get; set; }

        #region Regression Metrics

        /// <summary>
        /// Slope Calc
        /// </summary>
        [DataMember]
        public double? Slope { get; set; }

        /// <summary>
        /// SlopeUpConf Calc
        /// </summary>
        [DataMember]
        public double? SlopeUpConf { get; set; }

        /// <summary>
        /// SlopeLowConf Calc
        /// </summary>
        [DataMember]
        public double? SlopeLowConf { get; set; }

        /// <summary>
        /// InterceptCEnv Calc
        /// </summary>
        [DataMember]
        public double? InterceptCEnv { get; set; }

        /// <summary>
        /// InterceptCEnvUpConf Calc
        /// </summary>
        [DataMember]
        public double? InterceptCEnvUpConf { get; set; }

        /// <summary>
        /// InterceptCEnvLowConf Calc
        /// </summary>
        [DataMember]
        public double? InterceptCEnvLowConf { get; set; }

        /// <summary>
        /// InterceptCL Calc
        /// </summary>
        [DataMember]
        public double? InterceptCL { get; set; }

        /// <summary>
        /// InterceptCLUpConf Calc
        /// </summary>
        [DataMember]
        public double? InterceptCLUpConf { get; set; }

        /// <summary>
        /// InterceptCLLowConf Calc
        /// </summary>
        [DataMember]
        public double? InterceptCLLowConf { get; set; }

        /// <summary>
        /// Correlation Calc
        /// </summary>
        [DataMember]
        public double? Correlation { get; set; }

        #endregion  /// Regression Metrics

        /// <summary>
        /// AirFlow Calc
        /// </summary>
        [DataMember]
        public double? AirFlow { get; set; }

        /// <summary>
        /// AirFlowUncert Calc
        /// </summary>
        [DataMember]
        public double? AirFlowUncert { get; set; }

        /// <summary>
        /// AirFlowUpConf Calc
        /// </summary>
        [DataMember]
        public double? AirFlowUpConf { get; set; }

        /// <summary>
        /// AirFlowLowConf Calc
        /// </summary>
        [DataMember]
        public double? AirFlowLowConf { get; set; }

        /// <summary>
        /// AirPermeability Calc
        /// </summary>
        [DataMember]
        public double? AirPermeability { get; set; }

        /// <summary>
        /// AirPermeabilityUncert Calc
        /// </summary>
        [DataMember]
        public double? AirPermeabilityUncert { get; set; }

        /// <summary>
        /// EquivalentLeakageArea Calc
        /// </summary>
        [DataMember]
        public double? EquivalentLeakageArea { get; set; }

        /// <summary>
        /// EquivalentLeakageAreaUncert Calc
        /// </summary>
        [DataMember]
        public double? EquivalentLeakageAreaUncert { get; set; }

        /// <summary>
        /// AirChanges Calc
        /// </summary>
        [DataMember]
        public double? AirChanges { get; set; }

        /// <summary>
        /// AirChangesUncert Calc
        /// </summary>
        [DataMember]
        public double? AirChangesUncert { get; set; }

        /// <summary>
        /// AirChangesUpConf Calc
        /// </summary>
        [DataMember]
        public double? AirChangesUpConf { get; set; }

        /// <summary>
        /// AirChangesLowConf Calc
        /// </summary>
        [DataMember]
        public double? AirChangesLowConf { get; set; }

        /// <summary>
        /// AirFlow2 Calc
        /// </summary>
        [DataMember]
        public double? AirFlow2 { get; set; }

        /// <summary>
        /// AirFlow2Uncert Calc
        /// </summary>
        [DataMember]
        public double? AirFlow2Uncert { get; set; }

        /// <summary>
        /// AirFlow2UpConf Calc
        /// </summary>
        [DataMember]
        public double? AirFlow2UpConf { get; set; }

        /// <summary>
        /// AirFlow2LowConf Calc
        /// </summary>
        [DataMember]
        public double? AirFlow2LowConf { get; set; }

        /// <summary>
        /// FlowPerEnvelopeArea Calc
        /// </summary>
        [DataMember]
        public double? FlowPerEnvelopeArea { get; set; }

        /// <summary>
        /// FlowPerEnvelopeAreaUncert Calc
        /// </summary>
        [DataMember]
        public double? FlowPerEnvelopeAreaUncert { get; set; }

        /// <summary>
        /// FlowPerEnvelopeAreaUpConf Calc
        /// </summary>
        [DataMember]
        public double? FlowPerEnvelopeAreaUpConf { get; set; }

        /// <summary>
        /// FlowPerEnvelopeAreaLowConf Calc
        /// </summary>
        [DataMember]
        public double? FlowPerEnvelopeAreaLowConf { get; set; }

        /// <summary>
        /// FlowPerFloorArea Calc
        /// </summary>
        [DataMember]
        public double? FlowPerFloorArea { get; set; }

        /// <summary>
        /// FlowPerFloorAreaUncert Calc
        /// </summary>
        [DataMember]
        public double? FlowPerFloorAreaUncert { get; set; }

        /// <summary>
        /// FlowPerFloorAreaUpConf Calc
        /// </summary>
        [DataMember]
        public double? FlowPerFloorAreaUpConf { get; set; }

        /// <summary>
        /// FlowPerFloorAreaLowConf Calc
        /// </summary>
        [DataMember]
        public double? FlowPerFloorAreaLowConf { get; set; }

        /// <summary>
        /// SpecificLeakageAreaEnvelope Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaEnvelope { get; set; }

        /// <summary>
        /// SpecificLeakageAreaEnvelopeUncert Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaEnvelopeUncert { get; set; }

        /// <summary>
        /// SpecificLeakageAreaEnvelopeUpConf Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaEnvelopeUpConf { get; set; }

        /// <summary>
        /// SpecificLeakageAreaEnvelopeLowConf Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaEnvelopeLowConf { get; set; }

        /// <summary>
        /// SpecificLeakageAreaFloor Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaFloor { get; set; }

        /// <summary>
        /// SpecificLeakageAreaFloorUncert Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaFloorUncert { get; set; }

        /// <summary>
        /// SpecificLeakageAreaFloorUpConf Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaFloorUpConf { get; set; }

        /// <summary>
        /// SpecificLeakageAreaFloorLowConf Calc
        /// </summary>
        [DataMember]
        public double? SpecificLeakageAreaFloorLowConf { get; set; }

        /// <summary>
        /// EffectiveLeakageArea Calc
        /// </summary>
        [DataMember]
        public double? EffectiveLeakageArea { get; set; }

        /// <summary>
        /// EffectiveLeakageAreaUncert Calc
        /// </summary>
        [DataMember]
        public double? EffectiveLeakageAreaUncert { get; set; }

        /// <summary>
        /// EffectiveLeakageAreaUpConf Calc
        /// </summary>
        [DataMember]
        public double? EffectiveLeakageAreaUpConf { get; set; }

        /// <summary>
        /// EffectiveLeakageAreaLowConf Calc
        /// </summary>
        [DataMember]
        public double? EffectiveLeakageAreaLowConf { get; set; }

        /// <summary>
        /// NormalizedLeakageArea Calc
        /// </summary>
        [DataMember]
        public double? NormalizedLeakageArea { get; set; }

    }
}
