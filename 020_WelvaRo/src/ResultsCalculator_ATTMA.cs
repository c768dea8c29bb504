/*
 * Runs the summary calculation for a group of test runs under a static lock, using a cached
 * standard flagged as ATTMA by default. CalculateSummaryResults builds an
 * ATTMASummaryResultsObject with the building figures and a fixed storey count of 1, then passes
 * it to CalculateOverallResults. That method forces each non-null set to recalculate its readings,
 * then recalculates all sets and the summary, returning the error codes of the first stage that
 * fails. The procedure steps choice is always made with both of its flags false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoLia;

namespace WelvaRo
{
    public class ResultsCalculator_ATTMA
    {
        #region Static Properties

        private static CalculationStandard _StandardInUse;
        private static bool _SummaryResultsCalculated;
        private static bool _DataSetResultsCalculated;
        private static bool _ComplianceCalculated;

        public static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                // Null entries are skipped and the first ATTMA standard is kept. With no match,
                // the field stays null and the search repeats on the next read.
                if (_StandardInUse == null)
                {
                                        
                    _StandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard?.IsATTMA ?? false);

                }

                return (BuildingEnergyCalculationStandard)_StandardInUse;
            }

        }
        #endregion Static Properties

        #region Static Methods


        public static List<CalculationErrorCodes> CalculateSummaryResults(List<TestDataSetObject> testSets, out ATTMASummaryResultsObject resultsToReturn, double anEnvelopeArea, double aFloorArea, double aVolume, double aVolumeMeasError = 0.0, double anAreaMeasError = 0.0, double aFloorAreaMeasError = 0.0, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                resultsToReturn = new ATTMASummaryResultsObject(testSets);
                // The floor area doubles as the conditioned floor area, and the storey count is
                // always 1.
                resultsToReturn.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, 1);
            }

            // This call comes after the lock is released; it takes the same lock again for the
            // calculation.
            return CalculateOverallResults(ref resultsToReturn, manuallyEntered, forDucts, forResidential, forHighrise, forLowrise);
        }


        public static List<CalculationErrorCodes> CalculateOverallResults(ref ATTMASummaryResultsObject resultsToReturn, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                List<CalculationErrorCodes> results = new List<CalculationErrorCodes>();

                // A null or empty set list yields only CollectionsAreEmpty and leaves the static
                // flags as they were.
                if (resultsToReturn.AllSets == null || resultsToReturn.AllSets.Count == 0)
                {
                    results.Add(CalculationErrorCodes.CollectionsAreEmpty);
                }
                else
                {
                    // These are reset first, so any later failure leaves them false.
                    // _DataSetResultsCalculated changes only when the set recalculation is
                    // reached.
                    _SummaryResultsCalculated = false;
                    _ComplianceCalculated = false;

                    CalculationErrorCodes errorCode = CalculationErrorCodes.NoError;
                    List<CalculationErrorCodes> forceRecalculationResults = new List<CalculationErrorCodes>();
                    List<CalculationErrorCodes> recalculateDataResults = new List<CalculationErrorCodes>();

                    var standard = StandardInUse;

                    standard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);//gets reset to default based on environment key then check order of high/low rise and residential vs non


                    //Ensure each run has target info calculated
                    foreach (TestDataSetObject aDataSet in resultsToReturn.AllSets)
                    {
                        if (aDataSet != null)
                        {
                            // A set's own standard replaces the local one and is kept for later
                            // sets without one. The last non-null set that carries a standard
                            // therefore decides which one the recalculation uses.
                            var standardFromDataSet = (BuildingEnergyCalculationStandard)aDataSet.StandardUsedToCalculateResults;

                            if (standardFromDataSet != null)
                            {
                                standard = standardFromDataSet;
                            }

                            standard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);//gets reset to default based on environment key then check order of high/low rise and residential vs non


                            // Each set's error is gathered and the loop continues, so all failing
                            // sets are reported together.
                            errorCode = aDataSet.ForceRecalculationOfAllStaticAndTargetPointReadings(manuallyEntered);

                            if (errorCode != CalculationErrorCodes.NoError)
                            {
                                forceRecalculationResults.Add(errorCode);
                            }
                        }
                    }

                    //Then recalculate data for all
                    if (forceRecalculationResults.Count == 0)
                    {
                        // Both procedure step flags are passed as false, whatever the sets
                        // contain.
                        standard.SetTestProcedureStepsChoice(false, false);

                        recalculateDataResults = resultsToReturn.ReCalculateResultsForAllSets(
                            incomingStandard: standard);



                        // Only a list with exactly one entry, and that entry NoError, counts as
                        // success.
                        _DataSetResultsCalculated = (recalculateDataResults.Count == 1) && (recalculateDataResults[0] == CalculationErrorCodes.NoError);

                        if (_DataSetResultsCalculated)
                        {
                            // On success, the summary's error list replaces the results.
                            results = resultsToReturn.CalculateSummaryResults(
                                incomingStandard: standard,
                                changingStandard: true,//We are already in charge of the standard choice so no need to have the data recal
                                forDucts: false);

                            _SummaryResultsCalculated = ((results.Count == 1) && (results[0] == CalculationErrorCodes.NoError));
                        }
                        else
                        {
                            _SummaryResultsCalculated = false;
                            results.AddRange(recalculateDataResults);
                        }


                    }
                    else
                    {
                        // Readings errors end the method before any recalculation of sets or
                        // summary.
                        results.AddRange(forceRecalculationResults);
                    }

                }

                return results;
            }
        }


        #endregion Static Methods


        #region Static ThreadSafe

        /// <summary>
        /// This lock guards both static methods. Because C# lock is reentrant, a thread holding it
        /// may enter again.
        /// </summary>
        private static Object _InUseLock = new object();

        private static Object _ComplianceInUseLock = new object();

        #endregion Static ThreadSafe



    }
}
