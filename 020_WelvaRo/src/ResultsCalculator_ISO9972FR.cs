/*
 * Runs the ISO9972 FR calculation over a group of test data sets and reports the outcome as a list
 * of error codes. CalculateSummaryResults builds an ISO9972SummaryResultsObject from the sets and
 * building dimensions, then hands it to CalculateOverallResults. That method recalculates each
 * set's readings, then the per-set results, then the summary. The cached standard, the status
 * flags and the lock are static, so all callers share them. A list containing only Successful
 * means every step worked; otherwise the list carries the failure codes gathered along the way.
 */
using CommonCalcApp;
using ZennoLia;
using System.Collections.Generic;
using System.Linq;

namespace WelvaRo
{
    public class ResultsCalculator_ISO9972FR
    {
        /// <summary>
        /// Caches the standard found by StandardInUse; the lookup runs again only while this is
        /// still null.
        /// </summary>
        private static CalculationStandard _StandardInUse;
        /// <summary>
        /// Overwritten on every CalculateOverallResults run, so these flags reflect only the latest
        /// run by any caller.
        /// </summary>
        private static bool _SummaryResultsCalculated = false;
        private static bool _DataSetResultsCalculated = false;
        private static bool _ComplianceCalculated = false;
        /// <summary>
        /// Taken by both public methods. It is released between building the summary object and the
        /// calculation, and taken again for the calculation.
        /// </summary>
        private static object _InUseLock = new object();
        private static object _ComplianceInUseLock = new object();
        /// <summary>
        /// Returns the first non-null standard flagged IsISO9972FR. When none exists, the result is
        /// null and the next read searches again.
        /// </summary>
        public static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                if (_StandardInUse == null)
                {
                    _StandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard != null ? aStandard.IsISO9972FR : false);
                }

                return _StandardInUse as BuildingEnergyCalculationStandard;
            }
        }

        /// <summary>
        /// The storey count passed to SetBuildingInformation is always 1, and aFloorArea is given
        /// twice. The caller gets the summary object through the out parameter whether or not the
        /// calculation succeeds.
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

                // No sets means a single NoTestDataSetsPresentForCalculations code and no
                // calculation.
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
                    // The enclosure choice is applied to the class standard first, which covers
                    // the case where no set supplies its own standard.
                    theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                    foreach (TestDataSetObject set in resultsToReturn.AllSets)
                    {
                        if (set != null)
                        {
                            BuildingEnergyCalculationStandard setStandard = (BuildingEnergyCalculationStandard)set.StandardUsedToCalculateResults;
                            // A set's own standard replaces theStandard and stays in place for
                            // every later set that has none. The last standard found is also the
                            // one used for the per-set and summary steps.
                            if (setStandard != null)
                            {
                                theStandard = setStandard;
                            }
                            theStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);
                            // All sets are recalculated even after one fails. Each failing code is
                            // kept, and any failure skips everything after the loop.
                            dataSetRecalcResults = set.ForceRecalculationOfAllStaticAndTargetPointReadings(manuallyEntered);
                            if (dataSetRecalcResults != CalculationErrorCodes.Successful)
                            {
                                allDataSetRecalcResults.Add(dataSetRecalcResults);
                            }
                        }
                    }

                    if (allDataSetRecalcResults.Count == 0)
                    {
                        // Runs only if no set failed. The procedure-step choice is set on the
                        // chosen standard, which then drives the per-set recalculation and the
                        // summary.
                        theStandard.SetTestProcedureStepsChoice();
                        allDataSetRecalcResults = resultsToReturn.ReCalculateResultsForAllSets(theStandard);
                        // Counts as success only when the list is exactly one Successful code;
                        // longer lists are failures.
                        _DataSetResultsCalculated = (allDataSetRecalcResults.Count == 1) && (allDataSetRecalcResults[0] == CalculationErrorCodes.Successful);
                        if (_DataSetResultsCalculated)
                        {
                            // On success the returned list is whatever the summary step produced,
                            // replacing the empty errors list.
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
                        // Example: three sets where one returns a failure code. That single code
                        // is returned, and neither the per-set results nor the summary are
                        // recalculated.
                        errors.AddRange(allDataSetRecalcResults);
                    }
                }
                return errors;
            }
        }
    }
}
