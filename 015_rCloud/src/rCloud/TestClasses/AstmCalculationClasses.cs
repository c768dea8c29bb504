using CommonCalcApp;
using System;
using System.Collections.Generic;
using System.Linq;

namespace rCloud.TestClasses
{
  //this class holds the inputs necessary to run the ASTM calculations.  The actual test data
  //is exactly the sameas what we already pull off the meters so no need to duplicate that.
  public class AstmCalculationInputs
  {
    public List<AstmTestSetData> TestSets { get; set; }

    /// <summary>
    /// These are default building and weather values used until the caller overwrites them. The
    /// reference pressures can only be set here.
    /// </summary>
    public AstmCalculationInputs()
    {
      TestSets = new List<AstmTestSetData>();

      SecondsEachFlowPointMeasuredFor = 20;
      BuildingHeightAboveGroundMeters = 3;
      BuildingStories = 1;
      BuildingElevationMeters = 0;
      BuildingMeasAccuracy = 1;
      BuildingVolumeMetric = 1800;
      BuildingEnvelopeAreaMetric = 1500;
      BuildingFloorAreaMetric = 600;

      AverageInsideTemperatureC = 20;
      AverageOutsideTemperatureC = 20;
      AverageWindSpeed = 0;

      AirFlowRefPa = 50;
      EFLARefPa = 4;
      EQLARefPa = 10;
    }

    public double SecondsEachFlowPointMeasuredFor { get; set; }
    public double BuildingHeightAboveGroundMeters { get; set; }
    public double BuildingStories { get; set; }
    public double BuildingElevationMeters { get; set; }
    public double BuildingVolumeMetric { get; set; }
    public double BuildingEnvelopeAreaMetric { get; set; }
    public double BuildingFloorAreaMetric { get; set; }

    public double BuildingMeasAccuracy { get; set; }

    public double AverageInsideTemperatureC { get; set; }
    public double AverageOutsideTemperatureC { get; set; }

    public double AverageWindSpeed { get; set; }

    public double AirFlowRefPa { get; private set;}
    public double EFLARefPa { get; private set; }
    public double EQLARefPa { get; private set; }

    /// <summary>
    /// Both flags are false when TestSets is empty.
    /// </summary>
    public bool HasPressurizeData { get { return TestSets.Any(t => !t.IsDepressurize); } }
    public bool HasDePressurizeData { get { return TestSets.Any(t => t.IsDepressurize); } }

  }

  //a deposit for the results of a single set of test data with one direction.
  //these get merged to make a mutlti direction test set.
  public class AstmResult
  {
    public double AirFlowResult { get; set; }
    public double CfmResult { get; set; }
    public double EqlaResult { get; set; }
    public double EflaResult { get; set; }
    public double FlowPerEnvelopeAreaResult { get; set; }
    public double FlowPerFloorAreaResult { get; set; }
    public double AchResult { get; set; }
    public double AirFlowUncertainty { get; set; }

    public bool IsDepressurize { get; set; }

    public Regression RegressionResult { get; set; }

    public AstmResult()
    {
      CfmResult = 0.0;
      EqlaResult = 0.0;
      EflaResult = 0.0;
      FlowPerEnvelopeAreaResult = 0.0;
      FlowPerFloorAreaResult = 0.0;
      AchResult = 0.0;

      IsDepressurize = false;

      RegressionResult = new Regression();
    }
  }

  //this object contains the calculated results for an Astm test set.  TestSetResult[0]
  //contains the results from only the first test set, regardless of the number of test sets.
  public class AstmCalculationResults
  {
    public AstmCompliance ComplianceResults { get; private set; }
    public AstmCalculationInputs CalculationInputs { get; private set; }

    //these are deposits for collecting results from the calculation engine.
    public AstmResult CombinedResults { get; set; }
    public List<AstmResult> TestSetResults { get; set; }

    public AstmCalculationResults(AstmCalculationInputs theCalculationInputs)
    {
      CalculationInputs = theCalculationInputs;
      ComplianceResults = new AstmCompliance();

      //results will be saved off for each calculation run
      CombinedResults = new AstmResult();
      TestSetResults = new List<AstmResult>();
    }

    public AstmResult PressurizeResults
    {
      get
      {
        var result = TestSetResults.FirstOrDefault(r => r.IsDepressurize == false);
        if (result != null)
        {
          return result;
        }
        //return new result if no result is found.
        return new AstmResult();
      }
    }

    public AstmResult DePressurizeResults
    {
      get
      {
        var result = TestSetResults.FirstOrDefault(r => r.IsDepressurize == true);
        if (result != null)
        {
          return result;
        }
        //return new result if no result is found.
        return new AstmResult();
      }
    }

    public bool PressurizeResultsCalculated
    {
      // A result counts as calculated only when its CfmResult is non-zero, so a genuine zero flow
      // reads as not calculated.
      get { return (PressurizeResults.CfmResult != 0); }
    }

