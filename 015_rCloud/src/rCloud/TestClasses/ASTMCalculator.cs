/*
 * Turns the test sets into leakage results. CalculateResults walks each test set in two steps.
 * First it rewrites every target point's corrected pressure and air-density-corrected flow in
 * place. Then it fits a power-law regression to those points and derives the flow at the reference
 * pressure, leakage areas, per-volume and per-area flows, and an uncertainty. The per-set results
 * collect on the returned AstmCalculationResults, are merged into one combined result by averaging
 * or copying, and are then checked for compliance. The single-set step reads the values the flow
 * adjustment stored on the points, so the two must run in that order for each set.
 */
using System;
using System.Linq;

using CommonCalcApp;
using static CommonCalcApp.Conversion;

namespace rCloud.TestClasses
{
  public static class ASTMCalculator
  {
    /// <summary>
    /// Mutates the point objects inside theCalculationInputs.TestSets. The corrected values are
    /// always recomputed from MeasuredRoomPressureAvg and RawCalculatedFlowAvg, which are never
    /// written here, so calling this twice overwrites them rather than compounding the corrections.
    /// </summary>
    public static AstmCalculationResults CalculateResults(AstmCalculationInputs theCalculationInputs)
    {
      var resultHolder = new AstmCalculationResults(theCalculationInputs);

      //find out if we need to combine results or not.
      bool pressurizeDataCheck = theCalculationInputs.HasPressurizeData;
      bool deePressurizeDataCheck = theCalculationInputs.HasDePressurizeData;
      // Every test set is either pressurize or depressurize, so this is true whenever TestSets has
      // at least one entry. With no sets, CombinedResults keeps its empty default and compliance
      // is never evaluated, leaving every compliance flag false.
      bool combineResults = (pressurizeDataCheck || deePressurizeDataCheck);

      // Results are appended in TestSets order, so TestSetResults[i] belongs to TestSets[i].
      for (int i = 0; i < theCalculationInputs.TestSets.Count; i++)
      {
        //filter data that was entered into CFM or L/S.
        AdjustFlowASTM(theCalculationInputs, i);

        //Do the calculations according to the method selected.
        var calcResult = CalculateASTMSingleSetResults(theCalculationInputs, i);

        //if necessary, append these results to the list of results.
        resultHolder.TestSetResults.Add(calcResult);
      }

      //If we were entered to calculate Pa results, combine results now
      if (combineResults)
      {
        // Combining happens before CheckCompliance, but the check reads the first pressurize and
        // first depressurize entries of TestSetResults rather than these averages.
        resultHolder.CombinedResults = CalculateASTMCombinedResults(resultHolder);

        //record the compliance results of this test.
        resultHolder.CheckCompliance();
      }
      return resultHolder;
    }

