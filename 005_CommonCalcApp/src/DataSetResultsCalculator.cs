using System;
using System.Linq;

namespace CommonCalcApp
{
    /// <summary>
    /// Static helpers that turn a fitted power law (intercept C, slope N) into flow, air changes,
    /// leakage areas and flow per envelope area, each with its uncertainty and confidence bounds.
    /// </summary>
    public class DataSetResultsCalculator
    {
        #region Single point flow at reference


        /// <summary>
        /// Calculate the air flow at reference pressure, based on the reference flow pressure
        /// (could be FlowAtEnvelopeAR2.5 or FlowAtEnvelopeAR5.0)
        /// </summary>
        /// <param name="incomingAirFlowRefPa">The reference flow pressure</param>
        /// <param name="incomingSlope">the N value</param>
        /// <param name="incomingInterceptC">the interceptC value</param>
        /// <returns></returns>
        public static double? ReturnAirFlowAtReference(double incomingAirFlowRefPa, double incomingSlope, double incomingInterceptC)
        {
            double? results = null;
            // Null means no result: a zero or negative intercept or pressure gives no flow.
            // Example: C = 100, N = 0.65, 50 Pa gives 100 * 50^0.65, about 1270.
            if (incomingInterceptC > 0 && incomingAirFlowRefPa > 0d)
            {
                results = (incomingInterceptC * Math.Pow(incomingAirFlowRefPa, incomingSlope));
            }
            return results;
        }

        /// <summary>
        /// Fills the ref outputs and returns true only when a regression exists and both flow and
        /// pressure are positive; otherwise the outputs keep whatever the caller passed in.
        /// </summary>
        public static bool CalculateAirFlowConfidenceAndUncertainty(double incomingAirFlowRefPa, RegressionResult theRegression,
            double theAirFlow, ref double airFlowUncertainty, ref double airFlowLowerConfidence, ref double airFlowUpperConfidence)
        {
            bool results = false;
            double airFlowRefConfidence = 0;
            if (theRegression != null
                && theAirFlow > 0
                && incomingAirFlowRefPa > 0d)
            {
                airFlowRefConfidence = theRegression.AirFlowConfidence(incomingAirFlowRefPa);
                // The confidence is a half-width in log space, so the bounds are asymmetric: a
                // confidence of 0.1 gives about 1.105 and 0.905 times the flow.
                airFlowUpperConfidence = theAirFlow * Math.Exp(1.0d * airFlowRefConfidence);
                airFlowLowerConfidence = theAirFlow * Math.Exp(-1.0d * airFlowRefConfidence);
                // Relative uncertainty is half the span between the two exponential factors, which
                // is sinh of the confidence. For 0.1 that is about 0.1002.
                airFlowUncertainty = (Math.Exp(1.0d * airFlowRefConfidence) - Math.Exp(-1.0d * airFlowRefConfidence)) * .5;

                results = true;
            }

            return results;
        }

        /// <summary>
        /// Returns null when the volume is zero or negative, so the division below never divides by
        /// zero.
        /// </summary>
        public static double? ReturnACHAtReference(double incomingACHReferencePa, double incomingBuildingVolumeMetres, double incomingAirFlowResult_m3h, double airflowReferencePa, double incomingSlope)
        {
            double? results = null;

            if (incomingBuildingVolumeMetres > 0)
            {
                double flowAtAchReferencePressure = incomingAirFlowResult_m3h;
                // The flow is rescaled only when both pressures are positive and they differ;
                // equal pressures reuse the flow as it is and avoid a needless Pow call.
                if (airflowReferencePa > 0d
                    && incomingACHReferencePa > 0d
                    && Math.Abs(incomingACHReferencePa - airflowReferencePa) > 0.000001)
                {
                    flowAtAchReferencePressure = FlowCalculator.ExtrapolateToPressure(incomingAirFlowResult_m3h, incomingSlope, airflowReferencePa, incomingACHReferencePa);
                }
                // Example: 3000 m3/h at 50 Pa in a 600 m3 building gives 5 air changes.
                results = (flowAtAchReferencePressure / incomingBuildingVolumeMetres);
            }

            return results;
        }

