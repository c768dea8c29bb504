using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CommonCalcApp;
using ZennoLia;
using MelveNix;
using JallaTec;

namespace WelvaRo
{
    /// <summary>
    /// A collection of TargetPointInfos that contains all of the target collections.
    /// </summary>
    public class TargetPointInfoCollection
    {
        /// <summary>
        /// The target set regression
        /// </summary>
        private Regression _TargetSetRegression = new Regression();

        /// <summary>
        /// The valid regression
        /// </summary>
        private bool _validRegression;

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetPointInfoCollection"/> class.
        /// </summary>
        public TargetPointInfoCollection()
        {
            // The regression is created again here even though the field initializer already built
            // one.
            ListOfTargetPointInfos = new List<TargetPointInfo>();
            _TargetSetRegression = new Regression();

            setInitialValues();
        }

        /// <summary>
        /// Sets the initial values.
        /// </summary>
        private void setInitialValues()
        {
            // The variability fields are only reset at construction. ClearReadings does not reset
            // them.
            OverallVariabilityOfRoomPressureReadings = 0.0;
            OverallVariabilityOfFlow = 0.0;
            AvgSecondsEachFlowPointMeasuredFor = 0.0;
        }

        /// <summary>
        /// Gets the list of target point infos.
        /// </summary>
        /// <value>
        /// The list of target point infos.
        /// </value>
        public List<TargetPointInfo> ListOfTargetPointInfos { get; private set; }

        /// <summary>
        /// Gets or sets the number of target points.
        /// </summary>
        /// <value>
        /// The number of target points.
        /// </value>
        public int NumberOfTargetPoints => ListOfTargetPointInfos.Count;

        /// <summary>
        /// Gets or sets the overall variability of room pressure readings.
        /// </summary>
        /// <value>
        /// The overall variability of room pressure readings.
        /// </value>
        public double OverallVariabilityOfRoomPressureReadings { set; private get; }

        /// <summary>
        /// Gets or sets the overall variability of flow.
        /// </summary>
        /// <value>
        /// The overall variability of flow.
        /// </value>
        public double OverallVariabilityOfFlow { set; private get; }

        /// <summary>
        /// Gets or sets the Average seconds each flow point measured for.
        /// </summary>
        /// <value>
        /// The Average seconds each flow point measured for.
        /// </value>
        public double AvgSecondsEachFlowPointMeasuredFor { get; set; }

        /// <summary>
        /// Gets the target set regression.
        /// </summary>
        /// <value>
        /// The target set regression.
        /// </value>
        public Regression TargetSetRegression => _TargetSetRegression;

        /// <summary>
        /// Gets a value indicating whether this instance has a single target only.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has single target only; otherwise, <c>false</c>.
        /// </value>
        public bool HasSingleTargetOnly => ListOfTargetPointInfos != null && ListOfTargetPointInfos.Count == 1;

        /// <summary>
        /// Gets a value indicating whether this instance has repeated targets.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has repeated targets; otherwise, <c>false</c>.
        /// </value>
        public bool HasRepeatedTargets
        {
            get
            {
                bool _repeated = false;
                if (ListOfTargetPointInfos != null && ListOfTargetPointInfos.Count > 0)
                {
                    // Targets are compared after rounding to two decimals, within a tolerance of
                    // 0.01 Pa.
                    double _first = Math.Round(ListOfTargetPointInfos.First().TargetRoomPressure, 2);

                    // A single target never counts as repeated. The loop includes the first item,
                    // which always matches itself.
                    if (ListOfTargetPointInfos.Count > 1)
                    {
                        // iterate to see if there are >= 2 target points with identical room targets
                        foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                        {
                            // The result is true only if every target matches the first. One
                            // differing target makes the whole result false, for example {50, 50,
                            // 25}.
                            if (Math.Abs(Math.Round(_t.TargetRoomPressure, 2) - _first) <= 0.01)
                            {
                                _repeated = true;
                            }
                            else
                            {
                                _repeated = false;
                                break;
                            }
                        }
                    }
                }
                return _repeated;
            }
        }

