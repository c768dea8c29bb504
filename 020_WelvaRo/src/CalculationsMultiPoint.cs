/*
 * Turns paired room-pressure and flow values into the power-law leakage coefficients Q = C·|P|^n
 * for several test methods. Each Calculate method first checks that both arrays are non-empty and
 * the same length. It then sets the bias pressure on the caller's Regression and lets one of that
 * object's Generate… methods fit slope n and intercept C into Results. From the fit it derives
 * confidence bounds, an English-unit intercept (InterceptCenv) and a corrected intercept
 * (InterceptCL), writing them back into Results and, for the NFPA and ISO methods, into ref
 * outputs. CalculateExpectedEnvelopeFlowAndError later reads a Regression filled this way to
 * predict flow at one pressure and report a percent error. Every method reports its outcome
 * through CalculationErrorCodes rather than throwing.
 */
using System;
using System.Collections.Generic;
using CommonCalcApp;

namespace WelvaRo
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls; everything shared travels
    /// through the Regression argument and the ref parameters.
    /// </summary>
    public class CalculationsMultiPoint
    {

        /// <summary>
        /// Perform calculations to determine slope and intercept.  Provides guts for <see cref="Calculations.ProcessDataForSlopeAndInterceptAndProperties"/>
        ///   and <see cref="Calculations.ProcessDataForSlopeAndInterceptAndPropertiesIncludingPoisson"/>
        /// </summary>
        /// <param name="avgBiasPressure">Incoming average bias pressure.  If the pressures are not adjusted for that then this value should be 0</param>
        /// <param name="XValues_CorrectedRoomPressure_Pa">Array of x values (not inverted).  Already adjusted for barometric and stack pressure effects.</param>
        /// <param name="YValues_CorrectedFlow_m3s">Array of flows to use for regression.  Already adjusted for atmospheric conditions and Barometric and Stack</param>
        /// <param name="defaultNValue">Default N value if there isn't enough points to guess</param>
        /// <param name="warnings">String that keeps track of calculation warnings so that we can display them if needed</param>
        /// <param name="regressionToUse">Reference to regression class that stores results of regression</param>
        /// <returns>Error code identifying how procedure performed.  Refer to <see cref="CalculationErrorCodes"/></returns>
        public static CalculationErrorCodes CalculateSlopeAndIntercept(double avgBiasPressure, double[] XValues_CorrectedRoomPressure_Pa, double[] YValues_CorrectedFlow_m3s, double defaultNValue, bool isPressurize, double standardDensityOfAir, double airDensityInside, double airDensityOutside,
                                                                       ref string warnings, ref Regression regressionToUse, bool isCGSB=false,bool usesViscosity=false,double averageOutsideViscosity=0.0,double averageInsideViscosity=0.0)
        {

            double interceptCL = 0;
            double interceptCEnvLowerConfidence = 0;
            double interceptCEnvUpperConfidence = 0;
            double interceptCLLowerConfidence = 0;
            double interceptCLUpperConfidence = 0;

            double correctedInterceptCL = 0.0;

            bool calcSuccess = false;

            // Null or empty input ends the call before regressionToUse is touched. The token is
            // appended with no separator, so repeated failures run together in warnings.
            if (XValues_CorrectedRoomPressure_Pa == null || XValues_CorrectedRoomPressure_Pa.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (YValues_CorrectedFlow_m3s == null || YValues_CorrectedFlow_m3s.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            // Unequal lengths return the same error code as missing data; only the warning token
            // tells the two cases apart.
            if (XValues_CorrectedRoomPressure_Pa.Length != YValues_CorrectedFlow_m3s.Length)
            {
                warnings = warnings + "PointsNotInPairs";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }

            // From here on, values are written into regressionToUse one by one. An exception
            // part-way, including one from a null regressionToUse, leaves the earlier fields
            // changed while the method returns SlopeAndInterceptWereNotCalculated.
            try
            {
                regressionToUse.BiasPressure = avgBiasPressure;

                // CGSB with viscosity solves one and two points in closed form. Three or more
                // points, and CGSB without viscosity, go to GenerateCGSBRegression with
                // defaultNValue passed as cgsbN.
                if (isCGSB)
                {
                    double cgsbN = defaultNValue;
                    //add special case -up to 2 points
                    if (usesViscosity)
                    {
                        // Only this branch replaces Results with a fresh RegressionResult; the
                        // other branches rely on the Generate… methods to fill it.
                        regressionToUse.Results = new RegressionResult();

                        // One point cannot fix both unknowns, so n is taken as 0.68 and C is
                        // solved from Q = C·|P|^0.68. For example, P = -50 Pa and Q = 0.5 give
                        // 50^0.68 ≈ 14.3 and C ≈ 0.035. defaultNValue is ignored here, and a zero
                        // pressure makes C infinite instead of throwing.
                        if (XValues_CorrectedRoomPressure_Pa.Length == 1)
                        {
                            regressionToUse.Results.CalculatedSlope = 0.68;  // default CGSB N-value
                            regressionToUse.Results.Intercept = YValues_CorrectedFlow_m3s[0] / Math.Pow(Math.Abs(XValues_CorrectedRoomPressure_Pa[0]), 0.68);

                            regressionToUse.Results.PointsUsed = 1.0;
                            regressionToUse.Results.CorrelationR2 = 1.0;
                            regressionToUse.Results.CorrelationR = 1.0;

                            // With no spread to measure, deviations and confidence terms are zero,
                            // so the lower and upper bounds computed later equal the values
                            // themselves.
                            regressionToUse.Results.CalculatedStdDeviationOfC = 0.0;
                            regressionToUse.Results.CalculatedStdDeviationOfN = 0.0;
                            regressionToUse.Results.ConfidenceN = 0.0;
                            regressionToUse.Results.ConfidenceC = 0.0;
                        }
                        else if (XValues_CorrectedRoomPressure_Pa.Length == 2)
                        {
                            regressionToUse.Results.CorrelationR2 = 1.0;
                            regressionToUse.Results.CorrelationR = 1.0;

                            regressionToUse.Results.CalculatedStdDeviationOfC = 0.0;
                            regressionToUse.Results.CalculatedStdDeviationOfN = 0.0;
                            regressionToUse.Results.ConfidenceN = 0.0;
                            regressionToUse.Results.ConfidenceC = 0.0;

                            double X1 = XValues_CorrectedRoomPressure_Pa[0];
                            double X2 = XValues_CorrectedRoomPressure_Pa[1];
                            double Flow1 = YValues_CorrectedFlow_m3s[0];
                            double Flow2 = YValues_CorrectedFlow_m3s[1];

                            // reorganize so X1 abs is greater than X2 abs
                            if (Math.Abs(X1) <= Math.Abs(X2))
                            {
                                // The swap only decides which point anchors C. The n formula gives
                                // the same value either way, and C is then solved from the
                                // larger-magnitude pressure.
                                X1 = X2;
                                X2 = XValues_CorrectedRoomPressure_Pa[0];

                                Flow1 = Flow2;
                                Flow2 = YValues_CorrectedFlow_m3s[0];
                            }

                            // Two points fit the power law exactly: n = ln(Q1/Q2)/ln(|P1|/|P2|).
                            // For example, P1 = -50, Q1 = 0.5, P2 = -10 and Q2 = 0.2 give ln
                            // 2.5/ln 5 ≈ 0.916/1.609 ≈ 0.569, and then C = 0.5/50^0.569 ≈ 0.5/9.26
                            // ≈ 0.054. Equal magnitudes make the denominator zero, which yields an
                            // infinite or NaN n in double arithmetic rather than an exception.
                            double n = Math.Log(Flow1/Flow2) / Math.Log(Math.Abs(X1) / Math.Abs(X2));

                            regressionToUse.Results.CalculatedSlope = n;
                            regressionToUse.Results.Intercept = Flow1 / Math.Pow(Math.Abs(X1), n);

                            regressionToUse.Results.PointsUsed = 2.0;
                            regressionToUse.Results.CorrelationR2 = 1.0;
                            regressionToUse.Results.CorrelationR = 1.0;

                            regressionToUse.Results.CalculatedStdDeviationOfC = 0.0;
                            regressionToUse.Results.CalculatedStdDeviationOfN = 0.0;
                            regressionToUse.Results.ConfidenceN = 0.0;
                            regressionToUse.Results.ConfidenceC = 0.0;
                        }
                        else
                        {
                            regressionToUse.GenerateCGSBRegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, cgsbN);
                        }
                    }
                    else
                    {
                        regressionToUse.GenerateCGSBRegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, cgsbN);
                    }
                }
                else
                {
                    // Every non-CGSB call uses the standard fit; usesViscosity only changes the
                    // C_L correction further down.
                    regressionToUse.GenerateStandardRegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, defaultNValue);
                }
                // now assign from regression to regular columns as needed

                double calculatedSlope = regressionToUse.Results.CalculatedSlope;

                // ConfidenceN is a half-width added to and subtracted from n. For example, n =
                // 0.65 with ConfidenceN = 0.03 gives bounds of 0.62 and 0.68.
                double slopeNLowerConfidence = calculatedSlope - regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_LowerConfidence = slopeNLowerConfidence;
                double slopeNUpperConfidence = calculatedSlope + regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_UpperConfidence = slopeNUpperConfidence;

                double intercept = regressionToUse.Results.Intercept;
                
                double interceptCenv = 0.0;
                // InterceptCenv is the fitted C converted from metric to English units, with no
                // density or viscosity correction.
                interceptCenv = Conversion.UnitConvert(intercept, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCenv = interceptCenv;
                // ConfidenceC acts multiplicatively through exp, so the bounds sit asymmetrically
                // around the value. ConfidenceC = 0.05 gives factors of about 0.951 and 1.051.
                interceptCEnvLowerConfidence = interceptCenv * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_LowerConfidence = interceptCEnvLowerConfidence;

                interceptCEnvUpperConfidence = interceptCenv * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_UpperConfidence = interceptCEnvUpperConfidence;

                // C_L is chosen by three cases: CGSB (corrected only when usesViscosity is set),
                // non-CGSB with viscosity (using rounded inputs), and non-CGSB without viscosity
                // (density only). Depressurization uses the outside density and viscosity, and
                // pressurization the inside ones.
                if (isCGSB)   // CGSB no longer multiplies by .601^n
                {
                    if (usesViscosity)
                    {
                        if (!isPressurize) // depressurization
                        {
                            // The density term is (ρ/ρstd)^(1−n) and the viscosity term is
                            // (μ/μ20)^(2n−1), with μ20 from
                            // Conversion.ViscosityOnTemperature(20.0). For example, n = 0.65 and
                            // ρ/ρstd = 1.05 give 1.05^0.35 ≈ 1.017, and the viscosity ratio is
                            // raised to 0.3. At n = 0.5 the viscosity factor is exactly 1.
                            double densityRatio = Math.Pow((airDensityOutside / standardDensityOfAir), (1 - calculatedSlope));
                            double viscosityRatio = Math.Pow((averageOutsideViscosity / Conversion.ViscosityOnTemperature(20.0)), (2 * calculatedSlope - 1));
                            correctedInterceptCL = regressionToUse.Results.Intercept * densityRatio * viscosityRatio; 
                        }
                        else // pressurization
                        {
                            double densityRatio = Math.Pow((airDensityInside / standardDensityOfAir), (1 - calculatedSlope));
                            double viscosityRatio = Math.Pow((averageInsideViscosity / Conversion.ViscosityOnTemperature(20.0)), (2 * calculatedSlope - 1));
                            correctedInterceptCL = regressionToUse.Results.Intercept * densityRatio * viscosityRatio;
                        }
                    }
                    else
                    {
                        // C_L equals the fitted C here, so InterceptCL ends up equal to
                        // InterceptCenv.
                        correctedInterceptCL = intercept;
                    }
                }
                else if (!isCGSB & usesViscosity)
                {
                    // Reached only when isCGSB is false, so the test reduces to usesViscosity. The
                    // slope is rounded to 3 significant digits, and the densities and viscosities
                    // to 4, before the ratios are formed. Each ratio is then truncated to 4
                    // digits, so C_L follows from these reduced figures, while
                    // standardDensityOfAir and the intercept stay unrounded. Changing any digit
                    // count shifts the last digits of InterceptCL.
                    double newSlope = DoubleExtensions.RoundToSignificantDigits(calculatedSlope,3);
                    double newAirDensityOutside = DoubleExtensions.RoundToSignificantDigits(airDensityOutside,4);
                    double newAirDensityInside = DoubleExtensions.RoundToSignificantDigits(airDensityInside,4);
                    double newAverageInsideViscosity = DoubleExtensions.RoundToSignificantDigits(averageInsideViscosity,4);
                    double newAverageOutsideViscosity = DoubleExtensions.RoundToSignificantDigits(averageOutsideViscosity,4);
                    double newViscosityOn20 = DoubleExtensions.RoundToSignificantDigits(Conversion.ViscosityOnTemperature(20),4);
                    if (!isPressurize) // depressurization
                    {
                        double densityRatio = Math.Pow((newAirDensityOutside / standardDensityOfAir), (1 - newSlope));
                        double viscosityRatio = Math.Pow((newAverageOutsideViscosity / newViscosityOn20), (2 * newSlope - 1));
                        correctedInterceptCL = regressionToUse.Results.Intercept * DoubleExtensions.TruncateToSignificantDigits(densityRatio,4) * DoubleExtensions.TruncateToSignificantDigits(viscosityRatio,4);
                    }
                    else // pressurization
                    {
                        double densityRatio = Math.Pow((newAirDensityInside / standardDensityOfAir), (1 - newSlope));
                        double viscosityRatio = Math.Pow((newAverageInsideViscosity / newViscosityOn20), (2 * newSlope - 1));
                        correctedInterceptCL = regressionToUse.Results.Intercept * DoubleExtensions.TruncateToSignificantDigits(densityRatio,4) * DoubleExtensions.TruncateToSignificantDigits(viscosityRatio,4);
                    }
                }
                else
                {
                    // Density-only correction C·(ρ/ρstd)^(1−n). Equal densities give a factor of
                    // 1, and n = 1 removes the correction whatever the densities.
                    if (!isPressurize) // depressurization
                    {
                        correctedInterceptCL = regressionToUse.Results.Intercept * Math.Pow((airDensityOutside / standardDensityOfAir), (1 - calculatedSlope));
                    }
                    else  // pressurization
                    {
                        correctedInterceptCL = regressionToUse.Results.Intercept * Math.Pow((airDensityInside / standardDensityOfAir), (1 - calculatedSlope));
                    }
                }
                
                // C_L goes through the same metric-to-English conversion as InterceptCenv. Its
                // bounds reuse the same ConfidenceC factors, so the correction leaves the relative
                // interval unchanged.
                interceptCL = Conversion.UnitConvert(correctedInterceptCL, Units.Metric, Units.English);            
                regressionToUse.Results.InterceptCL = interceptCL;        

                interceptCLLowerConfidence = interceptCL * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_LowerConfidence = interceptCLLowerConfidence;

                interceptCLUpperConfidence = interceptCL * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_UpperConfidence = interceptCLUpperConfidence;

                // Set only after every Results field is written. Non-finite values from zero
                // pressures or zero denominators raise no exception, so they still end in
                // NoErrorCode.
                calcSuccess = true;
            }
            catch (Exception)
            {
                calcSuccess = false;
            }

            if (!calcSuccess) 
                return CalculationErrorCodes.SlopeAndInterceptWereNotCalculated;

            return CalculationErrorCodes.NoErrorCode;
        }
        
        /// <summary>
        /// Fits with GenerateNFPARegression, then copies each result both into the ref outputs and
        /// into regressionToUse.Results. The input checks and error codes match
        /// CalculateSlopeAndIntercept. There are no density or viscosity inputs, and C_L uses a
        /// fixed factor of 0.601^n.
        /// </summary>
        public static CalculationErrorCodes CalculateSlopeAndIntercept_NFPA(double avgBiasPressure, double[] XValues_CorrectedRoomPressure_Pa, double[] YValues_CorrectedFlow_m3s, double defaultNValue,
                                                                        ref double interceptRaw, ref double interceptCenv, ref double interceptCL, ref double correlationR, ref double correlationR2,
                                                                        ref double slopeN, ref double slopeNLowerConfidence, ref double slopeNUpperConfidence, 
                                                                        ref double interceptCEnvLowerConfidence, ref double interceptCEnvUpperConfidence, 
                                                                        ref double interceptCLLowerConfidence, ref double interceptCLUpperConfidence,
                                                                        ref string warnings, ref Regression regressionToUse)
        {
            bool calcSuccess = false;

            // These checks run before any ref output is assigned, so on these returns every ref
            // value keeps what the caller passed in.
            if (XValues_CorrectedRoomPressure_Pa == null || XValues_CorrectedRoomPressure_Pa.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (YValues_CorrectedFlow_m3s == null || YValues_CorrectedFlow_m3s.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (XValues_CorrectedRoomPressure_Pa.Length != YValues_CorrectedFlow_m3s.Length)
            {
                warnings = warnings + "PointsNotInPairs";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }

            try
            {
                regressionToUse.BiasPressure = avgBiasPressure;

                regressionToUse.GenerateNFPARegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, defaultNValue);

                // now assign from regression to regular columns as needed

                correlationR = regressionToUse.Results.CorrelationR;
                correlationR2 = regressionToUse.Results.CorrelationR2;

                slopeN = regressionToUse.Results.CalculatedSlope;

                slopeNLowerConfidence = slopeN - regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_LowerConfidence = slopeNLowerConfidence;
                slopeNUpperConfidence = slopeN + regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_UpperConfidence = slopeNUpperConfidence;

                // interceptRaw and interceptCenv receive the same converted value in this method;
                // only the ISO methods make them differ.
                interceptRaw = Conversion.UnitConvert(regressionToUse.Results.Intercept, Units.Metric, Units.English);

                double intercept = regressionToUse.Results.Intercept;
                interceptCenv = Conversion.UnitConvert(intercept, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCenv = interceptCenv;
                interceptCEnvLowerConfidence = interceptCenv * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_LowerConfidence = interceptCEnvLowerConfidence;

                interceptCEnvUpperConfidence = interceptCenv * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_UpperConfidence = interceptCEnvUpperConfidence;

                double correctedInterceptCL = 0.0;
                // C_L = C·0.601^n before conversion. For example, n = 0.65 gives 0.601^0.65 ≈
                // 0.718, so C_L is about 72% of C, while n = 0.5 gives about 0.775.
                correctedInterceptCL = intercept * Math.Pow(.601, regressionToUse.Results.CalculatedSlope);
                interceptCL = Conversion.UnitConvert(correctedInterceptCL, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCL = interceptCL;

                interceptCLLowerConfidence = interceptCL * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_LowerConfidence = interceptCLLowerConfidence;

                interceptCLUpperConfidence = interceptCL * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_UpperConfidence = interceptCLUpperConfidence;

                calcSuccess = true;
            }
            catch (Exception)
            {
                // An exception after some ref outputs were set leaves those values changed even
                // though the error code is returned.
                calcSuccess = false;
            }

            if (!calcSuccess) 
                return CalculationErrorCodes.SlopeAndInterceptWereNotCalculated;

            return CalculationErrorCodes.NoErrorCode;
        }

        // 2015-11-18  Add a new method for ISO14520 - looked at different spreadsheet for that because it used Viscosity implicitly multiple times
        //   The rewrite follows the spreadsheet technique here:  1st Pass of Eliminating points
        //  That only included one viscosity outside measurement (not two - and no specification for using Temp or density on that)
        //  This routine will use the temperature and barometric pressures to implicitly calculate viscosity2 and 
        //   and interior viscosity2 from the given data
        public static CalculationErrorCodes CalculateSlopeAndIntercept_ISO14520_2015(double avgBiasPressure, double[] XValues_CorrectedRoomPressure_Pa, double[] YValues_CorrectedFlow_m3s, double defaultNValue, bool isPressurize, 
                                                                             double tempInsideC, double tempOutsideC, double barometric_Pa,
                                                                        ref double interceptRaw, ref double interceptCenv, ref double interceptCL, ref double correlationR, ref double correlationR2,
                                                                        ref double slopeN, ref double slopeNLowerConfidence, ref double slopeNUpperConfidence, 
                                                                        ref double interceptCEnvLowerConfidence, ref double interceptCEnvUpperConfidence, 
                                                                        ref double interceptCLLowerConfidence, ref double interceptCLUpperConfidence,
                                                                        ref string warnings, ref Regression regressionToUse)
        {
            // Uses the same input checks and ref outputs as the NFPA method, but the fitted
            // intercept is afterwards adjusted with the inside and outside temperatures and the
            // barometric pressure.
            bool calcSuccess = false;

            if (XValues_CorrectedRoomPressure_Pa == null || XValues_CorrectedRoomPressure_Pa.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (YValues_CorrectedFlow_m3s == null || YValues_CorrectedFlow_m3s.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (XValues_CorrectedRoomPressure_Pa.Length != YValues_CorrectedFlow_m3s.Length)
            {
                warnings = warnings + "PointsNotInPairs";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }

            try
            {
                regressionToUse.BiasPressure = avgBiasPressure;

                // The temperatures and barometric pressure play no part in the fit; they are
                // applied only to the fitted intercept below.
                regressionToUse.GenerateISORegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, defaultNValue);

                // now assign from regression to regular columns as needed

                correlationR = regressionToUse.Results.CorrelationR;
                correlationR2 = regressionToUse.Results.CorrelationR2;

                slopeN = regressionToUse.Results.CalculatedSlope;

                slopeNLowerConfidence = slopeN - regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_LowerConfidence = slopeNLowerConfidence;
                slopeNUpperConfidence = slopeN + regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_UpperConfidence = slopeNUpperConfidence;

                interceptRaw = Conversion.UnitConvert(regressionToUse.Results.Intercept, Units.Metric, Units.English);

                double finalCenv = 0.0;
				double localBarometric_Pa = barometric_Pa;
				// Standard conditions are fixed at 101325 Pa and 293 K, and Celsius temperatures
				// become kelvin by adding 273.
				double localStandardBarometric_Pa = 101325.0;
                double intercept = regressionToUse.Results.Intercept;
                double standardTemp_K = 293.0;

                double rightSideOfISOEquation = 0.0;

                // For depressurization, Cenv =
                // C·√(Pstd·Tin/(Pb·Tstd))·(Tout/Tin)·(Pb·Tstd/(Pstd·Tout))^n with temperatures in
                // kelvin; pressurization swaps inside and outside. At Tin = Tout = 20 °C and Pb =
                // 101325 Pa every factor is 1, so Cenv = C. A barometric pressure of 0 divides by
                // zero and gives a non-finite result rather than an exception.
                if (!isPressurize)
                {
                    rightSideOfISOEquation = intercept * Math.Pow(localStandardBarometric_Pa * (tempInsideC + 273) / (localBarometric_Pa * standardTemp_K), 0.5) 
                                                     * (tempOutsideC + 273) / (tempInsideC + 273)  // note Constant outdoor AB aka viscosity1 is captured by the intercept calculation
                                                     * Math.Pow((localBarometric_Pa * standardTemp_K / (localStandardBarometric_Pa * (tempOutsideC + 273))), slopeN);
                }
                else   // pressurize
                {
                    rightSideOfISOEquation = intercept * Math.Pow(localStandardBarometric_Pa * (tempOutsideC + 273) / (localBarometric_Pa * standardTemp_K), 0.5) 
                                         * (tempInsideC + 273) / (tempOutsideC + 273)  // note Constant outdoor AB aka viscosity1 is captured by the intercept calculation
                                         * Math.Pow((localBarometric_Pa * standardTemp_K / (localStandardBarometric_Pa * (tempInsideC + 273))), slopeN);
                
                }
				finalCenv = rightSideOfISOEquation;

                // Here InterceptCenv holds the adjusted value, while interceptRaw keeps the
                // unadjusted fit. The ConfidenceC bounds are applied to the adjusted value.
                interceptCenv = Conversion.UnitConvert(finalCenv, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCenv = interceptCenv;
                interceptCEnvLowerConfidence = interceptCenv * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_LowerConfidence = interceptCEnvLowerConfidence;

                interceptCEnvUpperConfidence = interceptCenv * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_UpperConfidence = interceptCEnvUpperConfidence;

                double cl = 0.0;
                // C_L starts from the adjusted value, not the raw fit, and uses a fixed factor of
                // 0.6025^n. For example, n = 0.65 gives about 0.719.
                cl = rightSideOfISOEquation * Math.Pow(.6025, regressionToUse.Results.CalculatedSlope);

                interceptCL = Conversion.UnitConvert(cl, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCL = interceptCL;

                interceptCLLowerConfidence = interceptCL * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_LowerConfidence = interceptCLLowerConfidence;

                interceptCLUpperConfidence = interceptCL * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_UpperConfidence = interceptCLUpperConfidence;

                calcSuccess = true;
            }
            catch (Exception)
            {
                calcSuccess = false;
            }

            if (!calcSuccess) 
                return CalculationErrorCodes.SlopeAndInterceptWereNotCalculated;

            return CalculationErrorCodes.NoErrorCode;
        }

        /// <summary>
        /// Uses the same checks, ISO fit, outputs and C_L factor as
        /// CalculateSlopeAndIntercept_ISO14520_2015. It differs in the temperature arrangement of
        /// the Cenv adjustment and writes the standard pressure and temperature as literals.
        /// </summary>
        public static CalculationErrorCodes CalculateSlopeAndIntercept_ISO14520_old(double avgBiasPressure, double[] XValues_CorrectedRoomPressure_Pa, double[] YValues_CorrectedFlow_m3s, double defaultNValue, bool isPressurize, 
                                                                             double tempInsideC, double tempOutsideC, double barometric_Pa,
                                                                        ref double interceptRaw, ref double interceptCenv, ref double interceptCL, ref double correlationR, ref double correlationR2,
                                                                        ref double slopeN, ref double slopeNLowerConfidence, ref double slopeNUpperConfidence, 
                                                                        ref double interceptCEnvLowerConfidence, ref double interceptCEnvUpperConfidence, 
                                                                        ref double interceptCLLowerConfidence, ref double interceptCLUpperConfidence,
                                                                        ref string warnings, ref Regression regressionToUse)
        {
            bool calcSuccess = false;

            if (XValues_CorrectedRoomPressure_Pa == null || XValues_CorrectedRoomPressure_Pa.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (YValues_CorrectedFlow_m3s == null || YValues_CorrectedFlow_m3s.Length == 0)
            {
                warnings = warnings + "NoPoints";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }
            if (XValues_CorrectedRoomPressure_Pa.Length != YValues_CorrectedFlow_m3s.Length)
            {
                warnings = warnings + "PointsNotInPairs";
                return CalculationErrorCodes.NoFlowPointsToCalculate;
            }

            try
            {
                regressionToUse.BiasPressure = avgBiasPressure;

                regressionToUse.GenerateISORegression(XValues_CorrectedRoomPressure_Pa, YValues_CorrectedFlow_m3s, defaultNValue);

                // now assign from regression to regular columns as needed

                correlationR = regressionToUse.Results.CorrelationR;
                correlationR2 = regressionToUse.Results.CorrelationR2;

                slopeN = regressionToUse.Results.CalculatedSlope;

                slopeNLowerConfidence = slopeN - regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_LowerConfidence = slopeNLowerConfidence;
                slopeNUpperConfidence = slopeN + regressionToUse.Results.ConfidenceN;
                regressionToUse.Results.SlopeN_UpperConfidence = slopeNUpperConfidence;

                interceptRaw = Conversion.UnitConvert(regressionToUse.Results.Intercept, Units.Metric, Units.English);

                double finalCenv = 0.0;

                // For depressurization, the square root and the ratio's denominator use the
                // outside temperature and the n-power term uses the inside temperature;
                // pressurization swaps them. Both arrangements still give Cenv = C when inside and
                // outside are both 20 °C at 101325 Pa.
                if (!isPressurize)
                {
                    finalCenv = regressionToUse.Results.Intercept * Math.Pow(101325.0 * (tempOutsideC + 273) / (barometric_Pa * 293), 0.5) * (tempInsideC + 273) / (tempOutsideC + 273) * Math.Pow(barometric_Pa * 293 / (101325.0 * (tempInsideC + 273)), regressionToUse.Results.CalculatedSlope);
                }
                else   // pressurize
                {
                    finalCenv = regressionToUse.Results.Intercept * Math.Pow(101325.0 * (tempInsideC + 273) / (barometric_Pa * 293), 0.5) * (tempOutsideC + 273) / (tempInsideC + 273) * Math.Pow(barometric_Pa * 293 / (101325.0 * (tempOutsideC + 273)), regressionToUse.Results.CalculatedSlope);
                }
                interceptCenv = Conversion.UnitConvert(finalCenv, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCenv = interceptCenv;
                interceptCEnvLowerConfidence = interceptCenv * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_LowerConfidence = interceptCEnvLowerConfidence;

                interceptCEnvUpperConfidence = interceptCenv * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCEnv_UpperConfidence = interceptCEnvUpperConfidence;

                double cl = 0.0;
                // C_L = Cenv·0.6025^n, taken from the adjusted value before conversion.
                cl = finalCenv * Math.Pow(.6025, regressionToUse.Results.CalculatedSlope);

                interceptCL = Conversion.UnitConvert(cl, Units.Metric, Units.English);
                regressionToUse.Results.InterceptCL = interceptCL;

                interceptCLLowerConfidence = interceptCL * Math.Exp(-1.0 * regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_LowerConfidence = interceptCLLowerConfidence;

                interceptCLUpperConfidence = interceptCL * Math.Exp(regressionToUse.Results.ConfidenceC);
                regressionToUse.Results.InterceptCL_UpperConfidence = interceptCLUpperConfidence;

                calcSuccess = true;
            }
            catch (Exception)
            {
                calcSuccess = false;
            }

            if (!calcSuccess) 
                return CalculationErrorCodes.SlopeAndInterceptWereNotCalculated;

            return CalculationErrorCodes.NoErrorCode;
        }


		/// <summary>
		/// Single-point estimate with n fixed at 0.5: C = Q/|P|^0.5 and C_L = C·0.601^0.5 ≈
		/// 0.775·C, both then converted to English units. For example, Q = 0.1 and P = -4 Pa give C
		/// = 0.05 and C_L ≈ 0.0388. No Regression is involved, and interceptRaw and interceptCenv
		/// get the same value. A zero pressure produces an infinite intercept without an exception,
		/// so NoErrorCode is still returned.
		/// </summary>
		public static CalculationErrorCodes CalculateIntercept_NFPA2004_SinglePoint(double averageInducedRoomPressureBiasAdjusted, double theFlowCorrected,
			                                                                     ref double interceptRaw, ref double interceptCenv, ref double interceptCL)
		{
			bool calcSuccess = false;

            try
            {
                double cl = 0.0;
                double mainIntercept = 0.0;

                mainIntercept = theFlowCorrected / Math.Pow(Math.Abs(averageInducedRoomPressureBiasAdjusted), .5);
                interceptRaw = Conversion.UnitConvert(mainIntercept, Units.Metric, Units.English);
                interceptCenv = Conversion.UnitConvert(mainIntercept, Units.Metric, Units.English);

                cl = mainIntercept * Math.Pow(.601, .5);
                interceptCL = Conversion.UnitConvert(cl, Units.Metric, Units.English);

                calcSuccess = true;
            }
            catch
            {
            }

            if (!calcSuccess)
                return CalculationErrorCodes.SlopeAndInterceptWereNotCalculated;

            return CalculationErrorCodes.NoErrorCode;
		}

		/// <summary>
		/// Predicts flow at one pressure from a filled Regression as InterceptCenv·|P|^n and
		/// reports the measured flow's deviation from it in percent. For example, InterceptCenv =
		/// 100, n = 0.65 and P = 50 give 50^0.65 ≈ 12.72 and an expected flow of about 1272; a
		/// measured 1300 then gives about +2.2%.
		/// </summary>
		public static CalculationErrorCodes CalculateExpectedEnvelopeFlowAndError(Regression incomingRegression, 
                                                                   double correctedRoomPressurePa,
                                                                   double correctedFlow_m3h, 
                                                                   ref double expectedFlow_m3h, ref double errorFromExpected_percent)
        {
            bool calcSuccess = false;
            
            // These defaults are what the caller sees on every failure path: 0 expected flow and
            // 100 percent error.
            expectedFlow_m3h = 0.0;
            errorFromExpected_percent = 100;

            try
            {
                if (incomingRegression != null)
                {
                    // A null regression, or a zero pressure or flow, leaves calcSuccess false, so
                    // NoExpectedIntercept is returned with the defaults.
                    if ((correctedRoomPressurePa != 0) && (correctedFlow_m3h != 0))
                    {
                        double calcIntercept = Conversion.UnitConvert(incomingRegression.Results.Intercept * Math.Pow(Math.Abs(correctedRoomPressurePa), incomingRegression.Results.CalculatedSlope)
                                                                                      , Units.Metric, Units.English);
                        expectedFlow_m3h = incomingRegression.Results.InterceptCenv * Math.Pow(Math.Abs(correctedRoomPressurePa), incomingRegression.Results.CalculatedSlope);
                        // If the prediction is exactly zero, the error stays at its default of 100
                        // but the call still counts as a success.
                        if (expectedFlow_m3h != 0)
                        {
                            // Positive when the measured flow is above the prediction, negative
                            // when below.
                            errorFromExpected_percent = ((correctedFlow_m3h - expectedFlow_m3h) / expectedFlow_m3h) * 100.0;  // get percent format
                        }
                        calcSuccess = true;
                    }
                }

            }
            catch(Exception)
            {
                calcSuccess = false;
            }

            if (!calcSuccess)
                return CalculationErrorCodes.NoExpectedIntercept;
            else
                return CalculationErrorCodes.NoErrorCode;
        }
    }
}
