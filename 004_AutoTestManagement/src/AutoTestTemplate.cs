/*
 * Configures an automated pressure test: target pressures, timing, baseline rules, accuracy
 * limits, reference pressures and the calculations a result must include. The constructor gives
 * every setting a neutral default. The static ASTMMPBlowerTest instance uses an object
 * initializer, which runs after the constructor, to override most of those defaults. Templates
 * compare equal by ID alone, and the hash code and the == and != operators follow the same rule,
 * so two templates with one ID but different names count as the same template in sets,
 * dictionaries and comparisons.
 */
using DM32SDKBase;
using System;
using System.Collections.Generic;

namespace AutoTestManagement
{
  public class AutoTestTemplate
  {
    public int ID { get; set; }
    public int MultiPointMinNumTargets { get; set; }
    private int _repeatedSinglePointMinimumRepeatCount;
    private double _leakageAreaRefPressure;
    public int RepeatedSinglePointMinimumRepeatCount { set => _repeatedSinglePointMinimumRepeatCount = value; }

    public TestPoints TestPointsType { get; set; }
    public string Name { get; set; }
    public int TimeAvgInterval { get; set; }
    public DM32DisplayMode DefaultMode { get; set; }
    public double FirstTargetPressure { get; set; }
    public double LastTargetPressure { get; set; }
    public int TargetPressureSampleDuration { get; set; }
    public int StabilizationTimeout { get; set; }

    public bool BaselineBefore { get; set; }
    public bool BaselineAfter { get; set; }

    public int BaselineMinimumSamples { get; set; }

    public int StandardAccuracyMaximum { get; set; }
    public int ReducedAccuracyMaximum { get; set; }
    public bool PauseForBaseline { get; set; }
    public int BaselineMinimumDuration { get; set; }
    public AccuracyLevelBase AccuracyLevelBasedOn { get; set; }

    public List<ResultCalculation> RequiredCalculations { get; set; }
    public List<TestDirection> SuggestedTestDirectionSets { get; set; }
    /// <summary>
    /// Shared static list of sixteen ResultCalculation values, kept apart from each template's
    /// RequiredCalculations, which names only the calculations that template demands.
    /// </summary>
    public static List<ResultCalculation> AllResultCalculations = new List<ResultCalculation>() { ResultCalculation.AccuracyAdjustedFlowAtRefPressure, ResultCalculation.AccuracyAdjustmentFactor, ResultCalculation.BaselineAverage, ResultCalculation.BaselineRange, ResultCalculation.ConfidenceLimits, ResultCalculation.CorrectedFlowAtRefPressure, ResultCalculation.EflaCombined, ResultCalculation.EflaDepressurize, ResultCalculation.EflaPressurize, ResultCalculation.InducedBuildingPressure, ResultCalculation.LeakageCoefficient, ResultCalculation.NominalFlowAtRefPressure, ResultCalculation.PercentUncertaintyOfStandardDeviation, ResultCalculation.PressureExponent, ResultCalculation.StandardDeviationOfNominalFlowAtRefPressure, ResultCalculation.UncertaintyAt95Percent };
    public double FanFlowRefPressure { get; set; }
    public double LeakageAreaRefPressure { set => _leakageAreaRefPressure = value; }
    public double EqlaRefPressure { get; set; }

    public PressureAMode ChannelAUnits { get; set; }
    public AutoTestTemplate()
    {
      // ID 99 marks a template built with defaults; since equality uses only ID, any two templates
      // left at this default compare equal.
      ID = 99;
      Name = "Default template name";
      TestPointsType = TestPoints.SinglePoint;
      TimeAvgInterval = 1;
      // Takes the first entry of SafeDisplayModes, so that list must not be empty or construction
      // throws.
      DefaultMode = DM32DisplayMode.SafeDisplayModes[0];
      MultiPointMinNumTargets = 0;
      RepeatedSinglePointMinimumRepeatCount = 0;
      FirstTargetPressure = 50;
      LastTargetPressure = 10;
      TargetPressureSampleDuration = 0;
      StabilizationTimeout = 0;

      BaselineBefore = false;
      BaselineAfter = false;

      StandardAccuracyMaximum = 0;
      ReducedAccuracyMaximum = 0;
      BaselineMinimumSamples = 0;
      BaselineMinimumDuration = 0;

      AccuracyLevelBasedOn = AccuracyLevelBase.None;

      FanFlowRefPressure = 50;
      LeakageAreaRefPressure = 50;

      // Both lists start empty rather than null, so callers can enumerate or add to them on any
      // newly built template.
      RequiredCalculations = new List<ResultCalculation>();
      SuggestedTestDirectionSets = new List<TestDirection>();
      ChannelAUnits = PressureAModes.Pa;
    }
    /// <summary>
    /// Equality rests on ID only; a null or non-template argument gives false.
    /// </summary>
    public override bool Equals(object obj)
    {
      return obj is AutoTestTemplate template &&
             ID == template.ID;
    }

    public override int GetHashCode()
    {
      // Adds a fixed offset to the ID's hash so equal IDs give equal hash codes, matching Equals.
      return 1213502048 + ID.GetHashCode();
    }

    public static bool operator ==(AutoTestTemplate left, AutoTestTemplate right)
    {
      // EqualityComparer.Default handles nulls before calling Equals: two nulls are equal, and one
      // null with one template is not.
      return EqualityComparer<AutoTestTemplate>.Default.Equals(left, right);
    }

    public static bool operator !=(AutoTestTemplate left, AutoTestTemplate right)
    {
      return !(left == right);
    }

    /// <summary>
    /// Shared preset with ID 8: at least eight multi-point targets running from 10 up to 60, an
    /// averaging interval and sample duration of 10, a stabilization timeout of 120, and baselines
    /// both before and after. SafeDisplayModes[3] needs at least four entries, or the type's static
    /// initialization fails. Since this is one static instance, a change to its properties is seen
    /// by every user of the preset.
    /// </summary>
    public static AutoTestTemplate ASTMMPBlowerTest = new AutoTestTemplate()
    {
      ID = 8,
      Name = "ASTM E779-10 Multi Point Blower Door Test",
      TestPointsType = TestPoints.MultiPoint,
      TimeAvgInterval = 10,
      DefaultMode = DM32DisplayMode.SafeDisplayModes[3],
      MultiPointMinNumTargets = 8,
      RepeatedSinglePointMinimumRepeatCount = 0,
      FirstTargetPressure = 10,
      LastTargetPressure = 60,
      TargetPressureSampleDuration = 10,
      StabilizationTimeout = 120,
      BaselineBefore = true,
      BaselineAfter = true,

      StandardAccuracyMaximum = -1,
      ReducedAccuracyMaximum = -1,
      BaselineMinimumSamples = 1,
      BaselineMinimumDuration = 10,

      AccuracyLevelBasedOn = AccuracyLevelBase.None,
      FanFlowRefPressure = 50,
      LeakageAreaRefPressure = 4,

      SuggestedTestDirectionSets = new List<TestDirection> { TestDirection.Pressurize, TestDirection.Depressurize },
      RequiredCalculations = new List<ResultCalculation>() { ResultCalculation.ConfidenceLimits, ResultCalculation.EflaCombined, ResultCalculation.EflaDepressurize, ResultCalculation.EflaPressurize, ResultCalculation.LeakageCoefficient, ResultCalculation.PressureExponent },
    };
  }
}
