/*
 * Computes RESNET Chapter 8 air-flow test results and provides helper calculations for them. The
 * summary path follows the ISO 9972 calculators, but it also derives a storey count from the
 * building height and passes the target-point information and storey count to the per-set and
 * summary steps. CalculateRepeatedSinglePoint scales each averaged pressure/flow pair to a
 * reference pressure and returns the mean, the standard deviation, a percentage uncertainty and a
 * density-corrected mean. CalculateELA50 scales a corrected flow by a constant, and
 * CalculateTestAccuracy grades a test as Standard, Reduced or Invalid and adjusts the flow to
 * match. These three helpers use no static state, while the summary path does.
 */
using CommonCalcApp;
using ZennoLia;
using System;
using System.Collections.Generic;
using System.Linq;

namespace WelvaRo
{
    /// <summary>
    /// RESNET Chapter 8 calculator. It reuses the ASTM base's status flags and lock, so it shares
    /// them with ResultsCalculator_ASTM and its other subclasses; its standard is its own.
    /// </summary>
    public class ResultsCalculator_RESNET_CH8 : ResultsCalculator_ASTM
    {
        /// <summary>
        /// Public and writable, so any caller can change them for the whole process.
        /// CalculateTestAccuracy does not read these fields; it takes its limits as arguments.
        /// </summary>
        public static double StandardAccuracyMaximum_Baseline = 5;
        public static double StandardAccuracyMaximum_Uncertainty = 10;

        /// <summary>
        /// Keyed by test point count. CalculateRepeatedSinglePoint reads it only for counts 5 to 9,
        /// which are exactly the keys present, so the lookup cannot miss.
        /// </summary>
        private static Dictionary<int, double> TStatisticTableRESNET = new Dictionary<int, double>() { { 5, 2.78 }, { 6, 2.57 }, { 7, 2.45 }, { 8, 2.37 }, { 9, 2.31 } };


        /// <summary>
        /// Cache used only by this class's StandardInUse.
        /// </summary>
        private static BuildingEnergyCalculationStandard _RESNETStandardInUse;

        /// <summary>
        /// When accessed through this class, this hides the base class property. The first standard
        /// with IsRESNETChapter8 is cached; if none matches, null is returned and the search
        /// repeats on the next read.
        /// </summary>
        public new static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                if (_RESNETStandardInUse == null)
                {
                    _RESNETStandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard.IsRESNETChapter8);
                }