    public bool DePressurizeResultsCalculated
    {
      get { return (DePressurizeResults.CfmResult != 0); }
    }

    public bool OverallResultsCalculated
    {
      get { return (CombinedResults.CfmResult != 0); }
    }

    public void CheckCompliance()
    {
      ComplianceResults.CheckResultCompliance(this, CalculationInputs);
    }

  }

  //a group of booleans that tell us if the result is compliant under ASTM or not.
  public class AstmCompliance
  {
    public bool BothDirectionsInCompliance { get; private set; }
    public bool ExponentInCompliance { get; private set; }
    public bool CorrelationInCompliance { get; private set; }
    public bool OutsideTempInCompliance { get; private set; }
    public bool WindSpeedInCompliance { get; private set; }
    public bool HeightTempDiffInCompliance { get; private set; }
    public bool ASTMPointCountInCompliance { get; private set; }
    public bool ASTMBiasLengthInCompliance { get; private set; }
    public bool ASTMFlowLengthInCompliance { get; private set; }


    public bool ResultIsCompliant { get; private set; }

    public AstmCompliance()
    {
      BothDirectionsInCompliance = false;
      ExponentInCompliance = false;
      CorrelationInCompliance = false;
      OutsideTempInCompliance = false;
      WindSpeedInCompliance = false;
      HeightTempDiffInCompliance = false;
      ASTMPointCountInCompliance = false;
      ASTMBiasLengthInCompliance = false;
      ASTMFlowLengthInCompliance = false;
    }

    //=============================================================
    public bool IsASTMHeightTempDifferenceOk(AstmCalculationInputs incomingInputs)
    {
      // With neither a height nor a story count, height keeps 9999 and the check fails.
      double height = 9999;
      double tempDiff = Math.Abs((CommonCalcApp.Conversion.UnitConvert(incomingInputs.AverageInsideTemperatureC, Units.Celsius, Units.Fahrenheit) - CommonCalcApp.Conversion.UnitConvert(incomingInputs.AverageOutsideTemperatureC, Units.Celsius, Units.Fahrenheit)));

      
      if (incomingInputs.BuildingHeightAboveGroundMeters != 0)
      {
        // The stack-effect product is height in feet times the temperature difference in °F. For
        // example, 3 m (9.84 ft) × 20 °F gives about 197, which is under the 1180 limit.
        height = CommonCalcApp.Conversion.UnitConvert(incomingInputs.BuildingHeightAboveGroundMeters, Units.Meters, Units.feet) * tempDiff;
      }
      else if (incomingInputs.BuildingStories != 0)
      {
        // Each story is counted as 8 ft when no height is given.
        height = incomingInputs.BuildingStories * 8 * tempDiff;
      }

      return (height <= AstmConstants.MaxHeightTempDiffFtF/*For 50 pascals*/);
    }