        /// <summary>
        /// The volume accuracy is a percentage from 0 to 100, while the flow uncertainty is a
        /// fraction from 0 to 1.
        /// </summary>
        public static bool CalculateACHConfidenceAndUncertainty(double buildingVolumeMeasurementAccuracy0To100, double airFlowUncertainty, double airChangesResult,
            ref double airChangesUncertainty, ref double airChangesLowerConfidence, ref double airChangesUpperConfidence)
        {
            bool results = false;

            if (airChangesResult > 0d
                && airFlowUncertainty > 0d
                && buildingVolumeMeasurementAccuracy0To100 >= 0
                && buildingVolumeMeasurementAccuracy0To100 <= 100)
            {
                // The two independent errors add in quadrature: 0.05 flow and 10 % volume give
                // sqrt(0.0025 + 0.01), about 0.112.
                airChangesUncertainty = Math.Sqrt(Math.Pow(airFlowUncertainty, 2) + Math.Pow(buildingVolumeMeasurementAccuracy0To100 / 100, 2));
                double tempLowerCalc = (airChangesResult * (1 - airChangesUncertainty));
                // Both bounds are floored at 0.00001, so an uncertainty of 1 or more never yields
                // a zero or negative lower bound.
                airChangesLowerConfidence = Math.Max(0.00001, tempLowerCalc);
                double tempUpperCalc = (airChangesResult * (1 + airChangesUncertainty));
                airChangesUpperConfidence = Math.Max(0.00001, tempUpperCalc);
                results = true;
            }
            else if (airChangesResult == 0 || airFlowUncertainty == 0)
            {
                airChangesUncertainty = 0;
                airChangesLowerConfidence = 0;
                airChangesUpperConfidence = 0;
                results = true;
            }

            return results;
        }

        /// <summary>
        /// Calculate the EQLA for a given set of parameters, at a given reference pressure
        /// </summary>
        /// <param name="interceptC_m3s"></param>
        /// <param name="incomingEQLARefPa"></param>
        /// <param name="slopeN"></param>
        /// <param name="equlaResult"></param>
        /// <returns></returns>
        public static bool CalculateEQLA_m2(double interceptC_m3s, double incomingEQLARefPa, double slopeN, ref double equlaResult, double incomingStandardDensityOfAir = Constants.StandardDensityOfAir)
        {
            bool results = false;

            double? eflaLocalResult = ReturnEFLA_m2(interceptC_m3s, incomingEQLARefPa, slopeN, incomingStandardDensityOfAir);
            results = eflaLocalResult.HasValue;
            if (results)
            {
                // The equivalent leakage area is the effective area divided by a discharge
                // coefficient of 0.61.
                equlaResult = eflaLocalResult.Value / 0.61;
            }

            return results;
        }

        /// <summary>
        /// Used to calculate the permeability EQLA value (m^2)
        /// with the ATTMA formula.
        /// </summary>
        /// <param name="interceptCL_m3s"></param>
        /// <param name="incomingEQLARefPa"></param>
        /// <param name="slopeN"></param>
        /// <param name="equlaResult"></param>
        /// <param name="incomingStandardDensityOfAir"></param>
        /// <returns></returns>
        public static bool CalculateEQLA_m2_ATTMA(double interceptCL_m3s, double incomingEQLARefPa, double slopeN, ref double equlaResult, double incomingStandardDensityOfAir = Constants.StandardDensityOfAirATTMA)
        {
            bool results = false;

            // This is (2 * dP / rho)^0.5. A zero or negative density or pressure can give 0,
            // infinity or NaN, and the check below rejects the 0 and NaN cases.
            double distanceFromPressureDifferenceToStandardAir = Math.Pow((2 * incomingEQLARefPa) / incomingStandardDensityOfAir, 0.5);

            double incomingDischargeCoefficitnt = 0.61;

            if (distanceFromPressureDifferenceToStandardAir != 0
                && !double.IsNaN(distanceFromPressureDifferenceToStandardAir))
            {
                // Flow at the reference pressure is C * dP^n, and it is then divided by the
                // velocity term and Cd = 0.61.
                double interceptCAtRefPa = (interceptCL_m3s * Math.Pow(incomingEQLARefPa, slopeN));
                equlaResult = (interceptCAtRefPa / (distanceFromPressureDifferenceToStandardAir * incomingDischargeCoefficitnt));
                results = true;
            }

            return results;
        }

