using System;

namespace CommonCalcApp
{
    /// <summary>
    /// Converts fan and room pressures to flow using either N/K coefficients or a cubic polynomial,
    /// and works out test direction and sign from gauge placement and tubing.
    /// </summary>
    public class FlowCalculator
    {
        /// <summary>
        /// All range flow calculations share this one static lock, so they run one at a time across
        /// threads.
        /// </summary>
        private static object _InUseFlowLock = new object();

        /// <summary>
        /// Adds the ability to get the flow from either the coefficients (traditional way where you give
        /// N and K) or from the polynomial coefficients (a, b, c, and d)
        /// </summary>
        /// <param name="rangeObject" set="read"></param>
        /// <param name="calcFlowObj" set="write"></param>
        /// <param name="tubingSetForHouse"></param>
        /// <returns></returns>
        public static double Static_Range_CalculateFlow(IFlowCalculatable rangeObject, ref ICalculatedFlow calcFlowObj, bool tubingSetForHouse)
        {
            lock (_InUseFlowLock)
            {
                var localNeedsInvertedAdjustment = rangeObject.NeedsInvertedAdjustment;
                // Tubing that is not set for the house reverses the sense of the inverted
                // adjustment.
                if (!tubingSetForHouse)
                {
                    localNeedsInvertedAdjustment = !localNeedsInvertedAdjustment;
                }

                // True means flow must be computed from pressures; a direct-entry flow skips the
                // pressure calculation.
                bool localCalcNeeded = !calcFlowObj.HasDirectEntryFlow;
                double localCalcedFlow = 0d;
                double localCalcedFlowCFM = 0d;
                bool localLowFP = false;
                bool localNegFP = false;
                bool localIsMaxFlow = false;
                double localNegFPAdjustedFP = 0d;

                if (localCalcNeeded)
                {
                    double localRoomPressure = calcFlowObj.RoomPressureMeasured;

                    if (rangeObject.UsesPolynomial)
                        localCalcedFlow = CalculateFlowPolynomialCoeff(localRoomPressure, calcFlowObj.FanPressure,
                            rangeObject.RangeOnSelfReferencedDevice, localNeedsInvertedAdjustment, rangeObject.K2, rangeObject.MF,
                            rangeObject.KUnits, rangeObject.Poly_a, rangeObject.Poly_b, rangeObject.Poly_c, rangeObject.Poly_d,
                            rangeObject.Poly_g, rangeObject.Poly_f, ref localLowFP, ref localNegFP, ref localNegFPAdjustedFP, ref localCalcedFlowCFM);
                    else
                        localCalcedFlow = CalculateFlow(localRoomPressure, calcFlowObj.FanPressure, rangeObject.RangeOnSelfReferencedDevice,
                            localNeedsInvertedAdjustment, rangeObject.N, rangeObject.K, rangeObject.KUnits, rangeObject.K1, rangeObject.K2, rangeObject.K3,
                            rangeObject.K4, rangeObject.MF, ref localLowFP, ref localNegFP, ref localNegFPAdjustedFP, ref localCalcedFlowCFM);
                }

                // Validity is set from the flags even for direct entry, where both stay false and
                // it comes out true.
                calcFlowObj.CalculationsValid = !localLowFP && !localNegFP;

                if (!calcFlowObj.HasDirectEntryFlow)
                {
                    // The flow counts as maximal at or above the range limit in CFM, or above
                    // 99999 m3/h, the same value used for an invalid coefficient.
                    localIsMaxFlow = (localCalcedFlowCFM >= rangeObject.MaxFlowCFM) || (localCalcedFlow > Constants.TooHighFlow);
                    calcFlowObj.SetCalculatedFlowAndLowFPNegFP(localCalcedFlow, localLowFP, localNegFP, calcFlowObj.FanPressure,
                        localNegFPAdjustedFP, localIsMaxFlow);
                }
                else
                {
                    localCalcedFlow = calcFlowObj.DirectEntryFlow;
                    localCalcedFlowCFM = Conversion.UnitConvert(localCalcedFlow, Units.CubicMetersPerHour, Units.CFM);
                    localIsMaxFlow = (localCalcedFlowCFM >= rangeObject.MaxFlowCFM) || (localCalcedFlow > Constants.TooHighFlow);
                    calcFlowObj.SetDirectEntryFlow(localCalcedFlow, localIsMaxFlow);
                }

                return localCalcedFlow;
            }
        }