    //===============================================================================================
    private static void AdjustFlowASTM(AstmCalculationInputs incomingInputs, int inputSetIndex)
    {
      // These locals are declared outside the point loop and reset for each point, so a point with
      // zero pressure or non-positive flow gets a corrected value of zero.
      double airDensityCorrectedResultFlow = 0d;
      double originalFlow = 0d;
      double correctedRoom = 0.0;
      double envToOutDensity = 1.0, envToInDensity = 1.0;

      // Both densities depend only on run-wide temperatures and elevation, so they are computed
      // once per call and reused for every point.
      var astmTheairCorrectDensityInside = CommonCalcApp.Conversion.AirDensityOnTemperatureAndElevation(incomingInputs.AverageInsideTemperatureC, incomingInputs.BuildingElevationMeters);
      var astmTheairCorrectDensityOutside = CommonCalcApp.Conversion.AirDensityOnTemperatureAndElevation(incomingInputs.AverageOutsideTemperatureC, incomingInputs.BuildingElevationMeters);

      //Calibration Correction is done to all pairs taken in this run so this is where we do that
      var inputSet = incomingInputs.TestSets[inputSetIndex];
      foreach (var set in inputSet.TargetInfoPoints)
      {
        // The reset matters because these variables live outside the loop; without it a
        // zero-pressure or non-positive-flow point would inherit the previous point's values.
        correctedRoom = 0.0;
        airDensityCorrectedResultFlow = 0d;
        //adjust room pressures
        if (set.MeasuredRoomPressureAvg != 0)
        {
          // Example: a measured 50 with a StaticPressureCorrection of 2 gives 48. A measured value
          // of exactly 0 stays 0 whatever the correction, and the regression later skips that
          // point.
          correctedRoom = set.MeasuredRoomPressureAvg - inputSet.StaticPressureCorrection;
        }

        set.CorrectedRoomPressureAvg = correctedRoom;

        // Only positive raw flows are corrected; a zero or negative reading leaves the
        // corrected flow at zero.
        if (set.RawCalculatedFlowAvg > 0)
        {
          originalFlow = set.RawCalculatedFlowAvg;
          // Depressurize scales the flow by inside/outside density and by the square root of
          // standard/inside density; pressurize swaps inside and outside. With equal temperatures,
          // such as the 20 °C defaults, the first ratio is 1 and only the square-root term changes
          // the flow.
          if (inputSet.IsDepressurize)
          {
            envToOutDensity = astmTheairCorrectDensityInside / astmTheairCorrectDensityOutside;
            envToInDensity = Math.Sqrt(AstmConstants.StandardDensityOfAir/ astmTheairCorrectDensityInside);

            airDensityCorrectedResultFlow = originalFlow * envToOutDensity * envToInDensity;
          }
          else
          {
            envToOutDensity = astmTheairCorrectDensityOutside / astmTheairCorrectDensityInside;
            envToInDensity = Math.Sqrt(AstmConstants.StandardDensityOfAir / astmTheairCorrectDensityOutside);
            airDensityCorrectedResultFlow = originalFlow * envToOutDensity * envToInDensity;
          }
        }
        // CalculateASTMSingleSetResults reads this field and CorrectedRoomPressureAvg; a zero
        // written here excludes the point from the fit.
        set.BaselineCorrectedFlowAvg = airDensityCorrectedResultFlow;
      }
    }