        /// <summary>
        /// Calculates the EFLA and EQLA with the CGSB method (where discharge coefficient different
        /// at q1, vs q2
        /// </summary>
        /// CGSB: Effective Flow Leakage Area (EFLA) = 11.57 × (Cenv/CQ1) × flowAv
        /// and
        /// Effective Equivalent Leakage Area (EQLA) = 19.21 ×(Cenv/CQ2) × flowAv/1.169^0.65
        /// 1.169 is the standard density (in kg/meter3) as specified by ASTM 779.
        /// Cenv is the envelope flow coefficient based on measurements made at pressures from 10 Pa to 75 Pa with the air handler operating.
        /// Flow is the average measured between 10 and 75 Pa with the air handler operating (in l/s).
        /// CQ1 is the window discharge coefficient at 50 Pa.  0.68 when EFLA is calculated
        /// CQ2 is the window discharge coefficient at 50 Pa.  1.0 when EQLA is calculated.
        /// <param name="interceptCenv_m3s"></param>
        /// <param name="incomingRegressionResult"></param>
        /// <param name="incomingEFLARefPa"></param>
        /// <param name="incomingEQLARefPa"></param>
        /// <param name="eflaResult_CGSB_Lps"></param>
        /// <param name="eqlaResult_CGSB_Lps"></param>
        /// <returns></returns>
        public static bool ReturnSinglePointELA_CGSB(double interceptCenv_m3s, RegressionResult incomingRegressionResult, double incomingEFLARefPa, double incomingEQLARefPa,
            ref double eflaResult_CGSB_Lps, ref double eflaUncertainty_CGSB, ref double eflaLowerConfidence_CGSB, ref double eflaUpperConfidence_CGSB,
            ref double eqlaResult_CGSB_Lps, ref double eqlaUncertainty_CGSB, ref double eqlaLowerConfidence_CGSB, ref double eqlaUpperConfidence_CGSB)
        {
            bool results = false;

            // Returns false without touching any output when there is no regression or the
            // intercept is not positive.
            if (incomingRegressionResult != null && interceptCenv_m3s > 0)
            {
                double CqRef = 0.61;

                double interceptCenvLps = Conversion.UnitConvert(interceptCenv_m3s, Units.CubicMetersPerSecond, Units.LitersPerSecond);

                double uncertainL = 0;
                double powerN = 0.68;

                // A reference pressure of 0 skips its whole block, so that area's outputs keep the
                // caller's values.
                if (incomingEFLARefPa != 0)
                {
                    double eflaFactor = (CqRef * 11.57 * Math.Sqrt(1.20410) * interceptCenvLps * Math.Pow(incomingEFLARefPa, powerN));
                    double? p1P2Average = incomingRegressionResult?.RoomPressureAvg1;
                    if (p1P2Average != null)
                    {
                        // When an average room pressure exists, that average and a fixed 50 Pa
                        // replace the reference pressure, and the eflaFactor value goes unused.
                        double averagePressure = Math.Abs(p1P2Average.Value);
                        double testPressure = 50;
                        double localKFactor = interceptCenvLps * Math.Pow(averagePressure, powerN);
                        eflaResult_CGSB_Lps = CqRef * 19.21 * (localKFactor / Math.Pow(testPressure, powerN));
                    }
                    else
                    {
                        eflaResult_CGSB_Lps = eflaFactor;
                    }

                    eflaUncertainty_CGSB = Regression.CalculateSingleStationUncertaintyAtRef(incomingEFLARefPa,
                        incomingRegressionResult.RoomPressureAvg1, incomingRegressionResult.PrecisionIndexQ1,
                        incomingRegressionResult.PrecisionIndexBias1, incomingRegressionResult.Student_t_95Factor);

                    // uncertainL stays 0 here, so both bounds equal the result; the uncertainty
                    // computed above does not feed into them.
                    eflaUpperConfidence_CGSB = eflaResult_CGSB_Lps * Math.Exp(1.0d * uncertainL);
                    eflaLowerConfidence_CGSB = eflaResult_CGSB_Lps * Math.Exp(-1.0d * uncertainL);
                }
                if (incomingEQLARefPa != 0)
                {
                    // From here on CqRef is 1.0, so the EQLA branch must run after the EFLA
                    // branch, which uses 0.61.
                    CqRef = 1.00;
                    double eqlaFactor = CqRef * 11.57 * Math.Sqrt(1.20410) * interceptCenvLps * Math.Pow(incomingEQLARefPa, powerN);
                    double? p1P2Average = incomingRegressionResult?.RoomPressureAvg1;
                    if (p1P2Average != null)
                    {
                        double testPressure = 50;
                        double averagePressure = Math.Abs(p1P2Average.Value);
                        double localKFactor = interceptCenvLps * Math.Pow(averagePressure, powerN);
                        eqlaResult_CGSB_Lps = CqRef * 19.21 * (localKFactor / Math.Pow(testPressure, powerN));
                    }
                    else
                    {
                        eqlaResult_CGSB_Lps = eqlaFactor;
                    }

                    eqlaUncertainty_CGSB = Regression.CalculateSingleStationUncertaintyAtRef(incomingEQLARefPa,
                        incomingRegressionResult.RoomPressureAvg1, incomingRegressionResult.PrecisionIndexQ1,
                        incomingRegressionResult.PrecisionIndexBias1, incomingRegressionResult.Student_t_95Factor);

                    eqlaUpperConfidence_CGSB = eqlaResult_CGSB_Lps * Math.Exp(1.0d * uncertainL);
                    eqlaLowerConfidence_CGSB = eqlaResult_CGSB_Lps * Math.Exp(-1.0d * uncertainL);
                }

                results = true;
            }

            return results;
        }