    //=============================================================
    public void CheckResultCompliance(AstmCalculationResults incomingResult, AstmCalculationInputs theCalculationInputs)
    {
      // Both directions must be present for a test to be compliant.
      BothDirectionsInCompliance = theCalculationInputs.HasDePressurizeData && theCalculationInputs.HasPressurizeData;

      //CFM exponents must be between 0.5 and 1.0 inclusively.  (N)
      if (incomingResult.DePressurizeResultsCalculated && incomingResult.PressurizeResultsCalculated)
      {
        //average n between push and pull
        var pressN = incomingResult.PressurizeResults.RegressionResult.Results.CalculatedSlope;
        var depresN = incomingResult.DePressurizeResults.RegressionResult.Results.CalculatedSlope;
        var n = (pressN + depresN) / 2;
        // The exponent and correlation checks use the mean of the first pressurize and first
        // depressurize sets, and need both of those to be calculated.
        if (n < AstmConstants.MinSlope || n > AstmConstants.MaxSlope)
        {
          ExponentInCompliance = false;
        }
        else
        {
          ExponentInCompliance = true;
        }
      }
      else
      {
        ExponentInCompliance = false;
      }

      //the correlation coefficient must be greater than 0.98 (R)
      if (incomingResult.DePressurizeResultsCalculated && incomingResult.PressurizeResultsCalculated)
      {
        //average R between push and pull
        var pressR = incomingResult.PressurizeResults.RegressionResult.Results.CorrelationR;
        var depresR = incomingResult.DePressurizeResults.RegressionResult.Results.CorrelationR;
        if (((pressR + depresR) / 2) < AstmConstants.MinAvgCorrelation)
        {
          CorrelationInCompliance = false;
        }
        else
        {
          CorrelationInCompliance = true;
        }
      }
      else
      {
        CorrelationInCompliance = false;
      }

      //inside and outside temps must be between 45 and 90 F
      if
      (
        (Conversion.UnitConvert(theCalculationInputs.AverageInsideTemperatureC, Units.Celsius, Units.Fahrenheit) < 45) ||
        (Conversion.UnitConvert(theCalculationInputs.AverageInsideTemperatureC, Units.Celsius, Units.Fahrenheit) > 90) ||
        (Conversion.UnitConvert(theCalculationInputs.AverageOutsideTemperatureC, Units.Celsius, Units.Fahrenheit) < 45) ||
        (Conversion.UnitConvert(theCalculationInputs.AverageOutsideTemperatureC, Units.Celsius, Units.Fahrenheit) > 90)
        )
      {
        OutsideTempInCompliance = false;
      }
      else
      {
        OutsideTempInCompliance = true;
      }

      //height vs wind spced single story

      HeightTempDiffInCompliance = IsASTMHeightTempDifferenceOk(theCalculationInputs);

      //Wind Speed Single Story; no tesect less than 1 minute wind speed 4 m/s mean

      WindSpeedInCompliance = (theCalculationInputs.AverageWindSpeed <= AstmConstants.MaxAverageWindSpeed);

      //bias length has to be >= 10s in ASTM.
      var forwardElement = 0;
      var backwardElement = 0;
      if (theCalculationInputs.TestSets.Any(t => t.StaticInfoPointsAfter.Count > 0))
      {
        // This takes the shortest static point across all sets. If no set has after-points, the
        // value stays 0 and the bias check fails.
        forwardElement = theCalculationInputs.TestSets.Where(t => t.StaticInfoPointsAfter.Count > 0).Min(t => t.StaticInfoPointsAfter.Min(s => s.SecondsPointMeasuredOver));
      }

      if (theCalculationInputs.TestSets.Any(t => t.StaticInfoPointsBefore.Count > 0))
      {
        backwardElement = theCalculationInputs.TestSets.Where(t => t.StaticInfoPointsBefore.Count > 0).Min(t => t.StaticInfoPointsBefore.Min(s => s.SecondsPointMeasuredOver));
      }

      ASTMBiasLengthInCompliance = ((backwardElement >= AstmConstants.MinBaselineSeconds) && (forwardElement >= AstmConstants.MinBaselineSeconds));


      //point count must be >= 5
      var pointCount = 9999;
      var pointLength = 9999d;
      // This uses the smallest point count of any set. Min throws if TestSets is empty, but the
      // calculator only calls this method when at least one set exists.
      pointCount = theCalculationInputs.TestSets.Select(t => t.TargetInfoPoints).Min(p => p.Count);
      pointLength = theCalculationInputs.SecondsEachFlowPointMeasuredFor;

      ASTMPointCountInCompliance = (pointCount >= AstmConstants.MinTestPointsTaken);

      //flow lngth >= 10s in astm.
      ASTMFlowLengthInCompliance = (pointLength >= AstmConstants.MinFlowLengthSeconds);

      //Every one of the compliance factors has to be true for ASTM complaince.
      var myResults = ((BothDirectionsInCompliance) && (ExponentInCompliance) && (CorrelationInCompliance) && (OutsideTempInCompliance) &&
                         (WindSpeedInCompliance) && (HeightTempDiffInCompliance) && (ASTMPointCountInCompliance) &&
                         (ASTMBiasLengthInCompliance) && (ASTMFlowLengthInCompliance));

      // The result is compliant only when all nine checks hold.
      ResultIsCompliant =  myResults;
    }

  }

  //TargetPointInfo used for ASTM tests
  public class AstmTargetPointInfo
  {
    public double MeasuredRoomPressureAvg { get; set; }
    public double CorrectedRoomPressureAvg { get; set; }
    public double RawCalculatedFlowAvg { get; set; }
    public double BaselineCorrectedFlowAvg { get; set; }

    public double ExpectedFlowAvg { get; set; }
    public double ErrorFromExpectedFlow { get; set; }

    /// <summary>
    /// The private constructor forces instances to be made through the factory below.
    /// </summary>
    private AstmTargetPointInfo()
    {
      MeasuredRoomPressureAvg = 0;
      CorrectedRoomPressureAvg = 0;
      RawCalculatedFlowAvg = 0;
      BaselineCorrectedFlowAvg = 0;

      ExpectedFlowAvg = 0;
      ErrorFromExpectedFlow = 0;
    }

    public static AstmTargetPointInfo TargetPointInfoCFM(double measRoomPa, double measFlowCFM)
    {
      // Corrected pressure starts equal to measured pressure; AdjustFlowASTM later replaces it
      // with the bias-corrected value.
      AstmTargetPointInfo result = new AstmTargetPointInfo
      {
        CorrectedRoomPressureAvg = measRoomPa,
        MeasuredRoomPressureAvg = measRoomPa,
        //just convert the CFM flow.  Don't do any corrections
        RawCalculatedFlowAvg = CommonCalcApp.Conversion.UnitConvert(measFlowCFM, Units.cfmAtPascal, Units.L_s_Pa_RefPres)
      };

      return result;
    }
  }

}
