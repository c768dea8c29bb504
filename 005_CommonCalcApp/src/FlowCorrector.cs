/*
 * Converts fan flows in m³/h into flows corrected for air density. Each method gets inside and
 * outside air densities from Conversion, using temperature plus either barometric pressure or
 * elevation, and then scales the flow. The scaling is a ratio of the two densities, a
 * calibration-density term, or both, and the test direction decides whether the inside or the
 * outside density is used. The general and ASTM methods multiply an envelope ratio by a
 * square-root calibration term. The ATTMA methods use a plain calibration ratio.
 * ReturnMeasuredFlowFromRaw applies only the calibration term, and ReturnFlowCorrectedForEnvelope
 * only the inside/outside ratio or a lookup factor. All methods are static and share no state.
 */
using System;

namespace CommonCalcApp
{
    public class FlowCorrector
    {
        /// <summary>
        /// A flow of zero or less is not corrected and returns 0. Humidity is passed as 0, and both
        /// temperatures are rounded to six decimals before the densities are computed.
        /// </summary>
        public static double ReturnCorrectedFlow_General(double incomingTotalFlowM3H, bool isPressurize,
            double tempInsideC, double tempOutsideC, double barometric_Pa, double densityDuringFanCalibration = 1.19884)
        {
            double curFanFlowM3H = 0;
            double d = 0D; // relative humidity is obsolete
            double tiDens = Math.Round(tempInsideC, 6);
            double toDens = Math.Round(tempOutsideC, 6);

            ////'Calculation section
            double iDens = Conversion.AirDensityOnBarometric(tiDens, d, barometric_Pa);
            double oDens = Conversion.AirDensityOnBarometric(toDens, d, barometric_Pa);
            if (incomingTotalFlowM3H > 0)
            {
                var curTestFanFlow = incomingTotalFlowM3H;
                if (!isPressurize)
                {
                    // Depressurizing gives flow × (inside/outside) × sqrt(calibration/inside).
                    // With inside 1.2, outside 1.3 and calibration 1.19884 kg/m³, that is 0.92308
                    // × 0.99952 ≈ 0.9226, so 1000 m³/h becomes about 922.6 m³/h.
                    curFanFlowM3H = curTestFanFlow * (iDens / oDens) * Math.Sqrt(densityDuringFanCalibration / iDens);
                }
                else
                {
                    // This mirrors the depressurize branch with inside and outside swapped, so the
                    // outside density sits under both the ratio and the square root.
                    curFanFlowM3H = curTestFanFlow * (oDens / iDens) * Math.Sqrt(densityDuringFanCalibration / oDens);
                }
            }

            return curFanFlowM3H;
        }

        public static double ReturnMeasuredFlowFromRaw(double rawFlow_m3h, double densityOfAirUsedForFanCalibrations,
            double temperatureInside_C, double temperatureOutside_C,
            double standardHumidity, double barometricPressure_Pa, bool isPressurize, bool isATTMA = false, double? elevationMetres = null)
        {
            double tempInsidePA = Math.Round(temperatureInside_C, 4);
            double tempOutsidePA = Math.Round(temperatureOutside_C, 4);
            double insideDensity = 0D;
            double outsideDensity = 0D;

            // When an elevation is given, the densities come from temperature and elevation, and
            // standardHumidity and barometricPressure_Pa are ignored.
            if (elevationMetres != null)
            {
                insideDensity = Conversion.AirDensityOnTemperatureAndElevation(tempInsidePA, elevationMetres.Value);
                outsideDensity = Conversion.AirDensityOnTemperatureAndElevation(tempOutsidePA, elevationMetres.Value);
            }
            else
            {
                insideDensity = Conversion.AirDensityOnBarometric(tempInsidePA, standardHumidity, barometricPressure_Pa);
                outsideDensity = Conversion.AirDensityOnBarometric(tempOutsidePA, standardHumidity, barometricPressure_Pa);
            }

            double flowFromTestStationCorrected = rawFlow_m3h;
            // Pressurize uses the outside density and depressurize the inside one. The ATTMA form
            // drops the square root: with calibration 1.19884 and density 1.2, the factor is
            // 0.99903 instead of 0.99952. Unlike the other methods, negative flows are scaled
            // rather than returned as 0.
            if (isPressurize)
            {
                if (!isATTMA)
                {
                    flowFromTestStationCorrected = rawFlow_m3h * Math.Sqrt(densityOfAirUsedForFanCalibrations / outsideDensity);
                }
                else
                {
                    flowFromTestStationCorrected = rawFlow_m3h * (densityOfAirUsedForFanCalibrations / outsideDensity);
                }
            }
            else
            {
                if (!isATTMA)
                {
                    flowFromTestStationCorrected = rawFlow_m3h * Math.Sqrt(densityOfAirUsedForFanCalibrations / insideDensity);
                }
                else
                {
                    flowFromTestStationCorrected = rawFlow_m3h * (densityOfAirUsedForFanCalibrations / insideDensity);
                }
            }

            return flowFromTestStationCorrected;
        }

