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
        BaselinePosNegAvgAbsoluteValue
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
        ConfidenceLimits
    }


    /// <summary>
    /// Passive takes neither pressurize nor depressurize direction.
    /// </summary>
    public enum TestDirection
    {
        Pressurize,
        Depressurize,
        Passive
    }

    /// <summary>
    /// Unknown is the default value, used until the order is known.
    /// </summary>
    public enum BaselineOrder
    {
        Unknown,
        Before,
        After
    }

    public enum TestPoints
    {
        SinglePoint,
        MultiPoint,
        RepeatedSinglePoint
    }

    
}