    //===============================================================================================
    private static AstmResult CalculateASTMSingleSetResults(AstmCalculationInputs theInputs, int inputSetIndex)
    {
      var resultHolder = new AstmResult();

      //reference the result for easier access.
      var regResult = resultHolder.RegressionResult;

      var inputSet = theInputs.TestSets[inputSetIndex];

      //collect the target points used in this calculation
      var tp = inputSet.TargetInfoPoints;


      // Recomputed from the same inputs as in AdjustFlowASTM; here they only feed the density
      // adjustment of the fitted intercept into CL.
      var astmTheairCorrectDensityInside = CommonCalcApp.Conversion.AirDensityOnTemperatureAndElevation(theInputs.AverageInsideTemperatureC, theInputs.BuildingElevationMeters);
      var astmTheairCorrectDensityOutside = CommonCalcApp.Conversion.AirDensityOnTemperatureAndElevation(theInputs.AverageOutsideTemperatureC, theInputs.BuildingElevationMeters);

      var correctN = 0.0;
      var correctedC = 0d;
      double correctedCfm = 0d;
      double CL = 0d;

      double cfmperenvelope;
      double cfmperfloor;
      double cfmach;
      double ela4;
      double elaCLind75;

      regResult.BiasPressure = inputSet.StaticPressureCorrection;

      //calculate results using regressions.
      var pressures = new Double[tp.Count];
      var flows = new Double[tp.Count];
      // Points with a nonzero, non-NaN corrected flow and pressure are packed to the front of both
      // arrays with their signs removed; goodElements counts how many were packed.
      int goodElements = 0;
      foreach (var set in tp)
      {
        if (!Double.IsNaN(set.BaselineCorrectedFlowAvg) && set.BaselineCorrectedFlowAvg != 0
          && !Double.IsNaN(set.CorrectedRoomPressureAvg) && set.CorrectedRoomPressureAvg != 0)
        {
          pressures[goodElements] = Math.Abs(set.CorrectedRoomPressureAvg);
          flows[goodElements] = Math.Abs(set.BaselineCorrectedFlowAvg);
          goodElements++;
        }
      }

      regResult.GenerateStandardRegression(pressures, flows, .6);


      foreach (var set in tp)
      {
        // Expected flow is Intercept·|P|^slope. For example, intercept 10, slope 0.65 and 50 Pa
        // give 10·12.72 ≈ 127.2, and a corrected flow of 130 then gives an error of about +2.2 %.
        // Points with zero corrected pressure keep whatever expected flow and error they already
        // held.
        if (set.CorrectedRoomPressureAvg != 0)
        {
          set.ExpectedFlowAvg = regResult.Results.Intercept * Math.Pow(Math.Abs(set.CorrectedRoomPressureAvg), regResult.Results.CalculatedSlope);
          set.ErrorFromExpectedFlow = (set.BaselineCorrectedFlowAvg - set.ExpectedFlowAvg) / set.ExpectedFlowAvg * 100;
        }
      }

      //find N
      correctN = regResult.Results.CalculatedSlope;

      //find C
      if (inputSet.IsDepressurize)
      {
        // CL rescales the intercept by (density/standard density)^(1−n), using outside density for
        // depressurize and inside density for pressurize. It equals the intercept when the density
        // matches the standard value or n is 1.
        CL = regResult.Results.Intercept * Math.Pow((astmTheairCorrectDensityOutside / AstmConstants.StandardDensityOfAir), 1 - regResult.Results.CalculatedSlope);
      }
      else
      {
        CL = regResult.Results.Intercept * Math.Pow((astmTheairCorrectDensityInside / AstmConstants.StandardDensityOfAir), 1 - regResult.Results.CalculatedSlope);
      }
      regResult.Results.InterceptCL = CL;
      // InterceptCL is stored before this conversion, so it stays in the conversion's source unit,
      // while correctedC drives every derived quantity below.
      correctedC = CommonCalcApp.Conversion.UnitConvert(CL, Units.L_s_Pa_RefPres, Units.m3perSecPascal);



      // Flow at the reference pressure is C·P^n. With C = 0.01, n = 0.65 and the default 50 Pa,
      // this is 0.01·12.72 ≈ 0.127.
      correctedCfm = correctedC * Math.Pow(theInputs.AirFlowRefPa, correctN);
      var i_EXP_term = Regression.AirFlowConfidence(theInputs.AirFlowRefPa, regResult.Results);
      // This is the hyperbolic sine of the confidence term: a term of 0 gives zero uncertainty,
      // and small terms give roughly the term itself.
      double uncert = (Math.Exp(1 * i_EXP_term) - Math.Exp(-1 * i_EXP_term)) * 0.5;

      //find cfm per envelope and cfm per floor
      cfmach = 0.0;
      // This and the envelope and floor divisions run only for a positive divisor, so zero or
      // negative building sizes leave the result at zero instead of infinity.
      if (theInputs.BuildingVolumeMetric > 0)
      {
        cfmach = correctedCfm / theInputs.BuildingVolumeMetric;
      }

      // C·√0.601·P^(n−0.5), with C in m³/s, is converted from m² to cm² by multiplying by 10000. The EQLA variant
      // on the next line also divides by the 0.61 discharge coefficient.
      ela4 = correctedC * Math.Sqrt(0.601) * Math.Pow(theInputs.EFLARefPa, correctN - 0.5) * 10000;
      // Example: C = 0.01 and n = 0.65 at the default 10 Pa give 0.01·0.7752·1.412/0.61·10000 ≈
      // 179 cm².
      elaCLind75 = correctedC * Math.Sqrt(0.601) * Math.Pow(theInputs.EQLARefPa, correctN - 0.5) / 0.61 * 10000;

      cfmperenvelope = 0.0;
      if (theInputs.BuildingEnvelopeAreaMetric > 0)
      {
        // The numerator is the same value as correctedCfm; the floor-area result below divides it
        // in the same way.
        cfmperenvelope = correctedC * Math.Pow(theInputs.AirFlowRefPa, correctN) / theInputs.BuildingEnvelopeAreaMetric;
      }

      cfmperfloor = 0;
      if (theInputs.BuildingFloorAreaMetric > 0)
      {
        cfmperfloor = correctedC * Math.Pow(theInputs.AirFlowRefPa, correctN) / theInputs.BuildingFloorAreaMetric;
      }

      // IsDepressurize defaults to false, so only depressurize needs setting. PressurizeResults
      // and DePressurizeResults select results by this flag.
      if (inputSet.IsDepressurize)
      {
        resultHolder.IsDepressurize = true;
      }


      resultHolder.AirFlowResult = correctedCfm;
      // The *ResultsCalculated properties test CfmResult against zero, so a zero flow here reads
      // as not calculated.
      resultHolder.CfmResult = CommonCalcApp.Conversion.UnitConvert(correctedCfm, Units.m3perSecPascal, Units.cfmAtPascal);
      resultHolder.AchResult = cfmach;
      resultHolder.EqlaResult = elaCLind75;
      resultHolder.EflaResult = ela4;
      resultHolder.FlowPerEnvelopeAreaResult = cfmperenvelope;
      resultHolder.FlowPerFloorAreaResult = cfmperfloor;
      resultHolder.AirFlowUncertainty = uncert;


      return resultHolder;
    }