        /// <summary>
        /// Calculates the flow from the room and fan pressures with the N and K coefficients
        /// </summary>
        /// <param name="rawRoomPressure"></param>
        /// <param name="rawFanPressure"></param>
        /// <param name="isSelfRef"></param>
        /// <param name="needsInvertedAdjustment"></param>
        /// <param name="N"></param>
        /// <param name="K"></param>
        /// <param name="KUnits"></param>
        /// <param name="K1"></param>
        /// <param name="K2"></param>
        /// <param name="K3"></param>
        /// <param name="K4"></param>
        /// <param name="MF"></param>
        /// <param name="LowFP"></param>
        /// <param name="NegFP"></param>
        /// <param name="adjustedFP"></param>
        /// <param name="flowCFM"></param>
        /// <returns></returns>
        private static double CalculateFlow(double rawRoomPressure, double rawFanPressure, bool isSelfRef, bool needsInvertedAdjustment,
            double N, double K, Units KUnits, double K1, double K2, double K3, double K4, double MF,
            ref bool LowFP, ref bool NegFP, ref double adjustedFP, ref double flowCFM)
        {
            double rawFlow = rawFanPressure;
            // The corrected value replaces the raw one at once, so the first assignment has no
            // effect.
            rawFlow = ReturnFanPressureCorrected(rawRoomPressure, rawFanPressure, needsInvertedAdjustment, isSelfRef);

            double localK = Conversion.UnitConvert(K, KUnits, Units.CFM);//convert to CFM and N
            double localK3 = Conversion.UnitConvert(K3, KUnits, Units.CFM);

            double theRoomPressure = Math.Abs(rawRoomPressure);
            double theFanPressure = Math.Abs(rawFlow);
            bool localLowFP = false;
            double tempCalcedFlow = 0.0d;
            double localFlowCFM = 0d;
            if (rawFlow < MF) // if incoming fan pressure is less than minimum flow, inputFanOut (actual) set to incoming but other calcs treat inputFan as zero
            {
                localLowFP = true;
            }
            // The flow is marked low when the fan pressure is below K2 times the room pressure, as
            // well as when it is below MF.
            if (rawFlow < (K2 * theRoomPressure)) // theRoomPressure is abs value of incoming, inputFanOut is indeed incoming FP
            {
                localLowFP = true;
            }

            if (!localLowFP && (rawFlow > 0) && (rawFanPressure > 0))
            {
                #region Do the Calc
                // A negative coefficient term flags the flow as 99999 instead of computing it.
                if ((localK + (theFanPressure * localK3)) < 0)
                {
                    tempCalcedFlow = Constants.TooHighFlow;
                }
                else if ((theFanPressure - (theRoomPressure * K1)) < 0)
                {
                    // A negative base with a fractional N makes Math.Pow return NaN, so NegFP is
                    // set in this branch.
                    localFlowCFM = Math.Pow(theFanPressure - (theRoomPressure * K1), N) * (localK + (localK3 * theFanPressure)) * K4;
                    tempCalcedFlow = Conversion.UnitConvert(localFlowCFM, Units.CFM, Units.CubicMetersPerHour);
                    NegFP = true;
                }
                else
                {
                    localFlowCFM = Math.Pow(theFanPressure - (theRoomPressure * K1), N) * (localK + (localK3 * theFanPressure)) * K4;
                    tempCalcedFlow = Conversion.UnitConvert(localFlowCFM, Units.CFM, Units.CubicMetersPerHour);
                    NegFP = tempCalcedFlow < 0;
                }
                #endregion
            }
            else
            {
                // NegFP is only written on these paths. When the calculation is skipped for a low
                // reading that is still positive, it becomes false.
                NegFP = (rawFlow < 0) || (rawFanPressure < 0);
            }

            adjustedFP = rawFlow;
            LowFP = localLowFP;
            flowCFM = localFlowCFM;

            return tempCalcedFlow;
        }