        /// <summary>
        /// Calculate the effective leakage area (EFLA) for this station
        /// with multiple test points (not just 2)
        /// EFLA (m²) = Cl * (ΔPref /ρ / 2)^(n-0.5) * sqrt(ρGabs / 2) where
        /// Cl = leakage flow coefficient in m^3/s/sqrt(Pa)
        /// ΔPref = reference pressure in Pascal
        /// n = flow coefficient
        /// ρ = density of standard air (1.202 kg/m^3)
        /// Gabs = absolute value of the NestTotalFlow
        /// The leakage flow coefficient (c) is calculated by doing a least squares fit to
        /// QLf=cΔpn.
        /// </summary>
        /// <param name="interceptC_m3s"></param>
        /// <param name="incomingEFLARefPa"></param>
        /// <param name="incomingSlopeN"></param>
        /// <param name="incomingStandardDensityOfAir"></param>
        /// <returns></returns>
        public static double? ReturnEFLA_m2(double interceptC_m3s, double incomingEFLARefPa, double incomingSlopeN, double incomingStandardDensityOfAir = Constants.StandardDensityOfAir)
        {
            // The slope is rounded to 4 decimals for the pressure exponent only.
            double localSlopeN = Math.Round(incomingSlopeN, 4);

            // incomingStandardDensityOfAir / 2
            double pressureRatio = Math.Pow(incomingEFLARefPa, localSlopeN - 0.5);
            double densityFactor = Math.Sqrt(incomingStandardDensityOfAir / 2);

            return (interceptC_m3s * pressureRatio * densityFactor);
        }

        /// <summary>
        /// Calculate the effective leakage area (EFLA) for this station
        /// with multiple test points (not just 2), but based on flow rate (instead of intercept c)
        /// </summary>
        /// <param name="corrected_flow_m3s"></param>
        /// <param name="measuredTargetPa"></param>
        /// <param name="incomingEFLARefPa"></param>
        /// <param name="incomingSlopeN"></param>
        /// <param name="incomingStandardDensityOfAir"></param>
        /// <returns></returns>
        public static double? ReturnEFLA_fromFlow_m2(double corrected_flow_m3s, double measuredTargetPa, double incomingEFLARefPa, double incomingSlopeN, double incomingStandardDensityOfAir = Constants.StandardDensityOfAir)
        {
            double localSlopeN = Math.Round(incomingSlopeN, 4);

            // The intercept is recovered from one measured point as Q / dP^n, using the unrounded
            // slope. A 0 Pa target gives infinity or NaN.
            double localCl = (corrected_flow_m3s / Math.Pow(measuredTargetPa, incomingSlopeN));
            double pressureRatio = Math.Pow(incomingEFLARefPa, localSlopeN - 0.5);
            double densityFactor = Math.Sqrt(incomingStandardDensityOfAir / 2);

            double results = localCl * pressureRatio * densityFactor;
            return results;
        }

        public static bool CalculateELAConfidenceAndUncertainty(RegressionResult theRegressionResult,
            double theELA, double eflaReferencePa,
            ref double eflaUncertainty, ref double eflaLowerConfidence, ref double eflaUpperConfidence)
        {
            bool results = false;

            if (theRegressionResult != null
                && theELA > 0)
            {
                // As with flow, the bounds use exponential factors around the area, so they are
                // asymmetric.
                eflaLowerConfidence = theELA * Math.Exp(-1.0d * theRegressionResult.EFLAConfidence(eflaReferencePa));
                eflaUpperConfidence = theELA * Math.Exp(1.0d * theRegressionResult.EFLAConfidence(eflaReferencePa));
                // The uncertainty is the upper excursion only, exp(conf) - 1, and not the sinh
                // average used for flow.
                eflaUncertainty = (eflaUpperConfidence - theELA) / theELA;
                results = true;
            }
            else if (theELA == 0)
            {
                eflaLowerConfidence = 0;
                eflaUpperConfidence = 0;
                eflaUncertainty = 0;
                results = true;
            }

            return results;
        }

