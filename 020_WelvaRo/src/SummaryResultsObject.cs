namespace WelvaRo
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Object to hold results summaries with calculate functions and set of datasets
    /// </summary>
    public class SummaryResultsObject
    {
        private System.ComponentModel.PropertyChangedEventHandler SummaryResultsChanged;
        private ZennoLia.DoorFanTestStandard bp;
        protected bool _ResultsValid;
        protected bool _dataSetResultsValid;
        private double bq;
        private double br;
        private double bs;
        private double bt;
        private double bu;
        private SummaryResultsObject _summaryConvertedForDisplay;

        protected void RaiseResultsChanged()
        {
            // The null check and ?. are redundant together. Either alone makes raising the event
            // with no subscribers a no-op.
            if (this.SummaryResultsChanged != null)
            {
                this.SummaryResultsChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("SummaryResultsChanged"));
            }
        }

        private ZennoLia.DoorFanTestStandard StandardEnum { set { bp = value; } }

        public double NumberOfStoreys { get; protected set; } = 1;

        /// <summary>
        /// List of test data results that this summary is built from: for each test that is performed (pressurize, depressurize, pressurize, depressurize)
        /// </summary>
        public List<TestDataSetObject> AllSets { get; private set; } = new List<TestDataSetObject>();
        /// <summary>
        /// Unit set that is used at creation: results are retained in this unit type
        /// </summary>
        public CommonCalcApp.UnitSet SummaryUnitSet { get; private set; } = new CommonCalcApp.UnitSet(CommonCalcApp.UnitType.SI);
        protected CommonCalcApp.UnitSet _unitSetForDisplay = new CommonCalcApp.UnitSet(CommonCalcApp.UnitType.SI);

        #region Constructors
        /// <summary>
        /// Consructor that takes in an existing object and pulls information forward from it
        /// As the passed in summary may have all datasets and those datasets also refer to multiple tests, this doesn't copy that information so it
        /// should't be used for serialization as is.
        /// </summary>
        public SummaryResultsObject(SummaryResultsObject anObject, SummaryResultsObject convertedResults = null)
        {
            // The copy shares the AllSets list by reference and copies every value as stored. It
            // does no unit conversion; the display method converts afterwards.
            _summaryConvertedForDisplay = convertedResults;
            _unitSetForDisplay = anObject.SummaryUnitSetForDisplay;
            // pull in unit sets
            SummaryUnitSet = anObject.SummaryUnitSet;

            CalculateSummaryBasedOnDifference = anObject.CalculateSummaryBasedOnDifference;

            AllSets = anObject.AllSets;
            // Reference pressures are re-read from the shared list's first set instead of being
            // copied from the source object.
            SetOverallReferencePressuresUsed();

            // pull in bulk building properties
            EnvelopeArea = anObject.EnvelopeArea;
            FloorArea = anObject.FloorArea;
            ConditionedFloorArea = anObject.ConditionedFloorArea;
            Volume = anObject.Volume;
            VolumeMeasurementError = anObject.VolumeMeasurementError;
            AreaMeasurementError = anObject.AreaMeasurementError;
            FloorAreaMeasurementError = anObject.FloorAreaMeasurementError;

            // pull in validity information
            DataSetResultsValid = anObject.DataSetResultsValid;
            ResultsValid = anObject.ResultsValid;

            // pull in pressurize results
            PressurizeSummaryCalculated = anObject.PressurizeSummaryCalculated;
            DePressurizeSummaryCalculated = anObject.DePressurizeSummaryCalculated;
            OverallSummaryCalculated = anObject.OverallSummaryCalculated;

            // pull in overall summary calculated values
            OverallSlope = anObject.OverallSlope;
            OverallInterceptC = anObject.OverallInterceptC;
            OverallCorrelationR = anObject.OverallCorrelationR;
            OverallCorrelationR2 = anObject.OverallCorrelationR2;

            OverallFlowResult = anObject.OverallFlowResult;
            OverallFlowUncertainty = anObject.OverallFlowUncertainty;
            OverallFlowLowerConfidence = anObject.OverallFlowLowerConfidence;
            OverallFlowUpperConfidence = anObject.OverallFlowUpperConfidence;

            OverallFlowAtACHRefResult = anObject.OverallFlowAtACHRefResult;
            OverallFlowAtACHRefUncertainty = anObject.OverallFlowAtACHRefUncertainty;
            OverallFlowAtACHRefLowerConfidence = anObject.OverallFlowAtACHRefLowerConfidence;
            OverallFlowAtACHRefUpperConfidence = anObject.OverallFlowAtACHRefUpperConfidence;

            OverallFlowAtFlowPerAreaRefResult = anObject.OverallFlowAtFlowPerAreaRefResult;
            OverallFlowAtFlowPerAreaRefUncertainty = anObject.OverallFlowAtFlowPerAreaRefUncertainty;
            OverallFlowAtFlowPerAreaRefLowerConfidence = anObject.OverallFlowAtFlowPerAreaRefLowerConfidence;
            OverallFlowAtFlowPerAreaRefUpperConfidence = anObject.OverallFlowAtFlowPerAreaRefUpperConfidence;

            OverallEQLAResult = anObject.OverallEQLAResult;
            OverallEQLAUncertainty = anObject.OverallEQLAUncertainty;
            OverallEQLALowerConfidence = anObject.OverallEQLALowerConfidence;
            OverallEQLAUpperConfidence = anObject.OverallEQLAUpperConfidence;

            OverallEFLAResult = anObject.OverallEFLAResult;
            OverallEFLAUncertainty = anObject.OverallEFLAUncertainty;
            OverallEFLALowerConfidence = anObject.OverallEFLALowerConfidence;
            OverallEFLAUpperConfidence = anObject.OverallEFLAUpperConfidence;

            OverallFlowPerEnvelopeAreaResult = anObject.OverallFlowPerEnvelopeAreaResult;
            OverallFlowPerEnvelopeAreaUncertainty = anObject.OverallFlowPerEnvelopeAreaUncertainty;
            OverallFlowPerEnvelopeAreaLowerConfidence = anObject.OverallFlowPerEnvelopeAreaLowerConfidence;
            OverallFlowPerEnvelopeAreaUpperConfidence = anObject.OverallFlowPerEnvelopeAreaUpperConfidence;
            OverallFlowPerFloorAreaResult = anObject.OverallFlowPerFloorAreaResult;
            OverallFlowPerFloorAreaUncertainty = anObject.OverallFlowPerFloorAreaUncertainty;
            OverallFlowPerFloorAreaLowerConfidence = anObject.OverallFlowPerFloorAreaLowerConfidence;
            OverallFlowPerFloorAreaUpperConfidence = anObject.OverallFlowPerFloorAreaUpperConfidence;

            OverallACHResult = anObject.OverallACHResult;
            OverallACHUncertainty = anObject.OverallACHUncertainty;
            OverallACHLowerConfidence = anObject.OverallACHLowerConfidence;
            OverallACHUpperConfidence = anObject.OverallACHUpperConfidence;

            OverallEFLAPerEnvelopeAreaResult = anObject.OverallEFLAPerEnvelopeAreaResult;
            OverallEFLAPerEnvelopeAreaUncertainty = anObject.OverallEFLAPerEnvelopeAreaUncertainty;
            OverallEFLAPerEnvelopeAreaLowerConfidence = anObject.OverallEFLAPerEnvelopeAreaLowerConfidence;
            OverallEFLAPerEnvelopeAreaUpperConfidence = anObject.OverallEFLAPerEnvelopeAreaUpperConfidence;
            OverallEFLAPerFloorAreaResult = anObject.OverallEFLAPerFloorAreaResult;
            OverallEFLAPerFloorAreaUncertainty = anObject.OverallEFLAPerFloorAreaUncertainty;
            OverallEFLAPerFloorAreaLowerConfidence = anObject.OverallEFLAPerFloorAreaLowerConfidence;
            OverallEFLAPerFloorAreaUpperConfidence = anObject.OverallEFLAPerFloorAreaUpperConfidence;

            OverallEQLAPerEnvelopeAreaResult = anObject.OverallEQLAPerEnvelopeAreaResult;
            OverallEQLAPerEnvelopeAreaUncertainty = anObject.OverallEQLAPerEnvelopeAreaUncertainty;
            OverallEQLAPerEnvelopeAreaLowerConfidence = anObject.OverallEQLAPerEnvelopeAreaLowerConfidence;
            OverallEQLAPerEnvelopeAreaUpperConfidence = anObject.OverallEQLAPerEnvelopeAreaUpperConfidence;
            OverallEQLAPerFloorAreaResult = anObject.OverallEQLAPerFloorAreaResult;
            OverallEQLAPerFloorAreaUncertainty = anObject.OverallEQLAPerFloorAreaUncertainty;
            OverallEQLAPerFloorAreaLowerConfidence = anObject.OverallEQLAPerFloorAreaLowerConfidence;
            OverallEQLAPerFloorAreaUpperConfidence = anObject.OverallEQLAPerFloorAreaUpperConfidence;

            // pressurize calculated values
            PressurizeSlope = anObject.PressurizeSlope;
            PressurizeInterceptC = anObject.PressurizeInterceptC;
            PressurizeCorrelationR = anObject.PressurizeCorrelationR;
            PressurizeCorrelationR2 = anObject.PressurizeCorrelationR2;

            PressurizeFlowResult = anObject.PressurizeFlowResult;
            PressurizeFlowUncertainty = anObject.PressurizeFlowUncertainty;
            PressurizeFlowLowerConfidence = anObject.PressurizeFlowLowerConfidence;
            PressurizeFlowUpperConfidence = anObject.PressurizeFlowUpperConfidence;

            PressurizeFlowAtACHRefResult = anObject.PressurizeFlowAtACHRefResult;
            PressurizeFlowAtACHRefUncertainty = anObject.PressurizeFlowAtACHRefUncertainty;
            PressurizeFlowAtACHRefLowerConfidence = anObject.PressurizeFlowAtACHRefLowerConfidence;
            PressurizeFlowAtACHRefUpperConfidence = anObject.PressurizeFlowAtACHRefUpperConfidence;

            PressurizeFlowAtFlowPerAreaRefResult = anObject.PressurizeFlowAtFlowPerAreaRefResult;
            PressurizeFlowAtFlowPerAreaRefUncertainty = anObject.PressurizeFlowAtFlowPerAreaRefUncertainty;
            PressurizeFlowAtFlowPerAreaRefLowerConfidence = anObject.PressurizeFlowAtFlowPerAreaRefLowerConfidence;
            PressurizeFlowAtFlowPerAreaRefUpperConfidence = anObject.PressurizeFlowAtFlowPerAreaRefUpperConfidence;

            PressurizeEQLAResult = anObject.PressurizeEQLAResult;
            PressurizeEQLAUncertainty = anObject.PressurizeEQLAUncertainty;
            PressurizeEQLALowerConfidence = anObject.PressurizeEQLALowerConfidence;
            PressurizeEQLAUpperConfidence = anObject.PressurizeEQLAUpperConfidence;

            PressurizeEFLAResult = anObject.PressurizeEFLAResult;
            PressurizeEFLAUncertainty = anObject.PressurizeEFLAUncertainty;
            PressurizeEFLALowerConfidence = anObject.PressurizeEFLALowerConfidence;
            PressurizeEFLAUpperConfidence = anObject.PressurizeEFLAUpperConfidence;

            PressurizeFlowPerEnvelopeAreaResult = anObject.PressurizeFlowPerEnvelopeAreaResult;
            PressurizeFlowPerEnvelopeAreaUncertainty = anObject.PressurizeFlowPerEnvelopeAreaUncertainty;
            PressurizeFlowPerEnvelopeAreaLowerConfidence = anObject.PressurizeFlowPerEnvelopeAreaLowerConfidence;
            PressurizeFlowPerEnvelopeAreaUpperConfidence = anObject.PressurizeFlowPerEnvelopeAreaUpperConfidence;
            PressurizeFlowPerFloorAreaResult = anObject.PressurizeFlowPerFloorAreaResult;
            PressurizeFlowPerFloorAreaUncertainty = anObject.PressurizeFlowPerFloorAreaUncertainty;
            PressurizeFlowPerFloorAreaLowerConfidence = anObject.PressurizeFlowPerFloorAreaLowerConfidence;
            PressurizeFlowPerFloorAreaUpperConfidence = anObject.PressurizeFlowPerFloorAreaUpperConfidence;

            PressurizeACHResult = anObject.PressurizeACHResult;
            PressurizeACHUncertainty = anObject.PressurizeACHUncertainty;
            PressurizeACHLowerConfidence = anObject.PressurizeACHLowerConfidence;
            PressurizeACHUpperConfidence = anObject.PressurizeACHUpperConfidence;

            PressurizeEFLAPerEnvelopeAreaResult = anObject.PressurizeEFLAPerEnvelopeAreaResult;
            PressurizeEFLAPerEnvelopeAreaUncertainty = anObject.PressurizeEFLAPerEnvelopeAreaUncertainty;
            PressurizeEFLAPerEnvelopeAreaLowerConfidence = anObject.PressurizeEFLAPerEnvelopeAreaLowerConfidence;
            PressurizeEFLAPerEnvelopeAreaUpperConfidence = anObject.PressurizeEFLAPerEnvelopeAreaUpperConfidence;
            PressurizeEFLAPerFloorAreaResult = anObject.PressurizeEFLAPerFloorAreaResult;
            PressurizeEFLAPerFloorAreaUncertainty = anObject.PressurizeEFLAPerFloorAreaUncertainty;
            PressurizeEFLAPerFloorAreaLowerConfidence = anObject.PressurizeEFLAPerFloorAreaLowerConfidence;
            PressurizeEFLAPerFloorAreaUpperConfidence = anObject.PressurizeEFLAPerFloorAreaUpperConfidence;

            PressurizeEQLAPerEnvelopeAreaResult = anObject.PressurizeEQLAPerEnvelopeAreaResult;
            PressurizeEQLAPerEnvelopeAreaUncertainty = anObject.PressurizeEQLAPerEnvelopeAreaUncertainty;
            PressurizeEQLAPerEnvelopeAreaLowerConfidence = anObject.PressurizeEQLAPerEnvelopeAreaLowerConfidence;
            PressurizeEQLAPerEnvelopeAreaUpperConfidence = anObject.PressurizeEQLAPerEnvelopeAreaUpperConfidence;
            PressurizeEQLAPerFloorAreaResult = anObject.PressurizeEQLAPerFloorAreaResult;
            PressurizeEQLAPerFloorAreaUncertainty = anObject.PressurizeEQLAPerFloorAreaUncertainty;
            PressurizeEQLAPerFloorAreaLowerConfidence = anObject.PressurizeEQLAPerFloorAreaLowerConfidence;
            PressurizeEQLAPerFloorAreaUpperConfidence = anObject.PressurizeEQLAPerFloorAreaUpperConfidence;

            // depressurize calculated values
            DePressurizeSlope = anObject.DePressurizeSlope;
            DePressurizeInterceptC = anObject.DePressurizeInterceptC;
            DePressurizeCorrelationR = anObject.DePressurizeCorrelationR;
            DePressurizeCorrelationR2 = anObject.DePressurizeCorrelationR2;

            DePressurizeFlowResult = anObject.DePressurizeFlowResult;
            DePressurizeFlowUncertainty = anObject.DePressurizeFlowUncertainty;
            DePressurizeFlowLowerConfidence = anObject.DePressurizeFlowLowerConfidence;
            DePressurizeFlowUpperConfidence = anObject.DePressurizeFlowUpperConfidence;

            DePressurizeFlowAtACHRefResult = anObject.DePressurizeFlowAtACHRefResult;
            DePressurizeFlowAtACHRefUncertainty = anObject.DePressurizeFlowAtACHRefUncertainty;
            DePressurizeFlowAtACHRefLowerConfidence = anObject.DePressurizeFlowAtACHRefLowerConfidence;
            DePressurizeFlowAtACHRefUpperConfidence = anObject.DePressurizeFlowAtACHRefUpperConfidence;

            DePressurizeFlowAtFlowPerAreaRefResult = anObject.DePressurizeFlowAtFlowPerAreaRefResult;
            DePressurizeFlowAtFlowPerAreaRefUncertainty = anObject.DePressurizeFlowAtFlowPerAreaRefUncertainty;
            DePressurizeFlowAtFlowPerAreaRefLowerConfidence = anObject.DePressurizeFlowAtFlowPerAreaRefLowerConfidence;
            DePressurizeFlowAtFlowPerAreaRefUpperConfidence = anObject.DePressurizeFlowAtFlowPerAreaRefUpperConfidence;

            DePressurizeEQLAResult = anObject.DePressurizeEQLAResult;
            DePressurizeEQLAUncertainty = anObject.DePressurizeEQLAUncertainty;
            DePressurizeEQLALowerConfidence = anObject.DePressurizeEQLALowerConfidence;
            DePressurizeEQLAUpperConfidence = anObject.DePressurizeEQLAUpperConfidence;

            DePressurizeEFLAResult = anObject.DePressurizeEFLAResult;
            DePressurizeEFLAUncertainty = anObject.DePressurizeEFLAUncertainty;
            DePressurizeEFLALowerConfidence = anObject.DePressurizeEFLALowerConfidence;
            DePressurizeEFLAUpperConfidence = anObject.DePressurizeEFLAUpperConfidence;

            DePressurizeFlowPerEnvelopeAreaResult = anObject.DePressurizeFlowPerEnvelopeAreaResult;
            DePressurizeFlowPerEnvelopeAreaUncertainty = anObject.DePressurizeFlowPerEnvelopeAreaUncertainty;
            DePressurizeFlowPerEnvelopeAreaLowerConfidence = anObject.DePressurizeFlowPerEnvelopeAreaLowerConfidence;
            DePressurizeFlowPerEnvelopeAreaUpperConfidence = anObject.DePressurizeFlowPerEnvelopeAreaUpperConfidence;
            DePressurizeFlowPerFloorAreaResult = anObject.DePressurizeFlowPerFloorAreaResult;
            DePressurizeFlowPerFloorAreaUncertainty = anObject.DePressurizeFlowPerFloorAreaUncertainty;
            DePressurizeFlowPerFloorAreaLowerConfidence = anObject.DePressurizeFlowPerFloorAreaLowerConfidence;
            DePressurizeFlowPerFloorAreaUpperConfidence = anObject.DePressurizeFlowPerFloorAreaUpperConfidence;

            DePressurizeACHResult = anObject.DePressurizeACHResult;
            DePressurizeACHUncertainty = anObject.DePressurizeACHUncertainty;
            DePressurizeACHLowerConfidence = anObject.DePressurizeACHLowerConfidence;
            DePressurizeACHUpperConfidence = anObject.DePressurizeACHUpperConfidence;

            DePressurizeEFLAPerEnvelopeAreaResult = anObject.DePressurizeEFLAPerEnvelopeAreaResult;
            DePressurizeEFLAPerEnvelopeAreaUncertainty = anObject.DePressurizeEFLAPerEnvelopeAreaUncertainty;
            DePressurizeEFLAPerEnvelopeAreaLowerConfidence = anObject.DePressurizeEFLAPerEnvelopeAreaLowerConfidence;
            DePressurizeEFLAPerEnvelopeAreaUpperConfidence = anObject.DePressurizeEFLAPerEnvelopeAreaUpperConfidence;
            DePressurizeEFLAPerFloorAreaResult = anObject.DePressurizeEFLAPerFloorAreaResult;
            DePressurizeEFLAPerFloorAreaUncertainty = anObject.DePressurizeEFLAPerFloorAreaUncertainty;
            DePressurizeEFLAPerFloorAreaLowerConfidence = anObject.DePressurizeEFLAPerFloorAreaLowerConfidence;
            DePressurizeEFLAPerFloorAreaUpperConfidence = anObject.DePressurizeEFLAPerFloorAreaUpperConfidence;

            DePressurizeEQLAPerEnvelopeAreaResult = anObject.DePressurizeEQLAPerEnvelopeAreaResult;
            DePressurizeEQLAPerEnvelopeAreaUncertainty = anObject.DePressurizeEQLAPerEnvelopeAreaUncertainty;
            DePressurizeEQLAPerEnvelopeAreaLowerConfidence = anObject.DePressurizeEQLAPerEnvelopeAreaLowerConfidence;
            DePressurizeEQLAPerEnvelopeAreaUpperConfidence = anObject.DePressurizeEQLAPerEnvelopeAreaUpperConfidence;
            DePressurizeEQLAPerFloorAreaResult = anObject.DePressurizeEQLAPerFloorAreaResult;
            DePressurizeEQLAPerFloorAreaUncertainty = anObject.DePressurizeEQLAPerFloorAreaUncertainty;
            DePressurizeEQLAPerFloorAreaLowerConfidence = anObject.DePressurizeEQLAPerFloorAreaLowerConfidence;
            DePressurizeEQLAPerFloorAreaUpperConfidence = anObject.DePressurizeEQLAPerFloorAreaUpperConfidence;
        }

        /// <summary>
        /// Defaulted constructor
        /// </summary>
        public SummaryResultsObject(IEnumerable<TestDataSetObject> allSets)
        {
            // The input is materialised once so the direction filters work on a stable list.
            AllSets = allSets.ToList();
            SetInitialData();

            // set standard based on datasets
            if (AllSets.Count > 0) StandardEnum = AllSets[0].StandardUsedToCalculateResults.StandardEnum;

            SetOverallReferencePressuresUsed();
        }

        /// <summary>
        /// Set initial/default data
        /// </summary>
        private void SetInitialData()
        {
            ResultsValid = false;
            CalculateSummaryBasedOnDifference = false;
            ClearResults();
        }
        #endregion

        #region Results Validity and Calculated
        /// <summary>
        /// If results have been calculated and are valid
        /// </summary>
        public bool ResultsValid
        {
            get => this._ResultsValid;
            protected set
            {
                // The change is compared before assigning so the event fires only on a real
                // transition.
                bool x = this._ResultsValid != value;
                this._ResultsValid = value;
                if (x)
                    RaiseResultsChanged();
            }
        }
        /// <summary>
        /// If the individual calculated test summaries are valid
        /// </summary>
        public bool DataSetResultsValid
        {
            get => this._dataSetResultsValid;
            protected set
            {
                bool x = this._dataSetResultsValid != value;
                this._dataSetResultsValid = value;
                if (x)
                    RaiseResultsChanged();
            }
        }
        /// <summary>
        /// Overall summary has been calculated
        /// </summary>
        public bool OverallSummaryCalculated { get; protected set; }
        /// <summary>
        /// Summary of pressurize has been calculated
        /// </summary>
        public bool PressurizeSummaryCalculated { get; protected set; }
        /// <summary>
        /// Summary of depressurize has been calculated
        /// </summary>
        public bool DePressurizeSummaryCalculated { get; protected set; }

        #endregion

        #region Overall results reference pressure
        /// <summary>
        /// Pressure used to correct flows from the regessions (usually 50Pa). Not shown in GUI because the GUI needs to know whicht the values are for which reference pressure it is.
        /// </summary>
        protected double ReferencePaFlow { set => bq = value; }
        /// <summary>
        /// Pressure used to calculate EQLA (usually 4Pa). Not shown in GUI because the GUI needs to know whicht the values are for which reference pressure it is.
        /// </summary>
        protected double ReferencePaEQLA { set => br = value; }
        /// <summary>
        /// Pressure used to calculate EFLA (usually 4Pa). Not shown in GUI because the GUI needs to know whicht the values are for which reference pressure it is.
        /// </summary>
        protected double ReferencePaEFLA { set => bs = value; }
        /// <summary>
        /// Pressure used to calculate ACH
        /// </summary>
        protected double ReferencePaACH { set => bt = value; }
        /// <summary>
        /// Pressure used to compare flow per area
        /// </summary>
        protected double ReferencePaFlowPerArea { set => bu = value; }
        #endregion


        #region Support for Get Datasets
        /// <summary>
        /// Lists filtered to each pressure direction
        /// </summary>
        public List<TestDataSetObject> PressurizeSets
        {
            // A null AllSets yields an empty list, and null sets or sets without a TestSituation
            // are excluded. Each call builds a new list, so adding to the result does not change
            // AllSets.
            get => this.AllSets == null ? new List<TestDataSetObject>() : this.AllSets.Where(s => s?.TestSituation?.IsPressurizeDirection == true).ToList();
        }

        /// <summary>
        /// Lists filtered to each pressure direction
        /// </summary>
        public List<TestDataSetObject> DePressurizeSets
        {
            // A set is depressurize only when its TestSituation exists and is not in the
            // pressurize direction. A set with a null TestSituation therefore appears in neither
            // list.
            get => this.AllSets == null ? new List<TestDataSetObject>() : this.AllSets.Where(s => s?.TestSituation != null && !s.TestSituation.IsPressurizeDirection).ToList();
        }
        #endregion

        /// <summary>
        /// Calculate difference (pressurize-depressurize) summaries or average both pressurize and depressurize summaries
        /// </summary>
        public bool CalculateSummaryBasedOnDifference { get; set; }

        /// <summary>
        /// Returns the first set's pressure and flows
        /// </summary>
        /// <param name="forPressurizeSet"></param>
        /// <param name="correctedRoomPressure_Pa"></param>
        /// <param name="measuredFlow_m3h"></param>
        /// <param name="adjustedFlow_m3h"></param>
        /// <param name="correctedFlow_m3h"></param>
        /// <returns></returns>
        public bool ReturnFirstInducedPressureAndFlows(bool forPressurizeSet, out double correctedRoomPressure_Pa, out double measuredFlow_m3h, out double adjustedFlow_m3h, out double correctedFlow_m3h)
        {
            correctedRoomPressure_Pa = 0;
            measuredFlow_m3h = 0;
            adjustedFlow_m3h = 0;
            correctedFlow_m3h = 0;

            bool retBool = false;
            // return first flow and pressure for first of set from sets
            foreach (TestDataSetObject x in forPressurizeSet ? this.PressurizeSets : this.DePressurizeSets)
            {
                if (x != null)
                {
                    retBool = x.ReturnInducedPressureFlowsForFirstTarget(out correctedRoomPressure_Pa, out measuredFlow_m3h, out adjustedFlow_m3h, out correctedFlow_m3h);
                    if (retBool)
                    {
                        break;
                    }
                }
            }

            return retBool;
        }

        #region Conversion Support
        /// <summary>
        /// CommonCalcApp.Unit set that is used for display: values will be converted to this unitset before display
        /// </summary>
        public CommonCalcApp.UnitSet SummaryUnitSetForDisplay { get => this._unitSetForDisplay; }
        /// <summary>
        /// CommonCalcApp.Unit set that is used for display: values will be converted to this unitset before display
        /// </summary>
        protected SummaryResultsObject SummaryConvertedForDisplay { set => _summaryConvertedForDisplay = value; }

        /// <summary>
        /// Method to convert the summary results to a pre-detemined unit set to be used for display
        /// </summary>
        /// <returns></returns>
        public virtual SummaryResultsObject ReturnSummaryResultsInDisplayUnits(CommonCalcApp.UnitSet targetUnitSet = null)
        {
            // update the internal unit set for displaying
            CommonCalcApp.UnitSet newUnitSet = (targetUnitSet == null) ? _unitSetForDisplay : targetUnitSet;
            // The chosen target is stored so that later calls without an argument reuse the last
            // display unit set.
            _unitSetForDisplay = newUnitSet;

            // check if the summary results has been made, make if not
            SummaryResultsObject newDisplayableResults = _summaryConvertedForDisplay ?? new SummaryResultsObject(this, _summaryConvertedForDisplay);

            // Only valid results are converted. Otherwise the copy is returned with unconverted
            // values.
            if (this.ResultsValid)
            {
                // update summaries with intercepts
                newDisplayableResults.PressurizeInterceptC = CommonCalcApp.Conversion.UnitConvert(PressurizeInterceptC, SummaryUnitSet.FlowUnit.UnitEnum,
                    newUnitSet.FlowUnit.UnitEnum);
                newDisplayableResults.DePressurizeInterceptC = CommonCalcApp.Conversion.UnitConvert(DePressurizeInterceptC, SummaryUnitSet.FlowUnit.UnitEnum,
                    newUnitSet.FlowUnit.UnitEnum);
                newDisplayableResults.OverallInterceptC = CommonCalcApp.Conversion.UnitConvert(OverallInterceptC, SummaryUnitSet.FlowUnit.UnitEnum,
                    newUnitSet.FlowUnit.UnitEnum);

                // update value in depressurize results: only if they have been calculated
                updateDePressurizeSummaryResultsForUnits(newUnitSet, ref newDisplayableResults);

                // update value in pressurize results: only if they have been calculated
                updatePressurizeSummaryResultsForUnits(newUnitSet, ref newDisplayableResults);

                // update overall values: only if they have been calculated
                updateOverallSummaryResultsForUnits(newUnitSet, ref newDisplayableResults);
            } // end if summary results valid

            return newDisplayableResults;
        }
        #region Child Conversion Update
        /// <summary>
        /// Should override for each level return because each report is a little different
        /// </summary>
        /// <param name="targetUnitSet"></param>
        /// <param name="newDisplayableResults"></param>
        protected virtual void updatePressurizeSummaryResultsForUnits(CommonCalcApp.UnitSet targetUnitSet, ref SummaryResultsObject newDisplayableResults)
        {
            // convert envelope area
            double newEnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.EnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert floor area
            double newFloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.FloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert conditioned floor area
            double newCondArea = CommonCalcApp.Conversion.UnitConvert(ConditionedFloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);

            // values: convert each result individually
            // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
            // conf - lower and upper for all the result values and uncertainties
            newDisplayableResults.PressurizeFlowResult = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowLowerConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowUpperConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtACHRefResult = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtACHRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtACHRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtACHRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtACHRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtACHRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtFlowPerAreaRefResult = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtFlowPerAreaRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtFlowPerAreaRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtFlowPerAreaRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.PressurizeFlowAtFlowPerAreaRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeFlowAtFlowPerAreaRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            // Per-area values are recomputed from the converted flow at the flow-per-area
            // reference, not converted from the stored per-area values. The zero check uses the
            // unconverted area, so a zero area gives 0 and not infinity.
            newDisplayableResults.PressurizeFlowPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.PressurizeFlowAtFlowPerAreaRefResult / newEnvelopeArea
                ;
            newDisplayableResults.PressurizeFlowPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.PressurizeFlowAtFlowPerAreaRefResult / newFloorArea;
            double lowerConf = 0;
            double upperConf = 0;
            // The confidence limits are rebuilt from the stored uncertainty around the newly
            // converted value.
            bool worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeFlowPerEnvelopeAreaUncertainty, newDisplayableResults.PressurizeFlowPerEnvelopeAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.PressurizeFlowPerEnvelopeAreaLowerConfidence = worked ? lowerConf : 0;
            // If the calculator fails, the bounds fall back to 0 and twice the result. For
            // example, a result of 3 gives bounds of 0 and 6.
            newDisplayableResults.PressurizeFlowPerEnvelopeAreaUpperConfidence = worked ? upperConf : newDisplayableResults.PressurizeFlowPerEnvelopeAreaResult * 2;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeFlowPerFloorAreaUncertainty, newDisplayableResults.PressurizeFlowPerFloorAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.PressurizeFlowPerFloorAreaLowerConfidence = worked ? lowerConf : 0;
            newDisplayableResults.PressurizeFlowPerFloorAreaUpperConfidence = worked ? upperConf : newDisplayableResults.PressurizeFlowPerFloorAreaResult * 2;
            newDisplayableResults.PressurizeEQLAResult = CommonCalcApp.Conversion.UnitConvert(PressurizeEQLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.PressurizeEQLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeEQLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.PressurizeEQLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeEQLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.PressurizeEFLAResult = CommonCalcApp.Conversion.UnitConvert(PressurizeEFLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.PressurizeEFLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeEFLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.PressurizeEFLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(PressurizeEFLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            // per area: EQLA/EFLA - EA/FA
            newDisplayableResults.PressurizeEQLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.PressurizeEQLAResult / newEnvelopeArea;
            newDisplayableResults.PressurizeEFLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.PressurizeEFLAResult / newEnvelopeArea;
            newDisplayableResults.PressurizeEQLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.PressurizeEQLAResult / newFloorArea;
            newDisplayableResults.PressurizeEFLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.PressurizeEFLAResult / newFloorArea;
            // values and confidences
            double lowerEQLAEnv = 0, lowerEFLAEnv = 0, lowerEQLAFl = 0, lowerEFLAFl = 0;
            double upperEQLAEnv = 0, upperEFLAEnv = 0, upperEQLAFl = 0, upperEFLAFl = 0;
            // per envelope area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeEQLAPerEnvelopeAreaUncertainty, newDisplayableResults.PressurizeEQLAPerEnvelopeAreaResult, ref lowerEQLAEnv, ref upperEQLAEnv);
            newDisplayableResults.PressurizeEQLAPerEnvelopeAreaLowerConfidence = worked ? lowerEQLAEnv : 0;
            newDisplayableResults.PressurizeEQLAPerEnvelopeAreaUpperConfidence = worked ? upperEQLAEnv : 2 * newDisplayableResults.PressurizeEQLAPerEnvelopeAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeEFLAPerEnvelopeAreaUncertainty, newDisplayableResults.PressurizeEFLAPerEnvelopeAreaResult, ref lowerEFLAEnv, ref upperEFLAEnv);
            newDisplayableResults.PressurizeEFLAPerEnvelopeAreaLowerConfidence = worked ? lowerEFLAEnv : 0;
            newDisplayableResults.PressurizeEFLAPerEnvelopeAreaUpperConfidence = worked ? upperEFLAEnv : 2 * newDisplayableResults.PressurizeEFLAPerEnvelopeAreaResult;;
            // per floor area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeEQLAPerFloorAreaUncertainty, newDisplayableResults.PressurizeEQLAPerFloorAreaResult, ref lowerEQLAFl, ref upperEQLAFl);
            newDisplayableResults.PressurizeEQLAPerFloorAreaLowerConfidence = worked ? lowerEQLAFl : 0;
            newDisplayableResults.PressurizeEQLAPerFloorAreaUpperConfidence = worked ? upperEQLAFl : 2 * newDisplayableResults.PressurizeEQLAPerFloorAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(PressurizeEFLAPerFloorAreaUncertainty, newDisplayableResults.PressurizeEFLAPerFloorAreaResult, ref lowerEFLAFl, ref upperEFLAFl);
            newDisplayableResults.PressurizeEFLAPerFloorAreaLowerConfidence = worked ? lowerEFLAFl : 0;
            newDisplayableResults.PressurizeEFLAPerFloorAreaUpperConfidence = worked ? upperEFLAFl : 2 * newDisplayableResults.PressurizeEFLAPerFloorAreaResult;;
        }

        /// <summary>
        /// Should override for each level return because each report is a little different
        /// </summary>
        /// <param name="targetUnitSet"></param>
        /// <param name="newDisplayableResults"></param>
        protected virtual void updateDePressurizeSummaryResultsForUnits(CommonCalcApp.UnitSet targetUnitSet, ref SummaryResultsObject newDisplayableResults)
        {
            // convert envelope area
            double newEnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.EnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert floor area
            double newFloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.FloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert conditioned floor area
            double newCondArea = CommonCalcApp.Conversion.UnitConvert(ConditionedFloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);

            // values: convert each result individually
            // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
            // conf - lower and upper for all the result values and uncertainties
            newDisplayableResults.DePressurizeFlowResult = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowLowerConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowUpperConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtACHRefResult = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtACHRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtACHRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtACHRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtACHRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtACHRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtFlowPerAreaRefResult = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtFlowPerAreaRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtFlowPerAreaRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtFlowPerAreaRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.DePressurizeFlowAtFlowPerAreaRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeFlowAtFlowPerAreaRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            // This uses the same rules as the pressurize block: recompute from the converted flow,
            // guard zero area, and fall back to bounds of 0 and twice the result.
            newDisplayableResults.DePressurizeFlowPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.DePressurizeFlowAtFlowPerAreaRefResult / newEnvelopeArea
                ;
            newDisplayableResults.DePressurizeFlowPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.DePressurizeFlowAtFlowPerAreaRefResult / newFloorArea;
            double lowerConf = 0;
            double upperConf = 0;
            bool worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeFlowPerEnvelopeAreaUncertainty, newDisplayableResults.DePressurizeFlowPerEnvelopeAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.DePressurizeFlowPerEnvelopeAreaLowerConfidence = worked ? lowerConf : 0;
            newDisplayableResults.DePressurizeFlowPerEnvelopeAreaUpperConfidence = worked ? upperConf : newDisplayableResults.DePressurizeFlowPerEnvelopeAreaResult * 2;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeFlowPerFloorAreaUncertainty, newDisplayableResults.DePressurizeFlowPerFloorAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.DePressurizeFlowPerFloorAreaLowerConfidence = worked ? lowerConf : 0;
            newDisplayableResults.DePressurizeFlowPerFloorAreaUpperConfidence = worked ? upperConf : newDisplayableResults.DePressurizeFlowPerFloorAreaResult * 2;
            newDisplayableResults.DePressurizeEQLAResult = CommonCalcApp.Conversion.UnitConvert(DePressurizeEQLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.DePressurizeEQLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeEQLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.DePressurizeEQLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeEQLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.DePressurizeEFLAResult = CommonCalcApp.Conversion.UnitConvert(DePressurizeEFLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.DePressurizeEFLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeEFLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.DePressurizeEFLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(DePressurizeEFLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            // per area: EQLA/EFLA - EA/FA
            newDisplayableResults.DePressurizeEQLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.DePressurizeEQLAResult / newEnvelopeArea;
            newDisplayableResults.DePressurizeEFLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.DePressurizeEFLAResult / newEnvelopeArea;
            newDisplayableResults.DePressurizeEQLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.DePressurizeEQLAResult / newFloorArea;
            newDisplayableResults.DePressurizeEFLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.DePressurizeEFLAResult / newFloorArea;
            // values and confidences
            double lowerEQLAEnv = 0, lowerEFLAEnv = 0, lowerEQLAFl = 0, lowerEFLAFl = 0;
            double upperEQLAEnv = 0, upperEFLAEnv = 0, upperEQLAFl = 0, upperEFLAFl = 0;
            // per envelope area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeEQLAPerEnvelopeAreaUncertainty, newDisplayableResults.DePressurizeEQLAPerEnvelopeAreaResult, ref lowerEQLAEnv, ref upperEQLAEnv);
            newDisplayableResults.DePressurizeEQLAPerEnvelopeAreaLowerConfidence = worked ? lowerEQLAEnv : 0;
            newDisplayableResults.DePressurizeEQLAPerEnvelopeAreaUpperConfidence = worked ? upperEQLAEnv : 2 * newDisplayableResults.DePressurizeEQLAPerEnvelopeAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeEFLAPerEnvelopeAreaUncertainty, newDisplayableResults.DePressurizeEFLAPerEnvelopeAreaResult, ref lowerEFLAEnv, ref upperEFLAEnv);
            newDisplayableResults.DePressurizeEFLAPerEnvelopeAreaLowerConfidence = worked ? lowerEFLAEnv : 0;
            newDisplayableResults.DePressurizeEFLAPerEnvelopeAreaUpperConfidence = worked ? upperEFLAEnv : 2 * newDisplayableResults.DePressurizeEFLAPerEnvelopeAreaResult;;
            // per floor area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeEQLAPerFloorAreaUncertainty, newDisplayableResults.DePressurizeEQLAPerFloorAreaResult, ref lowerEQLAFl, ref upperEQLAFl);
            newDisplayableResults.DePressurizeEQLAPerFloorAreaLowerConfidence = worked ? lowerEQLAFl : 0;
            newDisplayableResults.DePressurizeEQLAPerFloorAreaUpperConfidence = worked ? upperEQLAFl : 2 * newDisplayableResults.DePressurizeEQLAPerFloorAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(DePressurizeEFLAPerFloorAreaUncertainty, newDisplayableResults.DePressurizeEFLAPerFloorAreaResult, ref lowerEFLAFl, ref upperEFLAFl);
            newDisplayableResults.DePressurizeEFLAPerFloorAreaLowerConfidence = worked ? lowerEFLAFl : 0;
            newDisplayableResults.DePressurizeEFLAPerFloorAreaUpperConfidence = worked ? upperEFLAFl : 2 * newDisplayableResults.DePressurizeEFLAPerFloorAreaResult;;
        }


        /// <summary>
        /// Should override for each level return because each report is a little different
        /// </summary>
        /// <param name="targetUnitSet"></param>
        /// <param name="newDisplayableResults"></param>
        protected virtual void updateOverallSummaryResultsForUnits(CommonCalcApp.UnitSet targetUnitSet, ref SummaryResultsObject newDisplayableResults)
        {
            // convert envelope area
            double newEnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.EnvelopeArea = CommonCalcApp.Conversion.UnitConvert(EnvelopeArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert floor area
            double newFloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);
            newDisplayableResults.FloorArea = CommonCalcApp.Conversion.UnitConvert(FloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquareInputUnit.UnitEnum);
            // convert conditioned floor area
            double newCondArea = CommonCalcApp.Conversion.UnitConvert(ConditionedFloorArea, SummaryUnitSet.SquareInputUnit.UnitEnum,
                targetUnitSet.SquarePermeabilityUnit.UnitEnum);

            // values: convert each result individually
            // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
            // conf - lower and upper for all the result values and uncertainties
            newDisplayableResults.OverallFlowResult = CommonCalcApp.Conversion.UnitConvert(OverallFlowResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowLowerConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowUpperConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtACHRefResult = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtACHRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtACHRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtACHRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtACHRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtACHRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtFlowPerAreaRefResult = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtFlowPerAreaRefResult, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtFlowPerAreaRefLowerConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtFlowPerAreaRefLowerConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            newDisplayableResults.OverallFlowAtFlowPerAreaRefUpperConfidence = CommonCalcApp.Conversion.UnitConvert(OverallFlowAtFlowPerAreaRefUpperConfidence, SummaryUnitSet.FlowUnit.UnitEnum,
                targetUnitSet.FlowUnit.UnitEnum);
            // This uses the same rules for the overall values, using the overall flow at the
            // flow-per-area reference.
            newDisplayableResults.OverallFlowPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.OverallFlowAtFlowPerAreaRefResult / newEnvelopeArea
                ;
            newDisplayableResults.OverallFlowPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.OverallFlowAtFlowPerAreaRefResult / newFloorArea;
            double lowerConf = 0;
            double upperConf = 0;
            bool worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallFlowPerEnvelopeAreaUncertainty, newDisplayableResults.OverallFlowPerEnvelopeAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.OverallFlowPerEnvelopeAreaLowerConfidence = worked ? lowerConf : 0;
            newDisplayableResults.OverallFlowPerEnvelopeAreaUpperConfidence = worked ? upperConf : newDisplayableResults.OverallFlowPerEnvelopeAreaResult * 2;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallFlowPerFloorAreaUncertainty, newDisplayableResults.OverallFlowPerFloorAreaResult, ref lowerConf, ref upperConf);
            newDisplayableResults.OverallFlowPerFloorAreaLowerConfidence = worked ? lowerConf : 0;
            newDisplayableResults.OverallFlowPerFloorAreaUpperConfidence = worked ? upperConf : newDisplayableResults.OverallFlowPerFloorAreaResult * 2;
            newDisplayableResults.OverallEQLAResult = CommonCalcApp.Conversion.UnitConvert(OverallEQLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.OverallEQLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(OverallEQLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.OverallEQLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(OverallEQLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.OverallEFLAResult = CommonCalcApp.Conversion.UnitConvert(OverallEFLAResult, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.OverallEFLALowerConfidence = CommonCalcApp.Conversion.UnitConvert(OverallEFLALowerConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            newDisplayableResults.OverallEFLAUpperConfidence = CommonCalcApp.Conversion.UnitConvert(OverallEFLAUpperConfidence, SummaryUnitSet.SquareLeakageUnit.UnitEnum,
                targetUnitSet.SquareLeakageUnit.UnitEnum);
            // per area: EQLA/EFLA - EA/FA
            newDisplayableResults.OverallEQLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.OverallEQLAResult / newEnvelopeArea;
            newDisplayableResults.OverallEFLAPerEnvelopeAreaResult = EnvelopeArea == 0 ? 0 : newDisplayableResults.OverallEFLAResult / newEnvelopeArea;
            newDisplayableResults.OverallEQLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.OverallEQLAResult / newFloorArea;
            newDisplayableResults.OverallEFLAPerFloorAreaResult = FloorArea == 0 ? 0 : newDisplayableResults.OverallEFLAResult / newFloorArea;
            // values and confidences
            double lowerEQLAEnv = 0, lowerEFLAEnv = 0, lowerEQLAFl = 0, lowerEFLAFl = 0;
            double upperEQLAEnv = 0, upperEFLAEnv = 0, upperEQLAFl = 0, upperEFLAFl = 0;
            // per envelope area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallEQLAPerEnvelopeAreaUncertainty, newDisplayableResults.OverallEQLAPerEnvelopeAreaResult, ref lowerEQLAEnv, ref upperEQLAEnv);
            newDisplayableResults.OverallEQLAPerEnvelopeAreaLowerConfidence = worked ? lowerEQLAEnv : 0;
            newDisplayableResults.OverallEQLAPerEnvelopeAreaUpperConfidence = worked ? upperEQLAEnv : 2 * newDisplayableResults.OverallEQLAPerEnvelopeAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallEFLAPerEnvelopeAreaUncertainty, newDisplayableResults.OverallEFLAPerEnvelopeAreaResult, ref lowerEFLAEnv, ref upperEFLAEnv);
            newDisplayableResults.OverallEFLAPerEnvelopeAreaLowerConfidence = worked ? lowerEFLAEnv : 0;
            newDisplayableResults.OverallEFLAPerEnvelopeAreaUpperConfidence = worked ? upperEFLAEnv : 2 * newDisplayableResults.OverallEFLAPerEnvelopeAreaResult;;
            // per floor area confidences
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallEQLAPerFloorAreaUncertainty, newDisplayableResults.OverallEQLAPerFloorAreaResult, ref lowerEQLAFl, ref upperEQLAFl);
            newDisplayableResults.OverallEQLAPerFloorAreaLowerConfidence = worked ? lowerEQLAFl : 0;
            newDisplayableResults.OverallEQLAPerFloorAreaUpperConfidence = worked ? upperEQLAFl : 2 * newDisplayableResults.OverallEQLAPerFloorAreaResult;;
            worked = CommonCalcApp.DataSetResultsCalculator.CalculateUpperAndLowerConfidences(OverallEFLAPerFloorAreaUncertainty, newDisplayableResults.OverallEFLAPerFloorAreaResult, ref lowerEFLAFl, ref upperEFLAFl);
            newDisplayableResults.OverallEFLAPerFloorAreaLowerConfidence = worked ? lowerEFLAFl : 0;
            newDisplayableResults.OverallEFLAPerFloorAreaUpperConfidence = worked ? upperEFLAFl : 2 * newDisplayableResults.OverallEFLAPerFloorAreaResult;;
        }
        #endregion
        #endregion


        #region Overall and Split System Values
        /// <summary>
        /// Slope of the overall summary results (CPa^1/2/s)
        /// </summary>
        public double OverallSlope { get; private set; }
        /// <summary>
        /// Intercept of the overall summary results (CL - m3/h/Pa^n)
        /// </summary>
        public double OverallInterceptC { get; private set; }
        /// <summary>
        /// Correlation coefficient
        /// </summary>
        public double OverallCorrelationR { get; private set; }
        /// <summary>
        /// Correlation coefficient squared
        /// </summary>
        public double OverallCorrelationR2 { get; private set; }

        /// <summary>
        /// Overall summary flow result (e.g. q50 in m3/h)
        /// </summary>
        public double OverallFlowResult { get; private set; }
        /// <summary>
        /// Overall summary flow uncertainty
        /// </summary>
        public double OverallFlowUncertainty { get; private set; }
        /// <summary>
        /// Overall summary flow lower confidence
        /// </summary>
        public double OverallFlowLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary flow upper confidence
        /// </summary>
        public double OverallFlowUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary flow at an ach reference result (e.g. qn50 in m3/h)
        /// </summary>
        public double OverallFlowAtACHRefResult { get; private set; }
        /// <summary>
        /// Overall summary flow at an ach reference uncertainty
        /// </summary>
        public double OverallFlowAtACHRefUncertainty { get; private set; }
        /// <summary>
        /// Overall summary flow at an ach reference lower confidence
        /// </summary>
        public double OverallFlowAtACHRefLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary flow at an ach reference upper confidence
        /// </summary>
        public double OverallFlowAtACHRefUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary flow at an flow per area reference result (e.g. q50 in m3/(h.m2) used for comparison)
        /// </summary>
        public double OverallFlowAtFlowPerAreaRefResult { get; private set; }
        /// <summary>
        /// Overall summary flow at an flow per area reference uncertainty
        /// </summary>
        public double OverallFlowAtFlowPerAreaRefUncertainty { get; private set; }
        /// <summary>
        /// Overall summary flow at an flow per area reference lower confidence
        /// </summary>
        public double OverallFlowAtFlowPerAreaRefLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary flow at an flow per area reference upper confidence
        /// </summary>
        public double OverallFlowAtFlowPerAreaRefUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary val;ue of NzEQLA (m2)
        /// </summary>
        public double OverallEQLAResult { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzEQLA (m2) uncertainty
        /// </summary>
        public double OverallEQLAUncertainty { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzEQLA (m2) lower confidence
        /// </summary>
        public double OverallEQLALowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzEQLA (m2) upper confidence
        /// </summary>
        public double OverallEQLAUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary val;ue of NzELA (m2)
        /// </summary>
        public double OverallEFLAResult { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzELA (m2) uncertainty
        /// </summary>
        public double OverallEFLAUncertainty { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzELA (m2) lower confidence
        /// </summary>
        public double OverallEFLALowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary val;ue of NzELA (m2) upper confidence
        /// </summary>
        public double OverallEFLAUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary result divided by the envelope area (m3/h/m2)
        /// </summary>
        public double OverallFlowPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Overall summary result divided by the envelope area (m3/h/m2) uncertainty
        /// </summary>
        public double OverallFlowPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary result divided by the envelope area (m3/h/m2) lower confidence
        /// </summary>
        public double OverallFlowPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary result divided by the envelope area (m3/h/m2) upper confidence
        /// </summary>
        public double OverallFlowPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Overall summary result divided by the floor area (m3/h/m2)
        /// </summary>
        public double OverallFlowPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Overall summary result divided by the floor area (m3/h/m2) uncertainty
        /// </summary>
        public double OverallFlowPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary result divided by the floor area (m3/h/m2) lower confidence
        /// </summary>
        public double OverallFlowPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary result divided by the floor area (m3/h/m2) upper confidence
        /// </summary>
        public double OverallFlowPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary air change rate (ACH value)
        /// </summary>
        public double OverallACHResult { get; private set; }
        /// <summary>
        /// Overall summary air change rate (ACH value) uncertainty
        /// </summary>
        public double OverallACHUncertainty { get; private set; }
        /// <summary>
        /// Overall summary air change rate (ACH value) lower confidence
        /// </summary>
        public double OverallACHLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary air change rate (ACH value) upper confidence
        /// </summary>
        public double OverallACHUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary EFLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double OverallEFLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double OverallEFLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double OverallEFLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double OverallEFLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the floor area (m3/m2)
        /// </summary>
        public double OverallEFLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double OverallEFLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double OverallEFLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary EFLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double OverallEFLAPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Overall summary EQLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double OverallEQLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double OverallEQLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double OverallEQLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double OverallEQLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the floor area (m3/m2)
        /// </summary>
        public double OverallEQLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double OverallEQLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double OverallEQLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Overall summary EQLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double OverallEQLAPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize Slope of the summary results (CPa^1/2/s)
        /// </summary>
        public double PressurizeSlope { get; private set; }
        /// <summary>
        /// Pressurize Intercept of the summary results (CL - m3/h/Pa^n)
        /// </summary>
        public double PressurizeInterceptC { get; private set; }
        /// <summary>
        /// Pressurize Intercept of the Envelope from the regression in ductblaster
        /// </summary>
        public double PressurizeInterceptCenv { get; private set; }
        /// <summary>
        /// Pressurize Correlation coefficient
        /// </summary>
        public double PressurizeCorrelationR { get; private set; }
        /// <summary>
        /// Pressurize Correlation coefficient squared
        /// </summary>
        public double PressurizeCorrelationR2 { get; private set; }

        /// <summary>
        /// Pressurize summary flow result (e.g. q50 in m3/h)
        /// </summary>
        public double PressurizeFlowResult { get; private set; }
        /// <summary>
        /// Pressurize summary flow uncertainty
        /// </summary>
        public double PressurizeFlowUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary flow lower confidence
        /// </summary>
        public double PressurizeFlowLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary flow upper confidence
        /// </summary>
        public double PressurizeFlowUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary flow at an ach reference result (e.g. qn50 in m3/h)
        /// </summary>
        public double PressurizeFlowAtACHRefResult { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an ach reference uncertainty
        /// </summary>
        public double PressurizeFlowAtACHRefUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an ach reference lower confidence
        /// </summary>
        public double PressurizeFlowAtACHRefLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an ach reference upper confidence
        /// </summary>
        public double PressurizeFlowAtACHRefUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary flow at an flow per area reference result (e.g. q50 in m3/(h.m2) used for comparison)
        /// </summary>
        public double PressurizeFlowAtFlowPerAreaRefResult { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an flow per area reference uncertainty
        /// </summary>
        public double PressurizeFlowAtFlowPerAreaRefUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an flow per area reference lower confidence
        /// </summary>
        public double PressurizeFlowAtFlowPerAreaRefLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary flow at an flow per area reference upper confidence
        /// </summary>
        public double PressurizeFlowAtFlowPerAreaRefUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary val;ue of NzEQLA (m2)
        /// </summary>
        public double PressurizeEQLAResult { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzEQLA (m2) uncertainty
        /// </summary>
        public double PressurizeEQLAUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzEQLA (m2) lower confidence
        /// </summary>
        public double PressurizeEQLALowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzEQLA (m2) upper confidence
        /// </summary>
        public double PressurizeEQLAUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary val;ue of NzELA (m2)
        /// </summary>
        public double PressurizeEFLAResult { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzELA (m2) uncertainty
        /// </summary>
        public double PressurizeEFLAUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzELA (m2) lower confidence
        /// </summary>
        public double PressurizeEFLALowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary val;ue of NzELA (m2) upper confidence
        /// </summary>
        public double PressurizeEFLAUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary result divided by the envelope area (m3/h/m2)
        /// </summary>
        public double PressurizeFlowPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the envelope area (m3/h/m2) uncertainty
        /// </summary>
        public double PressurizeFlowPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the envelope area (m3/h/m2) lower confidence
        /// </summary>
        public double PressurizeFlowPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the envelope area (m3/h/m2) upper confidence
        /// </summary>
        public double PressurizeFlowPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the floor area (m3/h/m2)
        /// </summary>
        public double PressurizeFlowPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the floor area (m3/h/m2) uncertainty
        /// </summary>
        public double PressurizeFlowPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the floor area (m3/h/m2) lower confidence
        /// </summary>
        public double PressurizeFlowPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary result divided by the floor area (m3/h/m2) upper confidence
        /// </summary>
        public double PressurizeFlowPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary air change rate (ACH value)
        /// </summary>
        public double PressurizeACHResult { get; private set; }
        /// <summary>
        /// Pressurize summary air change rate (ACH value) uncertainty
        /// </summary>
        public double PressurizeACHUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary air change rate (ACH value) lower confidence
        /// </summary>
        public double PressurizeACHLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary air change rate (ACH value) upper confidence
        /// </summary>
        public double PressurizeACHUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary EFLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double PressurizeEFLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double PressurizeEFLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double PressurizeEFLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double PressurizeEFLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the floor area (m3/m2)
        /// </summary>
        public double PressurizeEFLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double PressurizeEFLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double PressurizeEFLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EFLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double PressurizeEFLAPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Pressurize summary EQLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double PressurizeEQLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double PressurizeEQLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double PressurizeEQLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double PressurizeEQLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the floor area (m3/m2)
        /// </summary>
        public double PressurizeEQLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double PressurizeEQLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double PressurizeEQLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Pressurize summary EQLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double PressurizeEQLAPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize Slope of the summary results (CPa^1/2/s)
        /// </summary>
        public double DePressurizeSlope { get; private set; }
        /// <summary>
        /// Depressurize Intercept of the summary results (CL - m3/h/Pa^n)
        /// </summary>
        public double DePressurizeInterceptC { get; private set; }
        /// <summary>
        /// Depressurize Intercept of the Envelope from the regression in ductblaster
        /// </summary>
        public double DePressurizeInterceptCenv { get; private set; }
        /// <summary>
        /// Depressurize Correlation coefficient
        /// </summary>
        public double DePressurizeCorrelationR { get; private set; }
        /// <summary>
        /// Depressurize Correlation coefficient squared
        /// </summary>
        public double DePressurizeCorrelationR2 { get; private set; }

        /// <summary>
        /// Depressurize summary flow result (e.g. q50 in m3/h)
        /// </summary>
        public double DePressurizeFlowResult { get; private set; }
        /// <summary>
        /// Depressurize summary flow uncertainty
        /// </summary>
        public double DePressurizeFlowUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary flow lower confidence
        /// </summary>
        public double DePressurizeFlowLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary flow upper confidence
        /// </summary>
        public double DePressurizeFlowUpperConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an ach reference result (e.g. qn50 in m3/h)
        /// </summary>
        public double DePressurizeFlowAtACHRefResult { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an ach reference uncertainty
        /// </summary>
        public double DePressurizeFlowAtACHRefUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an ach reference lower confidence
        /// </summary>
        public double DePressurizeFlowAtACHRefLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an ach reference upper confidence
        /// </summary>
        public double DePressurizeFlowAtACHRefUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary flow at an flow per area reference result (e.g. q50 in m3/(h.m2) used for comparison)
        /// </summary>
        public double DePressurizeFlowAtFlowPerAreaRefResult { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an flow per area reference uncertainty
        /// </summary>
        public double DePressurizeFlowAtFlowPerAreaRefUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an flow per area reference lower confidence
        /// </summary>
        public double DePressurizeFlowAtFlowPerAreaRefLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary flow at an flow per area reference upper confidence
        /// </summary>
        public double DePressurizeFlowAtFlowPerAreaRefUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary val;ue of NzEQLA (m2)
        /// </summary>
        public double DePressurizeEQLAResult { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzEQLA (m2) uncertainty
        /// </summary>
        public double DePressurizeEQLAUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzEQLA (m2) lower confidence
        /// </summary>
        public double DePressurizeEQLALowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzEQLA (m2) upper confidence
        /// </summary>
        public double DePressurizeEQLAUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary val;ue of NzELA (m2)
        /// </summary>
        public double DePressurizeEFLAResult { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzELA (m2) uncertainty
        /// </summary>
        public double DePressurizeEFLAUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzELA (m2) lower confidence
        /// </summary>
        public double DePressurizeEFLALowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary val;ue of NzELA (m2) upper confidence
        /// </summary>
        public double DePressurizeEFLAUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary result divided by the envelope area (m3/h/m2)
        /// </summary>
        public double DePressurizeFlowPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the envelope area (m3/h/m2) uncertainty
        /// </summary>
        public double DePressurizeFlowPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the envelope area (m3/h/m2) lower confidence
        /// </summary>
        public double DePressurizeFlowPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the envelope area (m3/h/m2) upper confidence
        /// </summary>
        public double DePressurizeFlowPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the floor area (m3/h/m2)
        /// </summary>
        public double DePressurizeFlowPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the floor area (m3/h/m2) uncertainty
        /// </summary>
        public double DePressurizeFlowPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the floor area (m3/h/m2) lower confidence
        /// </summary>
        public double DePressurizeFlowPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary result divided by the floor area (m3/h/m2) upper confidence
        /// </summary>
        public double DePressurizeFlowPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary air change rate (ACH value)
        /// </summary>
        public double DePressurizeACHResult { get; private set; }
        /// <summary>
        /// Depressurize summary air change rate (ACH value) uncertainty
        /// </summary>
        public double DePressurizeACHUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary air change rate (ACH value) lower confidence
        /// </summary>
        public double DePressurizeACHLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary air change rate (ACH value) upper confidence
        /// </summary>
        public double DePressurizeACHUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary EFLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double DePressurizeEFLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double DePressurizeEFLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double DePressurizeEFLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double DePressurizeEFLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the floor area (m3/m2)
        /// </summary>
        public double DePressurizeEFLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double DePressurizeEFLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double DePressurizeEFLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EFLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double DePressurizeEFLAPerFloorAreaUpperConfidence { get; private set; }

        /// <summary>
        /// Depressurize summary EQLA value divided by the envelope area (m3/m2)
        /// </summary>
        public double DePressurizeEQLAPerEnvelopeAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the envelope area (m3/m2) uncertainty
        /// </summary>
        public double DePressurizeEQLAPerEnvelopeAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the envelope area (m3/m2) lower confidence
        /// </summary>
        public double DePressurizeEQLAPerEnvelopeAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the envelope area (m3/m2) upper confidence
        /// </summary>
        public double DePressurizeEQLAPerEnvelopeAreaUpperConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the floor area (m3/m2)
        /// </summary>
        public double DePressurizeEQLAPerFloorAreaResult { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the floor area (m3/m2) uncertainty
        /// </summary>
        public double DePressurizeEQLAPerFloorAreaUncertainty { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the floor area (m3/m2) lower confidence
        /// </summary>
        public double DePressurizeEQLAPerFloorAreaLowerConfidence { get; private set; }
        /// <summary>
        /// Depressurize summary EQLA value divided by the floor area (m3/m2) upper confidence
        /// </summary>
        public double DePressurizeEQLAPerFloorAreaUpperConfidence { get; private set; }
        #endregion

        #region Reporting Stand-in Values (copy of dataset).
        /// <summary>
        /// Envelope area (m2) - for display
        /// </summary>
        public double EnvelopeArea { get; protected set; }
        /// <summary>
        /// Floor area (m2) - for display
        /// </summary>
        public double FloorArea { get; protected set; }
        /// <summary>
        /// Conditioned floor area (m2) - for display
        /// </summary>
        public double ConditionedFloorArea { get; protected set; }
        /// <summary>
        /// Volume (m3) - for display
        /// </summary>
        public double Volume { get; protected set; }
        /// <summary>
        /// Volume measurement error - for display
        /// </summary>
        public double VolumeMeasurementError { get; protected set; }
        /// <summary>
        /// Area measurement error - for display
        /// </summary>
        public double AreaMeasurementError { get; protected set; }
        /// <summary>
        /// Floor area measurement error - for display
        /// </summary>
        public double FloorAreaMeasurementError { get; protected set; }
        #endregion

        #region Fill in Datasets

        /// <summary>
        /// Set all the building information: this removes all results
        /// </summary>
        /// <param name="anEnvelopeArea"></param>
        /// <param name="aFloorArea"></param>
        /// <param name="aVolume"></param>
        /// <param name="aConditionedFloorArea"></param>
        public void SetBuildingInformation(double anEnvelopeArea, double aFloorArea, double aVolume, double aConditionedFloorArea, double aVolumeMeasError = 0.0, double anAreaMeasError = 0.0, double aFloorAreaMeasError = 0.0, int numberOfStoreys = 1)
        {
            // Changing any building quantity makes every derived per-area and per-volume result
            // stale, so all results are cleared and both validity flags are dropped below.
            EnvelopeArea = anEnvelopeArea;
            FloorArea = aFloorArea;
            ConditionedFloorArea = aConditionedFloorArea;
            Volume = aVolume;
            VolumeMeasurementError = aVolumeMeasError;
            AreaMeasurementError = anAreaMeasError;
            FloorAreaMeasurementError = aFloorAreaMeasError;
            NumberOfStoreys = numberOfStoreys;

            ClearResults();
            DataSetResultsValid = false;
            ResultsValid = false;

            // tell individual datasets to go through a set building information without calculating: need to use 3 for ASTM
            foreach (TestDataSetObject aSet in AllSets)
            {
                // The per-set call passes a fixed 3, as the existing note says, and uses the same
                // building values so each set matches this summary.
                aSet.DataSetResults.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aConditionedFloorArea, aVolumeMeasError,
                    anAreaMeasError, aFloorAreaMeasError, 3, numberOfStoreys);
            }
        }
        #endregion

        #region Recalculating Results
        /// <summary>
        /// Function to recalculate the values for all sets based on the standard
        /// </summary>
        /// <returns></returns>
        public List<CalculationErrorCodes> ReCalculateResultsForAllSets(ZennoLia.CalculationStandard incomingStandard, bool changingStandard = true, double aNumberOfStoreys = 1, bool usingManual = false)
        {
            // get all the flow values
            bool status = false;
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>(), errorsFromStatic = new List<CalculationErrorCodes>();

            // check if standard uses static; if not add message about calculation complete
            if (incomingStandard.UsesStatic() || incomingStandard.UsesStaticAfter(incomingStandard.IsSinglePointTest))
            {
                // This branch runs only when the standard has a static step, because
                // CalculateStaticPressuresForAllSets throws InvalidOperationException for any
                // other standard. The two conditions must stay identical to the guard in that
                // method.
                errorsFromStatic.AddRange(CalculateStaticPressuresForAllSets(incomingStandard));
            }
            else
            {
                // Standards without a static step get the success code added by hand, so the next
                // check treats the static stage as passed and flow calculation still runs.
                errorsFromStatic.Add(CalculationErrorCodes.ChangedStaticPressures);
            }

            // A step counts as passed only when it returns exactly one ChangedStaticPressures
            // code. That single code is the success signal used throughout this class, so a list
            // holding it plus anything else counts as a failure.
            bool staticResultsFine = (errorsFromStatic.Count == 1 && errorsFromStatic[0] == CalculationErrorCodes.ChangedStaticPressures);

            // calculate flow: 
            if (staticResultsFine)
            {
                List<CalculationErrorCodes> errorsFromFlow = CalculateAndCorrectFlowsForAllSets(incomingStandard, usingManual, changingStandard);

                // Building information is reapplied and results recalculated only after every
                // set's flows have recalculated cleanly. Running it earlier would compute results
                // from stale flows.
                if (errorsFromFlow.Count == 1 && errorsFromFlow[0] == CalculationErrorCodes.ChangedStaticPressures)
                {
                    // Adjust building information and recalculate results for all sets 
                    List<CalculationErrorCodes> resultsErrors = SetBuildingInfoAndCalculateResultsForAllSets(incomingStandard,
                        EnvelopeArea, FloorArea, Volume, ConditionedFloorArea, aNumberOfStoreys, VolumeMeasurementError, AreaMeasurementError, FloorAreaMeasurementError, changingStandard, usingManual);

                    // A lone success code from the results step is kept out of the list here. A
                    // single completion code is added once at the end instead, so a successful run
                    // returns exactly one code and not two.
                    if (!(resultsErrors.Count == 1 && resultsErrors[0] == CalculationErrorCodes.ChangedStaticPressures))
                    {
                        // add flow errors - to be returned later
                        errors.AddRange(resultsErrors);
                    }

                    // Status is true only when the static, flow and results steps each returned
                    // the lone success code. It is the only path that sets status, so any failure
                    // in any branch leaves it false.
                    status = staticResultsFine && (errorsFromFlow.Count == 1 && errorsFromFlow[0] == CalculationErrorCodes.ChangedStaticPressures)
                        && (resultsErrors.Count == 1 && resultsErrors[0] == CalculationErrorCodes.ChangedStaticPressures);
                }
                else
                {
                    // add flow errors - to be returned later
                    errors.AddRange(errorsFromFlow);
                }
            }
            else
            {
                // add regression errors - to be returned later
                errors.AddRange(errorsFromStatic);
            }

            // at end: add completion message.
            if (status)
            {
                // The completion code is appended only on full success. On failure the list holds
                // only the error codes collected above, which is how callers tell the two outcomes
                // apart.
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }

            // top level data validity is based on if single data sets are valid
            DataSetResultsValid = status;
            return errors;
        }

        /// <summary>
        /// Function to calculate the values for all sets based on the standard and set new building information
        /// </summary>
        /// <returns></returns>
        public List<CalculationErrorCodes> CalculateSummaryResults(ZennoLia.CalculationStandard incomingStandard,
            bool changingStandard = true, bool calculateDifference = false, double numberOfStoreys = 1, bool forDucts = false, bool forResidential = true,
            bool forHighrise = false, bool forLowrise = false)
        {
            // The enclosure choice must be set on the standard before the per-set recalculation,
            // because that recalculation reads the same standard object.
            incomingStandard.SetTestEnclosureChoice(forDucts, forResidential, forHighrise, forLowrise);

            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
            // Validity is dropped first so that observers never see stale results marked valid
            // while the sets are being recalculated.
            ResultsValid = false;
            CalculateSummaryBasedOnDifference = calculateDifference;

            List<CalculationErrorCodes> tmpCodes = new List<CalculationErrorCodes>();

            // calculate all data sets
            List<CalculationErrorCodes> dataSetErrors = ReCalculateResultsForAllSets(incomingStandard, changingStandard, numberOfStoreys);

            // calculate the summaries for the sets
            DataSetResultsValid = (dataSetErrors.Count == 1 && dataSetErrors[0] == CalculationErrorCodes.ChangedStaticPressures);

            if (DataSetResultsValid)
            {
                // The overall summary is built only from data sets that recalculated cleanly. Its
                // error codes are reported only when it fails, so a full success still ends with
                // exactly one completion code.
                tmpCodes = ReCalculateOverallResults(calculateDifference);
                ResultsValid = (tmpCodes.Count == 1 && tmpCodes[0] == CalculationErrorCodes.ChangedStaticPressures);
                if (!ResultsValid)
                {
                    errors.AddRange(tmpCodes);
                }
            }
            else
            {
                errors.AddRange(dataSetErrors);
            }

            // Both flags must be true for the completion code to be added. A data set failure
            // returns only the data set errors, and a summary failure returns only the summary
            // errors.
            if (DataSetResultsValid && ResultsValid)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }

            return errors;
        }

        /// <summary>
        /// Function to re-run the top level summary calculations
        /// </summary>
        /// <returns></returns>
        public List<CalculationErrorCodes> ReCalculateOverallResults(bool calculateDifference = false)
        {
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
            bool retState = false;

            CalculateSummaryBasedOnDifference = calculateDifference;

            // Results are cleared before recalculating because the summaries below accumulate with
            // +=. Without this, values from the previous run would be added into the new averages.
            ClearResults();
            if (DataSetResultsValid)
            {
                retState = CalculatePressurizeDepressurizeSummaries();
                // The overall summary is built from the pressurize and depressurize summaries, so
                // it runs only if they succeeded.
                if (retState) retState &= CalculateOverallSummary();
            }
            else
            {
                // Invalid data sets produce BadCalculationDataSets here, and BadTestCalcs is
                // appended below because retState stays false. A caller therefore sees both codes.
                errors.Add(CalculationErrorCodes.BadCalculationDataSets);
                retState = false;
            }

            if (retState)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }
            else
            {
                // Results are cleared a second time on failure so that partially accumulated
                // values from a summary step that threw are never left readable.
                ClearResults();
                errors.Add(CalculationErrorCodes.BadTestCalcs);
            }
            // set valid state
            ResultsValid = retState;

            return errors;
        }

        /// <summary>
        /// Function to clear the results in this and all data levels
        /// </summary>
        protected virtual void ClearResults()
        {
            // ResultsValid is reset before the values are zeroed. This clears validity first, so
            // observers reacting to the change never see valid flags paired with zeroed results.
            ResultsValid = false;

            // clear completed status
            OverallSummaryCalculated = false;
            DePressurizeSummaryCalculated = false;
            PressurizeSummaryCalculated = false;

            // clear pressurize results
            PressurizeInterceptC = 0;
            PressurizeInterceptCenv = 0;
            PressurizeSlope = 0;
            PressurizeCorrelationR = 0;
            PressurizeCorrelationR2 = 0;

            // clear depressurize results
            DePressurizeInterceptC = 0;
            DePressurizeInterceptCenv = 0;
            DePressurizeSlope = 0;
            DePressurizeCorrelationR = 0;
            DePressurizeCorrelationR2 = 0;

            // reset overall/average values
            OverallInterceptC = 0;
            OverallSlope = 0;
            OverallCorrelationR = 0;
            OverallCorrelationR2 = 0;

            // reset overall flow values
            OverallFlowResult = 0;
            OverallFlowUncertainty = 0;
            OverallFlowLowerConfidence = 0;
            OverallFlowUpperConfidence = 0;

            OverallFlowAtACHRefResult = 0;
            OverallFlowAtACHRefUncertainty = 0;
            OverallFlowAtACHRefLowerConfidence = 0;
            OverallFlowAtACHRefUpperConfidence = 0;

            OverallFlowAtFlowPerAreaRefResult = 0;
            OverallFlowAtFlowPerAreaRefUncertainty = 0;
            OverallFlowAtFlowPerAreaRefLowerConfidence = 0;
            OverallFlowAtFlowPerAreaRefUpperConfidence = 0;

            OverallEQLAResult = 0;
            OverallEQLAUncertainty = 0;
            OverallEQLALowerConfidence = 0;
            OverallEQLAUpperConfidence = 0;

            OverallEFLAResult = 0;
            OverallEFLAUncertainty = 0;
            OverallEFLALowerConfidence = 0;
            OverallEFLAUpperConfidence = 0;

            // reset overall flow per area values
            OverallFlowPerEnvelopeAreaResult = 0;
            OverallFlowPerEnvelopeAreaUncertainty = 0;
            OverallFlowPerEnvelopeAreaLowerConfidence = 0;
            OverallFlowPerEnvelopeAreaUpperConfidence = 0;
            OverallFlowPerFloorAreaResult = 0;
            OverallFlowPerFloorAreaUncertainty = 0;
            OverallFlowPerFloorAreaLowerConfidence = 0;
            OverallFlowPerFloorAreaUpperConfidence = 0;

            // reset overall ach value
            OverallACHResult = 0;
            OverallACHUncertainty = 0;
            OverallACHLowerConfidence = 0;
            OverallACHUpperConfidence = 0;

            // reset overall air change per area values
            OverallEFLAPerEnvelopeAreaResult = 0;
            OverallEFLAPerEnvelopeAreaUncertainty = 0;
            OverallEFLAPerEnvelopeAreaLowerConfidence = 0;
            OverallEFLAPerEnvelopeAreaUpperConfidence = 0;
            OverallEFLAPerFloorAreaResult = 0;
            OverallEFLAPerFloorAreaUncertainty = 0;
            OverallEFLAPerFloorAreaLowerConfidence = 0;
            OverallEFLAPerFloorAreaUpperConfidence = 0;
            OverallEQLAPerEnvelopeAreaResult = 0;
            OverallEQLAPerEnvelopeAreaUncertainty = 0;
            OverallEQLAPerEnvelopeAreaLowerConfidence = 0;
            OverallEQLAPerEnvelopeAreaUpperConfidence = 0;
            OverallEQLAPerFloorAreaResult = 0;
            OverallEQLAPerFloorAreaUncertainty = 0;
            OverallEQLAPerFloorAreaLowerConfidence = 0;
            OverallEQLAPerFloorAreaUpperConfidence = 0;

            // clear pressurize flow values
            PressurizeFlowResult = 0;
            PressurizeFlowUncertainty = 0;
            PressurizeFlowLowerConfidence = 0;
            PressurizeFlowUpperConfidence = 0;

            PressurizeFlowAtACHRefResult = 0;
            PressurizeFlowAtACHRefUncertainty = 0;
            PressurizeFlowAtACHRefLowerConfidence = 0;
            PressurizeFlowAtACHRefUpperConfidence = 0;

            PressurizeFlowAtFlowPerAreaRefResult = 0;
            PressurizeFlowAtFlowPerAreaRefUncertainty = 0;
            PressurizeFlowAtFlowPerAreaRefLowerConfidence = 0;
            PressurizeFlowAtFlowPerAreaRefUpperConfidence = 0;

            PressurizeEQLAResult = 0;
            PressurizeEQLAUncertainty = 0;
            PressurizeEQLALowerConfidence = 0;
            PressurizeEQLAUpperConfidence = 0;

            PressurizeEFLAResult = 0;
            PressurizeEFLAUncertainty = 0;
            PressurizeEFLALowerConfidence = 0;
            PressurizeEFLAUpperConfidence = 0;

            // clear pressurize flow per area values
            PressurizeFlowPerEnvelopeAreaResult = 0;
            PressurizeFlowPerEnvelopeAreaUncertainty = 0;
            PressurizeFlowPerEnvelopeAreaLowerConfidence = 0;
            PressurizeFlowPerEnvelopeAreaUpperConfidence = 0;
            PressurizeFlowPerFloorAreaResult = 0;
            PressurizeFlowPerFloorAreaUncertainty = 0;
            PressurizeFlowPerFloorAreaLowerConfidence = 0;
            PressurizeFlowPerFloorAreaUpperConfidence = 0;

            // clear pressurize ach value
            PressurizeACHResult = 0;
            PressurizeACHUncertainty = 0;
            PressurizeACHLowerConfidence = 0;
            PressurizeACHUpperConfidence = 0;

            // clear pressurize air change per area values
            PressurizeEFLAPerEnvelopeAreaResult = 0;
            PressurizeEFLAPerEnvelopeAreaUncertainty = 0;
            PressurizeEFLAPerEnvelopeAreaLowerConfidence = 0;
            PressurizeEFLAPerEnvelopeAreaUpperConfidence = 0;
            PressurizeEFLAPerFloorAreaResult = 0;
            PressurizeEFLAPerFloorAreaUncertainty = 0;
            PressurizeEFLAPerFloorAreaLowerConfidence = 0;
            PressurizeEFLAPerFloorAreaUpperConfidence = 0;
            PressurizeEQLAPerEnvelopeAreaResult = 0;
            PressurizeEQLAPerEnvelopeAreaUncertainty = 0;
            PressurizeEQLAPerEnvelopeAreaLowerConfidence = 0;
            PressurizeEQLAPerEnvelopeAreaUpperConfidence = 0;
            PressurizeEQLAPerFloorAreaResult = 0;
            PressurizeEQLAPerFloorAreaUncertainty = 0;
            PressurizeEQLAPerFloorAreaLowerConfidence = 0;
            PressurizeEQLAPerFloorAreaUpperConfidence = 0;

            // clear depressurize flow values
            DePressurizeFlowResult = 0;
            DePressurizeFlowUncertainty = 0;
            DePressurizeFlowLowerConfidence = 0;
            DePressurizeFlowUpperConfidence = 0;

            DePressurizeFlowAtACHRefResult = 0;
            DePressurizeFlowAtACHRefUncertainty = 0;
            DePressurizeFlowAtACHRefLowerConfidence = 0;
            DePressurizeFlowAtACHRefUpperConfidence = 0;

            DePressurizeFlowAtFlowPerAreaRefResult = 0;
            DePressurizeFlowAtFlowPerAreaRefUncertainty = 0;
            DePressurizeFlowAtFlowPerAreaRefLowerConfidence = 0;
            DePressurizeFlowAtFlowPerAreaRefUpperConfidence = 0;

            DePressurizeEQLAResult = 0;
            DePressurizeEQLAUncertainty = 0;
            DePressurizeEQLALowerConfidence = 0;
            DePressurizeEQLAUpperConfidence = 0;

            DePressurizeEFLAResult = 0;
            DePressurizeEFLAUncertainty = 0;
            DePressurizeEFLALowerConfidence = 0;
            DePressurizeEFLAUpperConfidence = 0;

            // clear depressurize flow per area values
            DePressurizeFlowPerEnvelopeAreaResult = 0;
            DePressurizeFlowPerEnvelopeAreaUncertainty = 0;
            DePressurizeFlowPerEnvelopeAreaLowerConfidence = 0;
            DePressurizeFlowPerEnvelopeAreaUpperConfidence = 0;
            DePressurizeFlowPerFloorAreaResult = 0;
            DePressurizeFlowPerFloorAreaUncertainty = 0;
            DePressurizeFlowPerFloorAreaLowerConfidence = 0;
            DePressurizeFlowPerFloorAreaUpperConfidence = 0;

            // clear depressurize ach value
            DePressurizeACHResult = 0;
            DePressurizeACHUncertainty = 0;
            DePressurizeACHLowerConfidence = 0;
            DePressurizeACHUpperConfidence = 0;

            // clear depressurize air change per area values
            DePressurizeEFLAPerEnvelopeAreaResult = 0;
            DePressurizeEFLAPerEnvelopeAreaUncertainty = 0;
            DePressurizeEFLAPerEnvelopeAreaLowerConfidence = 0;
            DePressurizeEFLAPerEnvelopeAreaUpperConfidence = 0;
            DePressurizeEFLAPerFloorAreaResult = 0;
            DePressurizeEFLAPerFloorAreaUncertainty = 0;
            DePressurizeEFLAPerFloorAreaLowerConfidence = 0;
            DePressurizeEFLAPerFloorAreaUpperConfidence = 0;
            DePressurizeEQLAPerEnvelopeAreaResult = 0;
            DePressurizeEQLAPerEnvelopeAreaUncertainty = 0;
            DePressurizeEQLAPerEnvelopeAreaLowerConfidence = 0;
            DePressurizeEQLAPerEnvelopeAreaUpperConfidence = 0;
            DePressurizeEQLAPerFloorAreaResult = 0;
            DePressurizeEQLAPerFloorAreaUncertainty = 0;
            DePressurizeEQLAPerFloorAreaLowerConfidence = 0;
            DePressurizeEQLAPerFloorAreaUpperConfidence = 0;

            // clear display unit summary results as well
            SummaryConvertedForDisplay = null;
        }

        /// <summary>
        /// Calculate all the pressurize and depressurize summaries
        /// </summary>
        /// <returns></returns>
        protected virtual bool CalculatePressurizeDepressurizeSummaries()
        {
            // The pressurize and depressurize flags are tracked separately, but the method returns
            // true only if both succeeded. One exception marks both as failed.
            bool retState = true;
            PressurizeSummaryCalculated = false;
            bool retStateBoth = true;
            DePressurizeSummaryCalculated = false;

            try
            {
                // calculate the overall average pressurize and depressurize sets from each individual test

                // calculate pressurize summaries
                if (!CalculateSummaryBasedOnDifference)
                {
                    int numSets = 0;
                    foreach (TestDataSetObject aSet in PressurizeSets)
                    {
                        // Null entries are skipped and are not counted, so the divisor is the
                        // number of real sets. For example, flows of 100 and 120 give 220 / 2 =
                        // 110.
                        if (aSet != null)
                        {
                            // go through each and add together for averaging at the end
                            // values directly from regression
                            PressurizeInterceptC += aSet.DataSetResults.SampleRegressionResult.InterceptCL;
                            PressurizeInterceptCenv += aSet.DataSetResults.SampleRegressionResult.InterceptCenv;
                            PressurizeSlope += aSet.DataSetResults.SampleRegressionResult.CalculatedSlope;
                            PressurizeCorrelationR += aSet.DataSetResults.SampleRegressionResult.CorrelationR;
                            PressurizeCorrelationR2 += aSet.DataSetResults.SampleRegressionResult.CorrelationR2;

                            // values from the result set
                            //overall summary results
                            // general details form the dataset
                            // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
                            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
                            // conf - lower and upper for all the result values and uncertainties
                            PressurizeFlowResult += aSet.DataSetResults.FlowResult;
                            // Uncertainties and confidence limits are averaged arithmetically,
                            // like the results, rather than recombined from the per-set
                            // statistics.
                            PressurizeFlowUncertainty += aSet.DataSetResults.FlowUncertainty;
                            PressurizeFlowLowerConfidence += aSet.DataSetResults.FlowLowerConfidence;
                            PressurizeFlowUpperConfidence += aSet.DataSetResults.FlowUpperConfidence;

                            PressurizeFlowAtACHRefResult += aSet.DataSetResults.FlowAtACHRefResult;
                            PressurizeFlowAtACHRefUncertainty += aSet.DataSetResults.FlowAtACHRefUncertainty;
                            PressurizeFlowAtACHRefLowerConfidence += aSet.DataSetResults.FlowAtACHRefLowerConfidence;
                            PressurizeFlowAtACHRefUpperConfidence += aSet.DataSetResults.FlowAtACHRefUpperConfidence;

                            PressurizeFlowAtFlowPerAreaRefResult += aSet.DataSetResults.FlowAtFlowPerAreaRefResult;
                            PressurizeFlowAtFlowPerAreaRefUncertainty += aSet.DataSetResults.FlowAtFlowPerAreaRefUncertainty;
                            PressurizeFlowAtFlowPerAreaRefLowerConfidence += aSet.DataSetResults.FlowAtFlowPerAreaRefLowerConfidence;
                            PressurizeFlowAtFlowPerAreaRefUpperConfidence += aSet.DataSetResults.FlowAtFlowPerAreaRefUpperConfidence;


                            PressurizeEQLAResult += aSet.DataSetResults.EQLAResult;
                            PressurizeEQLAUncertainty += aSet.DataSetResults.EQLAUncertainty;
                            PressurizeEQLALowerConfidence += aSet.DataSetResults.EQLALowerConfidence;
                            PressurizeEQLAUpperConfidence += aSet.DataSetResults.EQLAUpperConfidence;

                            PressurizeEFLAResult += aSet.DataSetResults.EFLAResult;
                            PressurizeEFLAUncertainty += aSet.DataSetResults.EFLAUncertainty;
                            PressurizeEFLALowerConfidence += aSet.DataSetResults.EFLALowerConfidence;
                            PressurizeEFLAUpperConfidence += aSet.DataSetResults.EFLAUpperConfidence;

                            // resutl values: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                            // uncertanties: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                            // conf - lower and upper for all the result values and uncertainties
                            PressurizeFlowPerEnvelopeAreaResult += aSet.DataSetResults.FlowPerEnvelopeAreaResult;
                            PressurizeFlowPerEnvelopeAreaUncertainty += aSet.DataSetResults.FlowPerEnvelopeAreaUncertainty;
                            PressurizeFlowPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.FlowPerEnvelopeAreaLowerConfidence;
                            PressurizeFlowPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.FlowPerEnvelopeAreaUpperConfidence;

                            PressurizeFlowPerFloorAreaResult += aSet.DataSetResults.FlowPerFloorAreaResult;
                            PressurizeFlowPerFloorAreaUncertainty += aSet.DataSetResults.FlowPerFloorAreaUncertainty;
                            PressurizeFlowPerFloorAreaLowerConfidence += aSet.DataSetResults.FlowPerFloorAreaLowerConfidence;
                            PressurizeFlowPerFloorAreaUpperConfidence += aSet.DataSetResults.FlowPerFloorAreaUpperConfidence;

                            PressurizeACHResult += aSet.DataSetResults.ACHResult;
                            PressurizeACHUncertainty += aSet.DataSetResults.ACHUncertainty;
                            PressurizeACHLowerConfidence += aSet.DataSetResults.ACHLowerConfidence;
                            PressurizeACHUpperConfidence += aSet.DataSetResults.ACHUpperConfidence;

                            PressurizeEFLAPerEnvelopeAreaResult += aSet.DataSetResults.EFLAPerEnvelopeAreaResult;
                            PressurizeEFLAPerEnvelopeAreaUncertainty += aSet.DataSetResults.EFLAPerEnvelopeAreaUncertainty;
                            PressurizeEFLAPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.EFLAPerEnvelopeAreaLowerConfidence;
                            PressurizeEFLAPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.EFLAPerEnvelopeAreaUpperConfidence;

                            PressurizeEFLAPerFloorAreaResult += aSet.DataSetResults.EFLAPerFloorAreaResult;
                            PressurizeEFLAPerFloorAreaUncertainty += aSet.DataSetResults.EFLAPerFloorAreaUncertainty;
                            PressurizeEFLAPerFloorAreaLowerConfidence += aSet.DataSetResults.EFLAPerFloorAreaLowerConfidence;
                            PressurizeEFLAPerFloorAreaUpperConfidence += aSet.DataSetResults.EFLAPerFloorAreaUpperConfidence;

                            PressurizeEQLAPerEnvelopeAreaResult += aSet.DataSetResults.EQLAPerEnvelopeAreaResult;
                            PressurizeEQLAPerEnvelopeAreaUncertainty += aSet.DataSetResults.EQLAPerEnvelopeAreaUncertainty;
                            PressurizeEQLAPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.EQLAPerEnvelopeAreaLowerConfidence;
                            PressurizeEQLAPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.EQLAPerEnvelopeAreaUpperConfidence;

                            PressurizeEQLAPerFloorAreaResult += aSet.DataSetResults.EQLAPerFloorAreaResult;
                            PressurizeEQLAPerFloorAreaUncertainty += aSet.DataSetResults.EQLAPerFloorAreaUncertainty;
                            PressurizeEQLAPerFloorAreaLowerConfidence += aSet.DataSetResults.EQLAPerFloorAreaLowerConfidence;
                            PressurizeEQLAPerFloorAreaUpperConfidence += aSet.DataSetResults.EQLAPerFloorAreaUpperConfidence;
                            numSets++;
                        } // end if there is a set, use it
                    } // end go through pressurize sets

                    // give back as averages
                    PressurizeInterceptC = (numSets == 0) ? 0 : PressurizeInterceptC / numSets;
                    PressurizeInterceptCenv = (numSets == 0) ? 0 : PressurizeInterceptCenv / numSets;
                    PressurizeSlope = (numSets == 0) ? 0 : PressurizeSlope / numSets;
                    PressurizeCorrelationR = (numSets == 0) ? 0 : PressurizeCorrelationR / numSets;
                    PressurizeCorrelationR2 = (numSets == 0) ? 0 : PressurizeCorrelationR2 / numSets;

                    // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
                    // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
                    // conf - lower and upper for all the result values and uncertainties
                    PressurizeFlowResult = (numSets == 0) ? 0 : PressurizeFlowResult / numSets;
                    PressurizeFlowUncertainty = (numSets == 0) ? 0 : PressurizeFlowUncertainty / numSets;
                    PressurizeFlowLowerConfidence = (numSets == 0) ? 0 : PressurizeFlowLowerConfidence / numSets;
                    PressurizeFlowUpperConfidence = (numSets == 0) ? 0 : PressurizeFlowUpperConfidence / numSets;

                    PressurizeFlowAtACHRefResult = (numSets == 0) ? 0 : PressurizeFlowAtACHRefResult / numSets;
                    PressurizeFlowAtACHRefUncertainty = (numSets == 0) ? 0 : PressurizeFlowAtACHRefUncertainty / numSets;
                    PressurizeFlowAtACHRefLowerConfidence = (numSets == 0) ? 0 : PressurizeFlowAtACHRefLowerConfidence / numSets;
                    PressurizeFlowAtACHRefUpperConfidence = (numSets == 0) ? 0 : PressurizeFlowAtACHRefUpperConfidence / numSets;

                    PressurizeFlowAtFlowPerAreaRefResult = (numSets == 0) ? 0 : PressurizeFlowAtFlowPerAreaRefResult / numSets;
                    PressurizeFlowAtFlowPerAreaRefUncertainty = (numSets == 0) ? 0 : PressurizeFlowAtFlowPerAreaRefUncertainty / numSets;
                    PressurizeFlowAtFlowPerAreaRefLowerConfidence = (numSets == 0) ? 0 : PressurizeFlowAtFlowPerAreaRefLowerConfidence / numSets;
                    PressurizeFlowAtFlowPerAreaRefUpperConfidence = (numSets == 0) ? 0 : PressurizeFlowAtFlowPerAreaRefUpperConfidence / numSets;

                    PressurizeEQLAResult = (numSets == 0) ? 0 : PressurizeEQLAResult / numSets;
                    PressurizeEQLAUncertainty = (numSets == 0) ? 0 : PressurizeEQLAUncertainty / numSets;
                    PressurizeEQLALowerConfidence = (numSets == 0) ? 0 : PressurizeEQLALowerConfidence / numSets;
                    PressurizeEQLAUpperConfidence = (numSets == 0) ? 0 : PressurizeEQLAUpperConfidence / numSets;

                    PressurizeEFLAResult = (numSets == 0) ? 0 : PressurizeEFLAResult / numSets;
                    PressurizeEFLAUncertainty = (numSets == 0) ? 0 : PressurizeEFLAUncertainty / numSets;
                    PressurizeEFLALowerConfidence = (numSets == 0) ? 0 : PressurizeEFLALowerConfidence / numSets;
                    PressurizeEFLAUpperConfidence = (numSets == 0) ? 0 : PressurizeEFLAUpperConfidence / numSets;

                    // resutl values: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                    // uncertanties: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                    // conf - lower and upper for all the result values and uncertainties
                    PressurizeFlowPerEnvelopeAreaResult = (numSets == 0) ? 0 : PressurizeFlowPerEnvelopeAreaResult / numSets;
                    PressurizeFlowPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : PressurizeFlowPerEnvelopeAreaUncertainty / numSets;
                    PressurizeFlowPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeFlowPerEnvelopeAreaLowerConfidence / numSets;
                    PressurizeFlowPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeFlowPerEnvelopeAreaUpperConfidence / numSets;

                    PressurizeFlowPerFloorAreaResult = (numSets == 0) ? 0 : PressurizeFlowPerFloorAreaResult / numSets;
                    PressurizeFlowPerFloorAreaUncertainty = (numSets == 0) ? 0 : PressurizeFlowPerFloorAreaUncertainty / numSets;
                    PressurizeFlowPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeFlowPerFloorAreaLowerConfidence / numSets;
                    PressurizeFlowPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeFlowPerFloorAreaUpperConfidence / numSets;

                    PressurizeACHResult = (numSets == 0) ? 0 : PressurizeACHResult / numSets;
                    PressurizeACHUncertainty = (numSets == 0) ? 0 : PressurizeACHUncertainty / numSets;
                    PressurizeACHLowerConfidence = (numSets == 0) ? 0 : PressurizeACHLowerConfidence / numSets;
                    PressurizeACHUpperConfidence = (numSets == 0) ? 0 : PressurizeACHUpperConfidence / numSets;

                    PressurizeEFLAPerEnvelopeAreaResult = (numSets == 0) ? 0 : PressurizeEFLAPerEnvelopeAreaResult / numSets;
                    PressurizeEFLAPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : PressurizeEFLAPerEnvelopeAreaUncertainty / numSets;
                    PressurizeEFLAPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeEFLAPerEnvelopeAreaLowerConfidence / numSets;
                    PressurizeEFLAPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeEFLAPerEnvelopeAreaUpperConfidence / numSets;

                    PressurizeEFLAPerFloorAreaResult = (numSets == 0) ? 0 : PressurizeEFLAPerFloorAreaResult / numSets;
                    PressurizeEFLAPerFloorAreaUncertainty = (numSets == 0) ? 0 : PressurizeEFLAPerFloorAreaUncertainty / numSets;
                    PressurizeEFLAPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeEFLAPerFloorAreaLowerConfidence / numSets;
                    PressurizeEFLAPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeEFLAPerFloorAreaUpperConfidence / numSets;

                    PressurizeEQLAPerEnvelopeAreaResult = (numSets == 0) ? 0 : PressurizeEQLAPerEnvelopeAreaResult / numSets;
                    PressurizeEQLAPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : PressurizeEQLAPerEnvelopeAreaUncertainty / numSets;
                    PressurizeEQLAPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeEQLAPerEnvelopeAreaLowerConfidence / numSets;
                    PressurizeEQLAPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeEQLAPerEnvelopeAreaUpperConfidence / numSets;

                    PressurizeEQLAPerFloorAreaResult = (numSets == 0) ? 0 : PressurizeEQLAPerFloorAreaResult / numSets;
                    PressurizeEQLAPerFloorAreaUncertainty = (numSets == 0) ? 0 : PressurizeEQLAPerFloorAreaUncertainty / numSets;
                    PressurizeEQLAPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : PressurizeEQLAPerFloorAreaLowerConfidence / numSets;
                    PressurizeEQLAPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : PressurizeEQLAPerFloorAreaUpperConfidence / numSets;

                    // The flag is set as soon as the pressurize averages are complete. If the
                    // depressurize loop then throws, the catch block clears both flags.
                    PressurizeSummaryCalculated = true;

                    // calculate depressurize summaries
                    numSets = 0;
                    foreach (TestDataSetObject aSet in DePressurizeSets)
                    {
                        if (aSet != null)
                        {
                            // go through each and add together for averaging at the end
                            // values directly from regression
                            DePressurizeInterceptC += aSet.DataSetResults.SampleRegressionResult.InterceptCL;
                            DePressurizeInterceptCenv += aSet.DataSetResults.SampleRegressionResult.InterceptCenv;
                            DePressurizeSlope += aSet.DataSetResults.SampleRegressionResult.CalculatedSlope;
                            DePressurizeCorrelationR += aSet.DataSetResults.SampleRegressionResult.CorrelationR;
                            DePressurizeCorrelationR2 += aSet.DataSetResults.SampleRegressionResult.CorrelationR2;

                            // values from the result set
                            //overall summary results
                            // general details form the dataset
                            // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
                            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
                            // conf - lower and upper for all the result values and uncertainties
                            DePressurizeFlowResult += aSet.DataSetResults.FlowResult;
                            DePressurizeFlowUncertainty += aSet.DataSetResults.FlowUncertainty;
                            DePressurizeFlowLowerConfidence += aSet.DataSetResults.FlowLowerConfidence;
                            DePressurizeFlowUpperConfidence += aSet.DataSetResults.FlowUpperConfidence;

                            DePressurizeFlowAtACHRefResult += aSet.DataSetResults.FlowAtACHRefResult;
                            DePressurizeFlowAtACHRefUncertainty += aSet.DataSetResults.FlowAtACHRefUncertainty;
                            DePressurizeFlowAtACHRefLowerConfidence += aSet.DataSetResults.FlowAtACHRefLowerConfidence;
                            DePressurizeFlowAtACHRefUpperConfidence += aSet.DataSetResults.FlowAtACHRefUpperConfidence;

                            DePressurizeFlowAtFlowPerAreaRefResult += aSet.DataSetResults.FlowAtFlowPerAreaRefResult;
                            DePressurizeFlowAtFlowPerAreaRefUncertainty += aSet.DataSetResults.FlowAtFlowPerAreaRefUncertainty;
                            DePressurizeFlowAtFlowPerAreaRefLowerConfidence += aSet.DataSetResults.FlowAtFlowPerAreaRefLowerConfidence;
                            DePressurizeFlowAtFlowPerAreaRefUpperConfidence += aSet.DataSetResults.FlowAtFlowPerAreaRefUpperConfidence;

                            DePressurizeEQLAResult += aSet.DataSetResults.EQLAResult;
                            DePressurizeEQLAUncertainty += aSet.DataSetResults.EQLAUncertainty;
                            DePressurizeEQLALowerConfidence += aSet.DataSetResults.EQLALowerConfidence;
                            DePressurizeEQLAUpperConfidence += aSet.DataSetResults.EQLAUpperConfidence;

                            DePressurizeEFLAResult += aSet.DataSetResults.EFLAResult;
                            DePressurizeEFLAUncertainty += aSet.DataSetResults.EFLAUncertainty;
                            DePressurizeEFLALowerConfidence += aSet.DataSetResults.EFLALowerConfidence;
                            DePressurizeEFLAUpperConfidence += aSet.DataSetResults.EFLAUpperConfidence;

                            // resutl values: flow, EFLA, EFLA, flow/EA, flow/FA
                            // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
                            // conf - lower and upper for all the result values and uncertainties
                            DePressurizeFlowPerEnvelopeAreaResult += aSet.DataSetResults.FlowPerEnvelopeAreaResult;
                            DePressurizeFlowPerEnvelopeAreaUncertainty += aSet.DataSetResults.FlowPerEnvelopeAreaUncertainty;
                            DePressurizeFlowPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.FlowPerEnvelopeAreaLowerConfidence;
                            DePressurizeFlowPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.FlowPerEnvelopeAreaUpperConfidence;

                            DePressurizeFlowPerFloorAreaResult += aSet.DataSetResults.FlowPerFloorAreaResult;
                            DePressurizeFlowPerFloorAreaUncertainty += aSet.DataSetResults.FlowPerFloorAreaUncertainty;
                            DePressurizeFlowPerFloorAreaLowerConfidence += aSet.DataSetResults.FlowPerFloorAreaLowerConfidence;
                            DePressurizeFlowPerFloorAreaUpperConfidence += aSet.DataSetResults.FlowPerFloorAreaUpperConfidence;

                            DePressurizeACHResult += aSet.DataSetResults.ACHResult;
                            DePressurizeACHUncertainty += aSet.DataSetResults.ACHUncertainty;
                            DePressurizeACHLowerConfidence += aSet.DataSetResults.ACHLowerConfidence;
                            DePressurizeACHUpperConfidence += aSet.DataSetResults.ACHUpperConfidence;

                            DePressurizeEFLAPerEnvelopeAreaResult += aSet.DataSetResults.EFLAPerEnvelopeAreaResult;
                            DePressurizeEFLAPerEnvelopeAreaUncertainty += aSet.DataSetResults.EFLAPerEnvelopeAreaUncertainty;
                            DePressurizeEFLAPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.EFLAPerEnvelopeAreaLowerConfidence;
                            DePressurizeEFLAPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.EFLAPerEnvelopeAreaUpperConfidence;

                            DePressurizeEFLAPerFloorAreaResult += aSet.DataSetResults.EFLAPerFloorAreaResult;
                            DePressurizeEFLAPerFloorAreaUncertainty += aSet.DataSetResults.EFLAPerFloorAreaUncertainty;
                            DePressurizeEFLAPerFloorAreaLowerConfidence += aSet.DataSetResults.EFLAPerFloorAreaLowerConfidence;
                            DePressurizeEFLAPerFloorAreaUpperConfidence += aSet.DataSetResults.EFLAPerFloorAreaUpperConfidence;

                            DePressurizeEQLAPerEnvelopeAreaResult += aSet.DataSetResults.EQLAPerEnvelopeAreaResult;
                            DePressurizeEQLAPerEnvelopeAreaUncertainty += aSet.DataSetResults.EQLAPerEnvelopeAreaUncertainty;
                            DePressurizeEQLAPerEnvelopeAreaLowerConfidence += aSet.DataSetResults.EQLAPerEnvelopeAreaLowerConfidence;
                            DePressurizeEQLAPerEnvelopeAreaUpperConfidence += aSet.DataSetResults.EQLAPerEnvelopeAreaUpperConfidence;

                            DePressurizeEQLAPerFloorAreaResult += aSet.DataSetResults.EQLAPerFloorAreaResult;
                            DePressurizeEQLAPerFloorAreaUncertainty += aSet.DataSetResults.EQLAPerFloorAreaUncertainty;
                            DePressurizeEQLAPerFloorAreaLowerConfidence += aSet.DataSetResults.EQLAPerFloorAreaLowerConfidence;
                            DePressurizeEQLAPerFloorAreaUpperConfidence += aSet.DataSetResults.EQLAPerFloorAreaUpperConfidence;
                            numSets++;
                        }
                    }

                    // give back as averages
                    DePressurizeInterceptC = (numSets == 0) ? 0 : DePressurizeInterceptC / numSets;
                    DePressurizeInterceptCenv = (numSets == 0) ? 0 : DePressurizeInterceptCenv / numSets;
                    DePressurizeSlope = (numSets == 0) ? 0 : DePressurizeSlope / numSets;
                    DePressurizeCorrelationR = (numSets == 0) ? 0 : DePressurizeCorrelationR / numSets;
                    DePressurizeCorrelationR2 = (numSets == 0) ? 0 : DePressurizeCorrelationR2 / numSets;

                    // resutl values: flow, EQLA, EFLA, flow/EA, flow/FA
                    // uncertanties: flow, EQLA, EFLA, flow/EA, flow/FA
                    // conf - lower and upper for all the result values and uncertainties
                    DePressurizeFlowResult = (numSets == 0) ? 0 : DePressurizeFlowResult / numSets;
                    DePressurizeFlowUncertainty = (numSets == 0) ? 0 : DePressurizeFlowUncertainty / numSets;
                    DePressurizeFlowLowerConfidence = (numSets == 0) ? 0 : DePressurizeFlowLowerConfidence / numSets;
                    DePressurizeFlowUpperConfidence = (numSets == 0) ? 0 : DePressurizeFlowUpperConfidence / numSets;

                    DePressurizeFlowAtACHRefResult = (numSets == 0) ? 0 : DePressurizeFlowAtACHRefResult / numSets;
                    DePressurizeFlowAtACHRefUncertainty = (numSets == 0) ? 0 : DePressurizeFlowAtACHRefUncertainty / numSets;
                    DePressurizeFlowAtACHRefLowerConfidence = (numSets == 0) ? 0 : DePressurizeFlowAtACHRefLowerConfidence / numSets;
                    DePressurizeFlowAtACHRefUpperConfidence = (numSets == 0) ? 0 : DePressurizeFlowAtACHRefUpperConfidence / numSets;

                    DePressurizeFlowAtFlowPerAreaRefResult = (numSets == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefResult / numSets;
                    DePressurizeFlowAtFlowPerAreaRefUncertainty = (numSets == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefUncertainty / numSets;
                    DePressurizeFlowAtFlowPerAreaRefLowerConfidence = (numSets == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefLowerConfidence / numSets;
                    DePressurizeFlowAtFlowPerAreaRefUpperConfidence = (numSets == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefUpperConfidence / numSets;

                    DePressurizeEQLAResult = (numSets == 0) ? 0 : DePressurizeEQLAResult / numSets;
                    DePressurizeEQLAUncertainty = (numSets == 0) ? 0 : DePressurizeEQLAUncertainty / numSets;
                    DePressurizeEQLALowerConfidence = (numSets == 0) ? 0 : DePressurizeEQLALowerConfidence / numSets;
                    DePressurizeEQLAUpperConfidence = (numSets == 0) ? 0 : DePressurizeEQLAUpperConfidence / numSets;

                    DePressurizeEFLAResult = (numSets == 0) ? 0 : DePressurizeEFLAResult / numSets;
                    DePressurizeEFLAUncertainty = (numSets == 0) ? 0 : DePressurizeEFLAUncertainty / numSets;
                    DePressurizeEFLALowerConfidence = (numSets == 0) ? 0 : DePressurizeEFLALowerConfidence / numSets;
                    DePressurizeEFLAUpperConfidence = (numSets == 0) ? 0 : DePressurizeEFLAUpperConfidence / numSets;

                    // resutl values: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                    // uncertanties: flow, EQLA, EFLA, ach, flow/EA, flow/FA
                    // conf - lower and upper for all the result values and uncertainties
                    DePressurizeFlowPerEnvelopeAreaResult = (numSets == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaResult / numSets;
                    DePressurizeFlowPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaUncertainty / numSets;
                    DePressurizeFlowPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaLowerConfidence / numSets;
                    DePressurizeFlowPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaUpperConfidence / numSets;

                    DePressurizeFlowPerFloorAreaResult = (numSets == 0) ? 0 : DePressurizeFlowPerFloorAreaResult / numSets;
                    DePressurizeFlowPerFloorAreaUncertainty = (numSets == 0) ? 0 : DePressurizeFlowPerFloorAreaUncertainty / numSets;
                    DePressurizeFlowPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeFlowPerFloorAreaLowerConfidence / numSets;
                    DePressurizeFlowPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeFlowPerFloorAreaUpperConfidence / numSets;

                    DePressurizeACHResult = (numSets == 0) ? 0 : DePressurizeACHResult / numSets;
                    DePressurizeACHUncertainty = (numSets == 0) ? 0 : DePressurizeACHUncertainty / numSets;
                    DePressurizeACHLowerConfidence = (numSets == 0) ? 0 : DePressurizeACHLowerConfidence / numSets;
                    DePressurizeACHUpperConfidence = (numSets == 0) ? 0 : DePressurizeACHUpperConfidence / numSets;

                    DePressurizeEFLAPerEnvelopeAreaResult = (numSets == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaResult / numSets;
                    DePressurizeEFLAPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaUncertainty / numSets;
                    DePressurizeEFLAPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaLowerConfidence / numSets;
                    DePressurizeEFLAPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaUpperConfidence / numSets;

                    DePressurizeEFLAPerFloorAreaResult = (numSets == 0) ? 0 : DePressurizeEFLAPerFloorAreaResult / numSets;
                    DePressurizeEFLAPerFloorAreaUncertainty = (numSets == 0) ? 0 : DePressurizeEFLAPerFloorAreaUncertainty / numSets;
                    DePressurizeEFLAPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeEFLAPerFloorAreaLowerConfidence / numSets;
                    DePressurizeEFLAPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeEFLAPerFloorAreaUpperConfidence / numSets;

                    DePressurizeEQLAPerEnvelopeAreaResult = (numSets == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaResult / numSets;
                    DePressurizeEQLAPerEnvelopeAreaUncertainty = (numSets == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaUncertainty / numSets;
                    DePressurizeEQLAPerEnvelopeAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaLowerConfidence / numSets;
                    DePressurizeEQLAPerEnvelopeAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaUpperConfidence / numSets;

                    DePressurizeEQLAPerFloorAreaResult = (numSets == 0) ? 0 : DePressurizeEQLAPerFloorAreaResult / numSets;
                    DePressurizeEQLAPerFloorAreaUncertainty = (numSets == 0) ? 0 : DePressurizeEQLAPerFloorAreaUncertainty / numSets;
                    DePressurizeEQLAPerFloorAreaLowerConfidence = (numSets == 0) ? 0 : DePressurizeEQLAPerFloorAreaLowerConfidence / numSets;
                    DePressurizeEQLAPerFloorAreaUpperConfidence = (numSets == 0) ? 0 : DePressurizeEQLAPerFloorAreaUpperConfidence / numSets;

                    DePressurizeSummaryCalculated = true;
                }
            }
            catch (Exception)
            {
                retState = false;
                PressurizeSummaryCalculated = false;
                retStateBoth = false;
                DePressurizeSummaryCalculated = false;
            }

            // These assignments overwrite the flags set inside the try block with the final
            // outcome. In difference mode both remain true even though no values were summed.
            PressurizeSummaryCalculated = retState;
            DePressurizeSummaryCalculated = retStateBoth;

            return retState && retStateBoth;
        }

        /// <summary>
        /// Calculate the top level summary results
        /// </summary>
        protected virtual bool CalculateOverallSummary()
        {
            // The overall result is true only when at least one direction summary exists and
            // averaging mode is active.
            bool retState = true;
            OverallSummaryCalculated = false;

            // try to calculate the overall average of the pressurize and depressurize values (where the results exist)
            try
            {
                // At least one direction summary must exist. When a direction had no sets, its
                // values are 0, and the expressions below then fall back to the other direction.
                if (PressurizeSummaryCalculated || DePressurizeSummaryCalculated)
                {
                    // Only averaging mode is handled. With CalculateSummaryBasedOnDifference set,
                    // this method returns false and the overall results stay cleared.
                    if (!CalculateSummaryBasedOnDifference)
                    {
                        // calculate averages out

                        OverallSlope = (PressurizeSlope == 0) ? (DePressurizeSlope == 0) ? 0 : DePressurizeSlope : // pressurize == 0
                            (DePressurizeSlope == 0) ? PressurizeSlope : // depressurize == 0
                            (DePressurizeSlope + PressurizeSlope) / 2; // both != 0

                        OverallInterceptC = (PressurizeInterceptC == 0) ? (DePressurizeInterceptC == 0) ? 0 : DePressurizeInterceptC : // pressurize == 0
                            (DePressurizeInterceptC == 0) ? PressurizeInterceptC : // depressurize == 0
                            (DePressurizeInterceptC + PressurizeInterceptC) / 2; // both != 0

                        OverallCorrelationR = (PressurizeCorrelationR == 0) ? (DePressurizeCorrelationR == 0) ? 0 : DePressurizeCorrelationR : // pressurize == 0
                            (DePressurizeCorrelationR == 0) ? PressurizeCorrelationR : // depressurize == 0
                            (DePressurizeCorrelationR + PressurizeCorrelationR) / 2; // both != 0

                        OverallCorrelationR2 = (PressurizeCorrelationR2 == 0) ? (DePressurizeCorrelationR2 == 0) ? 0 : DePressurizeCorrelationR2 : // pressurize == 0
                            (DePressurizeCorrelationR2 == 0) ? PressurizeCorrelationR2 : // depressurize == 0
                            (DePressurizeCorrelationR2 + PressurizeCorrelationR2) / 2; // both != 0

                        OverallFlowResult = (PressurizeFlowResult == 0) ? (DePressurizeFlowResult == 0) ? 0 : DePressurizeFlowResult : // pressurize == 0
                            (DePressurizeFlowResult == 0) ? PressurizeFlowResult : // depressurize == 0
                            (DePressurizeFlowResult + PressurizeFlowResult) / 2; // both != 0
                        // Each field chooses between averaging and fallback on its own zero check.
                        // The uncertainty can therefore come from one direction while the result
                        // is an average of both.
                        OverallFlowUncertainty = (PressurizeFlowUncertainty == 0) ? (DePressurizeFlowUncertainty == 0) ? 0 : DePressurizeFlowUncertainty : // pressurize == 0
                            (DePressurizeFlowUncertainty == 0) ? PressurizeFlowUncertainty : // depressurize == 0
                            (DePressurizeFlowUncertainty + PressurizeFlowUncertainty) / 2; // both != 0
                        OverallFlowLowerConfidence = (PressurizeFlowLowerConfidence == 0) ? (DePressurizeFlowLowerConfidence == 0) ? 0 : DePressurizeFlowLowerConfidence : // pressurize == 0
                            (DePressurizeFlowLowerConfidence == 0) ? PressurizeFlowLowerConfidence : // depressurize == 0
                            (DePressurizeFlowLowerConfidence + PressurizeFlowLowerConfidence) / 2; // both != 0
                        OverallFlowUpperConfidence = (PressurizeFlowUpperConfidence == 0) ? (DePressurizeFlowUpperConfidence == 0) ? 0 : DePressurizeFlowUpperConfidence : // pressurize == 0
                            (DePressurizeFlowUpperConfidence == 0) ? PressurizeFlowUpperConfidence : // depressurize == 0
                            (DePressurizeFlowUpperConfidence + PressurizeFlowUpperConfidence) / 2; // both != 0

                        OverallFlowAtACHRefResult = (PressurizeFlowAtACHRefResult == 0) ? (DePressurizeFlowAtACHRefResult == 0) ? 0 : DePressurizeFlowAtACHRefResult : // pressurize == 0
                            (DePressurizeFlowAtACHRefResult == 0) ? PressurizeFlowAtACHRefResult : // depressurize == 0
                            (DePressurizeFlowAtACHRefResult + PressurizeFlowAtACHRefResult) / 2; // both != 0
                        OverallFlowAtACHRefUncertainty = (PressurizeFlowAtACHRefUncertainty == 0) ? (DePressurizeFlowAtACHRefUncertainty == 0) ? 0 : DePressurizeFlowAtACHRefUncertainty : // pressurize == 0
                            (DePressurizeFlowAtACHRefUncertainty == 0) ? PressurizeFlowAtACHRefUncertainty : // depressurize == 0
                            (DePressurizeFlowAtACHRefUncertainty + PressurizeFlowAtACHRefUncertainty) / 2; // both != 0
                        OverallFlowAtACHRefLowerConfidence = (PressurizeFlowAtACHRefLowerConfidence == 0) ? (DePressurizeFlowAtACHRefLowerConfidence == 0) ? 0 : DePressurizeFlowAtACHRefLowerConfidence : // pressurize == 0
                            (DePressurizeFlowAtACHRefLowerConfidence == 0) ? PressurizeFlowAtACHRefLowerConfidence : // depressurize == 0
                            (DePressurizeFlowAtACHRefLowerConfidence + PressurizeFlowAtACHRefLowerConfidence) / 2; // both != 0
                        OverallFlowAtACHRefUpperConfidence = (PressurizeFlowAtACHRefUpperConfidence == 0) ? (DePressurizeFlowAtACHRefUpperConfidence == 0) ? 0 : DePressurizeFlowAtACHRefUpperConfidence : // pressurize == 0
                            (DePressurizeFlowAtACHRefUpperConfidence == 0) ? PressurizeFlowAtACHRefUpperConfidence : // depressurize == 0
                            (DePressurizeFlowAtACHRefUpperConfidence + PressurizeFlowAtACHRefUpperConfidence) / 2; // both != 0

                        OverallFlowAtFlowPerAreaRefResult = (PressurizeFlowAtFlowPerAreaRefResult == 0) ? (DePressurizeFlowAtFlowPerAreaRefResult == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefResult : // pressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefResult == 0) ? PressurizeFlowAtFlowPerAreaRefResult : // depressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefResult + PressurizeFlowAtFlowPerAreaRefResult) / 2; // both != 0
                        OverallFlowAtFlowPerAreaRefUncertainty = (PressurizeFlowAtFlowPerAreaRefUncertainty == 0) ? (DePressurizeFlowAtFlowPerAreaRefUncertainty == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefUncertainty : // pressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefUncertainty == 0) ? PressurizeFlowAtFlowPerAreaRefUncertainty : // depressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefUncertainty + PressurizeFlowAtFlowPerAreaRefUncertainty) / 2; // both != 0
                        OverallFlowAtFlowPerAreaRefLowerConfidence = (PressurizeFlowAtFlowPerAreaRefLowerConfidence == 0) ? (DePressurizeFlowAtFlowPerAreaRefLowerConfidence == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefLowerConfidence : // pressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefLowerConfidence == 0) ? PressurizeFlowAtFlowPerAreaRefLowerConfidence : // depressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefLowerConfidence + PressurizeFlowAtFlowPerAreaRefLowerConfidence) / 2; // both != 0
                        OverallFlowAtFlowPerAreaRefUpperConfidence = (PressurizeFlowAtFlowPerAreaRefUpperConfidence == 0) ? (DePressurizeFlowAtFlowPerAreaRefUpperConfidence == 0) ? 0 : DePressurizeFlowAtFlowPerAreaRefUpperConfidence : // pressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefUpperConfidence == 0) ? PressurizeFlowAtFlowPerAreaRefUpperConfidence : // depressurize == 0
                            (DePressurizeFlowAtFlowPerAreaRefUpperConfidence + PressurizeFlowAtFlowPerAreaRefUpperConfidence) / 2; // both != 0

                        OverallEQLAResult = (PressurizeEQLAResult == 0) ? (DePressurizeEQLAResult == 0) ? 0 : DePressurizeEQLAResult : // pressurize == 0
                            (DePressurizeEQLAResult == 0) ? PressurizeEQLAResult : // depressurize == 0
                            (DePressurizeEQLAResult + PressurizeEQLAResult) / 2; // both != 0
                        OverallEQLAUncertainty = (PressurizeEQLAUncertainty == 0) ? (DePressurizeEQLAUncertainty == 0) ? 0 : DePressurizeEQLAUncertainty : // pressurize == 0
                            (DePressurizeEQLAUncertainty == 0) ? PressurizeEQLAUncertainty : // depressurize == 0
                            (DePressurizeEQLAUncertainty + PressurizeEQLAUncertainty) / 2; // both != 0
                        OverallEQLALowerConfidence = (PressurizeEQLALowerConfidence == 0) ? (DePressurizeEQLALowerConfidence == 0) ? 0 : DePressurizeEQLALowerConfidence : // pressurize == 0
                            (DePressurizeEQLALowerConfidence == 0) ? PressurizeEQLALowerConfidence : // depressurize == 0
                            (DePressurizeEQLALowerConfidence + PressurizeEQLALowerConfidence) / 2; // both != 0
                        OverallEQLAUpperConfidence = (PressurizeEQLAUpperConfidence == 0) ? (DePressurizeEQLAUpperConfidence == 0) ? 0 : DePressurizeEQLAUpperConfidence : // pressurize == 0
                            (DePressurizeEQLAUpperConfidence == 0) ? PressurizeEQLAUpperConfidence : // depressurize == 0
                            (DePressurizeEQLAUpperConfidence + PressurizeEQLAUpperConfidence) / 2; // both != 0

                        OverallEFLAResult = (PressurizeEFLAResult == 0) ? (DePressurizeEFLAResult == 0) ? 0 : DePressurizeEFLAResult : // pressurize == 0
                            (DePressurizeEFLAResult == 0) ? PressurizeEFLAResult : // depressurize == 0
                            (DePressurizeEFLAResult + PressurizeEFLAResult) / 2; // both != 0
                        OverallEFLAUncertainty = (PressurizeEFLAUncertainty == 0) ? (DePressurizeEFLAUncertainty == 0) ? 0 : DePressurizeEFLAUncertainty : // pressurize == 0
                            (DePressurizeEFLAUncertainty == 0) ? PressurizeEFLAUncertainty : // depressurize == 0
                            (DePressurizeEFLAUncertainty + PressurizeEFLAUncertainty) / 2; // both != 0
                        OverallEFLALowerConfidence = (PressurizeEFLALowerConfidence == 0) ? (DePressurizeEFLALowerConfidence == 0) ? 0 : DePressurizeEFLALowerConfidence : // pressurize == 0
                            (DePressurizeEFLALowerConfidence == 0) ? PressurizeEFLALowerConfidence : // depressurize == 0
                            (DePressurizeEFLALowerConfidence + PressurizeEFLALowerConfidence) / 2; // both != 0
                        OverallEFLAUpperConfidence = (PressurizeEFLAUpperConfidence == 0) ? (DePressurizeEFLAUpperConfidence == 0) ? 0 : DePressurizeEFLAUpperConfidence : // pressurize == 0
                            (DePressurizeEFLAUpperConfidence == 0) ? PressurizeEFLAUpperConfidence : // depressurize == 0
                            (DePressurizeEFLAUpperConfidence + PressurizeEFLAUpperConfidence) / 2; // both != 0
                        // overall results flow values / area
                        OverallFlowPerEnvelopeAreaResult = (PressurizeFlowPerEnvelopeAreaResult == 0) ? (DePressurizeFlowPerEnvelopeAreaResult == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaResult : // pressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaResult == 0) ? PressurizeFlowPerEnvelopeAreaResult : // depressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaResult + PressurizeFlowPerEnvelopeAreaResult) / 2; // both != 0
                        OverallFlowPerEnvelopeAreaUncertainty = (PressurizeFlowPerEnvelopeAreaUncertainty == 0) ? (DePressurizeFlowPerEnvelopeAreaUncertainty == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaUncertainty : // pressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaUncertainty == 0) ? PressurizeFlowPerEnvelopeAreaUncertainty : // depressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaUncertainty + PressurizeFlowPerEnvelopeAreaUncertainty) / 2; // both != 0
                        OverallFlowPerEnvelopeAreaLowerConfidence = (PressurizeFlowPerEnvelopeAreaLowerConfidence == 0) ? (DePressurizeFlowPerEnvelopeAreaLowerConfidence == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaLowerConfidence : // pressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaLowerConfidence == 0) ? PressurizeFlowPerEnvelopeAreaLowerConfidence : // depressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaLowerConfidence + PressurizeFlowPerEnvelopeAreaLowerConfidence) / 2; // both != 0
                        OverallFlowPerEnvelopeAreaUpperConfidence = (PressurizeFlowPerEnvelopeAreaUpperConfidence == 0) ? (DePressurizeFlowPerEnvelopeAreaUpperConfidence == 0) ? 0 : DePressurizeFlowPerEnvelopeAreaUpperConfidence : // pressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaUpperConfidence == 0) ? PressurizeFlowPerEnvelopeAreaUpperConfidence : // depressurize == 0
                            (DePressurizeFlowPerEnvelopeAreaUpperConfidence + PressurizeFlowPerEnvelopeAreaUpperConfidence) / 2; // both != 0
                        OverallFlowPerFloorAreaResult = (PressurizeFlowPerFloorAreaResult == 0) ? (DePressurizeFlowPerFloorAreaResult == 0) ? 0 : DePressurizeFlowPerFloorAreaResult : // pressurize == 0
                            (DePressurizeFlowPerFloorAreaResult == 0) ? PressurizeFlowPerFloorAreaResult : // depressurize == 0
                            (DePressurizeFlowPerFloorAreaResult + PressurizeFlowPerFloorAreaResult) / 2; // both != 0
                        OverallFlowPerFloorAreaUncertainty = (PressurizeFlowPerFloorAreaUncertainty == 0) ? (DePressurizeFlowPerFloorAreaUncertainty == 0) ? 0 : DePressurizeFlowPerFloorAreaUncertainty : // pressurize == 0
                            (DePressurizeFlowPerFloorAreaUncertainty == 0) ? PressurizeFlowPerFloorAreaUncertainty : // depressurize == 0
                            (DePressurizeFlowPerFloorAreaUncertainty + PressurizeFlowPerFloorAreaUncertainty) / 2; // both != 0
                        OverallFlowPerFloorAreaLowerConfidence = (PressurizeFlowPerFloorAreaLowerConfidence == 0) ? (DePressurizeFlowPerFloorAreaLowerConfidence == 0) ? 0 : DePressurizeFlowPerFloorAreaLowerConfidence : // pressurize == 0
                            (DePressurizeFlowPerFloorAreaLowerConfidence == 0) ? PressurizeFlowPerFloorAreaLowerConfidence : // depressurize == 0
                            (DePressurizeFlowPerFloorAreaLowerConfidence + PressurizeFlowPerFloorAreaLowerConfidence) / 2; // both != 0
                        OverallFlowPerFloorAreaUpperConfidence = (PressurizeFlowPerFloorAreaUpperConfidence == 0) ? (DePressurizeFlowPerFloorAreaUpperConfidence == 0) ? 0 : DePressurizeFlowPerFloorAreaUpperConfidence : // pressurize == 0
                            (DePressurizeFlowPerFloorAreaUpperConfidence == 0) ? PressurizeFlowPerFloorAreaUpperConfidence : // depressurize == 0
                            (DePressurizeFlowPerFloorAreaUpperConfidence + PressurizeFlowPerFloorAreaUpperConfidence) / 2; // both != 0
                        // overall results ach value
                        OverallACHResult = (PressurizeACHResult == 0) ? (DePressurizeACHResult == 0) ? 0 : DePressurizeACHResult : // pressurize == 0
                            (DePressurizeACHResult == 0) ? PressurizeACHResult : // depressurize == 0
                            (DePressurizeACHResult + PressurizeACHResult) / 2; // both != 0
                        OverallACHUncertainty = (PressurizeACHUncertainty == 0) ? (DePressurizeACHUncertainty == 0) ? 0 : DePressurizeACHUncertainty : // pressurize == 0
                            (DePressurizeACHUncertainty == 0) ? PressurizeACHUncertainty : // depressurize == 0
                            (DePressurizeACHUncertainty + PressurizeACHUncertainty) / 2; // both != 0
                        OverallACHLowerConfidence = (PressurizeACHLowerConfidence == 0) ? (DePressurizeACHLowerConfidence == 0) ? 0 : DePressurizeACHLowerConfidence : // pressurize == 0
                            (DePressurizeACHLowerConfidence == 0) ? PressurizeACHLowerConfidence : // depressurize == 0
                            (DePressurizeACHLowerConfidence + PressurizeACHLowerConfidence) / 2; // both != 0
                        OverallACHUpperConfidence = (PressurizeACHUpperConfidence == 0) ? (DePressurizeACHUpperConfidence == 0) ? 0 : DePressurizeACHUpperConfidence : // pressurize == 0
                            (DePressurizeACHUpperConfidence == 0) ? PressurizeACHUpperConfidence : // depressurize == 0
                            (DePressurizeACHUpperConfidence + PressurizeACHUpperConfidence) / 2; // both != 0
                        // overall results air change rate values / area
                        OverallEFLAPerEnvelopeAreaResult = (PressurizeEFLAPerEnvelopeAreaResult == 0) ? (DePressurizeEFLAPerEnvelopeAreaResult == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaResult : // pressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaResult == 0) ? PressurizeEFLAPerEnvelopeAreaResult : // depressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaResult + PressurizeEFLAPerEnvelopeAreaResult) / 2; // both != 0
                        OverallEFLAPerEnvelopeAreaUncertainty = (PressurizeEFLAPerEnvelopeAreaUncertainty == 0) ? (DePressurizeEFLAPerEnvelopeAreaUncertainty == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaUncertainty : // pressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaUncertainty == 0) ? PressurizeEFLAPerEnvelopeAreaUncertainty : // depressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaUncertainty + PressurizeEFLAPerEnvelopeAreaUncertainty) / 2; // both != 0
                        OverallEFLAPerEnvelopeAreaLowerConfidence = (PressurizeEFLAPerEnvelopeAreaLowerConfidence == 0) ? (DePressurizeEFLAPerEnvelopeAreaLowerConfidence == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaLowerConfidence : // pressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaLowerConfidence == 0) ? PressurizeEFLAPerEnvelopeAreaLowerConfidence : // depressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaLowerConfidence + PressurizeEFLAPerEnvelopeAreaLowerConfidence) / 2; // both != 0
                        OverallEFLAPerEnvelopeAreaUpperConfidence = (PressurizeEFLAPerEnvelopeAreaUpperConfidence == 0) ? (DePressurizeEFLAPerEnvelopeAreaUpperConfidence == 0) ? 0 : DePressurizeEFLAPerEnvelopeAreaUpperConfidence : // pressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaUpperConfidence == 0) ? PressurizeEFLAPerEnvelopeAreaUpperConfidence : // depressurize == 0
                            (DePressurizeEFLAPerEnvelopeAreaUpperConfidence + PressurizeEFLAPerEnvelopeAreaUpperConfidence) / 2; // both != 0
                        OverallEFLAPerFloorAreaResult = (PressurizeEFLAPerFloorAreaResult == 0) ? (DePressurizeEFLAPerFloorAreaResult == 0) ? 0 : DePressurizeEFLAPerFloorAreaResult : // pressurize == 0
                            (DePressurizeEFLAPerFloorAreaResult == 0) ? PressurizeEFLAPerFloorAreaResult : // depressurize == 0
                            (DePressurizeEFLAPerFloorAreaResult + PressurizeEFLAPerFloorAreaResult) / 2; // both != 0
                        OverallEFLAPerFloorAreaUncertainty = (PressurizeEFLAPerFloorAreaUncertainty == 0) ? (DePressurizeEFLAPerFloorAreaUncertainty == 0) ? 0 : DePressurizeEFLAPerFloorAreaUncertainty : // pressurize == 0
                            (DePressurizeEFLAPerFloorAreaUncertainty == 0) ? PressurizeEFLAPerFloorAreaUncertainty : // depressurize == 0
                            (DePressurizeEFLAPerFloorAreaUncertainty + PressurizeEFLAPerFloorAreaUncertainty) / 2; // both != 0
                        OverallEFLAPerFloorAreaLowerConfidence = (PressurizeEFLAPerFloorAreaLowerConfidence == 0) ? (DePressurizeEFLAPerFloorAreaLowerConfidence == 0) ? 0 : DePressurizeEFLAPerFloorAreaLowerConfidence : // pressurize == 0
                            (DePressurizeEFLAPerFloorAreaLowerConfidence == 0) ? PressurizeEFLAPerFloorAreaLowerConfidence : // depressurize == 0
                            (DePressurizeEFLAPerFloorAreaLowerConfidence + PressurizeEFLAPerFloorAreaLowerConfidence) / 2; // both != 0
                        OverallEFLAPerFloorAreaUpperConfidence = (PressurizeEFLAPerFloorAreaUpperConfidence == 0) ? (DePressurizeEFLAPerFloorAreaUpperConfidence == 0) ? 0 : DePressurizeEFLAPerFloorAreaUpperConfidence : // pressurize == 0
                            (DePressurizeEFLAPerFloorAreaUpperConfidence == 0) ? PressurizeEFLAPerFloorAreaUpperConfidence : // depressurize == 0
                            (DePressurizeEFLAPerFloorAreaUpperConfidence + PressurizeEFLAPerFloorAreaUpperConfidence) / 2; // both != 0
                        OverallEQLAPerEnvelopeAreaResult = (PressurizeEQLAPerEnvelopeAreaResult == 0) ? (DePressurizeEQLAPerEnvelopeAreaResult == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaResult : // pressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaResult == 0) ? PressurizeEQLAPerEnvelopeAreaResult : // depressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaResult + PressurizeEQLAPerEnvelopeAreaResult) / 2; // both != 0
                        OverallEQLAPerEnvelopeAreaUncertainty = (PressurizeEQLAPerEnvelopeAreaUncertainty == 0) ? (DePressurizeEQLAPerEnvelopeAreaUncertainty == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaUncertainty : // pressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaUncertainty == 0) ? PressurizeEQLAPerEnvelopeAreaUncertainty : // depressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaUncertainty + PressurizeEQLAPerEnvelopeAreaUncertainty) / 2; // both != 0
                        OverallEQLAPerEnvelopeAreaLowerConfidence = (PressurizeEQLAPerEnvelopeAreaLowerConfidence == 0) ? (DePressurizeEQLAPerEnvelopeAreaLowerConfidence == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaLowerConfidence : // pressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaLowerConfidence == 0) ? PressurizeEQLAPerEnvelopeAreaLowerConfidence : // depressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaLowerConfidence + PressurizeEQLAPerEnvelopeAreaLowerConfidence) / 2; // both != 0
                        OverallEQLAPerEnvelopeAreaUpperConfidence = (PressurizeEQLAPerEnvelopeAreaUpperConfidence == 0) ? (DePressurizeEQLAPerEnvelopeAreaUpperConfidence == 0) ? 0 : DePressurizeEQLAPerEnvelopeAreaUpperConfidence : // pressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaUpperConfidence == 0) ? PressurizeEQLAPerEnvelopeAreaUpperConfidence : // depressurize == 0
                            (DePressurizeEQLAPerEnvelopeAreaUpperConfidence + PressurizeEQLAPerEnvelopeAreaUpperConfidence) / 2; // both != 0
                        OverallEQLAPerFloorAreaResult = (PressurizeEQLAPerFloorAreaResult == 0) ? (DePressurizeEQLAPerFloorAreaResult == 0) ? 0 : DePressurizeEQLAPerFloorAreaResult : // pressurize == 0
                            (DePressurizeEQLAPerFloorAreaResult == 0) ? PressurizeEQLAPerFloorAreaResult : // depressurize == 0
                            (DePressurizeEQLAPerFloorAreaResult + PressurizeEQLAPerFloorAreaResult) / 2; // both != 0
                        OverallEQLAPerFloorAreaUncertainty = (PressurizeEQLAPerFloorAreaUncertainty == 0) ? (DePressurizeEQLAPerFloorAreaUncertainty == 0) ? 0 : DePressurizeEQLAPerFloorAreaUncertainty : // pressurize == 0
                            (DePressurizeEQLAPerFloorAreaUncertainty == 0) ? PressurizeEQLAPerFloorAreaUncertainty : // depressurize == 0
                            (DePressurizeEQLAPerFloorAreaUncertainty + PressurizeEQLAPerFloorAreaUncertainty) / 2; // both != 0
                        OverallEQLAPerFloorAreaLowerConfidence = (PressurizeEQLAPerFloorAreaLowerConfidence == 0) ? (DePressurizeEQLAPerFloorAreaLowerConfidence == 0) ? 0 : DePressurizeEQLAPerFloorAreaLowerConfidence : // pressurize == 0
                            (DePressurizeEQLAPerFloorAreaLowerConfidence == 0) ? PressurizeEQLAPerFloorAreaLowerConfidence : // depressurize == 0
                            (DePressurizeEQLAPerFloorAreaLowerConfidence + PressurizeEQLAPerFloorAreaLowerConfidence) / 2; // both != 0
                        OverallEQLAPerFloorAreaUpperConfidence = (PressurizeEQLAPerFloorAreaUpperConfidence == 0) ? (DePressurizeEQLAPerFloorAreaUpperConfidence == 0) ? 0 : DePressurizeEQLAPerFloorAreaUpperConfidence : // pressurize == 0
                            (DePressurizeEQLAPerFloorAreaUpperConfidence == 0) ? PressurizeEQLAPerFloorAreaUpperConfidence : // depressurize == 0
                            (DePressurizeEQLAPerFloorAreaUpperConfidence + PressurizeEQLAPerFloorAreaUpperConfidence) / 2; // both != 0
                        // This is set only after every field is assigned, so an exception partway
                        // through leaves the flag false through the catch block.
                        OverallSummaryCalculated = true;
                    }
                    else
                    {
                        retState = false;
                        OverallSummaryCalculated = false;
                    }
                }
                else
                {
                    retState = false;
                    OverallSummaryCalculated = false;
                }
            }
            catch (Exception)
            {
                retState = false;
                OverallSummaryCalculated = false;
            }

            return retState;
        }
        #endregion

        #region Support Fucntions

        /// <summary>
        /// Calcualte all the pressures for all the sets
        /// </summary>
        /// <param name="incomingStandard"></param>
        /// <returns></returns>
        private List<CalculationErrorCodes> CalculateStaticPressuresForAllSets(ZennoLia.CalculationStandard incomingStandard)
        {
            // The guard mirrors the caller's check. The method is only meaningful for standards
            // with a static step and throws instead of returning an error code.
            if (!(incomingStandard.UsesStatic() ||
                incomingStandard.UsesStaticAfter(incomingStandard.IsSinglePointTest)))
            {
                throw new InvalidOperationException("incomingStandard doesn't have static step");
            }

            bool returnState = true, retStateDep = true;
            List<CalculationErrorCodes> pressureErrors = new List<CalculationErrorCodes>(), depressureErrors = new List<CalculationErrorCodes>();

            try
            {
                // calcualte for pressurize sets
                foreach (TestDataSetObject aSet in this.PressurizeSets)
                {
                    // Each set reports its own code, and only non-success codes are collected, so
                    // the error list names the individual failures per direction.
                    CalculationErrorCodes tmpCode = aSet.RecalculateStaticPressures();
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        returnState = false;
                        pressureErrors.Add(tmpCode);
                    }
                }

                // calcualte for depressurize sets
                foreach (TestDataSetObject aSet in this.DePressurizeSets)
                {
                    CalculationErrorCodes tmpCode = aSet.RecalculateStaticPressures();
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        retStateDep = false;
                        depressureErrors.Add(tmpCode);
                    }
                }

                retStateDep = retStateDep && depressureErrors.Count == 0;
            }
            catch (Exception)
            {
                returnState = false;
                retStateDep = false;
            }

            // Success is a single ChangedStaticPressures code. On failure only the failing
            // direction's codes are returned, pressurize first.
            bool whole = returnState && retStateDep;
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
            if (whole)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }
            else
            {
                if (!returnState)
                    errors.AddRange(pressureErrors);
                if (!retStateDep)
                    errors.AddRange(depressureErrors);
            }

            return errors;
        }

        /// <summary>
        /// Function to run the correect flow logic for all datasets based on a standard
        /// </summary>
        /// <param name="incomingStandard"></param>
        /// <param name="usingManual"></param>
        /// <param name="changingStandard"></param>
        /// <returns></returns>
        private List<CalculationErrorCodes> CalculateAndCorrectFlowsForAllSets(ZennoLia.CalculationStandard incomingStandard, bool usingManual, bool changingStandard = true)
        {
            // This follows the same pattern as the static step: per-direction flags, per-set codes
            // collected only on failure, and any exception failing both directions.
            bool returnState = true, retStateDep = true;
            List<CalculationErrorCodes> pressureErrors = new List<CalculationErrorCodes>(), depressureErrors = new List<CalculationErrorCodes>();

            try
            {
                // calcualte for pressurize sets (pass in to use manual method)
                foreach (TestDataSetObject aSet in this.PressurizeSets)
                {
                    // Each set recalculates its own flow values, with the boolean argument passed
                    // straight through.
                    CalculationErrorCodes tmpCode = aSet.RecalculateFlowValues(usingManual);
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        returnState = false;
                        pressureErrors.Add(tmpCode);
                    }
                }

                // calcualte for depressurize sets (pass in to use manual method)
                foreach (TestDataSetObject aSet in this.DePressurizeSets)
                {
                    CalculationErrorCodes tmpCode = aSet.RecalculateFlowValues(usingManual);
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        retStateDep = false;
                        depressureErrors.Add(tmpCode);
                    }
                }
            }
            catch (Exception)
            {
                returnState = false;
                retStateDep = false;
            }

            // A single success code is returned only when every set in both directions
            // recalculated without error.
            bool whole = returnState && retStateDep;
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
            if (whole)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }
            else
            {
                if (!returnState)
                    errors.AddRange(pressureErrors);
                if (!retStateDep)
                    errors.AddRange(depressureErrors);
            }

            return errors;
        }

        /// <summary>
        /// Set all the building information at once and calcualte results. Used with loading a standard to a dataset, importing a calculation-file, and loading in a new standard
        /// </summary>
        /// <param name="incomingStandard"></param>
        /// <param name="anEnvelopeArea"></param>
        /// <param name="aFloorArea"></param>
        /// <param name="aVolume"></param>
        /// <param name="aConditionedFloorArea"></param>
        /// <param name="changingStandard"></param>
        /// <returns></returns>
        protected virtual List<CalculationErrorCodes> SetBuildingInfoAndCalculateResultsForAllSets(ZennoLia.CalculationStandard incomingStandard, double anEnvelopeArea,
            double aFloorArea, double aVolume, double aConditionedFloorArea, double numberOfStoreys = 1, double aVolumeMeasError = 0.0,
            double anAreaMeasError = 0.0, double aFloorAreaMeasError = 0.0, bool changingStandard = true, bool usingManual = false)
        {
            // check number of stories - should only be for ASTM standards, but just in case
            int sendNumStoreys = (numberOfStoreys < 1) ? 1 : (int)Math.Truncate(numberOfStoreys);
            double newNumStoreys = (numberOfStoreys < 1) ? 1 : numberOfStoreys;

            // set the building information at each level
            this.SetBuildingInformation(anEnvelopeArea, aFloorArea, aVolume, aConditionedFloorArea, aVolumeMeasError, anAreaMeasError, aFloorAreaMeasError, sendNumStoreys);

            // calculate results for all of them
            string logMsg = "";
            // The log message is collected here but not returned. Callers see only the error
            // codes.
            return this.CalculateResultsForAllSets(incomingStandard, ref logMsg, changingStandard, newNumStoreys, usingManual);
        }

        /// <summary>
        /// Function to set the overall reference pressures from the first data set
        /// </summary>
        public virtual void SetOverallReferencePressuresUsed()
        {
            // note - this uses the first dataset added
            TestDataSetObject testData = this.AllSets?.FirstOrDefault();
            // get reference pressure values at top level from the dataset - just a stepping stone
            if (testData != null)
            {
                double paFlow, paCLa, paCLb, paFlowPerArea, paEFLA, paEQLA, paOther;
                testData.ReturnReferencePressuresInUse(out paFlow, out paCLa, out paCLb, out paFlowPerArea, out paEFLA, out paEQLA, out paOther);

                // save reference pressure data - see comment above
                ReferencePaFlow = paFlow;
                ReferencePaEQLA = paEQLA;
                ReferencePaEFLA = paEFLA;
                // The ACH reference pressure reuses the flow reference pressure. No separate ACH
                // pressure is read from the set.
                ReferencePaACH = paFlow;
                ReferencePaFlowPerArea = paFlowPerArea;
            }
        }

        /// <summary>
        /// Function to do the reporting outputs, can override if needed on a standard by standard basis
        /// </summary>
        /// <param name="incomingStandard"></param>
        /// <param name="numberOfStoreys"></param>
        /// <returns>list of error codes, holding only the completion code on success</returns>
        protected List<CalculationErrorCodes> CalculateResultsForAllSets(ZennoLia.CalculationStandard incomingStandard,
            ref string logMsg, bool changingStandard = true, double numberOfStoreys = 1, bool usingManual = false)
        {
            bool returnState = true, retStateDep = true;
            bool calcResults = false;
            List<CalculationErrorCodes> regState = new List<CalculationErrorCodes>();
            List<CalculationErrorCodes> tmpCode = new List<CalculationErrorCodes>();
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();

            try
            {
                // set the values
                SetOverallReferencePressuresUsed();

                // calculate the regressions if they need it
                regState = CalculateRegressionsForAllSets(incomingStandard);

                // Per-set results are recalculated only when every regression succeeded. Otherwise
                // the regression errors are returned and the sets are left untouched.
                calcResults = (regState.Count == 1 && regState[0] == CalculationErrorCodes.ChangedStaticPressures);

                if (calcResults)
                {
                    // for pressurize sets - pass to enter calculation mode
                    foreach (TestDataSetObject aSet in this.PressurizeSets)
                    {
                        tmpCode = aSet.RecalculateFlowAndDataSetResults(usingManual);
                        // Each set returns a list, which counts as success only when it is exactly
                        // one ChangedStaticPressures code.
                        if (!((tmpCode.Count == 1) && tmpCode.First() == CalculationErrorCodes.ChangedStaticPressures))
                        {
                            returnState = false;
                            errors.AddRange(tmpCode);
                        }
                    }

                    // for depressurize sets- pass to enter calculation mode
                    foreach (TestDataSetObject aSet in this.DePressurizeSets)
                    {
                        tmpCode = aSet.RecalculateFlowAndDataSetResults(usingManual);
                        if (!((tmpCode.Count == 1) && tmpCode.First() == CalculationErrorCodes.ChangedStaticPressures))
                        {
                            retStateDep = false;
                            errors.AddRange(tmpCode);
                        }
                    }
                }
                else
                {
                    errors.AddRange(regState);
                }
            }
            catch (Exception ex)
            {
                // Any exception is reduced to BadCalculationDataSets plus a log message. Codes
                // gathered before the throw stay in the list ahead of it.
                logMsg = "SummaryResultsObject.CalculateResultsForAllSets() unable to calculateResults. Error message: " + ex.Message;
                errors.Add(CalculationErrorCodes.BadCalculationDataSets);
                returnState = false;
                retStateDep = false;
                calcResults = false;
            }

            // The completion code is added only when the regressions passed and both directions
            // recalculated cleanly.
            if (calcResults && returnState && retStateDep)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }

            return errors;
        }

        /// <summary>
        /// Function to calcualte the regressions for all the sets based on the incoming standard
        /// </summary>
        /// <param name="incomingStandard"></param>
        /// <returns></returns>
        private List<CalculationErrorCodes> CalculateRegressionsForAllSets(ZennoLia.CalculationStandard incomingStandard)
        {
            bool returnState = true, retStateDep = true;
            List<CalculationErrorCodes> pressureErrors = new List<CalculationErrorCodes>(), depressureErrors = new List<CalculationErrorCodes>();
            CalculationErrorCodes tmpCode;

            try
            {
                // cycle through pressurize sets calculating regression
                foreach (TestDataSetObject aSet in this.PressurizeSets)
                {
                    // if there's already a regression result
                    if (aSet.DataSetRegression.RegressionCompleted && (aSet.DataSetRegression.Results?.ResultValid ?? false))
                    {
                        tmpCode = CalculationErrorCodes.ChangedStaticPressures;
                    }
                    else
                    {
                        tmpCode = aSet.RecalculateAllRegressions(incomingStandard);
                    }
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        returnState = false;
                        pressureErrors.Add(tmpCode);
                    }
                }

                // cycle through depressurize sets calculating regression
                foreach (TestDataSetObject aSet in this.DePressurizeSets)
                {
                    // if there's already a regression result
                    if (aSet.DataSetRegression.RegressionCompleted && (aSet.DataSetRegression.Results?.ResultValid ?? false))
                    {
                        tmpCode = CalculationErrorCodes.ChangedStaticPressures;
                    }
                    else
                    {
                        tmpCode = aSet.RecalculateAllRegressions(incomingStandard);
                    }
                    if (tmpCode != CalculationErrorCodes.ChangedStaticPressures)
                    {
                        retStateDep = false;
                        depressureErrors.Add(tmpCode);
                    }
                }
            }
            catch (Exception)
            {
                returnState = false;
                retStateDep = false;
            }

            // This uses the same single-success-code convention as the static and flow steps.
            bool whole = returnState && retStateDep;
            List<CalculationErrorCodes> errors = new List<CalculationErrorCodes>();
            if (whole)
            {
                errors.Add(CalculationErrorCodes.ChangedStaticPressures);
            }
            else
            {
                if (!returnState)
                    errors.AddRange(pressureErrors);
                if (!retStateDep)
                    errors.AddRange(depressureErrors);
            }

            return errors;
        }
        #endregion

    }
}
