/*
 * Runs the summary calculation for a group of test runs under a static lock, with a cached
 * standard flagged as ASTM 2019 as the default. CalculateSummaryResults turns the building height
 * into a whole storey count, builds an ASTMSummaryResultsObject with the building figures and
 * hands it to CalculateOverallResults. That method forces each non-null set to recalculate its
 * static and target-point readings, then recalculates all sets, then the summary. It stops at the
 * first of these stages that reports errors. Static flags record which stages succeeded and are
 * shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZennoLia;

namespace WelvaRo
{
    public class ResultsCalculator_ASTM
    {
        #region Static Properties

        protected static CalculationStandard _StandardInUse;
        protected static bool _SummaryResultsCalculated;
        protected static bool _DataSetResultsCalculated;
        protected static bool _ComplianceCalculated;

        public static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                // The lookup skips null entries and takes the first standard flagged as ASTM 2019.
                // If none is found, the field stays null and the search runs again on the next
                // read.
                if (_StandardInUse == null)
                {

                    _StandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard?.IsASTM2019 ?? false);

                }

                return (BuildingEnergyCalculationStandard)_StandardInUse;
            }
            
        }
        #endregion Static Properties


        #region Static Methods


        public static List<CalculationErrorCodes> CalculateSummaryResults(List<TestDataSetObject> testSets, out ASTMSummaryResultsObject resultsToReturn, double anEnvelopeArea, double aFloorArea, double aVolume, double aBuildingHeight, double aVolumeMeasError = 0.0, double anAreaMeasError = 0.0, double aFloorAreaMeasError = 0.0, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                // The storey count is the height divided by 3.0 and truncated, with 1 for any
                // height up to 3.0. So 7.5 gives 2, 5.9 gives 1, and 0 or a negative height gives
                // 1.
                int numOfStoreysToSend = 1;

                if (aBuildingHeight > 3.0)
                {
                    numOfStoreysToSend = (int)Math.Truncate(aBuildingHeight / 3.0);
                }


                resultsToReturn = new ASTMSummaryResultsObject(testSets);
                // The floor area is passed both as the floor area and as the conditioned floor
                // area.
                resultsToReturn.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, numOfStoreysToSend);
                // The setter ignores a height of zero or less, which leaves its 3.0 default.
                resultsToReturn.BuildingHeight_m = aBuildingHeight;
            }

            // The lock is released before this call, which takes the same lock again. The object
            // is therefore built and calculated in two separate locked sections.
            return CalculateOverallResults(ref resultsToReturn, manuallyEntered, forDucts, forResidential, forHighrise, forLowrise);
        }


        public static List<CalculationErrorCodes> CalculateOverallResults(ref ASTMSummaryResultsObject resultsToReturn, bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                List<CalculationErrorCodes> results = new List<CalculationErrorCodes>();

                // A null or empty set list returns only CollectionsAreEmpty and leaves the static
                // flags untouched.
                if (resultsToReturn.AllSets == null || resultsToReturn.AllSets.Count == 0)
                {
                    results.Add(CalculationErrorCodes.CollectionsAreEmpty);
                }
                else
                {
                    // These are cleared before any work, so a failure at any later stage leaves
                    // them false. _DataSetResultsCalculated is updated only when the set
                    // recalculation is reached.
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
                            // A standard stored on a set replaces the local one and stays in use
                            // for later sets that have none. With sets carrying S1, none and S2,
                            // the second set is handled with S1 and everything after the loop uses
                            // S2.
                            var standardFromDataSet = (BuildingEnergyCalculationStandard)aDataSet.StandardUsedToCalculateResults;

                            if (standardFromDataSet != null)
                            {
                                standard = standardFromDataSet;
                            }

                            standard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);//gets reset to default based on environment key then check order of high/low rise and residential vs non


                            // Errors are collected and the loop goes on, so every failing set
                            // contributes its code.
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
                        bool hasSingleTargetOnly = false;
                        bool hasRepeatedTargets = false;

                        foreach (TestDataSetObject aDataSet in resultsToReturn.AllSets)
                        {
                            if(aDataSet != null)
                            {
                                // These flags are overwritten for each non-null set, so the last
                                // non-null set alone decides the procedure steps choice.
                                hasSingleTargetOnly = aDataSet.TargetInfoPointSet.HasSingleTargetOnly;
                                hasRepeatedTargets = aDataSet.TargetInfoPointSet.HasRepeatedTargets;
                            }
                        }

                        standard.SetTestProcedureStepsChoice(hasRepeatedTargets, hasSingleTargetOnly);


                        recalculateDataResults = resultsToReturn.ReCalculateResultsForAllSets(
                            incomingStandard: standard);



                        // Success means the list holds exactly one entry and that entry is
                        // NoError. Two NoError entries or an empty list count as failure.
                        _DataSetResultsCalculated = (recalculateDataResults.Count == 1) && (recalculateDataResults[0] == CalculationErrorCodes.NoError);

                        if (_DataSetResultsCalculated)
                        {
                            // On success, the summary's own error list replaces the results list.
                            results = resultsToReturn.CalculateSummaryResults(
                                incomingStandard: standard,
                                changingStandard: true,//We are already in charge of the standard choice so no need to have the data recal
                                forDucts: false);

                            _SummaryResultsCalculated = ((results.Count == 1) && (results[0] == CalculationErrorCodes.NoError));
                        }
                        else
                        {
                            _SummaryResultsCalculated = false;
                            // Otherwise the set recalculation codes are returned as they are.
                            results.AddRange(recalculateDataResults);
                        }


                    }
                    else
                    {
                        // Readings errors are returned, and no set or summary recalculation runs.
                        results.AddRange(forceRecalculationResults);
                    }

                }

                return results;
            }
        }


        #endregion Static Methods


        #region Static ThreadSafe

        /// <summary>
        /// Both static methods share this lock. Because lock is reentrant, a thread already holding
        /// it can enter again.
        /// </summary>
        protected static Object _InUseLock = new object();

        protected static Object _ComplianceInUseLock = new object();

        #endregion Static ThreadSafe



    }
}