        /// <summary>
        /// Calculates the flow from the room and fan pressures with the polynomial coefficients
        /// </summary>
        /// <param name="rawRoomPressure"></param>
        /// <param name="rawFanPressure"></param>
        /// <param name="isSelfRef"></param>
        /// <param name="needsInvertedAdjustment"></param>
        /// <param name="K2"></param>
        /// <param name="MF"></param>
        /// <param name="KUnits"></param>
        /// <param name="co_a"></param>
        /// <param name="co_b"></param>
        /// <param name="co_c"></param>
        /// <param name="co_d"></param>
        /// <param name="co_g"></param>
        /// <param name="co_f"></param>
        /// <param name="LowFP"></param>
        /// <param name="NegFP"></param>
        /// <param name="adjustedFP"></param>
        /// <param name="flowCFM"></param>
        /// <returns></returns>
        private static double CalculateFlowPolynomialCoeff(double rawRoomPressure, double rawFanPressure, bool isSelfRef,
            bool needsInvertedAdjustment, double K2, double MF, Units KUnits,
            double co_a, double co_b, double co_c, double co_d, double co_g, double co_f,
            ref bool LowFP, ref bool NegFP, ref double adjustedFP, ref double flowCFM)
        {
            double rawFlow = rawFanPressure;
            rawFlow = ReturnFanPressureCorrected(rawRoomPressure, rawFanPressure, needsInvertedAdjustment, isSelfRef);

            bool localLowFP = false;

            double localCalcedFlow = 0.0d;
            double localCalcedFlowCFM = 0d;
            // A negative corrected fan pressure counts as both negative and low, and no flow is
            // computed.
            if (rawFlow < 0)
            {
                NegFP = true;
                localLowFP = true;
            }
            else
            {
                double localPolynomialCoA = Conversion.UnitConvert(co_a, KUnits, Units.CFM);

                double localPolynomialCoB = Conversion.UnitConvert(co_b, KUnits, Units.CFM);

                double localPolynomialCoC = Conversion.UnitConvert(co_c, KUnits, Units.CFM);

                double localPolynomialCoD = Conversion.UnitConvert(co_d, KUnits, Units.CFM);

                double localPolynomialCoG = co_g; // not unit converted

                double localPolynomialCoF = Conversion.UnitConvert(co_f, KUnits, Units.CFM);

                double theRoomPressure = Math.Abs(rawRoomPressure);
                double theFanPressure = Math.Abs(rawFlow);
                localLowFP = false;
                localCalcedFlow = 0.0d;

                if (rawFlow < MF) // if incoming fan pressure is less than minimum flow, inputFanOut (actual) set to incoming but other calcs treat inputFan as zero
                    localLowFP = true;
                if (rawFlow < (K2 * theRoomPressure)) // theRoomPressure is abs value of incoming, theInputFan is indeed incoming FP
                    localLowFP = true;

                if (!localLowFP && (rawFlow > 0) && (rawFanPressure > 0))
                {
                    #region Do the Calc
                    // Flow (CFM) = a*P^3 + b*P^2 + c*P + d + (g - room pressure) * f, where P is
                    // the corrected fan pressure.
                    localCalcedFlow = (localPolynomialCoA * Math.Pow(theFanPressure, 3)) + (localPolynomialCoB * Math.Pow(theFanPressure, 2)) + (localPolynomialCoC * theFanPressure) + localPolynomialCoD + ((localPolynomialCoG - theRoomPressure) * localPolynomialCoF);
                    localCalcedFlowCFM = localCalcedFlow;
                    localCalcedFlow = Conversion.UnitConvert(localCalcedFlow, Units.CFM, Units.CubicMetersPerHour);
                    NegFP = localCalcedFlow < 0;
                    #endregion
                }
                else
                {
                    NegFP = (rawFlow < 0) || (rawFanPressure < 0);
                }
            }

            adjustedFP = rawFlow;
            LowFP = localLowFP;
            flowCFM = localCalcedFlowCFM;
            return localCalcedFlow;
        }

