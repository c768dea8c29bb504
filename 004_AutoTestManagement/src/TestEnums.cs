namespace AutoTestManagement
{
    /// <summary>
    /// Chooses which measurement sets the accuracy level; None is the default value.
    /// </summary>
    public enum AccuracyLevelBase
    {
        None,
        BaselineRange,
        Uncertainty,
        BaselinePosNegAvgAbsoluteValue,
        /// <summary>
        /// The program's template names: a range of the baseline (standard and reduced maxima), the flow
        /// uncertainty (standard maximum only), the averages by magnitude (ISO), or none.
        /// </summary>
        TestRange = None,
        StabilityAndTestRange = BaselineRange,
        FlowRange = BaselineRange,
        Range = Uncertainty,
        EnclosureAirflow = Uncertainty,
        Type2Range = BaselinePosNegAvgAbsoluteValue
    }

    /// <summary>
    /// Names each value the test can calculate and report.
    /// </summary>
    public enum ResultCalculation
    {
        InducedBuildingPressure,
        NominalFlowAtRefPressure,
        CorrectedFlowAtRefPressure,
        StandardDeviationOfNominalFlowAtRefPressure,
        PercentUncertaintyOfStandardDeviation,
        AccuracyAdjustedFlowAtRefPressure,
        AccuracyAdjustmentFactor,
        BaselineAverage,
        BaselineRange,
        UncertaintyAt95Percent,
        LeakageCoefficient,
        PressureExponent,
        EflaPressurize,
        EflaDepressurize,
        EflaCombined,
        ConfidenceLimits,
        /// <summary>
        /// The program's names. Its templates ask for the accuracy class (TestStabilityClass) and its
        /// results test for it as STDev; the results 004 has no member for are new.
        /// </summary>
        ConstantCoefficients = LeakageCoefficient,
        ELA = EflaCombined,
        TestStabilityClass = AccuracyAdjustmentFactor,
        STDev = AccuracyAdjustmentFactor,
        AchAndError = 16,
        TargetAchPressure = 17,
        Half5OfTargetAchPressure = 18,
        LeakageAt25 = 19,
        SLA = 20,
        NLA = 21,
        AP50 = 22,
        RepeatedSinglePointTotalDataFile = 23
    }


    /// <summary>
    /// Passive takes neither pressurize nor depressurize direction.
    /// </summary>
    public enum TestDirection
    {
        Pressurize,
        Depressurize,
        Passive,
        /// <summary>
        /// The program's names for a set's direction (duct tests push or draw; its simulated gauge reads
        /// a positive room pressure under). Unknown, or over, is its baseline, with no direction.
        /// </summary>
        Depressurization = Depressurize,
        Pressurization = Pressurize,
        DepressurizationToPressurization = Depressurize,
        PressurizationToDepressurization = Pressurize,
        DepressurizingSet = Depressurize,
        PressurizingSet = Pressurize,
        Draw = Depressurize,
        Push = Pressurize,
        Under = Pressurize,
        Exhausting = Passive,
        Unknown = 3,
        Over = Unknown
    }

    /// <summary>
    /// Unknown is the default value, used until the order is known.
    /// </summary>
    public enum BaselineOrder
    {
        Unknown,
        Before,
        After,
        First = Before,
        BaselineBefore = Before,
        BaselineAfter = After
    }

    public enum TestPoints
    {
        SinglePoint,
        MultiPoint,
        RepeatedSinglePoint,
        /// <summary>
        /// The program's names; Test4PA, which no template has, skips its Title 24 checks.
        /// </summary>
        Envelope = SinglePoint,
        SinglePointMultiSample = SinglePoint,
        Multi = MultiPoint,
        FourPoint = MultiPoint,
        EnvelopeHvac = MultiPoint,
        RepeatedIndividual = RepeatedSinglePoint,
        TwoPoint = RepeatedSinglePoint,
        TestPoint1And3 = RepeatedSinglePoint,
        Test4PA = 3
    }

    
}
