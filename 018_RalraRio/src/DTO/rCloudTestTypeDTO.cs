using System;
using System.Linq;
using System.Runtime.Serialization;
using RalraRio.Enums;

namespace RalraRio.DTO
{
    /// <summary>
    /// Test type settings, including the reference pressures used for flow, leakage area and
    /// reporting. IsMultiPointTest reads RepeatedSinglePointMinimumRepeatCount from here, and
    /// IsDuctTest compares EnclosureType with "Duct".
    /// </summary>
    [DataContract]
    public class rCloudTestTypeDTO : BaseMobileDTOClass
    {
        /// <summary>
        /// Turns the at pressure option on/off
        /// </summary>
        [DataMember]
        public bool AtPressureEnabled { get; set; }

        /// <summary>
        /// Display name of the test type.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        //CUSTOM FLOW ATTRIBUTES
        /// <summary>
        /// The reference pressure used when computing flow.  Typically set to either 50% of torrid zones or some other reference pressure in the OH code.
        /// </summary>
        [DataMember]
        public double FanFlowRefPressure { get; set; }

        /// <summary>
        /// If the user has switched to Repeat-Single point, which is final desired # of repeats?  I leave the testpointstype alone for single point and set this to 2 minimum.
        /// </summary>
        [DataMember]
        public int RepeatedSinglePointMinimumRepeatCount { get; set; }

        //rCloudEnumDTO is going to be used for multiple types like this one where we can only have 1 question at a time based on "Energy Program" question
        /// <summary>
        /// Type of enclosure the test is being conducted on (House, Coil Box, Air Handler, etc)
        /// </summary>
        [DataMember]
        public string EnclosureType { get; set; }

        /// <summary>
        /// Sets if the baseline is applied to the pressure gauge reading.  The flag allows the baseline to be reported
        /// but not actually changed on the pressure.
        /// </summary>
        [DataMember]
        public bool ApplyBaselineToGauge { get; set; }

        /// <summary>
        /// Carried as free text and not checked here.
        /// </summary>
        [DataMember]
        public string AccuracyLevelBasedOn { get; set; }

        /// <summary>
        /// Pass/Fail Test Result Indicator for Duct Leakage to Outside and the others.
        /// </summary>
        [DataMember]
        public EnumTestTypePassFailResultUnit PassFailResultUnit { get; set; }

        /// <summary>
        /// Used for flow rating (reported), but not for calculations
        /// </summary>
        [DataMember]
        public double EqlaRefPressure { get; set; }

        /// <summary>
        /// Used for CFM25 calculations
        /// </summary>
        [DataMember]
        public double FanFlowRefPressure2 { get; set; }

        /// <summary>
        /// Used to report CFM75, not for calculations
        /// </summary>
        [DataMember]
        public double FlowPerUnitAreaRefPressure { get; set; }

        /// <summary>
        /// Used for ELA calcuations
        /// </summary>
        [DataMember]
        public double LeakageAreaRefPressure { get; set; }

        /// <summary>
        /// The minimum number of targets to run on a multi-point test.
        /// </summary>
        [DataMember]
        public int MultiPointMinNumTargets { get; set; }

        /// <summary>
        /// How the test points should be determined.  MEASURE (rCloud suggested points) or OPERATOR SELECT (Use what the user picks)
        /// </summary>
        [DataMember]
        public string TestPointsType { get; set; }

        /// <summary>
        /// Num of seconds in each target (EACH).  When not in the header (I.E. YUMA_50_PASCAL_STD) we use the default of rCloudSettingsIntDTO.TimeAvg on the client
        /// </summary>
        [DataMember]
        public int TimeAvgInterval { get; set; }

        /// <summary>
        /// This is the initial pressure target for multi-point testing, 60 Pascal for example.
        /// </summary>
        [DataMember]
        public double FirstTargetPressure { get; set; }

        /// <summary>
        /// Necessary if the first pressure target is not the same as the last.  Last pressure target for multi point testing, 25 PA for 60-25 testing
        /// (Otherwise would be same as first pressure target)
        /// </summary>
        [DataMember]
        public double LastTargetPressure { get; set; }

        /// <summary>
        /// Duration of the sample from the start to measure the target pressure
        /// </summary>
        [DataMember]
        public int TargetPressureSampleDuration { get; set; }

        /// <summary>
        /// Flag to indicate if a baseline should be performed before the test.
        /// </summary>
        [DataMember]
        public bool BaselineBefore { get; set; }

        /// <summary>
        /// Flag to indicate if a baseline should be performed after the test.
        /// </summary>
        [DataMember]
        public bool BaselineAfter { get; set; }

        /// <summary>
        /// The number of baseline samples required before a test can be performed.
        /// </summary>
        [DataMember]
        public int BaselineMinimumSamples { get; set; }

        /// <summary>
        /// Standard accuracy maximum value for this test type.
        /// </summary>
        [DataMember]
        public double StandardAccuracyMaximum { get; set; }

        /// <summary>
        /// Reduced accuracy maximum value for this test type.
        /// </summary>
        [DataMember]
        public double ReducedAccuracyMaximum { get; set; }

        /// <summary>
        /// Minumum duration for each baseline.
        /// </summary>
        [DataMember]
        public int BaselineMinimumDuration { get; set; }
    }
}