        /// <summary>
        /// Q2 = Q1 * (P2 / P1)^n, using pressure magnitudes. Example: 1000 at 50 Pa with n 0.65 at
        /// 25 Pa gives about 637. A zero reference pressure divides by zero.
        /// </summary>
        public static double ExtrapolateToPressure(double flowToExtrapolate, double slopeN,
                                                   double referencePressureOfFlow, double incomingAtPressure)
        {
            var atPressure = Math.Abs(incomingAtPressure);
            var referencePressure = Math.Abs(referencePressureOfFlow);
            return flowToExtrapolate * Math.Pow(atPressure / referencePressure, slopeN);
        }

        /// <summary>
        /// Returns the absolute fan pressure, reduced by the room pressure
        /// when the device is not self referenced and the room pressure works against it
        /// </summary>
        /// <param name="rawRoomPressure"></param>
        /// <param name="rawFanPressure"></param>
        /// <param name="needsInvertedAdj"></param>
        /// <param name="isSelfRef"></param>
        /// <returns></returns>
        public static double ReturnFanPressureCorrected(double rawRoomPressure, double rawFanPressure, bool needsInvertedAdj, bool isSelfRef)
        {
            var rawFanPressureDiff = Math.Abs(rawFanPressure);
            var localFanPressure = rawFanPressureDiff;
            var localNeedsInvertedAdjust = needsInvertedAdj;

            // A self-referenced device already measures relative to the room, so only the absolute
            // fan pressure is used.
            if (!isSelfRef)
            {
                // The room pressure is subtracted only when its sign works against the fan, and
                // that sign depends on the inverted setting.
                if (localNeedsInvertedAdjust && rawRoomPressure < 0)
                {
                    localFanPressure = rawFanPressureDiff - Math.Abs(rawRoomPressure);
                }
                else if (!localNeedsInvertedAdjust && rawRoomPressure > 0)
                {
                    localFanPressure = rawFanPressureDiff - rawRoomPressure;
                }
            }

            return localFanPressure;
        }

        /// <summary>
        /// Back pressure applies when pressurizing with the gauge inside, or depressurizing with it
        /// outside.
        /// </summary>
        public static bool TestSituationHasBackPressure(bool isPressurizeDirection, bool gaugeLocatedInside)
        {
            bool results = false;
            if (isPressurizeDirection && gaugeLocatedInside)
            {
                results = true;
            }
            else if (!isPressurizeDirection && !gaugeLocatedInside)
            {
                results = true;
            }

            return results;
        }

        /// <summary>
        /// IF PRESSURIZE => + , ELSE => - , 0 => unknown
        /// </summary>
        /// <param name="aRoomPressure"></param>
        /// <param name="incomingGaugeLoc"></param>
        /// <param name="tubingSetForHouse"></param>
        /// <returns></returns>
        public static TestPressureDirection ReturnTestDirectionForPressureAndGaugeLocAndTubing(double aRoomPressure, GaugeLocation incomingGaugeLoc = GaugeLocation.Inside, bool tubingSetForHouse = true)
        {
            // Every branch sets a value, so Unknown is never returned. A room pressure of 0 counts
            // as the non-positive case.
            TestPressureDirection testPressureDirection = TestPressureDirection.Unknown;

            // Tubing for house  
            // room pressure is positive => gauge inside=>pressurize, outside=>depressurize
            // room pressure is negative => gauge inside=>depressurize, outside=>pressurize
            // and reverse if tubing is for incoming pressure
            if (incomingGaugeLoc == GaugeLocation.Inside && aRoomPressure > 0 && tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Pressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Inside && aRoomPressure <= 0 && tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Depressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Inside && aRoomPressure > 0 && !tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Depressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Inside && aRoomPressure <= 0 && !tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Pressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Outside && aRoomPressure > 0 && tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Depressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Outside && aRoomPressure <= 0 && tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Pressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Outside && aRoomPressure > 0 && !tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Pressurize;
            }

            if (incomingGaugeLoc == GaugeLocation.Outside && aRoomPressure <= 0 && !tubingSetForHouse)
            {
                testPressureDirection = TestPressureDirection.Depressurize;
            }

            return testPressureDirection;
        }

