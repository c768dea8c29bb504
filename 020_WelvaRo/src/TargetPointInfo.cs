/*
 * Tracks one target pressure point of a door-fan test. It collects manual or automatic gauge
 * readings for each door fan, averages them into a room pressure and a summed raw flow, and
 * corrects both for baseline and for environmental conditions before regression. Readings come in
 * through AddManualReading or AddAutomaticReading, which find the door fan by gauge serial and
 * pass the reading to the shared FanGroupReadingsCollectionInfo. Recalculation flags guard the
 * cached averages: adding readings or applying a baseline sets the flags, and the
 * MeasuredRoomPressureAvg and RawCalculatedFlowAvg getters recompute lazily.
 * CorrectRoomPressureAndFlowsWithBaseline should run before
 * CalculateCorrectedFlowsForTestSituation, because the latter reuses the difference between
 * corrected and measured pressure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MelveNix;
using CommonCalcApp;
using ZennoLia;

namespace WelvaRo
{
    public class TargetPointInfo
    {
        /// <summary>
        /// Builds the readings collection from the incoming groups, then registers each group again
        /// through AddingDoorFanGroup. That second step also fills the gauge-serial lookup that
        /// routes readings to door fans.
        /// </summary>
        public TargetPointInfo(double targetRoomPressure, List<DoorFanGroupBase> incomingDoorFanGroups, bool usingManualEntry, bool calculateVariabilityFromBuildingAverage)
        {
            // Runs first so the new Id and the zeroed state are in place before the constructor
            // arguments overwrite TargetRoomPressure and the entry mode.
            SetInitialValues();
            TargetRoomPressure = targetRoomPressure;
            UsingManualDataEntry = usingManualEntry; // need to set this BEFORE assigning readings collections
            CalculateVariabilityFromBuildingAverage = calculateVariabilityFromBuildingAverage;
            TargetGroupReadingsCollectionInfo = new FanGroupReadingsCollectionInfo(incomingDoorFanGroups);
            foreach (DoorFanGroupBase g in incomingDoorFanGroups)
            {
              AddingDoorFanGroup(g);
            }
            // The flags stay set so that the first read of either average recomputes it from the
            // collections.
            _needsReCalculationOfRawCalculatedFlowAvg = true;
            _needsReCalculationOfBaselineCorrectedFlowAvg = true;
            _needsReCalculationOfBaselineCorrectedFlowAvg = true;
        }

        #region constructor helpers
        void SetInitialValues()
        {
            // Each instance gets a new random GUID as its Id.
            Id = Guid.NewGuid().ToString();
            TargetRoomPressure = 0;
            UsingManualDataEntry = false;
            DirectFlowDataEntry = false;
            _measuredRoomPressureAvg = 0;
            CorrectedRoomPressureAvg = 0;
            _rawCalculatedFlowAvg = 0;
            _gaugeFlowAvg = 0;
            STPCorrectedFlowAvg = 0;
            ExpectedFlowAvg = 0;
            ErrorFromExpectedFlow = 0;
            SecondsPointMeasuredOver = 0;
            VariabilityOfRoomPressureReadings = 0;
            VariabilityOfFanPressureReadings = 0;
            _needsReCalculationOfMeasuredRoomPressureAvg = true;
            _needsReCalculationOfRawCalculatedFlowAvg = true;
            _needsReCalculationOfBaselineCorrectedFlowAvg = true;
        }

        /// <summary>
        /// Called for every fan of each added group. It overwrites any earlier serial stored for
        /// the same fan number.
        /// </summary>
        void UpdateGaugeSerialDictForFan(DoorFanInfoBase aDFI)
        {
            GaugeSerialByDoorFansNumber[aDFI.Number] = aDFI.GaugeSerialNumber;
        }
        #endregion constructor helpers

        #region Auto calculated properties
        //these are the averages over time for each target point
        double _measuredRoomPressureAvg;
        /// <summary>
        /// Holds the sum of RawTotalFlow over all fan collections, not a per-fan mean.
        /// SetRawFlowAverage refreshes it.
        /// </summary>
        double _rawCalculatedFlowAvg;
        double _gaugeFlowAvg;
        #endregion

        #region public interface
        /// <summary>
        /// Empties every reading collection and zeroes derived values, dwell time and status. It
        /// sets all recalculation flags, so the next getter read rebuilds the averages from the now
        /// empty collections.
        /// </summary>
        public void ClearReadings(double baseline)
        {
            //set all reading lists to empty and zero out
            TargetGroupReadingsCollectionInfo.ClearReadings();
            ResetCalculatedProperties();
            SecondsPointMeasuredOver = 0;
            _needsReCalculationOfMeasuredRoomPressureAvg = true;
            _needsReCalculationOfRawCalculatedFlowAvg = true;
            _needsReCalculationOfBaselineCorrectedFlowAvg = true;
            // Unknown marks the point as not yet measured. AddAutomaticReading later sets
            // InProgress and AddManualReading sets Done.
            AutoTestStatus = StatusType.Unknown;
        }

        /// <summary>
        /// Zeroes cached results only. It leaves the recalculation flags and dwell time alone, so a
        /// caller that needs a rebuild must set those itself, as ClearReadings does.
        /// </summary>
        void ResetCalculatedProperties()
        {
            FlowToPassToRegression_m3s = 0;
            STPCorrectedFlowAvg = 0;
            DensityCorrectedFlowAvg = 0;
            ErrorFromExpectedFlow = 0;
            ExpectedFlowAvg = 0;
            _gaugeFlowAvg = 0;
            _rawCalculatedFlowAvg = 0;
            _measuredRoomPressureAvg = 0;
            CorrectedRoomPressureAvg = 0;
            VariabilityOfFanPressureReadings = 0;
            VariabilityOfRoomPressureReadings = 0;
        }
        #endregion public interface

        #region constructor provided - private set all
        string Id { get; set; }

        public bool UsingManualDataEntry { get; private set; }

        public bool DirectFlowDataEntry { get; private set; }

        /// <summary>
        /// Set by CalculateCorrectedFlowsForTestSituation. HasValidPressureAndFlowForRegression
        /// requires it to be above zero.
        /// </summary>
        public double FlowToPassToRegression_m3s { get; set; }

        /// <summary>
        /// Despite the name, this holds the sum of per-fan STP corrected flows across all fan
        /// collections.
        /// </summary>
        public double STPCorrectedFlowAvg { get; set; }

        public double DensityCorrectedFlowAvg { get; set; }

        /// <summary>
        /// Several properties here have a public setter and a private getter, so outside code can
        /// write them but only this class reads them.
        /// </summary>
        public double ExpectedFlowAvg { set; private get; }

        public double ErrorFromExpectedFlow { get; set; }

        /// <summary>
        /// Adds up the dwell seconds of primary readings only. ClearReadings resets it to zero.
        /// </summary>
        public double SecondsPointMeasuredOver { get; set; }

        public double VariabilityOfRoomPressureReadings { set; private get; }

        public double VariabilityOfFanPressureReadings { set; private get; }

        public double TargetRoomPressure { get; protected set; }

        public StatusType AutoTestStatus { set; private get; }

        /// <summary>
        /// Passed to the collection when variability is computed. It can change after construction
        /// and is read again on each recalculation.
        /// </summary>
        public bool CalculateVariabilityFromBuildingAverage { get; set; }

        //result of automatically checking the variability of the room pressure
        public double ReCalculateRoomPressureVariability()
        {
            // targetTotal and usingRoomPressures are fixed inputs here, and the ref total the
            // collection returns is discarded.
            double targetTotal = 0;
            bool usingRoomPressures = false;
            bool hasReadings = TargetGroupReadingsCollectionInfo.HasAtLeastOneReading(UsingManualDataEntry);
            double variability;
            // With no readings in the current entry mode, variability is 0 and the collection is
            // not asked.
            if (hasReadings)
            {
                variability = TargetGroupReadingsCollectionInfo.ReturnOverallPressureAVariability(CalculateVariabilityFromBuildingAverage, ref targetTotal, usingRoomPressures, UsingManualDataEntry);
            }
            else
            {
              variability = 0;
            }
            // The value is stored as well as returned, so
            // RecalculateMeasuredRoomPressureAvgFromFanReadingsCollections refreshes it as a side
            // effect.
            VariabilityOfRoomPressureReadings = variability;
            return variability;
          
        }
        #endregion constructor provided - private set all

        #region private manage door fan numbers
        /// <summary>
        /// Maps door fan number to gauge serial. The add-reading methods search it by value to turn
        /// a reading's serial back into a fan number.
        /// </summary>
        private Dictionary<int, int> GaugeSerialByDoorFansNumber = new Dictionary<int, int>();
        #endregion private manage door fan numbers
 
        #region privates that require recalc of values
        bool _needsReCalculationOfMeasuredRoomPressureAvg = true;  //keep track of whether need to recalc average of room pressures
        bool _needsReCalculationOfRawCalculatedFlowAvg = true; //keep track of whether need to recalc average of raw readings from flow devices
        bool _needsReCalculationOfBaselineCorrectedFlowAvg = true;
        #endregion privates that require recalc of values

        #region state logic not requiring test data
        /// <summary>
        /// Owns all group and per-fan reading collections, and every average in this class comes
        /// from it. Only the constructor sets it.
        /// </summary>
        public FanGroupReadingsCollectionInfo TargetGroupReadingsCollectionInfo
        {
          private set;get;
        }

        public FanReadingsCollectionInfo ReturnFanReadingsCollectionInfo(  int groupNum, int doorFanNum )
    {
                    // The collection method takes the door fan number first and the group number
                    // second, the reverse of this method's parameters.
                    return TargetGroupReadingsCollectionInfo.ReturnFanReadingsCollForFan(doorFanNum, groupNum);
        }
        #endregion

        #region properties needing test data, some calculated
        
        //get the ones needed to be recorded in the test log file

        public bool ReturnPressuresAndFlowsForTargetPoint(ref double measRoomPa, ref double inducedRoomPa, ref double theMeasuredFlow_m3h, ref double theAdjustedFlow_m3h, ref double theCorrectedFlow_m3h, ref double theErrorFromExpectedFlow_pct, ref bool hasLowFanPressure, ref bool hasSomeReadingsWithLowFP)
        {
            // The pressure outputs are written only when the measured pressure is nonzero;
            // otherwise the caller's ref values stay as passed in.
            bool result = false;
            try
            {
                if (HasValidMeasuredPressure)
                {
                    measRoomPa = MeasuredRoomPressureAvg;
                    inducedRoomPa = CorrectedRoomPressureAvg;
                }
                
                // Measured flow is copied for direct flow entry even when the raw flow average is
                // zero.
                if (HasValidRawCalculatedFlow || DirectFlowDataEntry)
                {
                    theMeasuredFlow_m3h = RawCalculatedFlowAvg;
                }

                // Reading these properties can trigger a lazy recalculation of both averages.
                if (HasValidPressureAndFlow)
                {
                    theAdjustedFlow_m3h = STPCorrectedFlowAvg;
                    theCorrectedFlow_m3h = DensityCorrectedFlowAvg;
                    theErrorFromExpectedFlow_pct = ErrorFromExpectedFlow;
                }
                else
                {
                    // When pressure or flow is missing, the corrected outputs are set to zero
                    // rather than left unchanged.
                    theAdjustedFlow_m3h = 0;
                    theCorrectedFlow_m3h = 0;
                    theErrorFromExpectedFlow_pct = 0;
                }
                hasSomeReadingsWithLowFP = AnyGroupHasSomeReadingsWithLowFanPressure;
                hasLowFanPressure = hasSomeReadingsWithLowFP && !HasValidRawCalculatedFlow; //if some readings have low fan pressure, and there are no valid flows, then need to change to group target mode

                // True only when both a nonzero measured pressure and a nonzero raw flow are
                // available. An exception during the reads makes the method return false.
                result = (HasValidMeasuredPressure && HasValidRawCalculatedFlow);
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        //Properties
        public double MeasuredRoomPressureAvg
        {
            // This getter has side effects. It recomputes when flagged or when the cached value is
            // exactly 0, and it clears the flag only if readings exist, so with no readings every
            // read recalculates.
            get
            {
                //if we need to recalculate, or this is not set yet
                if (_needsReCalculationOfMeasuredRoomPressureAvg | _measuredRoomPressureAvg == 0)
                {
                    if (RecalculateMeasuredRoomPressureAvgFromFanReadingsCollections())
                    {
                        _needsReCalculationOfMeasuredRoomPressureAvg = false;
                    }
                } 
                // Seeds the corrected pressure with the measured value until a baseline correction
                // or a flow calculation sets it. A corrected value of exactly 0 is reseeded on
                // every read.
                if (CorrectedRoomPressureAvg == 0) CorrectedRoomPressureAvg = _measuredRoomPressureAvg;
                return _measuredRoomPressureAvg;
            }
        }

        /// <summary>
        /// Set by CorrectRoomPressureAndFlowsWithBaseline as measured minus baseline, and reset by
        /// CalculateCorrectedFlowsForTestSituation as measured plus the stored correction.
        /// </summary>
        public double CorrectedRoomPressureAvg
        {
            get; private set;
        }

        public double RawCalculatedFlowAvg
        {
            // Recomputes when flagged or when the cached sum is at most 0.0001, so a zero flow is
            // recalculated on every read.
            get
            {
                //if we need to recalculate, or this is not set yet
                if (_needsReCalculationOfRawCalculatedFlowAvg | !(_rawCalculatedFlowAvg > 0.0001))
                {
                     SetRawFlowAverage();
                }
                return _rawCalculatedFlowAvg;
            }
        }

        //calculated properties
        //if door 1 in door fan list, then door 1 reading
        //if door that is not door 1, then door that is not door 1

        public bool HasValidPressureAndFlow
        {
            // Both corrected pressure and raw flow must be nonzero. Reading RawCalculatedFlowAvg
            // here may recompute it.
            get
            {
                return  (CorrectedRoomPressureAvg != double.NaN && CorrectedRoomPressureAvg != 0 &&
                         RawCalculatedFlowAvg != double.NaN && RawCalculatedFlowAvg != 0 );
            }
        }

        public bool HasValidPressureAndFlowForRegression
        {
            get
            {
                // The pressure may have either sign, but the regression flow must be strictly
                // positive.
                bool hasValidPressure = Math.Abs(CorrectedRoomPressureAvg) > 0;
                bool hasValidFlow = FlowToPassToRegression_m3s > 0;
                return ( hasValidFlow && hasValidPressure );
            }
        }

        public bool HasValidMeasuredPressure
        {
            get
            {
                // Reads through the MeasuredRoomPressureAvg getter, so checking validity can
                // recompute the average.
                return (MeasuredRoomPressureAvg != double.NaN && MeasuredRoomPressureAvg != 0);
            }
        }

        public bool HasValidRawCalculatedFlow
        {
            get
            {
                return (RawCalculatedFlowAvg != double.NaN && RawCalculatedFlowAvg != 0);
            }
        }

        public bool AnyGroupHasSomeReadingsWithLowFanPressure
        {
            get
            {
                // Hands the whole check to the collection. ReturnPressuresAndFlowsForTargetPoint
                // uses the result to derive hasLowFanPressure.
                return TargetGroupReadingsCollectionInfo.AnyGroupHasSomeReadingsWithLowFanPressure();
            }
        }

        public bool AddingDoorFanGroup(DoorFanGroupBase incomingDFG)
        {
            bool result = false;
            try
            {
                bool success = true;
                // If AddNewGroup or a fan lookup throws, the method returns false. Fans mapped
                // before the failure stay in the serial lookup.
                TargetGroupReadingsCollectionInfo.AddNewGroup(incomingDFG);
                foreach (DoorFanInfoBase aDFI in incomingDFG.AllDoorFansInGroup)
                {
                    UpdateGaugeSerialDictForFan(aDFI);
                }
                result = success;
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        //set a reading manually 

        #region set readings
        public bool AddManualReading(ManuallyEnteredReadingInfo aReadingInfo, ref string logMsg, bool recalculateTotals = true)
        {
            // Appends to the caller's log without clearing it, so messages build up across calls.
            logMsg += "TargetPointInfo.AddManualReading()";
            bool result = false;
            if (aReadingInfo != null)
            {
                // Status and entry mode are set before the lookup. Status becomes Done even when
                // no matching fan is found and the method returns false.
                AutoTestStatus = StatusType.Done; //assume this will be successful, don't need status for these readings at this time
                UsingManualDataEntry = true;
                int gaugeSerial = -1;
                int fan = -1;
                // A linear search by value, where the first fan whose gauge serial matches wins.
                // With no match, fan stays -1 and the containment check below decides whether -1
                // is accepted.
                foreach (KeyValuePair<int, int> kvp in GaugeSerialByDoorFansNumber)
                {
                    if (aReadingInfo.GaugeSerial == kvp.Value)
                    {
                        gaugeSerial = kvp.Value;
                        fan = kvp.Key;
                        break;
                    }
                }

                if ( TargetGroupReadingsCollectionInfo.ContainsReadingsCollectionForDoorFan(fan) ) //fan != -1
                {
                    if (aReadingInfo.IsPrimary)
                    {
                        SecondsPointMeasuredOver += aReadingInfo.SecondsDwellTime;
                    }
                    //add reading to appropriate FanReadingCollectionInfo
                    TargetGroupReadingsCollectionInfo.AddGaugeReading(aReadingInfo, ref logMsg, needToPutIntoRangeSpecificCollections: true, recalculateTotals: true);
                    // The collection is always told to recalculate totals here, while the flags
                    // follow the caller's recalculateTotals. The baseline call below sets all the
                    // flags again in any case.
                    _needsReCalculationOfMeasuredRoomPressureAvg = recalculateTotals;
                    _needsReCalculationOfRawCalculatedFlowAvg = recalculateTotals;
                    _needsReCalculationOfBaselineCorrectedFlowAvg = recalculateTotals;
                    // A baseline of 0 makes the corrected pressure equal the fresh measured
                    // average and recomputes each fan's flows. Manual readings are therefore
                    // usable at once, without a separate ForceRecalculation.
                    CorrectRoomPressureAndFlowsWithBaseline(incomingBaseline: 0);
                    SetRawFlowAverage(); //do this here to make sure we update the average raw flow value, even though we updated the group
                    result = true;
                }
                else
                {
                     // gaugeSerial is still -1 when no fan matched, so both logged values are -1
                     // in that case.
                     logMsg += "...does not contain readings for DF: "+gaugeSerial.ToString() + " number: "+fan.ToString();
                }
            }
            else
            {
               logMsg += "...null reading";
            }
            return result;
        }

        public bool AddAutomaticReading( GaugeReadingInfo aReadingInfo, ref string logMsg, bool recalculateTotals = true, double incomingBaseline = 0)
        {
            logMsg += "TargetPointInfo.AddAutomaticReading()";
            bool result = false;
            if (aReadingInfo != null)
            {
                UsingManualDataEntry = false;
                int gaugeSerial =-1;
                int fan = -1;
                // The group comes from the reading itself, not from the serial lookup.
                int groupNum = aReadingInfo.DoorFanGroupID;
                foreach (KeyValuePair<int, int> kvp in GaugeSerialByDoorFansNumber)
                {
                    if (aReadingInfo.GaugeSerial == kvp.Value)
                    {
                        gaugeSerial = kvp.Value;
                        fan = kvp.Key;
                        break;
                    }
                }

                // A serial with no mapped fan, or a reading with group -1, returns false with no
                // log message and leaves the status unchanged.
                if (fan != -1 && gaugeSerial != -1 && groupNum != -1)
                {
                    AutoTestStatus = StatusType.InProgress;

                    if (aReadingInfo.IsPrimary)
                    {
                        SecondsPointMeasuredOver += aReadingInfo.SecondsDwellTime;
                    }
                    // Passes the caller's baseline and recalculateTotals through. Unlike
                    // AddManualReading, this does not rebuild the averages; it only flags them, so
                    // they refresh on the next getter read when recalculateTotals is true.
                    TargetGroupReadingsCollectionInfo.AddGaugeReading( aReadingInfo, ref logMsg, needToPutIntoRangeSpecificCollections: true, recalculateTotals: recalculateTotals,  incomingBaseline: incomingBaseline);
                    _needsReCalculationOfMeasuredRoomPressureAvg = recalculateTotals;
                    _needsReCalculationOfRawCalculatedFlowAvg = recalculateTotals;
                    _needsReCalculationOfBaselineCorrectedFlowAvg = recalculateTotals;
                    result = true;

                }
            }
            else
            {
                logMsg += "...null reading";
                result = false;
            }
            return result;
        }
      
        public double ReturnCalculatedStaticPressureCorrection()
        {
            // Computes a correction only when the measured average is not flagged for
            // recalculation; otherwise it returns 0.
            if (!_needsReCalculationOfMeasuredRoomPressureAvg ) { 
                // Example: a corrected 48 Pa and a measured 50 Pa give -2 Pa. Reading
                // MeasuredRoomPressureAvg can still recompute the average if the cached value is
                // 0.
                double diff = CorrectedRoomPressureAvg - MeasuredRoomPressureAvg;
                if (diff != 0)
                {
                    return diff; //if you add this to measured, you would get final
                } else
                {
                    // A zero difference is reported as 0.0001 rather than 0, so
                    // CalculateCorrectedFlowsForTestSituation adds that tiny offset to the
                    // measured pressure.
                    return 0.0001;
                }
            }
            return 0;
        }

        //to use, need to force recalculation of measured, then correct
        public void CorrectRoomPressureAndFlowsWithBaseline(double incomingBaseline)
        {
            // The flags must be set before MeasuredRoomPressureAvg is read, so the getter
            // recomputes from current readings instead of returning a cached value.
            _needsReCalculationOfMeasuredRoomPressureAvg = true;
            _needsReCalculationOfRawCalculatedFlowAvg = true;
            _needsReCalculationOfBaselineCorrectedFlowAvg = true;
            // Example: a measured 52 Pa with a 2 Pa baseline gives a corrected 50 Pa.
            CorrectedRoomPressureAvg = MeasuredRoomPressureAvg - incomingBaseline;

            //need to correct each load cell point in each fan reading collection info
            foreach ( FanReadingsCollectionInfo anFRCI in TargetGroupReadingsCollectionInfo.ReturnAllFanReadingsCollections())
            {
                // Each fan collection applies the baseline to its own readings and totals, and
                // SetRawFlowAverage then sums them.
                anFRCI.RecalculateFanFlowsInAllReadingsAndTotalsWithBaseline(incomingBaseline);
            }
            SetRawFlowAverage(); //do this here to make sure we update the average raw flow value, even though we updated the group
        }

        public void ForceRecalculation(double incomingBaseline)
        {
            //call this to avoid needing to call recalculate 
            RecalculateMeasuredRoomPressureAvgFromFanReadingsCollections();
            // Recomputes the measured average and variability first, then applies the baseline.
            // The baseline step reads the average again through the getter.
            CorrectRoomPressureAndFlowsWithBaseline(incomingBaseline);
        }
        #endregion set readings
        #endregion calculations from test data


        //functions
        #region correct flows

        //Need changing to use the target point reading collection
        public void CalculateCorrectedFlowsForTestSituation(CalculationStandard aStandard, IEnvironmentalConditions enviro, IFlowTestSituation theSituation)
        {
            // Taken before any recalculation below, because it returns 0 while the measured flag
            // is set.
            double calculatedStaticPressureCorrection = ReturnCalculatedStaticPressureCorrection();
            //always remember to force a recalculation first, to make sure we've had it corrected for baseline
            if (_needsReCalculationOfMeasuredRoomPressureAvg)
            {
                // This call does not clear the flag, so the measured average stays flagged for the
                // getter.
                RecalculateMeasuredRoomPressureAvgFromFanReadingsCollections(); //keep this in here, since we're only caluclating when needed for final pressure
            }
            //calculate what corrected room pressure will be?
            CorrectedRoomPressureAvg = MeasuredRoomPressureAvg + calculatedStaticPressureCorrection;
            // Example for the line above: a measured 50 Pa with a stored correction of -2 Pa gives
            // 48 Pa; with no stored difference the result is 50.0001 Pa.
            if (_needsReCalculationOfRawCalculatedFlowAvg)
            {
                SetRawFlowAverage(); //keep this in here, since we're only caluclating when needed for final pressure
            }

            // The sums restart at zero because the loop adds to them per fan, so these Avg
            // properties end up as totals across fans.
            STPCorrectedFlowAvg = 0;
            DensityCorrectedFlowAvg = 0;
            FlowToPassToRegression_m3s = 0;
            // Temperatures go from Fahrenheit to Celsius, rounded to two decimals. Atmospheric
            // pressure goes from kPa to Pa, for example 101.325 kPa to 101325 Pa.
            double roomTempC = Math.Round(Conversion.UnitConvert(enviro.IndoorTempF, Units.F, Units.C), 2);
            double outdoorTempC = Math.Round(Conversion.UnitConvert(enviro.OutdoorTempF, Units.F, Units.C), 2);
            double atmPa = enviro.AtmosphericPressurekPa * 1000;
            double? elevationMasl = null;
            // Elevation stays null unless the standard asks for it, and that null is passed on to
            // the density and correction-factor calls.
            if (aStandard.NeedsElevationForDensity())
            {
                elevationMasl = enviro.ElevationAboveSeaLevel;
            }
            bool pressurizeDirection = theSituation.IsPressurizeDirection;
            double relativeHumidity = aStandard.ReturnStandardRelativeHumidity();
            double standardAirDensity = aStandard.ReturnStandardAirDensity();
            // Decides, once for all fans, between the correction-factor table path and the
            // FlowCorrector density path.
            bool useCorrectionFactor = aStandard.CorrectIndividualFlowsUsingRESNETCh8Lookup();
            int numFans = 0;
            double firstSum = _rawCalculatedFlowAvg;
            double currentDensity_kgm3 = 1.19884; //defaults, just so they are not zero
            
            foreach (FanReadingsCollectionInfo aFRCI in TargetGroupReadingsCollectionInfo.ReturnAllFanReadingsCollections())
            {
                if (aFRCI != null) {
                    // Each fan uses its own calibration density and raw total flow. A null
                    // collection is skipped.
                    currentDensity_kgm3 = aFRCI.DoorFanUsed.DeviceDensityOfAirAtCalibration;
                    firstSum = aFRCI.RawTotalFlow; //from load cell 
                    double stpCorrectedFlow;
                    double densityCorrectedFlow;
                    if (useCorrectionFactor)
                    {
                        //instead, need to use correction factor table to convert to 75 over room for FanTest
                        double directionAdjustedCorrectedPressure = CorrectedRoomPressureAvg;
                        // The factor is looked up with the opposite of the pressurize flag.
                        double interpolatedCorrectionFactor = Conversion.CorrectionFactorLookup(roomTempC, outdoorTempC, elevationMasl, !pressurizeDirection);
                        double flowRefPa = aStandard.ReturnFlowReferencePa();
                        // Each fan's raw flow is extrapolated from the corrected room pressure to
                        // the standard's reference pressure, using the standard's default
                        // exponent.
                        double flowAt75 = FlowCalculator.ExtrapolateToPressure(firstSum, aStandard.ReturnDefaultSlopeN(), directionAdjustedCorrectedPressure, flowRefPa);
                        //get extrapolated flow at the standard's flow reference pressure
                        double flowAt75InM3 = Conversion.UnitConvert(flowAt75, Units.CFM, Units.m3s);
                        // The factor scales the flow while it is in m3/s; the result is then
                        // converted back to CFM as the density corrected value.
                        double correctedFlowAt75InM3 = flowAt75InM3 * interpolatedCorrectionFactor;
                        //get flow at 75 in m3, correct, then back to CFM from M3
                        densityCorrectedFlow = Conversion.UnitConvert(correctedFlowAt75InM3, Units.m3s, Units.CFM);
                        stpCorrectedFlow = flowAt75; //display this, pass to regression
                    }
                    else
                    {
                        // The raw flow is first corrected using the fan's calibration density and
                        // the conditions, and that result is then corrected for the envelope.
                        stpCorrectedFlow = FlowCorrector.ReturnMeasuredFlowFromRaw(firstSum, currentDensity_kgm3,
                                                           roomTempC, outdoorTempC,
                                                           relativeHumidity, atmPa, pressurizeDirection,
                                                            aStandard.IsATTMA, elevationMasl);
                      
                        densityCorrectedFlow = FlowCorrector.ReturnFlowCorrectedForEnvelope(
                            stpCorrectedFlow, roomTempC, outdoorTempC, relativeHumidity, atmPa,
                            pressurizeDirection, elevationMasl);
                    }
                    // These values are added, not assigned, so with two fans at 600 and 400 the
                    // property ends at 1000.
                    STPCorrectedFlowAvg += stpCorrectedFlow;
                    DensityCorrectedFlowAvg += densityCorrectedFlow;
                    numFans++;
                }
            } 
         
            //set final flow for regression:
            if (useCorrectionFactor)
            {
                // In the correction-factor path the regression gets the raw summed flow, converted
                // from CFM to m3/s. For example, 1000 CFM gives about 0.4719 m3/s.
                FlowToPassToRegression_m3s = Conversion.UnitConvert(RawCalculatedFlowAvg, Units.CFM, Units.Lsec);
            }
            else
            {
                //for flowtest, want to pass the density corrected flow
                FlowToPassToRegression_m3s = Conversion.UnitConvert(DensityCorrectedFlowAvg, Units.CFM, Units.Lsec);
            }
        }

        #endregion correct flow values

        #region calc variables used to calc from incoming data sources
        bool RecalculateMeasuredRoomPressureAvgFromFanReadingsCollections()
        {
            // Uses the collection's overall pressure for the current entry mode. Variability is
            // refreshed only when readings exist, and the return value tells the getter whether to
            // clear its flag.
            _measuredRoomPressureAvg = TargetGroupReadingsCollectionInfo.ReturnOverallPressureA(false, UsingManualDataEntry);
            bool hasReadings = TargetGroupReadingsCollectionInfo.HasAtLeastOneReading(UsingManualDataEntry);
            if (hasReadings)
            {
                ReCalculateRoomPressureVariability();
            }
            return hasReadings;
        }

        void SetRawFlowAverage()
        {
            // Reset first so that repeated calls do not add onto an earlier total.
            _rawCalculatedFlowAvg = 0; //this will get recalculated below
            foreach (FanReadingsCollectionInfo aFRCI in TargetGroupReadingsCollectionInfo.ReturnAllFanReadingsCollections())
            {
                if (aFRCI != null)
                {
                    double flow = aFRCI.RawTotalFlow;
                    // Flows at or below 0.0001, including negative ones, are left out of the sum.
                    if (flow > 0.0001)
                    {
                        _rawCalculatedFlowAvg += flow;
                    }
                }
            }

            // The flag stays set while the total is under 0.1. For example, fans reading 50 and
            // 0.00005 give 50 and clear the flag, while all-zero readings keep it set so the next
            // read tries again.
            _needsReCalculationOfRawCalculatedFlowAvg = _rawCalculatedFlowAvg < 0.1;
        }
        #endregion calc variables used to calc from incoming data sources
    }

}