        /// <summary>
        /// Clears the readings.
        /// </summary>
        public void ClearReadings()
        {
            // The list must be non-null here. Null entries inside the list are skipped.
            foreach (TargetPointInfo _t in ListOfTargetPointInfos)
            {
                if (_t != null)
                {
                    _t.ClearReadings(0.0);
                    _t.AutoTestStatus = StatusType.NotStarted;
                    // Every target is recalculated with a zero baseline on each loop pass, so with
                    // n targets each one is recalculated n times.
                    RecalculateAllUnderlyingReadingsWithBaseline(0.0);
                }
            }
        }

        /// <summary>
        /// Recalculates all underlying readings with baseline. Called when targets have not yet been set (no multipoint CC)
        /// </summary>
        /// <param name="incomingBaselineValue">The incoming baseline value.</param>
        /// <returns>
        /// The calculation error code.
        /// </returns>
        public CalculationErrorCodes RecalculateAllUnderlyingReadingsWithBaseline(double incomingBaselineValue)
        {
            // Any exception from a target stops the loop. Targets after the failing one keep their
            // old values, and the only signal is ExceptionThrown.
            CalculationErrorCodes _result = CalculationErrorCodes.ConversionSuccessful;
            try
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    _t.ForceRecalculation(incomingBaselineValue);
                }
            }
            catch (Exception)
            {
                _result = CalculationErrorCodes.ExceptionThrown;
            }