        public static bool TestDirectionMatchesForPressureAndGaugeLocAndTubing(bool isPressurize, double aRoomPressure, bool gaugeLocationIsInside, bool tubingSetForHouse)
        {
            TestPressureDirection isPressurizing = isPressurize ? TestPressureDirection.Pressurize : TestPressureDirection.Depressurize;
            GaugeLocation gaugeLoc = gaugeLocationIsInside ? GaugeLocation.Inside : GaugeLocation.Outside;
            var calcedDir = ReturnTestDirectionForPressureAndGaugeLocAndTubing(aRoomPressure, gaugeLoc, tubingSetForHouse);
            return calcedDir == isPressurizing;
        }

        public static Sign ReturnSignForTestDirectionAndGaugeLocAndTubing(bool isPressurize, bool gaugeLocationIsInside, bool tubingSetForHouse)
        {
            TestPressureDirection isPressurizing = isPressurize ? TestPressureDirection.Pressurize : TestPressureDirection.Depressurize;
            // 0 stands for inside and 1 for outside.
            var gaugeLoc = gaugeLocationIsInside ? 0 : 1;

            Sign localSign = Sign.Unknown;

            // RESULTS BELOW BASED ON PRESSURIZE AND NOT INCOMING, AND TUBING FOR HOUSE 
            // I.E. RESULTS ARE ACUAL TEST USE CASES
            // same as test, ie inside is negative dp, outside is positive dp
            if (gaugeLoc == 0 && isPressurizing == TestPressureDirection.Pressurize && tubingSetForHouse)
            {
                localSign = Sign.Positive;
            }

            // opposite as to test, ie inside is positive dp, outside is negative dp
            if (gaugeLoc == 0 && isPressurizing == TestPressureDirection.Depressurize && tubingSetForHouse)
            {
                localSign = Sign.Negative;
            }

            // opposite as to test, ie inside is negative dp, outside is positive dp
            if (gaugeLoc == 0 && isPressurizing == TestPressureDirection.Depressurize && !tubingSetForHouse)
            {
                localSign = Sign.Positive;
            }

            // opposite as to test, ie inside is positive dp, outside is negative dp
            if (gaugeLoc == 0 && isPressurizing == TestPressureDirection.Pressurize && !tubingSetForHouse)
            {
                localSign = Sign.Negative;
            }

            // same as test, ie inside is negative dp, outside is positive dp
            if (gaugeLoc == 1 && isPressurizing == TestPressureDirection.Depressurize && tubingSetForHouse)
            {
                localSign = Sign.Positive;
            }

            // opposite as to test, ie inside is positive dp, outside is negative dp
            if (gaugeLoc == 1 && isPressurizing == TestPressureDirection.Pressurize && tubingSetForHouse)
            {
                localSign = Sign.Negative;
            }

            // opposite as to test, ie inside is negative dp, outside is positive dp
            if (gaugeLoc == 1 && isPressurizing == TestPressureDirection.Pressurize && !tubingSetForHouse)
            {
                localSign = Sign.Positive;
            }

            // same as test, ie inside is positive dp, outside is negative dp
            if (gaugeLoc == 1 && isPressurizing == TestPressureDirection.Depressurize && !tubingSetForHouse)
            {
                localSign = Sign.Negative;
            }

            return localSign;
        }
    }
}
