/*
 * Holds the result figures for one set of readings that belongs to a Test, linked back by TestId.
 * Most figures are stored as a group of four: the estimate, its uncertainty, and an upper and a
 * lower confidence bound. All result values are nullable, so figures that were not worked out stay
 * null instead of appearing as zero.
 */
using System;

namespace rCloudServiceClient.DataModel
{
    /// <summary>
    /// Plain serialized data with a sync Version column. No values are computed here.
    /// </summary>
    public class TestDataSet
    {
        [Microsoft.WindowsAzure.MobileServices.Version]
        public string Version { get; set; }

        public string Id { get; set; }
        public string TestId { get; set; }
        public string TechnicianId { get; set; }
        /// <summary>
        /// Numbers the set within its test.
        /// </summary>
        public int TestSetNumber { get; set; }
        /// <summary>
        /// Pressurization direction and gauge placement for this set's readings.
        /// </summary>
        public RalraRio.Enums.EnumTestPressurizationType TestDirection { get; set; }
        public RalraRio.Enums.EnumGaugeLocation GaugeLocation { get; set; }
        /// <summary>
        /// Slope and the two intercepts each come with upper and lower confidence bounds but no
        /// Uncert value.
        /// </summary>
        public double? Slope { get; set; }
        public double? SlopeUpConf { get; set; }
        public double? SlopeLowConf { get; set; }
        public double? InterceptCEnv { get; set; }
        public double? InterceptCEnvUpConf { get; set; }
        public double? InterceptCEnvLowConf { get; set; }
        public double? InterceptCL { get; set; }
        public double? InterceptCLUpConf { get; set; }
        public double? InterceptCLLowConf { get; set; }
        /// <summary>
        /// Each quantity from here on repeats the Uncert, UpConf and LowConf suffixes, which link
        /// the bounds to their estimate by name.
        /// </summary>
        public double? AirFlow { get; set; }
        public double? AirFlowUncert { get; set; }
        public double? AirFlowUpConf { get; set; }
        public double? AirFlowLowConf { get; set; }
        public double? AirPermeability { get; set; }
        public double? AirPermeabilityUncert { get; set; }
        public double? AirPermeabilityUpConf { get; set; }
        public double? AirPermeabilityLowConf { get; set; }
        public double? EquivalentLeakageArea { get; set; }
        public double? EquivalentLeakageAreaUncert { get; set; }
        public double? EquivalentLeakageAreaUpConf { get; set; }
        public double? EquivalentLeakageAreaLowConf { get; set; }
        public double? AirChanges { get; set; }
        public double? AirChangesUncert { get; set; }
        public double? AirChangesUpConf { get; set; }
        public double? AirChangesLowConf { get; set; }
        public double? EffectiveLeakageArea { get; set; }
        public double? EffectiveLeakageAreaUncert { get; set; }
        public double? EffectiveLeakageAreaUpConf { get; set; }
        public double? EffectiveLeakageAreaLowConf { get; set; }
        public double? AirFlow2 { get; set; }
        public double? AirFlow2Uncert { get; set; }
        public double? AirFlow2UpConf { get; set; }
        public double? AirFlow2LowConf { get; set; }
        public double? FlowPerEnvelopeArea { get; set; }
        public double? FlowPerEnvelopeAreaUncert { get; set; }
        public double? FlowPerEnvelopeAreaUpConf { get; set; }
        public double? FlowPerEnvelopeAreaLowConf { get; set; }
        public double? FlowPerFloorArea { get; set; }
        public double? FlowPerFloorAreaUncert { get; set; }
        public double? FlowPerFloorAreaUpConf { get; set; }
        public double? FlowPerFloorAreaLowConf { get; set; }
        public double? SpecificLeakageAreaEnvelope { get; set; }
        public double? SpecificLeakageAreaEnvelopeUncert { get; set; }
        public double? SpecificLeakageAreaEnvelopeUpConf { get; set; }
        public double? SpecificLeakageAreaEnvelopeLowConf { get; set; }
        public double? SpecificLeakageAreaFloor { get; set; }
        public double? SpecificLeakageAreaFloorUncert { get; set; }
        public double? SpecificLeakageAreaFloorUpConf { get; set; }
        public double? SpecificLeakageAreaFloorLowConf { get; set; }
        /// <summary>
        /// NormalizedLeakageArea and Correlation are single values, with no uncertainty or
        /// confidence bounds.
        /// </summary>
        public double? NormalizedLeakageArea { get; set; }
        public double? Correlation { get; set; }
    }
}