                return _RESNETStandardInUse;
            }
        }

        public static List<CalculationErrorCodes> CalculateSummaryResults(List<TestDataSetObject> testSets, out ASTMSummaryResultsObject resultsToReturn,
                                                                         double anEnvelopeArea, double aFloorArea, double aVolume, double aBuildingHeight,
                                                                         double aVolumeMeasError = 0, double anAreaMeasError = 0, double aFloorAreaMeasError = 0,
                                                                         bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            // The storey count is 1 unless the height exceeds 3, in which case it is the whole
            // number of times 3 fits. Examples: 7.5 gives 2, 9 gives 3, and 4 still gives 1.
            lock (_InUseLock)
            {
                int numberOfStoreys = 1;
                if (aBuildingHeight > 3)
                {
                    numberOfStoreys = (int)Math.Truncate(aBuildingHeight / 3);
                }
                resultsToReturn = new ASTMSummaryResultsObject(testSets);

                // Floor area fills two arguments. The derived storey count is passed in here, and
                // the later steps read it back through resultsToReturn.NumberOfStoreys.
                resultsToReturn.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, numberOfStoreys);
                resultsToReturn.BuildingHeight_m = aBuildingHeight;
            }
            // The lock is released before this call, and the call takes it again.
            return CalculateOverallResults(resultsToReturn, manuallyEntered, forDucts, forResidential, forHighrise, forLowrise);
        }
        /// <summary>
        /// Follows the same flow as the ISO 9972 calculators. resultsToReturn is a reference passed
        /// by value, so the caller sees the recalculated results through its own variable without
        /// needing ref.
        /// </summary>
        public static List<CalculationErrorCodes> CalculateOverallResults(ASTMSummaryResultsObject resultsToReturn, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();

                // A missing or empty set list returns only NoTestDataSetsPresentForCalculations.
                if (resultsToReturn.AllSets == null || resultsToReturn.AllSets.Count == 0)
                {
                    errors.Add(CalculationErrorCodes.NoTestDataSetsPresentForCalculations);
                }
                else
                {
                    CalculationErrorCodes dataSetRecalcResults = CalculationErrorCodes.Successful;
                    List<CalculationErrorCodes> allDataSetRecalcResults = new List<CalculationErrorCodes>();
                    List<CalculationErrorCodes> dataSetSummaryResults = new List<CalculationErrorCodes>();
                    _SummaryResultsCalculated = false;
                    _ComplianceCalculated = false;
                    BuildingEnergyCalculationStandard theStandard = StandardInUse;
                    theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                    foreach (TestDataSetObject set in resultsToReturn.AllSets)
                    {
                        if (set != null)
                        {
                            // A set's own standard replaces theStandard and is kept for every
                            // later set that has none. The last one found also drives the steps
                            // after the loop.
                            BuildingEnergyCalculationStandard setStandard = (BuildingEnergyCalculationStandard)set.StandardUsedToCalculateResults;
                            if (setStandard != null)
                            {
                                theStandard = setStandard;
                            }
                            theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                            // Each non-null set is recalculated. Every failing code is kept, and
                            // any failure skips the per-set and summary steps.
                            dataSetRecalcResults = set.ForceRecalculationOfAllStaticAndTargetPointReadings(manuallyEntered);
                            if (dataSetRecalcResults != CalculationErrorCodes.Successful)
                            {
                                allDataSetRecalcResults.Add(dataSetRecalcResults);
                            }
                        }
                    }

                    if (allDataSetRecalcResults.Count == 0)
                    {
                        // Each non-null set overwrites both flags, so only the last non-null set's
                        // target info reaches the standard. Example: with sets A (repeated
                        // targets) then B (single target), the choice uses B's values alone.
                        bool targetHasRepeats = false;
                        bool targetIsSingle = false;
                        foreach (TestDataSetObject set in resultsToReturn.AllSets)
                        {
                            if (set != null)
                            {
                                targetIsSingle = set.TargetInfoPointSet.HasSingleTargetOnly;
                                targetHasRepeats = set.TargetInfoPointSet.HasRepeatedTargets;
                            }
                        }
                        theStandard.SetTestProcedureStepsChoice(targetHasRepeats, targetIsSingle);
                        allDataSetRecalcResults = resultsToReturn.ReCalculateResultsForAllSets(theStandard, true, resultsToReturn.NumberOfStoreys);
                        // Success means the list is exactly one Successful code.
                        _DataSetResultsCalculated = (allDataSetRecalcResults.Count == 1) && (allDataSetRecalcResults[0] == CalculationErrorCodes.Successful);
                        if (_DataSetResultsCalculated)
                        {
                            // errors becomes the summary step's own list, so the caller receives
                            // exactly what that step returns.
                            errors = resultsToReturn.CalculateSummaryResults(theStandard, true, false, resultsToReturn.NumberOfStoreys);
                            _SummaryResultsCalculated = (errors.Count == 1) && (errors[0] == CalculationErrorCodes.Successful);
                        }
                        else
                        {
                            _SummaryResultsCalculated = false;
                            errors.AddRange(allDataSetRecalcResults);
                        }
                    }
                    else
                    {
                        // The failing codes from the loop are returned as they are, and nothing
                        // further is calculated.
                        errors.AddRange(allDataSetRecalcResults);
                    }
                }
                return errors;
            }
        }

        /// <summary>
        /// Returns false, with every numeric output 0, when the collection is empty, and true
        /// otherwise. The outputs are the mean scaled flow, that mean times the air-density
        /// correction factor, a percentage uncertainty and the sample standard deviation.
        /// </summary>
        public static bool CalculateRepeatedSinglePoint(TwoPointCollection AvgInducedPrA_AvgFlow, double temperatureInside_F, double temperatureOutside_F, double? elevationFeet, bool isPressurize,
                                      out double averageNominalCFMout, out double correctedAverageNominalCFM, out double flowUncertaintyAt95, out double standardDeviationResult,
                                      double fanFlowReferencePa, double slopeN = 0.65)
        {

            List<double> PointsModified = new List<double>();
            int testPointCount = 0;
            double inducedPressureAverage = 0.0;
            double averageFlowForSet = 0.0;
            double adjustedAverage = 0;
            // The fourth argument is true when isPressurize is false. The factor is applied only
            // to the final mean, not to each point.
            double airDensityCorrectionFactor = CommonCalcApp.Conversion.CorrectionFactorLookup_Imperial(temperatureInside_F, temperatureOutside_F, elevationFeet, !isPressurize);
            double tempFlow = 0;
            foreach (KeyValuePair<double, double> pt in AvgInducedPrA_AvgFlow)
            {
                inducedPressureAverage = Math.Abs(pt.Key);
                tempFlow = pt.Value;
                // Each key is taken as the induced pressure (sign ignored) and each value as the
                // flow, and the flow is scaled to fanFlowReferencePa with exponent slopeN.
                // Example: reference 50, pressure 25, flow 1000 and slope 0.65 give 2^0.65 × 1000
                // ≈ 1569.
                adjustedAverage = Math.Pow(((fanFlowReferencePa) / inducedPressureAverage), slopeN) * tempFlow;
                PointsModified.Add(adjustedAverage);
                testPointCount++;
            }
            bool isSuccessful = false;
            double avg = 0;
            double sd = 0;
            double sumDevSq = 0;
            if (testPointCount > 0)
            {
                avg = PointsModified.Average();
                sumDevSq = PointsModified.Sum(d => Math.Pow(d - avg, 2));
                // Uses the sample deviation (n-1) for two or more points. A single point equals
                // its own mean, so sd is 0 in that case.
                sd = testPointCount > 1 ? Math.Sqrt(sumDevSq / (testPointCount - 1)) : Math.Sqrt(sumDevSq);
                isSuccessful = true;
            }
            averageNominalCFMout = avg;
            // sd divided by the square root of the point count; when there are no points it stays
            // 0.
            double sdac = isSuccessful ? sd / Math.Sqrt(testPointCount) : sd;

            double tsd = 0;
            // Uncertainty is computed only for 5 to 9 points and stays 0 otherwise. Example: 5
            // points, sd 20 and mean 1500 give 20/√5 ≈ 8.94, then × 2.78 / 1500 × 100 ≈ 1.66
            // percent.
            if (testPointCount > 4 && testPointCount < 10)
            {
                tsd = (sdac * (TStatisticTableRESNET[testPointCount]) / averageNominalCFMout) * 100;
            }
            flowUncertaintyAt95 = tsd;
            standardDeviationResult = sd;
            correctedAverageNominalCFM = averageNominalCFMout * airDensityCorrectionFactor;
            return isSuccessful;
        }

        /// <summary>
        /// A straight proportion: a corrected flow of 1000 gives 55.
        /// </summary>
        public static double CalculateELA50(double RESNETCorrectedCFM50)
        {
            return 0.055 * RESNETCorrectedCFM50;
        }

        /// <summary>
        /// Baseline grading is checked first; uncertainty grading runs only when basedOnBaseline is
        /// false. If both flags are false, the test stays Standard with factor 1 and the flow
        /// unchanged. The method returns false only for Invalid, and isStandard is true only for
        /// Standard.
        /// </summary>
        public static bool CalculateTestAccuracy(bool basedOnBaseline, double standardAccuracyMaximum, double reducedAccuracyMaximum, double baselineRange, bool basedOnUncertainty, double? combinedAirFlowUncertainty, bool isSinglePoint, double referencePressure, double inducedPressure, double correctedByTemperatureFlow,
                                               out bool isStandard, out double accuracyAdjustmentFactor, out double adjustedFlowResult)
        {

            AutoTestAccuracyLevel level = AutoTestAccuracyLevel.Standard;
            accuracyAdjustmentFactor = 1;

            try
            {
                isStandard = true;
                accuracyAdjustmentFactor = 1;
                adjustedFlowResult = correctedByTemperatureFlow;

                if (basedOnBaseline)
                {
                    // Below the standard limit the test is Standard; from there up to, but not
                    // including, the reduced limit it is Reduced; at or above the reduced limit it
                    // is Invalid. With reference 50 and induced 25, the Reduced factor is 1 + 0.1
                    // × 2 = 1.2.
                    if (baselineRange < standardAccuracyMaximum)
                    {
                        level = AutoTestAccuracyLevel.Standard;
                        accuracyAdjustmentFactor = 1;
                    }
                    else if (baselineRange >= standardAccuracyMaximum && baselineRange < reducedAccuracyMaximum)
                    {
                        level = AutoTestAccuracyLevel.Reduced;
                        accuracyAdjustmentFactor = 1 + (0.1 * (referencePressure / inducedPressure));
                    }
                    else
                    {
                        level = AutoTestAccuracyLevel.Invalid;
                        accuracyAdjustmentFactor = 0;
                    }
                }
                else if (basedOnUncertainty)
                {
                    // A missing combined uncertainty makes the test Invalid.
                    // reducedAccuracyMaximum plays no part in this branch, so any uncertainty
                    // above the standard limit is Reduced, never Invalid.
                    if (combinedAirFlowUncertainty == null)
                    {
                        level = AutoTestAccuracyLevel.Invalid;
                        accuracyAdjustmentFactor = 0;
                    }
                    else if (combinedAirFlowUncertainty != null && combinedAirFlowUncertainty.Value > standardAccuracyMaximum)
                    {
                        // A single-point test is Reduced with factor 1+0.1*ref/induced.
                        if (isSinglePoint)
                        {
                            level = AutoTestAccuracyLevel.Reduced;
                            accuracyAdjustmentFactor = 1 + (0.1 * (referencePressure / inducedPressure));
                        }
                        else
                        {
                            level = AutoTestAccuracyLevel.Reduced;
                            // The multi-point Reduced factor grows with the uncertainty
                            // percentage: 12 gives 1.12.
                            accuracyAdjustmentFactor = 1 + (combinedAirFlowUncertainty.Value / 100);
                        }
                    }
                    else
                    {
                        level = AutoTestAccuracyLevel.Standard;
                        accuracyAdjustmentFactor = 1;
                    }
                }
            }
            catch
            {
                // Any exception raised while grading makes the test Invalid with factor 0.
                level = AutoTestAccuracyLevel.Invalid;
                accuracyAdjustmentFactor = 0;
            }
            finally
            {
                // Runs on every path and overrides the flow set at the top of try. Example: a
                // Reduced flow of 1000 with factor 1.2 becomes 1200, and an Invalid test reports
                // 0.
                if (level == AutoTestAccuracyLevel.Reduced )
                {
                    adjustedFlowResult = correctedByTemperatureFlow * accuracyAdjustmentFactor;
                }
                else if (level == AutoTestAccuracyLevel.Standard)
                {
                    adjustedFlowResult = correctedByTemperatureFlow;
                }
                else
                {
                    adjustedFlowResult = 0;
                }
            }
            isStandard = (level == AutoTestAccuracyLevel.Standard);
            return (level != AutoTestAccuracyLevel.Invalid);
        }

        /// <summary>
        /// Only Invalid makes CalculateTestAccuracy return false.
        /// </summary>
        public enum AutoTestAccuracyLevel { Standard = 1, Reduced = 2, Invalid = 3 }
    }
}
