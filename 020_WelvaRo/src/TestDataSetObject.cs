/*
 * Keeps one data set of a pressure and flow test. It holds the readings at static points taken
 * before and after, the readings grouped by target pressure, the regression fitted over those
 * targets, and the results object built from that regression under a calculation standard.
 * Readings come in through the add methods, which first empty the current regression and results
 * and then send each reading to a static list or to the target collection. Recalculation runs in a
 * fixed order: static bias through CalculationsBias, then room pressures and flows corrected for
 * environment and direction, then the regression, then the results. A results object must exist
 * before RecalculateFlowAndDataSetResults runs, because that method reads its areas and volume.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using JallaTec;
using CommonCalcApp;
using ZennoLia;
using MelveNix;
using System.Diagnostics;

namespace WelvaRo
{
    /// <summary>
    /// Owns the static point lists, the target collection and the results object. DataSetRegression
    /// is the same reference as TargetInfoPointSet.TargetSetRegression, so clearing one clears the
    /// other, until CreateTargetPointsWithFanGroups swaps in a new collection and relinks it.
    /// </summary>
    public class TestDataSetObject
    {
        #region Other Changed Events and Raises
        /// <summary>
        /// Plain delegate fields rather than events. Each Raise method checks for null first, so
        /// raising with no handler attached does nothing.
        /// </summary>
        private PropertyChangedEventHandler SetDataChanged = null;
        private PropertyChangedEventHandler SetStaticDataChanged = null;
        private PropertyChangedEventHandler SetResultsChanged = null;
        /// <summary>
        /// Sends the handler's own name as PropertyName, so a listener can tell the three
        /// notifications apart by that string.
        /// </summary>
        protected void RaiseStaticDataChanged()
        {
            if (this.SetStaticDataChanged != null)
            {
                this.SetStaticDataChanged(this, new PropertyChangedEventArgs("SetStaticDataChanged"));
            }
        }

        /// <summary>
        /// Raised by the DataSetRegression setter, by a successful target-point rebuild, and by
        /// target readings added with totals recalculated.
        /// </summary>
        protected void RaiseDataChanged()
        {
            if (this.SetDataChanged != null)
            {
                this.SetDataChanged(this, new PropertyChangedEventArgs("SetDataChanged"));
            }
        }
        /// <summary>
        /// Raised only by RecalculateFlowAndDataSetResults, and only when the multi-point results
        /// calculation reports success.
        /// </summary>
        protected void RaiseResultsChanged()
        {
            if (this.SetResultsChanged != null)
            {
                this.SetResultsChanged(this, new PropertyChangedEventArgs("SetResultsChanged"));
            }
        }
        #endregion //Other Changed Events and Raises

        #region Fields and Properties
        /// <summary>
        /// Set number within the test; the constructor's default of 1 is used when no number is
        /// given.
        /// </summary>
        private int _DataSetNumber = 1;
        /// <summary>
        /// Static points in creation order; AddReadingInfoToStaticBefore looks them up by
        /// zero-based position and appends a new point when the position has no point yet.
        /// </summary>
        public List<StaticPointInfo> StaticInfoPointsBefore { get; } = new List<StaticPointInfo>();
        /// <summary>
        /// Same role as the before list, for readings taken after the target points; filled by
        /// AddReadingInfoToStaticAfter.
        /// </summary>
        public List<StaticPointInfo> StaticInfoPointsAfter { get; } = new List<StaticPointInfo>();
        /// <summary>
        /// Backing field for DataSetRegression. A direct write here relinks the regression without
        /// raising the data-changed notification that the property setter raises.
        /// </summary>
        private Regression _dataSetRegression;
        /// <summary>
        /// This default instance is replaced in the constructor; SetTestSituation_IsMultipleFans
        /// recreates it if it is ever null.
        /// </summary>
        private FlowTestSituationBase _testSituation = new FlowTestSituationBase();
        /// <summary>
        /// Written only through the setter-only MaxVariabilityOfStaticPressurePointsBefore
        /// property.
        /// </summary>
        private double _maxVariabilityOfStaticPressurePointsBefore = 0;
        private List<FanPressureLine> _fanPressureLines = new List<FanPressureLine>();
        /// <summary>
        /// Average conditions feed all flow corrections and the regression; the before and after
        /// conditions are only stored.
        /// </summary>
        private ZennoLia.IEnvironmentalConditions _environmentalConditions = null;
        private ZennoLia.IEnvironmentalConditions _environmentalConditionsBefore = null;
        private ZennoLia.IEnvironmentalConditions _environmentalConditionsAfter = null;
        private SourceType _sourceType = SourceType.NotDefined;
        #endregion //Fields and Properties

        #region Constructors
        /// <summary>
        /// Constructor for a TestDataSet, main container object for a set of data.
        /// </summary>
        /// <param name="incomingAverageEnvironmentals">AverageEnvironmentalConditions, most central/accurate choice.</param>
        /// <param name="incomingBeforeEnv">Environmentals at the start of testing.</param>
        /// <param name="incomingAfterEnv">Environmentals at the end of testing.</param>
        /// <param name="incomingTestSituation">Situation for the test (one or more fans, pressurized/depres.</param>
        /// <param name="theSetNumber">Set number within the airtest, if any (then 1).</param>
        /// <param name="incomingStandard">Standard to use for the calculaton.</param>
        public TestDataSetObject(ZennoLia.IEnvironmentalConditions incomingAverageEnvironmentals,
            ZennoLia.IEnvironmentalConditions incomingBeforeEnv, ZennoLia.IEnvironmentalConditions incomingAfterEnv,
            IFlowTestSituation incomingTestSituation, int theSetNumber = 1, 
            CalculationStandard incomingStandard = null)
        {
            // Stores the inputs before InitializeDefaults runs, then sets the standard last.
            this._DataSetNumber = theSetNumber;
            this._environmentalConditions = incomingAverageEnvironmentals;
            this._environmentalConditionsBefore = incomingBeforeEnv;
            this._environmentalConditionsAfter = incomingAfterEnv;
            // Builds this set's own FlowTestSituationBase from the incoming situation; later
            // direction and fan-count changes go through this object.
            this._testSituation = new FlowTestSituationBase(incomingTestSituation);
            // Resets the static data to empty values and creates an empty target collection whose
            // regression becomes DataSetRegression.
            this.InitializeDefaults();
            // A null standard falls back to BuildingEnergyCalculationStandard.DefaultStandard(),
            // so recalculation methods have a standard to use when none was passed.
            this.StandardUsedToCalculateResults = incomingStandard != null ? incomingStandard : BuildingEnergyCalculationStandard.DefaultStandard();
        }

        private void InitializeDefaults()
        {
            // A zero correction means no baseline shift is applied to target room pressures until
            // RecalculateStaticPressures has run.
            this.StaticPressureCorrection = 0.0;
            this.AverageStaticBeforeInfo = new StaticPointInfo();
            this.AverageStaticAfterInfo = new StaticPointInfo();
            this.AverageStaticCombinedInfo = new StaticPointInfo();
            this.TotalTimeStaticPressureMeasuredBefore = 0.0;
            this.TotalTimeStaticPressureMeasuredAfter = 0.0;
            this.MaxVariabilityOfStaticPressurePointsBefore = 0.0;
            this.MaxVariabilityOfStaticPressurePointsAfter = 0.0;
            // Target collection starts empty; CreateTargetPointsWithFanGroups later replaces it
            // with one holding a target point for each pressure.
            this.TargetInfoPointSet = new TargetPointInfoCollection();
            // Goes through the property setter, so the data-changed notification is raised during
            // construction.
            this.DataSetRegression = this.TargetInfoPointSet.TargetSetRegression;
            // Empty group collection; static points created on demand take their group list from
            // it at the time of creation.
            this.GroupsInUse = new DoorFanGroupCollection();
        }
        #endregion //Constructors

        #region Properties
        public DoorFanGroupCollection GroupsInUse { get; private set; }
        public double StaticPressureCorrection { get; set; }
        public StaticPointInfo AverageStaticBeforeInfo { get; private set; }
        public StaticPointInfo AverageStaticAfterInfo { get; private set; }
        public StaticPointInfo AverageStaticCombinedInfo { get; private set; }
        public double TotalTimeStaticPressureMeasuredBefore { get; set; }
        public double TotalTimeStaticPressureMeasuredAfter { get; set; }
        /// <summary>
        /// Write-only property; the value is kept in the private field.
        /// </summary>
        public double MaxVariabilityOfStaticPressurePointsBefore { set { _maxVariabilityOfStaticPressurePointsBefore = value; } }
        public double MaxVariabilityOfStaticPressurePointsAfter { get; set; }
        /// <summary>
        /// Replaced as a whole by CreateTargetPointsWithFanGroups; any outside reference to the old
        /// collection then points to an emptied collection.
        /// </summary>
        public TargetPointInfoCollection TargetInfoPointSet { get; private set; }
        /// <summary>
        /// Null until CreateResultsCalculationObject runs;
        /// SetStandardUsedToCalculateResultsAndCorrectFlows can set it back to null and rebuild it.
        /// </summary>
        public CalculationResultsObject DataSetResults { get; private set; }
        public CalculationStandard StandardUsedToCalculateResults { get; private set; }
        /// <summary>
        /// The setter raises data-changed on every assignment, even when the same regression object
        /// is assigned again.
        /// </summary>
        public Regression DataSetRegression 
        {
            get { return _dataSetRegression; }
            private set { _dataSetRegression = value; this.RaiseDataChanged(); }
        }
        public ZennoLia.IEnvironmentalConditions EnvironmentalConditionsAvg
        {
            get { return this._environmentalConditions; }
        }

        public FlowTestSituationBase TestSituation
        {
            get { return this._testSituation; }
        }
        #endregion //Properties

        #region Set/Return Meth

        /// <summary>
        /// Creates a default situation if none exists, then records whether more than one fan is in
        /// use. CreateTargetPointsWithFanGroups calls this after counting groups and fans.
        /// </summary>
        public void SetTestSituation_IsMultipleFans(bool isMultipleFans)
        {
            if (this.TestSituation == null)
            {
                this._testSituation = new FlowTestSituationBase();
            }
            this.TestSituation.SetIsMultipleFanTest(isMultipleFans);
        }
        /// <summary>
        /// Copies the reference pressures stored in DataSetResults into the out parameters.
        /// DataSetResults must be non-null, or the first access throws.
        /// </summary>
        public void ReturnReferencePressuresInUse(out double achRefPa, out double flow1RefPa, out double flow2RefPa, out double flowPerAreaRefPa, out double eflaRefPa, out double eqlaRefPa, out double leakagePerAreaRefPa)
        {
            achRefPa = this.DataSetResults.ReferencePaACH;
            flow1RefPa = this.DataSetResults.ReferencePaACH;
            flow2RefPa = this.DataSetResults.ReferencePaFlow;
            flowPerAreaRefPa = this.DataSetResults.ReferencePaFlowPerArea;
            eflaRefPa = this.DataSetResults.ReferencePaEFLA;
            eqlaRefPa = this.DataSetResults.ReferencePaEQLA;
            leakagePerAreaRefPa = this.DataSetResults.ReferencePaEFLA;
        }
        #endregion //Set/Return Meth

        #region Recalculation
        /// <summary>
        /// Handles one target pressure only. It resets room pressure and flows for that target
        /// using the static correction as baseline, then corrects flows for standard, environment
        /// and direction, then refits the regression. Each step runs only after Success from the
        /// step before it, and the first failing code is returned.
        /// </summary>
        public CalculationErrorCodes RecalculateFlowValuesForTargetPressure(double targetPa)
        {
            Trace.WriteLine("TestDataSetObject.RecalculateFlowValuesForTargetPressure starting for Pa: " + targetPa.ToString());
            CalculationErrorCodes resultStatus = this.TargetInfoPointSet.UpdateRoomPressureAndFlowsWithBaselineForTargetPressure(targetPa, this.StaticPressureCorrection);
            if (resultStatus == CalculationErrorCodes.Success)
            {
                resultStatus = this.TargetInfoPointSet.RecalculateCorrectedFlowsForStandardEnvironmentAndDirection(this.StandardUsedToCalculateResults, this.EnvironmentalConditionsAvg, this.TestSituation);
            }
            // A fit needs more than one point, so with a single target point the regression step
            // is skipped and Success from the flow correction is returned.
            if (resultStatus == CalculationErrorCodes.Success && this.TargetInfoPointSet.NumberOfTargetPoints > 1)
            {
                resultStatus = this.RecalculateAllRegressions(this.StandardUsedToCalculateResults);
            }          
            return resultStatus;
        }

        /// <summary>
        /// Swaps in a new standard. When changingStandard is true, it empties the regression and
        /// discards and rebuilds the results object. The display unit set is the argument if given,
        /// else the old results' unit set, else the standard's preferred set. For example, called
        /// with null units while results exist in one unit set, the new results keep that set. When
        /// changingStandard is false, only the standard changes and Success is returned with
        /// nothing recalculated.
        /// </summary>
        public CalculationErrorCodes SetStandardUsedToCalculateResultsAndCorrectFlows(CalculationStandard aStandardObject, bool changingStandard, UnitSet unitsForDisplay = null, int numberOfStoreys = 1)
        {
            bool calculationOkay = false;
            // Starts as a failure code, so a false from CreateResultsCalculationObject (null
            // standard or regression) comes back as BadResultToDisplay.
            CalculationErrorCodes resultStatus = CalculationErrorCodes.BadResultToDisplay;
            try
            {
                UnitSet chosenUnitSetForDisplay = unitsForDisplay;
                this.StandardUsedToCalculateResults = aStandardObject;
                if (changingStandard == true)
                {
                    if (this.DataSetRegression != null)
                    {
                        this.DataSetRegression.Clear();
                    }
                    if (this.DataSetResults != null)
                    {
                        if (chosenUnitSetForDisplay == null)
                        {
                            // The unit set is taken before the results are cleared and dropped, so
                            // the user's display choice survives the change of standard.
                            chosenUnitSetForDisplay = this.DataSetResults.ResultsUnitSetForDisplay;
                        }
                        this.DataSetResults.ClearResults();
                        // Dropping the results forces the block below to build a fresh results
                        // object for the new standard.
                        this.DataSetResults = null;
                    }

                    if (chosenUnitSetForDisplay == null)
                    {
                        // With a null standard and no unit set found earlier, this call throws,
                        // and the catch returns StandardUsedForResultsInvalid.
                        chosenUnitSetForDisplay = aStandardObject.ReturnUnitSetForDisplay_PreferredByStandard();
                    }
                    if (this.DataSetResults == null)
                    {
                        if (this.TargetInfoPointSet != null)
                        {
                            // Writes the backing field directly, relinking the regression to the
                            // target collection without raising data-changed.
                            this._dataSetRegression = TargetInfoPointSet.TargetSetRegression;
                        }
                        calculationOkay = this.CreateResultsCalculationObject(aStandardObject, this.DataSetRegression, chosenUnitSetForDisplay, numberOfStoreys);
                    }
                }
                else
                {
                    // Keeping the same standard needs no rebuild, so this path counts as success.
                    calculationOkay = true;
                }
                if (calculationOkay == true)
                {
                    resultStatus = CalculationErrorCodes.Success;
                }
            }
            catch (Exception)
            {
                // Any exception in the block above maps to this single code, and the standard
                // assigned before the exception stays in place.
                resultStatus = CalculationErrorCodes.StandardUsedForResultsInvalid;
                calculationOkay = false;
            }
            return resultStatus;
        }

        /// <summary>
        /// Runs the bias calculation for the whole data set while holding
        /// CalculationsBias.CalculateDataSetInUseLock. Because that lock belongs to the
        /// CalculationsBias type, bias calculations of different data sets that use it never
        /// overlap across threads.
        /// </summary>
        public CalculationErrorCodes RecalculateStaticPressures()
        {
            // Captured before the bias calculation, which receives this whole object and runs
            // under the lock.
            double originalStaticPressureCorrection = this.StaticPressureCorrection;
            double calculatedBiasPressure = 0;
            CalculationErrorCodes calculateBiasResult = CalculationErrorCodes.BadCalculatedBiasPressure;
            lock (CalculationsBias.CalculateDataSetInUseLock)
            {
                // The code from CalculationsBias is returned to the caller unchanged, whether or
                // not anything is cleared below.
                calculateBiasResult = CalculationsBias.CalculateTotalAverageBiasForDataSet(this);
                if (calculateBiasResult == CalculationErrorCodes.Success)
                {
                    if (calculatedBiasPressure.Equals(originalStaticPressureCorrection) == false)
                    {
                        if (this.DataSetRegression != null)
                        {
                            // Emptying the regression and results makes them stale, so they are
                            // rebuilt from the new baseline on the next recalculation.
                            this.DataSetRegression.Clear();
                        }
                        if (this.DataSetResults != null)
                        {
                            this.DataSetResults.ClearResults();
                        }
                    }

                }
            }
            return calculateBiasResult;
        }

        /// <summary>
        /// Recalculate for the current fan group situation. Generally after a manual edit or started/stopped data.
        /// </summary>
        public CalculationErrorCodes RecalculateFlowValues(bool usingManual, bool reCalculateReadings = false)
        {
            // Used when readings change, for example after a manual edit.
            Trace.WriteLine("TestDataSetObject.RecalculateFlowValues starting");
            CalculationErrorCodes resultStatus = CalculationErrorCodes.Success;
            // Rebuilding readings first recomputes static averages and the bias, so the baseline
            // applied below is current.
            if (reCalculateReadings == true)
            {
                resultStatus = this.ForceRecalculationOfAllStaticAndTargetPointReadings(usingManual);
            }        
            if (resultStatus == CalculationErrorCodes.Success)
            {
                this.DataSetRegression.Clear();
                // Applies StaticPressureCorrection as the baseline to every target point; the
                // corrected flows in the next step are computed from these room pressures.
                resultStatus = this.TargetInfoPointSet.UpdateRoomPressureAndFlowsWithBaseline(this.StaticPressureCorrection);
                if (resultStatus == CalculationErrorCodes.Success)
                {
                    resultStatus = this.TargetInfoPointSet.RecalculateCorrectedFlowsForStandardEnvironmentAndDirection(this.StandardUsedToCalculateResults, this.EnvironmentalConditionsAvg, this.TestSituation);
                }
                if (resultStatus == CalculationErrorCodes.Success)
                {
                    // Unlike the single-target method, this refits the regression for any number
                    // of target points.
                    resultStatus = this.RecalculateAllRegressions(this.StandardUsedToCalculateResults);
                }
            }
            return resultStatus;
        }

        /// <summary>
        /// Refits the regression through the target collection, using the average environment and
        /// the test direction. A null argument falls back to the stored standard. If that is null
        /// too, CalStandardIsInvalid is returned and the regression and results are left as they
        /// are.
        /// </summary>
        public CalculationErrorCodes RecalculateAllRegressions(CalculationStandard aStandard)
        {
            Trace.WriteLine("TestDataSetObject.RecalculateAllRegressions starting");
            if (aStandard == null)
            {
                aStandard = this.StandardUsedToCalculateResults;
            }
            CalculationErrorCodes resultStatus = CalculationErrorCodes.Success;
            if (aStandard == null)
            {
                resultStatus = CalculationErrorCodes.CalStandardIsInvalid;
            }
            else
            {
                // Old fit and results are emptied before refitting, so a failed refit never leaves
                // results from an earlier fit.
                if (this.DataSetRegression != null)
                {
                    this.DataSetRegression.Clear();
                }
                if (this.DataSetResults != null)
                {
                    this.DataSetResults.ClearResults();
                }
                // standardTempF holds the Celsius value after this conversion: an IndoorTempF of
                // 68 becomes 20.
                double standardTempF = Conversion.UnitConvert(this.EnvironmentalConditionsAvg.IndoorTempF, Units.DegreeFahrenheit, Units.DegreeCelsius);
                // Same Fahrenheit-to-Celsius conversion for outdoor temperature, for example 32
                // becomes 0.
                double standardOutdoorTempF = Conversion.UnitConvert(this.EnvironmentalConditionsAvg.OutdoorTempF, Units.DegreeFahrenheit, Units.DegreeCelsius);
                // kPa times 1000 gives Pa: 101.325 kPa becomes 101325 Pa.
                double atmosphericPressureForCalculation = this.EnvironmentalConditionsAvg.AtmosphericPressurekPa * 1000.0; // Pa
                // Elevation is passed only when the standard reports that its density calculation
                // needs it; otherwise null is passed.
                double? elevation = aStandard.NeedsElevationForDensity() ? elevation = this.EnvironmentalConditionsAvg.ElevationAboveSeaLevel : (double?)null;
                resultStatus = this.TargetInfoPointSet.RecalculateRegression(aStandard,
                    this.StaticPressureCorrection, this.TestSituation.IsPressurizeDirection, standardTempF,
                    standardOutdoorTempF, atmosphericPressureForCalculation, elevation); 
                if (resultStatus == CalculationErrorCodes.Success)
                {
                    // Goes through the property, raising data-changed with the refitted
                    // regression.
                    this.DataSetRegression = this.TargetInfoPointSet.TargetSetRegression;
                    if (this.DataSetResults != null)
                    {
                        // Results are cleared again after a successful fit, so they are recomputed
                        // from the new regression rather than shown from the old one.
                        this.DataSetResults.ClearResults();
                    }
                }
            }
            return resultStatus;
        }

        /// <summary>
        /// Returns a list of codes rather than a single code. It stops with
        /// NeedBothxandyValuesForFit when there is no target regression. Otherwise it empties the
        /// regression, optionally recomputes flows (and readings), relinks the regression, then
        /// computes the multi-point results.
        /// </summary>
        public List<CalculationErrorCodes> RecalculateFlowAndDataSetResults(bool usingManual, bool reCalculateUnderlyingFlowsAndRegression = false, bool reCalculateReadings = false)
        {
            Trace.WriteLine("TestDataSetObject.RecalculateFlowAndDataSetResults starting");
            List<CalculationErrorCodes> errorList = new List<CalculationErrorCodes>();
            // The null-conditional check catches both a missing target collection and a missing
            // regression in it.
            if (this.TargetInfoPointSet?.TargetSetRegression == null)
            {
                errorList.Add(CalculationErrorCodes.NeedBothxandyValuesForFit);
                return errorList;
            }
            if (this.DataSetRegression != null)
            {
                this.DataSetRegression.Clear();
            }

            // Without the flag, existing corrected flows are reused and only the regression and
            // results are redone.
            CalculationErrorCodes flowRecalcResult = reCalculateUnderlyingFlowsAndRegression == true ?
                this.RecalculateFlowValues(usingManual, reCalculateReadings) : CalculationErrorCodes.Success;
            if (flowRecalcResult != CalculationErrorCodes.Success)
            {
                errorList.Add(flowRecalcResult);
                return errorList;
            }
            // Relinks through the property, raising data-changed before the results are computed.
            this.DataSetRegression = this.TargetInfoPointSet.TargetSetRegression;
            // DataSetResults must already exist: its stored envelope area, floor areas, volume and
            // measurement errors are passed back in as the dimensions for this calculation.
            if (this.CalculateMultiPointDatasetResults(ref errorList, this.StandardUsedToCalculateResults, this.DataSetResults.EnvelopeArea,
                this.DataSetResults.FloorArea, this.DataSetResults.Volume, this.DataSetResults.ConditionedFloorArea,
                this.DataSetResults.VolumeMeasurementError, this.DataSetResults.AreaMeasurementError, this.DataSetResults.FloorAreaMeasurementError))            
            {
                // Listeners are told about new results only when the calculation returns true;
                // failures are only traced and appear in the returned list.
                this.RaiseResultsChanged();
            }
            else
            {
                Trace.WriteLine("TestDataSetObject.RecalculateFlowAndDataSetResults: calculating results not done");
            }
            return errorList;
        }

        /// <summary>
        /// Builds a new results object from the regression's results, the display units and the
        /// standard's air density, then loads the standard's reference pressures into it. Returns
        /// false with nothing changed when the standard or regression is null. Otherwise it always
        /// replaces DataSetResults and returns true.
        /// </summary>
        public bool CreateResultsCalculationObject(CalculationStandard aStandard, Regression aRegression, 
            UnitSet aUnitSetForDisplay, double numberOfStoreys = 1.0)
        {
            bool resultStatus = false;
            if (aStandard == null || aRegression == null)
            {
                return resultStatus;
            }
            Trace.WriteLine("TestDataSetObject.CreateResultsCalculationObject() starting");
            // Falls back to the standard's preferred unit set when the caller gives none.
            if (aUnitSetForDisplay == null)
            {
                aUnitSetForDisplay = aStandard.ReturnUnitSetForDisplay_PreferredByStandard();
            }
            // Only ICC 380 residential standards get the subclass that takes the number of
            // storeys; for every other standard numberOfStoreys is not used.
            if (aStandard.IsICC380_Residential)
            {
                this.DataSetResults = new ICCRESNET380_CalculationResultsObject(aRegression.Results, aUnitSetForDisplay, aStandard.ReturnStandardAirDensity(), numberOfStoreys);
            }
            else
            {
                this.DataSetResults = new CalculationResultsObject(aRegression.Results, aUnitSetForDisplay, aStandard.ReturnStandardAirDensity());
            }
            // True when any ASTM E779 flag is set and IsASTM2019 is false; the value is passed to
            // the results object's reference pressure setup.
            bool usesCorrectAreaForEQLA = aStandard.IsAnyASTME779 == true && aStandard.IsASTM2019 == false;
            // The values stored here are the ones ReturnReferencePressuresInUse later reads back.
            this.DataSetResults.SetReferencePressures(aStandard.ReturnFlowReferencePa(), aStandard.ReturnLeakageReferencePa(),
                aStandard.ReturnLeakageReferencePa(), aStandard.ReturnACHReferencePa(), 
                aStandard.ReturnFlowPerAreaReferencePa(), aStandard.IsATTMA, usesCorrectAreaForEQLA,
                aStandard.IsICC380_Residential);

            resultStatus = true;
            return resultStatus;
        }

         /// <summary>
         /// Fills DataSetResults from the current regression, refitting once first if the fit is
         /// not valid. It adds codes to the caller's list and returns true only on a successful
         /// result path. Needs a non-null, non-empty target list; otherwise it adds
         /// NoExistingTargetData. Any exception adds BadResultCalculation.
         /// </summary>
         private bool CalculateMultiPointDatasetResults(ref List<CalculationErrorCodes> resultCalcErrorList,
            CalculationStandard aStandard, double anEnvelopeArea, double aFloorArea, double aVolume, 
            double aConditionedFloorArea,
            double aVolumeMeasError = 0, double anAreaMeasError = 0, double aFloorAreaMeasError = 0)
        {
            bool resultStatus = false;
            if (this.TargetInfoPointSet != null)
            {
                if (this.TargetInfoPointSet?.ListOfTargetPointInfos.Count > 0)
                {
                    try
                    {
                        CalculationErrorCodes recalcRegressionResult = CalculationErrorCodes.NeedBothxandyValuesForFit;
                        // An invalid fit gets one refit attempt; validity is checked again below,
                        // so a successful refit lets the calculation continue.
                        if (this._dataSetRegression.Results.ResultValid == false)
                        {
                            Trace.WriteLine("TestDataSetObject.CalculateMultiPointDatasetResults() needs recalc of regression");
                            recalcRegressionResult = this.RecalculateAllRegressions(aStandard);
                        }
                        if (this._dataSetRegression.Results.ResultValid == true)
                        {
                            Trace.WriteLine("TestDataSetObject.CalculateMultiPointDatasetResults() starting");
                            recalcRegressionResult = CalculationErrorCodes.Success;
                            // Old results are cleared before the regression result is loaded, so
                            // nothing from an earlier calculation is mixed in.
                            this.DataSetResults.ClearResults();
                            this.DataSetResults.SetRegressionResult(_dataSetRegression.Results);
                            // When the standard's CorrectIndividualFlowsUsingRESNETCh8Lookup
                            // returns true, results are forced from the first target point at the
                            // standard's flow reference pressure and default slope.
                            if (aStandard.CorrectIndividualFlowsUsingRESNETCh8Lookup())
                            {
                                this.DataSetResults.ForceSetResults(this.TargetInfoPointSet.ListOfTargetPointInfos.FirstOrDefault(), aStandard.ReturnFlowReferencePa(), aStandard.ReturnDefaultSlopeN(), anEnvelopeArea, aFloorArea, aVolume, aConditionedFloorArea);
                                resultCalcErrorList.Add(CalculationErrorCodes.Success);
                                resultStatus = true;
                            }
                            else
                            {
                                List<CalculationErrorCodes> resultErrors = this.DataSetResults.CalculateResults(aStandard.IsATTMA);
                                resultCalcErrorList.AddRange(resultErrors);
                                // The check covers the whole list. Success therefore means the
                                // list holds exactly one entry and that entry is Success; any
                                // earlier entry from the caller, or a second code, gives false.
                                resultStatus = resultCalcErrorList.Count == 1 && resultCalcErrorList[0] == CalculationErrorCodes.Success;
                            }
                        }
                        else
                        {
                            Trace.WriteLine("TestDataSetObject.CalculateMultiPointDatasetResults() error calculating: " + recalcRegressionResult.ToString());
                            // The refit's code is reported, so the caller sees why no results were
                            // produced.
                            resultCalcErrorList.Add(recalcRegressionResult);
                        }
                    }
                    catch (Exception)
                    {
                        resultCalcErrorList.Add(CalculationErrorCodes.BadResultCalculation);
                        resultStatus = false;
                    }
                }
                else
                {
                    resultCalcErrorList.Add(CalculationErrorCodes.NoExistingTargetData);
                    resultStatus = false;
                }
            }
            else
            {
                resultCalcErrorList.Add(CalculationErrorCodes.NoExistingTargetData);
                resultStatus = false;
            }
            return resultStatus;
        }

        /// <summary>
        /// Forces calculations of all static points and target points (including all readings in target points). 
        /// This is IF there is some underlying change of the readings and we have to force recalculation.
        /// </summary>
        public CalculationErrorCodes ForceRecalculationOfAllStaticAndTargetPointReadings(bool usingManual)
        {
            // Tracks whether the static stage finished without an exception; the target stage runs
            // only in that case.
            bool resultStatus = false;
            CalculationErrorCodes resultCalcStatus = CalculationErrorCodes.Success;
            try
            {
                // Every static point, before and after, recomputes its averages for each gauge
                // serial before the bias is recalculated from them.
                foreach (StaticPointInfo aStaticInfo in this.StaticInfoPointsBefore)
                {
                    aStaticInfo.ComputeAveragesByReadingForAllGaugeSerials(usingManual, true);
                }
                foreach (StaticPointInfo aStaticInfo in this.StaticInfoPointsAfter)
                {
                    aStaticInfo.ComputeAveragesByReadingForAllGaugeSerials(usingManual, true);
                }
                // Only an exception stops the target stage. If the target stage runs, its code
                // replaces the one returned here.
                resultCalcStatus = this.RecalculateStaticPressures();
                resultStatus = true;
            }
            catch (Exception)
            {
                resultStatus = false;
                resultCalcStatus = CalculationErrorCodes.BadCalcStaticPressures;
            }

            if (resultStatus == true) // only do if the above calcs worked
            {
                try
                {
                    // A null collection or zero target points gives NoExistingTargetData; an
                    // exception in this stage gives the same code.
                    if (this.TargetInfoPointSet == null || this.TargetInfoPointSet?.ListOfTargetPointInfos.Count < 1)
                    {
                        resultCalcStatus = CalculationErrorCodes.NoExistingTargetData;
                    }
                    else
                    {
                        // Target readings are rebuilt against the correction just produced by
                        // RecalculateStaticPressures.
                        resultCalcStatus = this.TargetInfoPointSet.RecalculateAllUnderlyingReadingsWithBaseline(this.StaticPressureCorrection);
                    }
                }
                catch (Exception)
                {
                    resultCalcStatus = CalculationErrorCodes.NoExistingTargetData;
                }
            }
            return resultCalcStatus;
        }
        #endregion //Recalculation        

        #region Modify Data Stores        
        /// <summary>
        /// Discards all target points and builds a new collection with one target point per
        /// pressure, in the given order, each using all the given fan groups. Range lines for the
        /// fan pressure lines are then added unless skipped. Returns false when the pressures are
        /// null (nothing is cleared then) or when any exception occurs. Data-changed is raised only
        /// on success.
        /// </summary>
        public bool CreateTargetPointsWithFanGroups(IList<double> targetPressures, IEnumerable<DoorFanGroupBase> usingfangroups, List<FanPressureLine> theFPLs, 
            bool usingManualEntry, bool skipCreationOfRangeLines, ref string logMsg)
        {
            // logMsg collects a trail of method names and notes that the caller can read back.
            logMsg = logMsg + " TestDataSetObject.CreateTargetPointsWithFanGroups() ";
            bool resultStatus = false;
            try
            {
                if (targetPressures == null)
                {
                    return resultStatus;
                }       
                // With no standard, the ?? gives false, and the next line turns that into true.
                bool usesAverageOfFans = this.StandardUsedToCalculateResults?.UsesVariationFromPrimaryFanAverage() ?? false;
                usesAverageOfFans = !usesAverageOfFans;
                if (this.DataSetRegression != null)
                {
                    this.DataSetRegression.Clear();
                }
                if (this.DataSetResults != null)
                {
                    this.DataSetResults.ClearResults();
                }
                // The old list is emptied before the collection is replaced, so any other holder
                // of the old collection sees no target points.
                this.TargetInfoPointSet?.ClearReadings();
                this.TargetInfoPointSet?.ListOfTargetPointInfos?.Clear();
                this.TargetInfoPointSet = null;
                this.TargetInfoPointSet = new TargetPointInfoCollection();
                foreach (double p in targetPressures)
                {
                    // usingfangroups is enumerated once for each pressure and again below, so it
                    // must be a sequence that can be enumerated more than once. A null sequence
                    // throws here, and false is returned.
                    this.TargetInfoPointSet.CreateAndAddTargetPointUsingDoorFanGroups(p, usingfangroups.ToList(), usingManualEntry, usesAverageOfFans, ref logMsg);
                }
                if (skipCreationOfRangeLines == false)
                {
                    this.TargetInfoPointSet.CreateRangeCollectionsForFanPressureLines(theFPLs, ref logMsg);
                }
                // Counts as multiple fans when there is more than one group, or when a single
                // group holds more than one fan. For example, one group with two fans brings the
                // count to 2 and sets true, while zero groups leaves false.
                bool isMultipleFans = usingfangroups.Count() > 1;
                if (isMultipleFans == false)
                {
                    int tempDoorFanCount = 0;
                    foreach (DoorFanGroupBase fanGrp in usingfangroups.ToList())
                    {
                        tempDoorFanCount = tempDoorFanCount + fanGrp.AllDoorFansInGroup.Count();
                        if (tempDoorFanCount > 1)
                        {
                            isMultipleFans = true;
                            break;
                        }
                    }
                    
                }
                this.SetTestSituation_IsMultipleFans(isMultipleFans);
                // Links the regression of the new collection, so later Clear calls act on the
                // current target set.
                this.DataSetRegression = this.TargetInfoPointSet.TargetSetRegression;
                resultStatus = true;
            }
            catch (Exception)
            {
                resultStatus = false;
            }
            if (resultStatus == true)
            {
                this.RaiseDataChanged();
            }
            return resultStatus;
        }

        /// <summary>
        /// Reads flows for the first target pressure in the list. It returns false when there are
        /// no targets, when the corrected room pressure equals Constants.PressureErrorReturnValue
        /// (theCRP_Pa then keeps that value), or when the lookup fails. Outputs start at 0; an
        /// exception resets only the room pressure and measured flow.
        /// </summary>
        public bool ReturnInducedPressureFlowsForFirstTarget(out double theCRP_Pa, out double measuredFlow_m3h, out double nominalExtrapolatedFlow_m3h, out double tempCorrectedFlow_m3h)
        {
            bool resultStatus = false;
            theCRP_Pa = 0;
            measuredFlow_m3h = 0;
            nominalExtrapolatedFlow_m3h = 0;
            tempCorrectedFlow_m3h = 0;
            double aBaseline = 0;
            try
            {
                List<double> presList = this.TargetInfoPointSet.ReturnListOfTargetPressures();
                if (presList != null && presList.Count > 0)
                {
                    double selPres = presList.First();
                    theCRP_Pa = this.TargetInfoPointSet.ReturnCorrectedRoomPressureForTargetPoint(selPres);
                    resultStatus = theCRP_Pa != Constants.PressureErrorReturnValue;
                    if (resultStatus)
                    {
                        // The static amount and before/after flags are needed by the lookup's ref
                        // parameters but are not passed back to the caller.
                        double forStaticAmt = 0;
                        bool isForBefore = false;
                        bool isForAfter = false;
                        // theCRP_Pa is passed by ref, so this lookup can overwrite the value read
                        // just above.
                        resultStatus = this.TargetInfoPointSet.ReturnFlowsAndRoomPressuresForTargetPoint(selPres, ref aBaseline, ref theCRP_Pa,
                            ref measuredFlow_m3h,  ref nominalExtrapolatedFlow_m3h,  ref tempCorrectedFlow_m3h,
                            ref forStaticAmt,  ref isForBefore,  ref isForAfter);
                    }
                }
                else
                {
                    resultStatus = false;
                }
            }
            catch (Exception)
            {
                theCRP_Pa = 0;
                measuredFlow_m3h = 0;
                resultStatus = false;
            }
            return resultStatus;
        }

        /// <summary>
        /// Builds an empty reading from raw gauge data, as a manual or gauge reading type. It sets
        /// direction and gauge location, the fan situation, measured values and range, and computes
        /// the flow. The reading then goes to the before static list, the after static list, or the
        /// target at targetPressure, checked in that order. The reading is returned whatever the
        /// routing returns.
        /// </summary>
        public ReadingInfoBase AddReadingWithCustomRangeToTargetPointViaRawInfo(ref string logMsg,
            bool isPressurize, bool isInside, int gaugeSerialNumber, float pressureA, float pressureB, int modelIndex, int rangeIndex, 
            decimal fanSpeed, int secondsFromStart, int secondsDwell, float flowCFMFromGauge = 0, 
            GaugeModelEnum gaugeModel = GaugeModelEnum.GaugeTypeUndefined, bool isPrimary = true, int doorFanComboID = 1,
            RangeInfoBase customRange = null, string fanSerialForCustomCoeff = "",
            bool isStaticBefore = false, bool isStaticAfter = false, bool isManuallyEntered = false,
            double targetPressure = 0, bool recalculateTargetTotals = false, bool tubingSetForHouse = true, int doorFanGroup = 1, 
            bool isForMultipleFans = false, int zeroBasedColumnIndex = 0)
        {
            logMsg = logMsg + " TestDataSetObject.AddReadingWithCustomRangeToTargetPointViaRawInfo() ";
            ReadingInfoBase gaugeReadingInfo;
            if (isManuallyEntered == true)
            {
                gaugeReadingInfo = ManuallyEnteredReadingInfo.ReturnEmptyReadingFromRawInfo(gaugeSerialNumber,
                    doorFanComboID, modelIndex, rangeIndex, gaugeModel, isPrimary, customRange, fanSerialForCustomCoeff, doorFanGroup);
            }
            else
            {
                gaugeReadingInfo = GaugeReadingInfo.ReturnEmptyReadingFromRawInfo(gaugeSerialNumber,
                doorFanComboID, modelIndex, rangeIndex, gaugeModel, isPrimary, customRange, fanSerialForCustomCoeff, doorFanGroup);
            }
            

            double theRPM = (double)fanSpeed;
            gaugeReadingInfo.SetTestDirectionAndGaugeLocation(isPressurize, isInside, tubingSetForHouse);
            gaugeReadingInfo.SetIsForMultipleFanSituation(isForMultipleFans);
            float pressureToUse = pressureA;
            if (isStaticBefore == true || isStaticAfter == true)
            {
                // A zero static pressure becomes 0.0001, so a static reading never stores exactly
                // 0: pressureA 0 gives 0.0001, while 2.5 stays 2.5.
                pressureToUse = pressureA == 0 ? 0.0001f : pressureA;
            }
            gaugeReadingInfo.SetLiveMeasuredValues(pressureToUse, pressureB, theRPM,
                flowCFMFromGauge, secondsFromStart, secondsDwell);
            gaugeReadingInfo.SetDeviceAndRangeIndex(modelIndex, rangeIndex, gaugeModel, fanSerialForCustomCoeff, customRange);
            // Flow is computed only after the measured values, device and range have all been set
            // on the reading.
            gaugeReadingInfo.ReadingInfoCalculateFlow();
            if (isStaticBefore == true)
            {
                // A null static point makes the add method look up, or create, the point at
                // zeroBasedColumnIndex.
                this.AddReadingInfoToStaticBefore(gaugeReadingInfo, zeroBasedColumnIndex, ref logMsg, null, recalculateTargetTotals);
            }
            else if (isStaticAfter == true)
            {
                this.AddReadingInfoToStaticAfter(gaugeReadingInfo, zeroBasedColumnIndex, ref logMsg, null, recalculateTargetTotals);
            }
            else
            {
                this.AddReadingInfoToTargetsCollectionAtTarget(gaugeReadingInfo, targetPressure, ref logMsg, recalculateTargetTotals);
            }
            return gaugeReadingInfo;
        }

        /// <summary>
        /// Empties the regression and results before adding, because the new reading makes them
        /// stale. Data-changed fires only when the add succeeds with totals recalculated; a failed
        /// add appends "...not done" to logMsg.
        /// </summary>
        public bool AddReadingInfoToTargetsCollectionAtTarget(ReadingInfoBase incomingReading, double forTargetPressure, ref string logMsg, bool recalculateTargetTotals = true)
        {
            logMsg = logMsg + " TestDataSetObject.AddReadingInfoToTargetsCollectionAtTarget() ";
            bool resultStatus = false;
            if (this.DataSetRegression != null)
            {
                this.DataSetRegression.Clear();
            }
            if (this.DataSetResults != null)
            {
                this.DataSetResults.ClearResults();
            }
            // TargetInfoPointSet is used without a null check; the constructor always creates it.
            resultStatus = this.TargetInfoPointSet.AddReadingInfoToTargetPoint(incomingReading, forTargetPressure, ref logMsg, recalculateTargetTotals);
            if (resultStatus && recalculateTargetTotals)
            {
                this.RaiseDataChanged();
            }else if (resultStatus == false)
            {
                logMsg = logMsg + "...not done";
            }
            return resultStatus;
        }

        /// <summary>
        /// Adds the reading to the given static point, or else to the point at the index in
        /// StaticInfoPointsBefore. A new point, built from the current groups and the reading's
        /// manual flag, is created and appended when the index is negative or past the end. For
        /// example, index 3 with two existing points creates a third point at position 2.
        /// </summary>
        public bool AddReadingInfoToStaticBefore(ReadingInfoBase incomingReading, int zeroBasedIndexOfStaticPoint, ref string logMsg,
            StaticPointInfo incomingStaticPointToUpdate = null, bool recalculateTargetTotals = true)
        {
            bool resultStatus = true;
            logMsg = logMsg + " TestDataSetObject.AddReadingInfoToStaticBefore() ";
            // Static readings change the baseline used for every target, so the regression and
            // results are emptied here too.
            if (this.DataSetRegression != null)
            {
                this.DataSetRegression.Clear();
            }
            if (this.DataSetResults != null)
            {
                this.DataSetResults.ClearResults();
            }
            if (incomingStaticPointToUpdate != null)
            {
                incomingStaticPointToUpdate.AddGaugeReading(incomingReading, ref logMsg, recalculateTargetTotals);
            }
            else
            {
                logMsg = logMsg + "...incoming static point is null so look one up";
                StaticPointInfo pointToUse = null;
                if (zeroBasedIndexOfStaticPoint >= 0)
                {
                    pointToUse = this.StaticInfoPointsBefore.ElementAtOrDefault(zeroBasedIndexOfStaticPoint);
                }
                if (pointToUse == null)
                {
                    logMsg = logMsg + "...looked up static point is null so create one";
                    int aDoorFanGroup = incomingReading.DoorFanGroupID;
                    pointToUse = new StaticPointInfo(GroupsInUse.ReturnListOfGroups(), incomingReading.IsManual);
                    this.StaticInfoPointsBefore.Add(pointToUse);
                }
                pointToUse.AddGaugeReading(incomingReading, ref logMsg, recalculateTargetTotals);
            }
            if (resultStatus & recalculateTargetTotals)
            {
                // The static-data notification is raised only when totals were recalculated, so
                // batches of adds with recalculation off stay silent.
                this.RaiseStaticDataChanged();
            }
            return resultStatus;
        }

        /// <summary>
        /// Works like AddReadingInfoToStaticBefore, but on StaticInfoPointsAfter, including the
        /// append-when-missing lookup by index.
        /// </summary>
        public bool AddReadingInfoToStaticAfter(ReadingInfoBase incomingReading, int zeroBasedIndexOfStaticPoint, ref string logMsg, 
            StaticPointInfo incomingStaticPointToUpdate = null, bool recalculateTargetTotals = true)
        {
            bool resultStatus = true;
            logMsg = logMsg + " TestDataSetObject.AddReadingInfoToStaticAfter() ";
            if (this.DataSetRegression != null)
            {
                this.DataSetRegression.Clear();
            }
            if (this.DataSetResults != null)
            {
                this.DataSetResults.ClearResults();
            }
            if (incomingStaticPointToUpdate != null)
            {
                incomingStaticPointToUpdate.AddGaugeReading(incomingReading, ref logMsg, recalculateTargetTotals);
            }
            else
            {
                logMsg = logMsg + "...incoming static point is null so look one up";
                StaticPointInfo pointToUse = null;
                if (zeroBasedIndexOfStaticPoint >= 0)
                {
                    pointToUse = this.StaticInfoPointsAfter.ElementAtOrDefault(zeroBasedIndexOfStaticPoint);
                }
                if (pointToUse == null)
                {
                    logMsg = logMsg + "...looked up static point is null so create one";
                    int aDoorFanGroup = incomingReading.DoorFanGroupID;
                    // The new point takes a snapshot of GroupsInUse at this moment, together with
                    // the reading's manual flag.
                    pointToUse = new StaticPointInfo(GroupsInUse.ReturnListOfGroups(), incomingReading.IsManual);
                    this.StaticInfoPointsAfter.Add(pointToUse);
                }
                pointToUse.AddGaugeReading(incomingReading, ref logMsg, recalculateTargetTotals);
            }
            if (resultStatus & recalculateTargetTotals)
            {
                this.RaiseStaticDataChanged();
            }
            return resultStatus;
        }
        #endregion //Modify Data Stores
    }
}