        /// <summary>
        /// Flow Per Area (q50/Aenv (m/hr))
        /// where A = building envelope area = a single side of the tested zone + ceiling + floor
        /// </summary>
        /// <param name="interceptC_m3s"></param>
        /// <param name="incomingRefPa"></param>
        /// <param name="slopeN"></param>
        /// <param name="buildingEnvelopeArea_m2"></param>
        /// <returns></returns>
        public static double? ReturnFlowPerArea(double interceptC_m3s, double incomingRefPa, double slopeN, double buildingEnvelopeArea_m2)
        {
            double? results = null;

            // A slope below 0.5 is rejected. The area must be above 0.0001 m2, otherwise the
            // result is null.
            if (interceptC_m3s > 0 && incomingRefPa > 0 && slopeN >= 0.5)
            {
                double? flowAtRef = ReturnAirFlowAtReference(incomingRefPa, slopeN, interceptC_m3s);
                if (flowAtRef != null && buildingEnvelopeArea_m2 > 0.0001)
                    results = (flowAtRef.Value / buildingEnvelopeArea_m2);
            }

            return results;
        }

        /// <summary>
        /// Uncertainty of the Flow Per Area (q50/Aenv (m/hr)), combining the air flow confidence
        /// with the measurement error of the building envelope area
        /// </summary>
        /// <param name="incomingPermeabilityRefPa"></param>
        /// <param name="incomingRegressionResult"></param>
        /// <param name="buildingEnvelopeMeasurementError0to100"></param>
        /// <param name="permUncertainty"></param>
        /// <returns></returns>
        public static bool CalculateFlowPerAreaUncertainty(double incomingPermeabilityRefPa, RegressionResult incomingRegressionResult,
            double buildingEnvelopeMeasurementError0to100,
            ref double permUncertainty)
        {
            bool results = false;

            if (incomingRegressionResult != null
                && buildingEnvelopeMeasurementError0to100 >= 0
                && buildingEnvelopeMeasurementError0to100 <= 100)
            {
                double envelopeMeasurementError = (buildingEnvelopeMeasurementError0to100 / 100);

                // The flow confidence comes at the given reference pressure, with no check that
                // the pressure is positive.
                double localAirFlowConfidence = incomingRegressionResult.AirFlowConfidence(incomingPermeabilityRefPa);

                double airFlowError = ((Math.Exp(1.0d * localAirFlowConfidence) - Math.Exp(-1.0d * localAirFlowConfidence)) * .5d);

                permUncertainty = Math.Sqrt(Math.Pow(airFlowError, 2) + Math.Pow(envelopeMeasurementError, 2));

                results = true;
            }

            return results;
        }

        public static bool CalculateELAPerAreaUncertainty(double theELAUncertainty, double buildingEnvelopeMeasurementError0to100, ref double uncertainty)
        {
            bool results = false;

            if (buildingEnvelopeMeasurementError0to100 >= 0
                && buildingEnvelopeMeasurementError0to100 <= 100)
            {
                double envelopeMeasurementError = (buildingEnvelopeMeasurementError0to100 / 100);

                // Example: 0.08 area uncertainty and 5 % envelope error give sqrt(0.0064 +
                // 0.0025), about 0.094.
                uncertainty = Math.Sqrt(Math.Pow(theELAUncertainty, 2) + Math.Pow(envelopeMeasurementError, 2));

                results = true;
            }

            return results;
        }

        public static bool CalculateUpperAndLowerConfidences(double incomingUncertainty0To1, double incomingResult, ref double permLowerConfidence, ref double permUpperConfidence)
        {
            bool results = false;

            // A value above 1 is taken as a percentage, so 12 becomes 0.12. A value of exactly 1
            // stays a fraction and is read as 100 %.
            if (incomingUncertainty0To1 > 1)
                incomingUncertainty0To1 = (incomingUncertainty0To1 / 100);

            if (incomingUncertainty0To1 > 0)
            {
                // Example: a result of 4 with 0.12 uncertainty gives bounds 3.52 and 4.48.
                permLowerConfidence = incomingResult * (1 - incomingUncertainty0To1);
                permUpperConfidence = incomingResult * (1 + incomingUncertainty0To1);
                results = true;
            }
            else if (incomingUncertainty0To1 == 0)
            {
                permLowerConfidence = 0;
                permUpperConfidence = 2 * incomingResult;
                results = true;
            }

            return results;
        }
        #endregion
    }
}