    //===============================================================================================
    private static AstmResult CalculateASTMCombinedResults(AstmCalculationResults incomingResults)
    {
      var resultHolder = new AstmResult();

      //not technically correct to have a combined result from a single run - find the co
      if (incomingResults.TestSetResults.Count > 1)
      {
        // With two or more sets, each field is the plain mean over all sets regardless of
        // direction; for example, CfmResult values of 1000 and 1200 give 1100. IsDepressurize
        // stays false on the combined result.
        resultHolder.AirFlowResult = incomingResults.TestSetResults.Average(r => r.AirFlowResult);
        resultHolder.CfmResult = incomingResults.TestSetResults.Average(r => r.CfmResult);
        resultHolder.EqlaResult = incomingResults.TestSetResults.Average(r => r.EqlaResult);
        resultHolder.EflaResult = incomingResults.TestSetResults.Average(r => r.EflaResult);
        resultHolder.FlowPerEnvelopeAreaResult = incomingResults.TestSetResults.Average(r => r.FlowPerEnvelopeAreaResult);
        resultHolder.FlowPerFloorAreaResult = incomingResults.TestSetResults.Average(r => r.FlowPerFloorAreaResult);
        resultHolder.AchResult = incomingResults.TestSetResults.Average(r => r.AchResult);
        resultHolder.AirFlowUncertainty = incomingResults.TestSetResults.Average(r => r.AirFlowUncertainty);

        resultHolder.RegressionResult.Results = new RegressionResult();

        // Regression statistics are averaged field by field too, so slopes of 0.62 and 0.68 become
        // 0.65. Nothing is refitted from the points.
        resultHolder.RegressionResult.Results.CalculatedSlope = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CalculatedSlope);
        resultHolder.RegressionResult.Results.CalculatedStdDeviationOfC = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CalculatedStdDeviationOfC);
        resultHolder.RegressionResult.Results.CalculatedStdDeviationOfN = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CalculatedStdDeviationOfN);
        resultHolder.RegressionResult.Results.CGSBSyx = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CGSBSyx);
        resultHolder.RegressionResult.Results.ConfidenceC = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.ConfidenceC);
        resultHolder.RegressionResult.Results.ConfidenceN = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.ConfidenceN);
        resultHolder.RegressionResult.Results.CorrelationR = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CorrelationR);
        resultHolder.RegressionResult.Results.CorrelationR2 = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.CorrelationR2);
        resultHolder.RegressionResult.Results.Intercept = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.Intercept);
        resultHolder.RegressionResult.Results.InterceptCL = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.InterceptCL);
        resultHolder.RegressionResult.Results.PointsUsed = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.PointsUsed);
        resultHolder.RegressionResult.Results.SumOfLnPdiffsquared = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.SumOfLnPdiffsquared);
        resultHolder.RegressionResult.Results.SumOfLnPsquared = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.SumOfLnPsquared);
        resultHolder.RegressionResult.Results.XBar = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.XBar);
        resultHolder.RegressionResult.Results.YBar = incomingResults.TestSetResults.Average(r => r.RegressionResult.Results.YBar);

        resultHolder.RegressionResult.BiasPressure = incomingResults.TestSetResults.Average(r => r.RegressionResult.BiasPressure);

      }
      //if we only have 1 test set result, just copy it over
      else if (incomingResults.TestSetResults.Count == 1)
      {
        // A single set is copied field by field, including its RegressionResult.
        resultHolder.AirFlowResult = incomingResults.TestSetResults[0].AirFlowResult;
        resultHolder.CfmResult = incomingResults.TestSetResults[0].CfmResult;
        resultHolder.EqlaResult = incomingResults.TestSetResults[0].EqlaResult;
        resultHolder.EflaResult = incomingResults.TestSetResults[0].EflaResult;
        resultHolder.FlowPerEnvelopeAreaResult = incomingResults.TestSetResults[0].FlowPerEnvelopeAreaResult;
        resultHolder.FlowPerFloorAreaResult = incomingResults.TestSetResults[0].FlowPerFloorAreaResult;
        resultHolder.AchResult = incomingResults.TestSetResults[0].AchResult;
        resultHolder.AirFlowUncertainty = incomingResults.TestSetResults[0].AirFlowUncertainty;
        resultHolder.RegressionResult = incomingResults.TestSetResults[0].RegressionResult;
      }
      //if we have zero test sets, reset the results
      else
      {
        // With no sets every numeric result is zeroed, which OverallResultsCalculated reads as not
        // calculated.
        resultHolder.AirFlowResult = 0;
        resultHolder.CfmResult = 0;
        resultHolder.EqlaResult = 0;
        resultHolder.EflaResult = 0;
        resultHolder.FlowPerEnvelopeAreaResult = 0;
        resultHolder.FlowPerFloorAreaResult = 0;
        resultHolder.AchResult = 0;
        resultHolder.AirFlowUncertainty = 0;
      }

      return resultHolder;
    }

    //===============================================================================================
    private static double TemperatureCorrectionFactor_Astm(double indoorTempF, double outdoorTempF, int elevation, bool isDepressurize)
    {
      // Returns 1 when indoor and outdoor temperatures differ by 30 °F or less; only larger
      // differences apply a density ratio.
      if (Math.Abs(outdoorTempF - indoorTempF) > 30)
      {
        var rho0 = 0.0d;
        //base air density on temperature and elevation.
        var rhoIndoor = .07517 * Math.Pow(1 - 0.0035666 * elevation / 293, 5.2553) * (528 / (indoorTempF + 460));
        // The elevation factor is identical in both densities and cancels, so depressurize returns
        // (outdoor+460)/(indoor+460). For example, indoor 70 °F and outdoor 30 °F give 490/530 ≈
        // 0.925 for depressurize and 530/490 ≈ 1.082 for pressurize.
        var rhoOuutdoor = .07517 * Math.Pow(1 - 0.0035666 * elevation / 293, 5.2553) * (528 / (outdoorTempF + 460));


        if (isDepressurize)
        {
          rho0 = rhoIndoor / rhoOuutdoor;
        }
        else
        {
          rho0 = rhoOuutdoor / rhoIndoor;
        }
        return rho0;
      }
      else
      {
        return 1;
      }
    }
  }
}
