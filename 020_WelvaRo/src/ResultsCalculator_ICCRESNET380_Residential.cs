using System;
using System.Collections.Generic;
using System.Linq;
using ZennoLia;

namespace WelvaRo
{
    /// <summary>
    /// ICC/RESNET 380 residential calculator. Like RESNET Chapter 8 it shares the ASTM base's
    /// status flags and lock but keeps its own standard; its summary adds specific and normalized
    /// leakage areas.
    /// </summary>
    public class ResultsCalculator_ICCRESNET380_Residential : ResultsCalculator_ASTM
    {
        private static BuildingEnergyCalculationStandard _ICC380StandardInUse;

        public new static BuildingEnergyCalculationStandard StandardInUse
        {
            get
            {
                if (_ICC380StandardInUse == null)
                {
                    _ICC380StandardInUse = BuildingEnergyCalculationStandard.ReturnEnergyCalculationStandardsForFanTestic().FirstOrDefault(aStandard => aStandard?.IsICC380_Residential ?? false);
                }

                return _ICC380StandardInUse;
            }
        }

        public static List<CalculationErrorCodes> CalculateSummaryResults(List<TestDataSetObject> testSets, out ICC380Residential_SummaryResultsObject resultsToReturn,
                                                                         double anEnvelopeArea, double aFloorArea, double aVolume, double numberOfStoreys,
                                                                         double aVolumeMeasError = 0, double anAreaMeasError = 0, double aFloorAreaMeasError = 0,
                                                                         bool manuallyEntered = true, bool forDucts = false, bool forResidential = true, bool forHighrise = false, bool forLowrise = false)
        {
            lock (_InUseLock)
            {
                resultsToReturn = new ICC380Residential_SummaryResultsObject(testSets);
                resultsToReturn.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, numberOfStoreys < 1.0 ? 1 : (int)Math.Truncate(numberOfStoreys));

                List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
                if (resultsToReturn.AllSets == null || resultsToReturn.AllSets.Count == 0)
                {
                    errors.Add(CalculationErrorCodes.NoTestDataSetsPresentForCalculations);
                    return errors;
                }

                _SummaryResultsCalculated = false;
                _ComplianceCalculated = false;
                BuildingEnergyCalculationStandard theStandard = StandardInUse;
                bool targetHasRepeats = false;
                bool targetIsSingle = false;
                foreach (TestDataSetObject set in resultsToReturn.AllSets.Where(aSet => aSet != null))
                {
                    // As in the sibling calculators, the last set's own standard is the one used.
                    if (set.StandardUsedToCalculateResults is BuildingEnergyCalculationStandard setStandard)
                    {
                        theStandard = setStandard;
                    }
                    CalculationErrorCodes dataSetRecalcResult = set.ForceRecalculationOfAllStaticAndTargetPointReadings(manuallyEntered);
                    if (dataSetRecalcResult != CalculationErrorCodes.Successful)
                    {
                        errors.Add(dataSetRecalcResult);
                    }
                    targetIsSingle = set.TargetInfoPointSet.HasSingleTargetOnly;
                    targetHasRepeats = set.TargetInfoPointSet.HasRepeatedTargets;
                }
                if (errors.Count > 0)
                {
                    return errors;
                }

                theStandard.SetTestProcedureStepsChoice(targetHasRepeats, targetIsSingle);
                // The summary recalculates every set with the storey count, which the ICC summary
                // uses for its normalized leakage area.
                errors = resultsToReturn.CalculateSummaryResults(theStandard, true, false, numberOfStoreys, forDucts, forResidential, forHighrise, forLowrise);
                _DataSetResultsCalculated = resultsToReturn.DataSetResultsValid;
                _SummaryResultsCalculated = (errors.Count == 1) && (errors[0] == CalculationErrorCodes.Successful);
                return errors;
            }
        }
    }
}
