using System;
using System.Collections.Generic;
using CommonCalcApp;
using MelveNix;

namespace WelvaRo
{
    /// <summary>
    /// Contains the single point readings for one run of static pressure readings.
    /// </summary>
    public class StaticPointInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StaticPointInfo"/> class.
        /// </summary>
        /// <param name="theDFGList">The incoming Door Fan Groups.</param>
        /// <param name="usingManualEntry">if set to <c>true</c> [using manual entry].</param>
        public StaticPointInfo(List<DoorFanGroupBase> theDFGList, bool usingManualEntry)
        {
            // Defaults are set before the groups are attached, because attaching a collection
            // recomputes the averages and would otherwise be overwritten by the zeroed defaults.
            setInitialValues();

            SetDoorFanGroupsInUse(theDFGList, usingManualEntry);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="StaticPointInfo"/> class.
        /// </summary>
        public StaticPointInfo()
        {
            setInitialValues();
        }

        /// <summary>
        /// Sets the door fan groups in use.
        /// </summary>
        /// <param name="theDFGList">The incoming Door Fan Groups.</param>
        /// <param name="usingManualEntry">if set to <c>true</c> [using manual entry].</param>
        public void SetDoorFanGroupsInUse(List<DoorFanGroupBase> theDFGList, bool usingManualEntry)
        {
            // A new readings collection is built from the given groups each time. Any readings
            // held by the previous collection are dropped when it is replaced.
            var _myReadingsInThisPoint = new FanGroupReadingsCollectionInfo(theDFGList);

            SetReadingsCollection(_myReadingsInThisPoint, usingManualEntry);
        }

        /// <summary>
        /// Sets the initial values.
        /// </summary>
        private void setInitialValues()
        {
            // Every pressure statistic starts at zero, not NaN, so callers reading a point with no
            // readings get zeros.
            AverageStaticPressure = 0.0;
            VariabilityOfStaticPressureReadings = 0.0;
            // The gauge averaging interval defaults to one second rather than zero. Clearing
            // readings resets it to this value too.
            TimeAverageOnGauge = 1.0;
            SecondsPointMeasuredOver = 0.0;
            AvgNegStaticPressure = 0.0;
            AvgPosStaticPressure = 0.0;
            MaxNegStaticPressure = 0.0;
            MaxPosStaticPressure = 0.0;
            MinNegStaticPressure = 0.0;
            MinPosStaticPressure = 0.0;
            // Clearing readings also resets the automatic test status to NotStarted.
            AutoTestStatus = StatusType.NotStarted;
        }

        /// <summary>
        /// Gets or sets the average static pressure.
        /// </summary>
        /// <value>
        /// The average static pressure.
        /// </value>
        public double AverageStaticPressure { get; set; }

        /// <summary>
        /// Gets or sets the variability of static pressure readings.
        /// </summary>
        /// <value>
        /// The variability of static pressure readings.
        /// </value>
        private double VariabilityOfStaticPressureReadings { set; get; }

        /// <summary>
        /// Gets or sets the measurement interval used for the gauge's display average function.
        /// </summary>
        /// <value>
        /// The time average on gauge.
        /// </value>
        public double TimeAverageOnGauge { set; private get; }

        /// <summary>
        /// Gets or sets the seconds the point was measured over.
        /// </summary>
        /// <value>
        /// The seconds the point was measured over.
        /// </value>
        public double SecondsPointMeasuredOver { get; set; }

        /// <summary>
        /// Gets the avg negative static pressure.
        /// </summary>
        /// <value>
        /// The avg negative static pressure.
        /// </value>
        public double AvgNegStaticPressure { get; private set; }

        /// <summary>
        /// Gets the avg positive static pressure.
        /// </summary>
        /// <value>
        /// The avg positive static pressure.
        /// </value>
        public double AvgPosStaticPressure { get; private set; }

        /// <summary>
        /// Gets or sets the max absolute static pressure.
        /// </summary>
        /// <value>
        /// The max absolute static pressure.
        /// </value>
        private double MaxAbsoluteStaticPressure { set; get; }
        /// <summary>
        /// Gets or sets the Max negative static pressure.
        /// </summary>
        /// <value>
        /// The Max negative static pressure.
        /// </value>
        public double MaxNegStaticPressure { get; private set; }

        /// <summary>
        /// Gets or sets the Max positive static pressure.
        /// </summary>
        /// <value>
        /// The Max positive static pressure.
        /// </value>
        public double MaxPosStaticPressure { get; private set; }

        /// <summary>
        /// Gets or sets the Min negative static pressure.
        /// </summary>
        /// <value>
        /// The Min negative static pressure.
        /// </value>
        public double MinNegStaticPressure { get; private set; }

        /// <summary>
        /// Gets or sets the Min positive static pressure.
        /// </summary>
        /// <value>
        /// The Min positive static pressure.
        /// </value>
        public double MinPosStaticPressure { get; private set; }

        /// <summary>
        /// Gets a value indicating whether [using manual data entry].
        /// </summary>
        /// <value>
        /// <c>true</c> if [using manual data entry]; otherwise, <c>false</c>.
        /// </value>
        public bool UsingManualDataEntry { get; private set; }

        /// <summary>
        /// Gets the static group readings collection.
        /// </summary>
        /// <value>
        /// The static group readings collection.
        /// </value>
        public FanGroupReadingsCollectionInfo StaticGroupReadingsCollection { get; private set; }

        /// <summary>
        /// Gets or sets the automatic test status.
        /// </summary>
        /// <value>
        /// The automatic test status.
        /// </value>
        public StatusType AutoTestStatus { set; private get; }

        /// <summary>
        /// Clears the readings.
        /// </summary>
        /// <param name="gaugeSerial">The gauge serial.</param>
        public void ClearReadings(int gaugeSerial = -1)
        {
            // A group number of -1 together with the default gauge serial of -1 is passed through
            // unchanged to the collection's clear.
            int _groupNum = -1;

            // The null-conditional lets a point created without groups be cleared. Statistics are
            // still reset afterwards.
            StaticGroupReadingsCollection?.ClearReadings(gaugeSerial, _groupNum);
            setInitialValues();
        }

        /// <summary>
        /// Adds the gauge reading as taken by the user with no linkage to stabilization.
        /// </summary>
        /// <param name="theReading">The reading.</param>
        /// <param name="logMsg">The logging message.</param>
        /// <param name="recalculateTotals">if set to <c>true</c> [recalculate totals].</param>
        public void AddGaugeReading(ReadingInfoBase theReading, ref string logMsg, bool recalculateTotals = true)
        {
            bool success = false;
            // The log message is appended to, not replaced, so the caller's trace of the call
            // chain is kept.
            logMsg += " StaticPointInfo.AddGaugeReading() ";

            FanGroupReadingsCollectionInfo _fanGroupReadingsCollection = StaticGroupReadingsCollection;

            if (theReading != null)
            {
                if (theReading.IsManual)
                {
                    // Once any manual reading arrives, the point stays in manual mode. Only setting
                    // a new readings collection sets the flag again.
                    UsingManualDataEntry = true;
                }

                // The reading is forwarded even when no collection is attached. In that case the
                // null-conditional makes this a no-op, but the dwell time below is still added.
                _fanGroupReadingsCollection?.AddGaugeReading(aReading: theReading, logMsg: ref logMsg, needToPutIntoRangeSpecificCollections: false);

                // Only primary readings add dwell time, so several gauges read at the same moment
                // count that interval once.
                if (theReading.IsPrimary)
                {
                    SecondsPointMeasuredOver += theReading.SecondsDwellTime;
                }

                // Passing recalculateTotals as false lets a caller add a batch of readings and
                // recompute once at the end.
                if (recalculateTotals || success)
                {
                    ComputeAveragesByReadingForAllGaugeSerials(usingManualEntry: theReading.IsManual, forStaticPoint: true);
                }
            }
            else
            {
                logMsg += "...null reading";
            }
        }

        /// <summary>
        /// Sets the average of the static pressures.
        /// </summary>
        /// <param name="average">The average.</param>
        /// <param name="variability">The variability.</param>
        public void SetAverageAndVariability(double average, double variability)
        {
            AverageStaticPressure = average;
            VariabilityOfStaticPressureReadings = variability;
        }

        /// <summary>
        /// Sets the average positive and negative static pressure.
        /// </summary>
        /// <param name="avgPos">The avg positive.</param>
        /// <param name="avgNeg">The avg negative.</param>
        public void SetAveragePosAndNegStaticPressures(double avgPos, double avgNeg)
        {
            AvgPosStaticPressure = avgPos;
            AvgNegStaticPressure = avgNeg;
        }

        /// <summary>
        /// Sets the max and min positive and negative static pressures.
        /// </summary>
        /// <param name="maxNeg">The max negative.</param>
        /// <param name="minNeg">The min negative.</param>
        /// <param name="maxPos">The max positive.</param>
        /// <param name="minPos">The min positive.</param>
        public void SetMaxAndMinPosAndNegStaticPressures(double maxNeg, double minNeg, double maxPos, double minPos)
        {
            // The maximum absolute pressure compares the positive maximum with the magnitude of
            // the negative maximum. For example, maxPos 45 and maxNeg -52 gives 52.
            MaxAbsoluteStaticPressure = Math.Max(maxPos, Math.Abs(maxNeg));

            MaxPosStaticPressure = maxPos;
            MaxNegStaticPressure = maxNeg;
            MinPosStaticPressure = minPos;
            MinNegStaticPressure = minNeg;
        }

        /// <summary>
        /// Sets the readings collection.
        /// </summary>
        /// <param name="fanGroupReadingsCollection">The fan group readings collection.</param>
        /// <param name="usingManualEntry">if set to <c>true</c> [using manual entry].</param>
        public void SetReadingsCollection(FanGroupReadingsCollectionInfo fanGroupReadingsCollection, bool usingManualEntry = false)
        {
            // A null collection clears the statistics but leaves the existing
            // StaticGroupReadingsCollection reference in place.
            if (fanGroupReadingsCollection == null)
            {
                ClearReadings();
                return;
            }

            // The point is cleared before the new collection is attached, so the recompute below
            // starts from defaults. ClearReadings also clears readings in the current collection.
            ClearReadings();
            StaticGroupReadingsCollection = fanGroupReadingsCollection;
            UsingManualDataEntry = usingManualEntry;
            ComputeAveragesByReadingForAllGaugeSerials(usingManualEntry, forStaticPoint: true);
        }

        /// <summary>
        /// Computes the averages by reading for all gauge serials.
        /// </summary>
        /// <param name="usingManualEntry">if set to <c>true</c> [using manual entry].</param>
        /// <param name="forStaticPoint">if set to <c>true</c> [for static point].</param>
        public void ComputeAveragesByReadingForAllGaugeSerials(bool usingManualEntry, bool forStaticPoint)
        {
            // The ±99999 values act as "no value seen" markers. The statistics routine is expected
            // to replace them, and any that remain are mapped back to 0.0 below.
            double _varMin = 99999;
            double _varMax = -99999;
            double _posMin = 99999;
            double _negMax = 99999;
            double _posMax = -99999;
            double _negMin = 99999;

            double _posSum = 0.0;
            double _negSum = 0.0;

            // The averages start as NaN so that an empty or one-signed reading set can be told
            // apart from a real average of zero.
            double _avg = double.NaN;
            double _avgPos = double.NaN;
            double _avgNeg = double.NaN;

            if (StaticGroupReadingsCollection != null)
            {
                // The manual flag used here is the point's own UsingManualDataEntry property, not
                // the usingManualEntry parameter.
                List<ReadingInfoBase> _readingInfoList = StaticGroupReadingsCollection.ReturnAllReadingsForAllGroups(UsingManualDataEntry);

                // only create a list of all nonzero readings for stats
                List<double> _rawReadings = new List<double>();
                foreach (ReadingInfoBase _r in _readingInfoList)
                {
                    // Exact zero readings are left out so that unfilled slots do not pull the
                    // averages toward zero. A genuine 0 Pa reading is dropped as well.
                    if (_r.MeasuredPrA != 0)
                    {
                        _rawReadings.Add(_r.MeasuredPrA);
                    }
                }

                // compute the stats on this non zero list
                CalculationsBias.ComputeStaticAverages(_rawReadings, ref _varMin, ref _varMax, ref _negMin, ref _negMax, ref _posMin, ref _posMax, ref _avgPos, ref _avgNeg, ref _avg, ref _negSum, ref _posSum);

                if (double.IsNaN(_avg))
                {
                    AverageStaticPressure = 0.0;
                }
                else
                {
                    AverageStaticPressure = _avg;
                }

                if (double.IsNaN(_avgPos))
                {
                    AvgPosStaticPressure = 0.0;
                }
                else
                {
                    AvgPosStaticPressure = _avgPos;
                }

                if (double.IsNaN(_avgNeg))
                {
                    AvgNegStaticPressure = 0.0;
                }
                else
                {
                    AvgNegStaticPressure = _avgNeg;
                }

                // Min and max
                MaxPosStaticPressure = _posMax == -99999 ? 0.0 : _posMax;
                MinPosStaticPressure = _posMin == 99999 ? 0.0 : _posMin;

                double _negMaxInternal = _negMax == 99999 ? 0.0 : _negMax;
                _negMax = _negMaxInternal;
                double _negMaxlChecker = _negMaxInternal;

                double _negMinInternal = _negMin == 99999 ? 0.0 : _negMin;
                _negMin = _negMinInternal;
                double _negMinChecker = _negMinInternal;

                // If only one negative extreme was found, the other takes its value. For example,
                // negMax 0 and negMin -30 give both as -30.
                if (_negMaxlChecker == 0.0)
                {
                    _negMax = _negMinChecker;
                }
                if (_negMinChecker == 0.0)
                {
                    _negMin = _negMaxlChecker;
                }

                MaxNegStaticPressure = _negMax;
                MinNegStaticPressure = _negMin;

                // Calc overall var
                _varMax = _varMax == -99999 ? 0.0 : _varMax;
                _varMin = _varMin == 99999 ? 0.0 : _varMin;
                // Variability is the spread between the largest and smallest values reported by
                // the statistics routine. For example, 52 and 48 give 4.
                VariabilityOfStaticPressureReadings = Math.Abs(_varMax - _varMin);
            }
            else
            {
                AverageStaticPressure = 0.0;
                AvgNegStaticPressure = 0.0;
                AvgPosStaticPressure = 0.0;
                MaxPosStaticPressure = 0.0;
                MinPosStaticPressure = 0.0;
                MaxNegStaticPressure = 0.0;
                MinNegStaticPressure = 0.0;
                VariabilityOfStaticPressureReadings = 0.0;
            }
        }
    }
}