            return _result;
        }

        /// <summary>
        /// Updates the room pressure and flows with baseline for target pressure.
        /// </summary>
        /// <param name="targetPa">The target pa.</param>
        /// <param name="incomingBaseline">The incoming baseline.</param>
        /// <returns>
        /// The calculation error code.
        /// </returns>
        public CalculationErrorCodes UpdateRoomPressureAndFlowsWithBaselineForTargetPressure(double targetPa, double incomingBaseline)
        {
            // after all of the data is captured we will need to know what the relationship is between the measured pressure
            // and the negative room pressure we were aiming for

            bool success = false;

            try
            {
                TargetPointInfo _t;
                // The lookup ignores sign and matches within 0.01 Pa, so a target given as -50
                // also finds a +50 point.
                _t = FindTargetPointInfoForTargetPressure(targetPa, out int _);

                if (_t != null)
                {
                    // Only the matched target is corrected. The regression is not cleared here,
                    // unlike in UpdateRoomPressureAndFlowsWithBaseline.
                    _t.CorrectRoomPressureAndFlowsWithBaseline(incomingBaseline);
                    success = true;
                }
            }
            catch (Exception)
            {
                success = false;
            }

            if (!success)
            {
                // A target not being found gives the same CorrectBaselineError as an exception.
                return CalculationErrorCodes.CorrectBaselineError;
            }

            return CalculationErrorCodes.ConversionSuccessful;
        }

        /// <summary>
        /// Updates the room pressure and flows with baseline.
        /// </summary>
        /// <param name="incomingBaseline">The incoming baseline.</param>
        /// <returns></returns>
        public CalculationErrorCodes UpdateRoomPressureAndFlowsWithBaseline(double incomingBaseline)
        {
            bool success = false;

            // handle the case where there are no targets
            if (ListOfTargetPointInfos.Count == 0)
            {
                // An empty list returns ExceptionThrown even though no exception happened. Callers
                // cannot tell this case apart from a real throw.
                return CalculationErrorCodes.ExceptionThrown;
            }

            try
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    _t.CorrectRoomPressureAndFlowsWithBaseline(incomingBaseline);
                    // Success is set after the first corrected target. A later exception turns the
                    // whole result into a failure, even though earlier targets stay corrected.
                    success = true;
                }

                if (success)
                {
                    // since we (might) have updated the results of the test with new test results, the regression needs to be recomputed
                    TargetSetRegression.Clear();
                    // Corrected pressures and flows make the stored fit stale, so it is cleared
                    // and has to be rebuilt with RecalculateRegression.
                    _validRegression = false;
                }
            }
            catch (Exception)
            {
                success = false;
            }

            if (!success)
            {
                return CalculationErrorCodes.CorrectBaselineError;
            }
            else
            {
                return CalculationErrorCodes.ConversionSuccessful;
            }
        }

        /// <summary>
        /// Recalcs the average time per target.
        /// </summary>
        public void ReCalculateAverageTimePerTarget()
        {
            AvgSecondsEachFlowPointMeasuredFor = 0.0;
            int _n = 0;
            foreach (TargetPointInfo info in ListOfTargetPointInfos)
            {
                AvgSecondsEachFlowPointMeasuredFor += info.SecondsPointMeasuredOver;
                _n += 1;
            }

            // The guard avoids dividing by zero when there are no targets, leaving the average at
            // 0.0.
            if (_n != 0)
            {
                AvgSecondsEachFlowPointMeasuredFor /= _n;
            }
        }

        /// <summary>
        /// Recalculates the corrected flows for standard environment and direction.
        /// </summary>
        /// <param name="aStandard">A standard.</param>
        /// <param name="enviro">The environment.</param>
        /// <param name="theSituation">The situation.</param>
        /// <returns>
        /// The calculation error code.
        /// </returns>
        public CalculationErrorCodes RecalculateCorrectedFlowsForStandardEnvironmentAndDirection(CalculationStandard aStandard, IEnvironmentalConditions enviro, IFlowTestSituation theSituation)
        {
            bool success = false;

            if (ListOfTargetPointInfos.Count == 0)
            {
                return CalculationErrorCodes.ExceptionThrown;
            }

            try
            {
                // this must be done so the measured pressures are correct after changes from 
                // adjustments to baselines
                ReCalculateAverageTimePerTarget();

                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    // we setup the results section regardless of whether the particular point has calculable specifics with which to determine flows for it.
                    if (_t.HasValidMeasuredPressure)
                    {
                        _t.CalculateCorrectedFlowsForTestSituation(aStandard, enviro, theSituation);
                    }
                }

                success = true;
            }
            catch (Exception)
            {
                _validRegression = false;

                success = false;
            }

            // The regression is marked invalid on success too, because corrected flows feed the
            // fit and RecalculateRegression must run next.
            _validRegression = false;

            if (!success)
            {
                return CalculationErrorCodes.CorrectedFlowError;
            }
            else
            {
                return CalculationErrorCodes.ConversionSuccessful;
            }
        }

        /// <summary>
        /// Recalculates the regression.
        /// </summary>
        /// <param name="aStandard">A standard.</param>
        /// <param name="aStaticPressureCorrection">A static pressure correction.</param>
        /// <param name="isPressurize">if set to <c>true</c> [is pressurize].</param>
        /// <param name="tempInsideC">The temporary inside c.</param>
        /// <param name="tempOutsideC">The temporary outside c.</param>
        /// <param name="barometricPa">The barometric pa.</param>
        /// <param name="elevationMetres">The elevation.</param>
        /// <returns>
        /// The calculation error code.
        /// </returns>
        public CalculationErrorCodes RecalculateRegression(CalculationStandard aStandard, double aStaticPressureCorrection, bool isPressurize, double tempInsideC, double tempOutsideC, double barometricPa = 101325.0, double? elevationMetres = null)
        {
            bool success = false;
            CalculationErrorCodes regressionReturn = CalculationErrorCodes.RegressionError;
            CalculationErrorCodes errorCode = CalculationErrorCodes.RegressionError;

            try
            {
                // The fit is cleared before anything is checked, so a failed call leaves no
                // earlier regression behind.
                TargetSetRegression.Clear();
                _validRegression = false;

                int _num = 0;

                // The first pass only counts targets, so the arrays can be sized exactly. Both
                // passes must use the same HasValidPressureAndFlowForRegression test, or the
                // arrays will not be filled consistently.
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    if (_t.HasValidPressureAndFlowForRegression)
                    {
                        _num += 1;
                    }
                }

                int _numberOfTargets = _num;

                // Zero qualifying targets give TooFewTargetPoints. Any minimum point count beyond
                // one is left to the per-standard routines.
                if (_numberOfTargets <= 0)
                {
                    errorCode = CalculationErrorCodes.TooFewTargetPoints;
                    success = false;
                }
                else
                {
                    var _pressureArray = new double[_numberOfTargets];
                    var _flowArray = new double[_numberOfTargets];

                    string _errorMessage = string.Empty;

                    // This default slope is fetched but not used. Each call below reads
                    // aStandard.ReturnDefaultSlopeN() again.
                    double _internalSlopeN = aStandard.ReturnDefaultSlopeN();

                    double _rhDynamic = aStandard.ReturnStandardRelativeHumidity();
                    double _dhStandard = aStandard.ReturnStandardAirDensity();

                    int _g = 0;

                    foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                    {
                        // for regression we only send in targets with full pressure AND flow data
                        if (_t.HasValidPressureAndFlowForRegression)
                        {
                            // Pressures are passed as magnitudes, so pressurize and depressurize
                            // points share one fit. The direction goes separately as isPressurize.
                            _pressureArray[_g] = Math.Abs(_t.CorrectedRoomPressureAvg);

                            // Both branches pass the same flow value.
                            if (aStandard.IsATTMA)
                            {
                                _flowArray[_g] = _t.FlowToPassToRegression_m3s;
                            }
                            else
                            {
                                _flowArray[_g] = _t.FlowToPassToRegression_m3s;
                            }

                            _g += 1;
                        }
                    }

                    // get values needed by correction
                    double densityOut;
                    double densityIn;

                    // initialized to zero in case they are not used
                    double viscosityInteriorC = 0.0;
                    double viscosityExteriorC = 0.0;

                    // Elevation-based density is used only when the standard needs it and an
                    // elevation was given. Otherwise density comes from temperature, the
                    // standard's humidity and barometric pressure, which defaults to 101325 Pa.
                    if (aStandard.NeedsElevationForDensity() && elevationMetres != null)
                    {
                        densityIn = Conversion.AirDensityOnTemperatureAndElevation(tempInsideC, (double)elevationMetres);
                        densityOut = Conversion.AirDensityOnTemperatureAndElevation(tempOutsideC, (double)elevationMetres);
                    }
                    else
                    {
                        densityIn = Conversion.AirDensityOnBarometric(tempInsideC, _rhDynamic, barometricPa);
                        densityOut = Conversion.AirDensityOnBarometric(tempOutsideC, _rhDynamic, barometricPa);
                    }

                    if (aStandard.UsesViscosityInCorrection())
                    {
                        viscosityInteriorC = Conversion.ViscosityOnTemperature(tempInsideC);
                        viscosityExteriorC = Conversion.ViscosityOnTemperature(tempOutsideC);
                    }

                    // variables needed only for NFPA
                    double interceptNFPA = 0.0;
                    double lowPressureChi2 = 0.0;
                    double criticalChi2 = 0.0;
                    double lowPressureSlopeNFPA = 0.0;
                    double correctedFlow2004ATpos = 0.0;
                    double correctedFlow2004ATneg = 0.0;
                    double error2004AT = 0.0;
                    double r2_2004AT = 0.0;
                    double deltaP2004AT = 0.0;
                    double flow2004AT = 0.0;
                    double interceptCLLower2004AT = 0.0;
                    double interceptCLUpper2004AT = 0.0;

                    bool _isCGSB = false;
                    bool _isCGSB2019 = false;

                    if (aStandard.IsCGSB)
                    {
                        _isCGSB = true;

                        // check for 2019 multipoint extension
                        _isCGSB2019 = aStandard.IsCGSB2019;

                        errorCode = CalculationsMultiPoint.CalculateSlopeAndIntercept(aStaticPressureCorrection, _pressureArray, _flowArray, aStandard.ReturnDefaultSlopeN(), isPressurize, _dhStandard, densityIn, densityOut, ref _errorMessage, ref _TargetSetRegression, isCGSB: _isCGSB, usesViscosity: _isCGSB2019, averageOutsideViscosity: viscosityExteriorC, averageInsideViscosity: viscosityInteriorC);
                    }
                    else if (aStandard.IsFire)
                    {
                        if (aStandard.IsNFPA)
                        {
                            // The NFPA 2004 path uses only the first qualifying point, with the
                            // static correction taken off its pressure.
                            if (aStandard.IsNFPA2004)
                            {
                                // For a single point test this equals 2004

                                // can only compute NFPA2004 if there is at least one target measurement
                                if (_pressureArray.Length >= 1)
                                {
                                    errorCode = CalculationsMultiPoint.CalculateIntercept_NFPA2004_SinglePoint(_pressureArray[0] - aStaticPressureCorrection, _flowArray[0], ref interceptNFPA, ref lowPressureChi2, ref criticalChi2);
                                }
                            }
                            else
                            {
                                errorCode = CalculationsMultiPoint.CalculateSlopeAndIntercept_NFPA(aStaticPressureCorrection, _pressureArray, _flowArray, aStandard.ReturnDefaultSlopeN(), ref interceptNFPA, ref lowPressureChi2, ref criticalChi2, ref lowPressureSlopeNFPA, ref correctedFlow2004ATpos, ref correctedFlow2004ATneg, ref error2004AT, ref r2_2004AT, ref deltaP2004AT, ref flow2004AT, ref interceptCLLower2004AT, ref interceptCLUpper2004AT, ref _errorMessage, ref _TargetSetRegression);
                            }
                        }
                        else if (aStandard.IsISO2015 || aStandard.IsASISO)
                        {
                            errorCode = CalculationsMultiPoint.CalculateSlopeAndIntercept_ISO14520_2015(aStaticPressureCorrection, _pressureArray, _flowArray, aStandard.ReturnDefaultSlopeN(), isPressurize, _dhStandard, densityIn, densityOut, ref interceptNFPA, ref lowPressureChi2, ref criticalChi2, ref lowPressureSlopeNFPA, ref correctedFlow2004ATpos, ref correctedFlow2004ATneg, ref error2004AT, ref r2_2004AT, ref deltaP2004AT, ref flow2004AT, ref interceptCLLower2004AT, ref interceptCLUpper2004AT, ref _errorMessage, ref _TargetSetRegression);
                        }
                        else if (aStandard.IsEN15004 || aStandard.IsISO)
                        {
                            errorCode = CalculationsMultiPoint.CalculateSlopeAndIntercept_ISO14520_old(aStaticPressureCorrection, _pressureArray, _flowArray, aStandard.ReturnDefaultSlopeN(), isPressurize, _dhStandard, densityIn, densityOut, ref interceptNFPA, ref lowPressureChi2, ref criticalChi2, ref lowPressureSlopeNFPA, ref correctedFlow2004ATpos, ref correctedFlow2004ATneg, ref error2004AT, ref r2_2004AT, ref deltaP2004AT, ref flow2004AT, ref interceptCLLower2004AT, ref interceptCLUpper2004AT, ref _errorMessage, ref _TargetSetRegression);
                        }
                    }
                    else
                    {
                        // Outside CGSB, the ASTM 2019 flag is passed through the isCGSB2019
                        // argument, and isCGSB stays false.
                        _isCGSB2019 = aStandard.IsASTM2019;

                        errorCode = CalculationsMultiPoint.CalculateSlopeAndIntercept(aStaticPressureCorrection, _pressureArray, _flowArray, aStandard.ReturnDefaultSlopeN(), isPressurize, _dhStandard, densityIn, densityOut, ref _errorMessage, ref _TargetSetRegression, isCGSB: _isCGSB, usesViscosity: _isCGSB2019, averageOutsideViscosity: viscosityExteriorC, averageInsideViscosity: viscosityInteriorC);
                    }
                    success = errorCode == CalculationErrorCodes.ConversionSuccessful;
                }
            }
            catch (Exception)
            {
                success = false;
            }

            // The validity flag reflects only the fit itself. Failures in the per-point expected
            // flows below change the return code but not this flag.
            _validRegression = success;

            if (success)
            {
                // now compute expected envelope flow and errors for each target point individually
                double errorReturn = 0.0;
                double flowReturn = 0.0;

                foreach (TargetPointInfo t in ListOfTargetPointInfos)
                {
                    // Both outputs are reset for every point, so a point with zero flow reports
                    // 0.0 instead of the previous point's values.
                    errorReturn = 0.0;
                    flowReturn = 0.0;

                    if (t.HasValidPressureAndFlow)
                    {
                        // The flow is converted from m3/s to the m3/h of the fit's Cenv and then
                        // passed as correctedFlow_m3h.
                        double flowAvgm3h = Conversion.UnitConvert(t.FlowToPassToRegression_m3s, Units.amSecond, Units.cmsSecond);

                        // When the converted flow is zero, errorCode still holds the value from
                        // the previous step. A failure left there would still be checked below.
                        if (flowAvgm3h != 0.0)
                        {
                            errorCode = CalculationsMultiPoint.CalculateExpectedEnvelopeFlowAndError(TargetSetRegression, t.CorrectedRoomPressureAvg,
                            correctedFlow_m3h: flowAvgm3h, expectedFlow_m3h: ref flowReturn, errorFromExpected_percent: ref errorReturn);
                        }

                        t.ExpectedFlowAvg = flowReturn;
                        t.ErrorFromExpectedFlow = errorReturn;

                        // A failing point is recorded, but the loop goes on, so every point gets
                        // an expected flow and error. The last failing code is the one returned.
                        if (errorCode != CalculationErrorCodes.ConversionSuccessful)
                        {
                            success = false;
                            regressionReturn = errorCode;
                        }
                    }
                    else
                    {
                        // if can't, then flow and error are zero
                        t.ExpectedFlowAvg = 0.0;
                        t.ErrorFromExpectedFlow = 0.0;
                    }
                }

                if (success)
                {
                    regressionReturn = CalculationErrorCodes.ConversionSuccessful;
                }
            } // end of valid regression
            else
            {
                regressionReturn = errorCode;
            }
            return regressionReturn;
        }

        /// <summary>
        /// Creates the and add target point using door fan groups.
        /// </summary>
        /// <param name="roomPressureTarget">The room pressure target.</param>
        /// <param name="incomingDFGroups">The incoming door fan groups.</param>
        /// <param name="usingManualEntry">if set to <c>true</c> [using manual entry].</param>
        /// <param name="calculateVariabilityFromBuildingAverage">if set to <c>true</c> [calculate variability from building average].</param>
        /// <param name="logMsg">The logging message.</param>
        /// <returns>
        /// <c>true</c> if successful, <c>false</c> otherwise
        /// </returns>
        internal bool CreateAndAddTargetPointUsingDoorFanGroups(double roomPressureTarget, List<DoorFanGroupBase> incomingDFGroups, bool usingManualEntry, bool calculateVariabilityFromBuildingAverage, ref string logMsg)
        {
            logMsg += " TargetPointInfoCollection.CreateAndAddTargetPointUsingDoorFanGroups() ";
            bool success = false;

            try
            {
                TargetPointInfo _t = new TargetPointInfo(roomPressureTarget, incomingDFGroups, usingManualEntry, calculateVariabilityFromBuildingAverage);
                // Nothing checks for an existing target at the same pressure, so the same target
                // can be added more than once. HasRepeatedTargets depends on this.
                ListOfTargetPointInfos.Add(_t);
                success = true;
            }
            catch (Exception e)
            {
                Trace.WriteLine("TargetPointInfoCollection.CreateAndAddTargetPointUsingDoorFanGroups", "problem creating: " + e.Message);
                logMsg += "...exception creating: " + e.ToString();
            }

            return success;
        }

        /// <summary>
        /// Adds the reading information for a target point.
        /// </summary>
        /// <param name="incomingReading">The incoming reading.</param>
        /// <param name="forTargetPressure">For target pressure.</param>
        /// <param name="logMsg">The logging message.</param>
        /// <param name="recalculateTotals">if set to <c>true</c> [recalculate totals].</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise
        /// </returns>
        public bool AddReadingInfoToTargetPoint(ReadingInfoBase incomingReading, double forTargetPressure, ref string logMsg, bool recalculateTotals = true)
        {
            logMsg += " TargetPointInfoCollection.AddReadingInfoToTargetPoint() ";
            bool success = false;

            try
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    // This match uses a tighter 0.0001 Pa tolerance than the 0.01 Pa used by the
                    // lookup methods. A target that those methods find may get no reading here.
                    if (Math.Abs(Math.Abs(forTargetPressure) - Math.Abs(_t.TargetRoomPressure)) <= 0.0001)
                    {
                        if (incomingReading.IsManual)
                        {
                            // Explicit casts throw on a type mismatch rather than returning null,
                            // so the null checks never fire. A mismatch ends up in the catch
                            // below.
                            ManuallyEnteredReadingInfo _mInfo = (ManuallyEnteredReadingInfo)incomingReading;
                            if (_mInfo != null)
                            {
                                _t.AddManualReading(_mInfo, ref logMsg, recalculateTotals);
                            }
                        }
                        else
                        {
                            GaugeReadingInfo _gInfo = (GaugeReadingInfo)incomingReading;
                            if (_gInfo != null)
                            {
                                _t.AddAutomaticReading(_gInfo, ref logMsg, recalculateTotals);
                            }
                        }

                        // Only the first matching target gets the reading. If no target matches,
                        // the method returns false.
                        success = true;
                        break;
                    }
                }

                //since we updated the results of the test with new test results, the regression needs to be recomputed
                _validRegression = false;
            }
            catch (Exception e)
            {
                success = false;
                Trace.WriteLine("TargetPointInfoCollection.AddReadingInfoToTargetPoint", "problem adding: " + e.ToString());
                logMsg += "...exception adding reading: " + e.ToString();
            }

            return success;
        }

        /// <summary>
        /// Returns the flows and room pressures for target point.
        /// </summary>
        /// <param name="forTargetPressure">For target pressure.</param>
        /// <param name="measRoomPa">Filled in with measured room pressure.</param>
        /// <param name="inducedRoomPa">Filled in with the induced room pressure.</param>
        /// <param name="theMeasuredFlow_m3h">th measured flow.</param>
        /// <param name="theAdjustedFlow_m3h">The adjusted flow.</param>
        /// <param name="theCorrectedFlow_m3h">The corrected flow.</param>
        /// <param name="theErrorFromExpectedFlow_pct">The error from expected flow.</param>
        /// <param name="hasLowFanPressure">if set to <c>true</c> [has low fan pressure].</param>
        /// <param name="hasSomeReadingsWithLowFP">if set to <c>true</c> [has some readings with low f p].</param>
        /// <returns>
        ///   <c>true</c> if successful, <c>false</c> otherwise
        /// </returns>
        public bool ReturnFlowsAndRoomPressuresForTargetPoint(double forTargetPressure, ref double measRoomPa, ref double inducedRoomPa, ref double theMeasuredFlow_m3h, ref double theAdjustedFlow_m3h, ref double theCorrectedFlow_m3h, ref double theErrorFromExpectedFlow_pct, ref bool hasLowFanPressure, ref bool hasSomeReadingsWithLowFP)
        {
            bool success = false;

            try
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    if (Math.Abs(Math.Abs(forTargetPressure) - Math.Abs(_t.TargetRoomPressure)) <= 0.01)
                    {
                        success = _t.ReturnPressuresAndFlowsForTargetPoint(ref measRoomPa, ref inducedRoomPa,
                        ref theMeasuredFlow_m3h, ref theAdjustedFlow_m3h, ref theCorrectedFlow_m3h, ref theErrorFromExpectedFlow_pct,
                        ref hasLowFanPressure, ref hasSomeReadingsWithLowFP);

                        break;
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Returns the corrected room pressure for target point.
        /// </summary>
        /// <param name="forTargetPressure">For target pressure.</param>
        /// <returns>
        /// The corrected room pressure for target point.
        /// </returns>
        public double ReturnCorrectedRoomPressureForTargetPoint(double forTargetPressure)
        {
            double _correctedRoomPressure = 0.0;
            bool success = false;

            try
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    // Only targets with a valid measured pressure are returned, and the match uses
                    // a 0.00001 Pa tolerance.
                    if (Math.Abs(Math.Abs(forTargetPressure) - Math.Abs(_t.TargetRoomPressure)) <= .00001 && _t.HasValidMeasuredPressure == true)
                    {
                        _correctedRoomPressure = _t.CorrectedRoomPressureAvg;
                        success = true;
                        break;
                    }
                }
            }
            catch (Exception)
            {
                success = false;
            }

            if (!success)
            {
                // Not finding a target is reported with the -9999999.0 sentinel rather than an
                // exception. Callers must check for this value before using the pressure.
                return Constants.PressureErrorReturnValue;
            }

            return _correctedRoomPressure;
        }

        /// <summary>
        /// Returns the list of target pressures.
        /// </summary>
        /// <returns></returns>
        public List<double> ReturnListOfTargetPressures()
        {
            List<double> _targets = new List<double>();

            foreach (TargetPointInfo _t in ListOfTargetPointInfos)
            {
                _targets.Add(_t.TargetRoomPressure);
            }

            return _targets;
        }

        /// <summary>
        /// Creates the range collections for fan pressure lines that are needed by the TDSO.
        /// </summary>
        /// <param name="theFPLs">The list of FanPressureLines.</param>
        /// <param name="logMsg">The logging message.</param>
        public void CreateRangeCollectionsForFanPressureLines(List<FanPressureLine> theFPLs, ref string logMsg)
        {
            logMsg += "...TDSO.CreateRangeCollectionsForFanPressureLines started";

            string _theFanDescriptorString = string.Empty;

            foreach (FanPressureLine _f in theFPLs)
            {
                foreach (TargetPointInfo _t in ListOfTargetPointInfos)
                {
                    // Targets with no readings for this fan group and fan number are skipped, so a
                    // fan pressure line can apply to only some targets.
                    FanReadingsCollectionInfo _readingsCollection = _t.ReturnFanReadingsCollectionInfo(_f.DoorFanGroupNum, _f.DoorFanNumber);
                    _theFanDescriptorString = string.Empty;

                    if (_readingsCollection is null)
                    {
                        continue;
                    }

                    // The descriptor is filled only when the range changes. Its text is added to
                    // the log on a new line.
                    _readingsCollection.AddorUpdateRangeInUse(_f.RangeIndex, ref _theFanDescriptorString);

                    if (!string.IsNullOrWhiteSpace(_theFanDescriptorString))
                    {
                        logMsg += Environment.NewLine + _theFanDescriptorString;
                    }
                }
            }
        }

        /// <summary>
        /// Finds the target point information for a target pressure.
        /// </summary>
        /// <param name="forTargetPressure">For target pressure.</param>
        /// <param name="targetIndexInCollection_column">Filled in with the index of the one found.</param>
        /// <returns>
        /// The result if found is returned, otherwise null is returned.
        /// </returns>
        public TargetPointInfo FindTargetPointInfoForTargetPressure(double forTargetPressure, out int targetIndexInCollection_column)
        {
            // The index counts the targets passed before the match, so it is the match's position
            // in the list. It is -1 when nothing matches.
            targetIndexInCollection_column = 0;
            TargetPointInfo _theResult = null;

            foreach (TargetPointInfo _tpi in ListOfTargetPointInfos)
            {
                // The first target within 0.01 Pa is returned, ignoring sign. With duplicate
                // targets, later ones are never found here.
                if (Math.Abs(Math.Abs(forTargetPressure) - Math.Abs(_tpi.TargetRoomPressure)) <= 0.01)
                {
                    _theResult = _tpi;
                    break;
                }

                targetIndexInCollection_column += 1;
            }

            if (_theResult == null)
            {
                targetIndexInCollection_column = -1;
            }

            return _theResult;
        }
    }
}