        /// <summary>
        /// Always compensates for outsideDensity - insideDensity
        /// So should always be called with 'isPressurize' equal to true
        /// and 'isATTMA' equal to false.  This function is called in order to create
        /// the Regression, upon which we will get our landmarks data as well, once we have that
        /// This function appears to be the Air Density constant correction or I guess
        /// it is the CORRECTED TEST FLOW from the CGSB manual
        /// 
        /// Should always be on the 'CalculatedFromFlowDefaultCol'
        /// </summary>
        /// <param name="measuredFlow_m3h"></param>
        /// <param name="temperatureInside_C"></param>
        /// <param name="temperatureOutside_C"></param>
        /// <param name="standardHumidity">this is the HUMID_STANDARD_AIR_CONSTANT for QA 0.42d</param>
        /// <param name="barometricPressure_Pa"></param>
        /// <param name="isPressurize"></param>
        /// <param name="elevationMetres"></param>
        /// <param name="useLookupTable"></param>
        /// <returns></returns>
        public static double ReturnFlowCorrectedForEnvelope(double measuredFlow_m3h, double temperatureInside_C,
            double temperatureOutside_C, double standardHumidity, double barometricPressure_Pa,
            bool isPressurize, double? elevationMetres = null, bool useLookupTable = false)
        {
            double correctedFlow = measuredFlow_m3h;
            // The lookup path converts to CFM, multiplies by a factor looked up from both
            // temperatures and the optional elevation, and converts back to m³/h. Note that the
            // flag passed to the lookup is the inverse of isPressurize.
            if (useLookupTable)
            {
                double localFlow = Conversion.UnitConvert(measuredFlow_m3h, Units.CubicMetersPerHour, Units.CFM);

                double correctingFactor = Conversion.CorrectionFactorLookup(temperatureInside_C, temperatureOutside_C, elevationMetres, (!isPressurize));
                correctedFlow = Conversion.UnitConvert(localFlow * correctingFactor, Units.CFM, Units.CubicMetersPerHour);
            }
            else
            {
                double insideDensity = 0;
                double outsideDensity = 0;

                if (elevationMetres != null)
                {
                    insideDensity = Conversion.AirDensityOnTemperatureAndElevation(temperatureInside_C, elevationMetres.Value);
                    outsideDensity = Conversion.AirDensityOnTemperatureAndElevation(temperatureOutside_C, elevationMetres.Value);
                }
                else
                {
                    insideDensity = Conversion.AirDensityOnBarometric(temperatureInside_C, standardHumidity, barometricPressure_Pa);
                    outsideDensity = Conversion.AirDensityOnBarometric(temperatureOutside_C, standardHumidity, barometricPressure_Pa);
                }

                if (isPressurize)
                {
                    // With inside 1.2 and outside 1.3 kg/m³, a pressurize flow of 1000 m³/h
                    // becomes 1000 × 1.3/1.2 ≈ 1083.3 m³/h. Depressurize uses the inverse ratio
                    // and would give about 923.1.
                    correctedFlow = measuredFlow_m3h * (outsideDensity / insideDensity);
                }
                else
                {
                    correctedFlow = measuredFlow_m3h * (insideDensity / outsideDensity);
                }
            }
            return correctedFlow;
        }

        public static double ReturnCorrectedFlow_ATTMA(double incomingTotalFlowM3H, bool isPressurize,
            double tempInsideC, double tempOutsideC, double barometric_Pa, double densityDuringFanCalibration = 1.19884)
        {
            double currentFanFlowM3H = 0;
            if (incomingTotalFlowM3H > 0)
            {
                var currentTestFanFlow = incomingTotalFlowM3H;
                double densCorrectionFactor = 0;
                // This path uses a fixed humidity of 0.5, while ReturnCorrectedFlow_General passes
                // 0. The correction is calibration density divided by a single density, inside
                // when depressurizing and outside when pressurizing, with no square root.
                double humidity = 0.5;
                if (!isPressurize)
                {
                    densCorrectionFactor = densityDuringFanCalibration / Conversion.AirDensityOnBarometric(tempInsideC, humidity, barometric_Pa);
                    currentFanFlowM3H = currentTestFanFlow * densCorrectionFactor;
                }
                else
                {
                    densCorrectionFactor = densityDuringFanCalibration / Conversion.AirDensityOnBarometric(tempOutsideC, humidity, barometric_Pa);
                    currentFanFlowM3H = currentTestFanFlow * densCorrectionFactor;
                }
            }

            return currentFanFlowM3H;
        }

        public static double ReturnCorrectedFlow_ASTM(double incomingTotalFlowM3H, bool isPressurize,
            double tempInsideC, double tempOutsideC, double elevationMetres, double densityDuringFanCalibration = 1.19884)
        {
            double currentFanFlowM3H = 0;
            if (incomingTotalFlowM3H > 0)
            {
                var currentTestFanFlow = incomingTotalFlowM3H;
                if (!isPressurize)
                {
                    //// (Returnoutsidedens / Returninsidedens) * sqrt(Defaultairdens/ Returninsidedens)                
                    double densCorrectionFactor = (Conversion.AirDensityOnTemperatureAndElevation(tempInsideC, elevationMetres) / Conversion.AirDensityOnTemperatureAndElevation(tempOutsideC, elevationMetres) * (System.Math.Sqrt(densityDuringFanCalibration / Conversion.AirDensityOnTemperatureAndElevation(tempInsideC, elevationMetres))));
                    currentFanFlowM3H = currentTestFanFlow * densCorrectionFactor;
                }
                else
                {
                    //// (Returninsidedens / Returnoutsidedens) * sqrt(Defaultairdens/ Returnoutsidedens)
                    double densCorrectionFactor = (Conversion.AirDensityOnTemperatureAndElevation(tempOutsideC, elevationMetres) / Conversion.AirDensityOnTemperatureAndElevation(tempInsideC, elevationMetres) * (System.Math.Sqrt(densityDuringFanCalibration / Conversion.AirDensityOnTemperatureAndElevation(tempOutsideC, elevationMetres))));
                    currentFanFlowM3H = currentTestFanFlow * densCorrectionFactor;
                }
            }

            return currentFanFlowM3H;
        }
    }
}
