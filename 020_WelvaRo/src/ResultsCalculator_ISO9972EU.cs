/*
 * Runs the ISO9972 EU calculation over a group of test data sets and reports the outcome as a list
 * of error codes. CalculateSummaryResults wraps the sets in an ISO9972SummaryResultsObject, stores
 * the building dimensions on it and passes it to CalculateOverallResults. That method makes each
 * set recalculate its readings, then recalculates the per-set results and finally the summary, all
 * under one standard. The cached standard and the status flags are static and every caller shares
 * them, and both entry points take the same static lock. A list holding only Successful means the
 * whole chain worked; anything else is the collected failure codes.
 */
using CommonCalcApp;
using ZennoLia;
using System.Collections.Generic;
using System.Linq;

namespace WelvaRo
{
    public class ResultsCalculator_ISO9972EU
    {
        /// <summary>
        /// Holds the result of the StandardInUse lookup; once it is found, every later call in the
        /// process reuses it.
        /// </summary>
        private static CalculationStandard _StandardInUse;
        /// <summary>
        /// These status flags are reset and set by CalculateOverallResults, so they describe only
        /// the most recent run, whoever made it.
        /// </summary>
        private static bool _SummaryResultsCalculated = false;
        private static bool _DataSetResultsCalculated = false;
        private static bool _ComplianceCalculated = false;
        /// <summary>
        /// Both public methods lock on this. CalculateSummaryResults releases it before
        /// CalculateOverallResults takes it again, so another caller can run in between.
        /// </summary>
        private static object _InUseLock = new object();
        private static object _ComplianceInUseLock = new object();

        /// <summary>
        /// Picks the first standard flagged IsISO9972EU from the app's list and skips null entries.
        /// If none matches, the field stays null and callers get null, and the search runs again on
        /// the next read.
        /// </summary>
        public static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                if (_StandardInUse == null)
                {
                    _StandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard != null ? aStandard.IsISO9972EU : false);
                }

                return _StandardInUse as BuildingEnergyCalculationStandard;
            }
        }
        /// <summary>
        /// aFloorArea fills two arguments of SetBuildingInformation and the storey count is fixed
        /// at 1. The new summary object goes out through the out parameter even when the
        /// calculation that follows reports failure.
        /// </summary>
        public static List<CalculationErrorCodes> CalculateSummaryResults(List<TestDataSetObject> testSets, out ISO9972SummaryResultsObject resultsToReturn,
                                                                         double anEnvelopeArea, double aFloorArea, double aVolume,
                                                                         double aVolumeMeasError = 0, double anAreaMeasError = 0, double aFloorAreaMeasError = 0,
                                                                         bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                resultsToReturn = new ISO9972SummaryResultsObject(testSets);
                resultsToReturn.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, 1);
            }
            return CalculateOverallResults(ref resultsToReturn, manuallyEntered, forDucts, forResidential, forHighrise, forLowrise);
        }
        public static List<CalculationErrorCodes> CalculateOverallResults(ref ISO9972SummaryResultsObject resultsToReturn, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();

                // A missing or empty set list gives the single code
                // NoTestDataSetsPresentForCalculations, and nothing is recalculated.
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
                    // The enclosure choice goes on the class's standard before the loop, so it is
                    // set even when no set carries a standard of its own.
                    theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                    foreach (TestDataSetObject set in resultsToReturn.AllSets)
                    {
                        if (set != null)
                        {
                            BuildingEnergyCalculationStandard setStandard = (BuildingEnergyCalculationStandard)set.StandardUsedToCalculateResults;
                            // theStandard is not reset for each set, so a set without its own
                            // standard uses the last one found. Example: set A has standard S and
                            // set B has none; both run under S, and S is also used for the later
                            // steps.
                            if (setStandard != null)
                            {
                                theStandard = setStandard;
                            }
                            theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                            // Every non-null set is processed, and only codes other than
                            // Successful are kept. One failing set is enough to skip the per-set
                            // and summary steps below.
                            dataSetRecalcResults = set.ForceRecalculationOfAllStaticAndTargetPointReadings(manuallyEntered);
                            if (dataSetRecalcResults != CalculationErrorCodes.Successful)
                            {
                                allDataSetRecalcResults.Add(dataSetRecalcResults);
                            }
                        }
                    }

                    if (allDataSetRecalcResults.Count == 0)
                    {
                        // Reached only when every set recalculated cleanly. The procedure-step
                        // choice is set on the chosen standard before that standard drives the
                        // per-set and summary results.
                        theStandard.SetTestProcedureStepsChoice();
                        allDataSetRecalcResults = resultsToReturn.ReCalculateResultsForAllSets(theStandard);
                        // Success means a list holding exactly one code, Successful. A list of two
                        // or more codes counts as failure even if Successful is among them.
                        _DataSetResultsCalculated = (allDataSetRecalcResults.Count == 1) && (allDataSetRecalcResults[0] == CalculationErrorCodes.Successful);
                        if (_DataSetResultsCalculated)
                        {
                            // errors is replaced by the summary step's own list, so the caller
                            // receives exactly the codes that step returns.
                            errors = resultsToReturn.CalculateSummaryResults(theStandard);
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
                        // Example: two sets where the first returns Successful and the second a
                        // failure code. Only that one code is returned, and no summary is
                        // computed.
                        errors.AddRange(allDataSetRecalcResults);
                    }
                }
                return errors;
            }
        }
    }
}
