/*
 * Holds the output of a flow-pressure regression: slope, intercepts, correlation, standard
 * deviations, CGSB sums and confidence bounds, all written by the caller. The static
 * CGSBStandardErrorResult and the two confidence methods turn these stored sums into an error or
 * confidence at a reference pressure. ResultValid starts false through Clear, and only
 * SetResultAsValid makes it true. TryCalculateUnitConvertedValues converts nothing until that
 * happens.
 */
using System;

namespace CommonCalcApp
{
    public class RegressionResult
    {
        /// <summary>
        /// Needs more than two points, otherwise it returns 0. It computes Syx / sqrt(q2) * sqrt(1
        /// + (q2 * ln(Pref) - q2inp)^2 / Sxx). A zero q2 or Sxx gives infinity or NaN, since double
        /// division does not throw.
        /// </summary>
        public static double CGSBStandardErrorResult(double ReferencePa, RegressionResult incomingResult)
        {

                if (incomingResult.PointsUsed > 2)
                {
                    return incomingResult.CGSBSyx / Math.Sqrt(incomingResult.CGSBq2) *
                    Math.Sqrt(1 +
                    (
                        Math.Pow(
                        (incomingResult.CGSBq2 * Regression.Ln(ReferencePa)) - incomingResult.CGSBq2inp
                        , 2)
                        /
                        incomingResult.CGSBSxx
                    ));
                }
                else { return 0; }



        }

        /// <summary>
        /// Private setter: only Clear and SetResultAsValid change it.
        /// </summary>
        public bool ResultValid { get; private set; }
        public double CalculatedSlope { get; set; }
        public double Intercept { get; set; }
        public double InterceptCenv { get; set; }
        public double InterceptCL { get; set; }
        public double ConfidenceN { get; set; }
        public double ConfidenceC { get; set; }
        public double SlopeN_LowerConfidence { get; set; }  // CGSB
        public double SlopeN_UpperConfidence { get; set; }  // CGSB
        public double InterceptCEnv_LowerConfidence { get; set; } // CGSB
        public double InterceptCL_LowerConfidence { get; set; } // CGSB
        public double InterceptCEnv_UpperConfidence { get; set; } // CGSB
        public double InterceptCL_UpperConfidence { get; set; } // CGSB
        public double CalculatedStdDeviationOfN { get; set; }
        public double CalculatedStdDeviationOfC { get; set; }
        public double CorrelationR2 { get; set; }
        public double CorrelationR { get; set; }
        public double XBar { get; set; }
        public double YBar { get; set; }
        public double PointsUsed { get; set; }
        public double SumOfLnPsquared { get; set; }
        public double SumOfLnPdiffsquared { get; set; }
        public double CGSBq2 { get; set; }
        public double CGSBq2inp { get; set; }
        public double CGSBSyx { get; set; }
        public double CGSBSxx { get; set; }
        public double Student_t_95Factor { get; set; }
        public double PrecisionIndexQ1 { get; set; }
        public double PrecisionIndexBias1 { get; set; }
        public double RoomPressureAvg1 { get; set; }
        public double PrecisionIndexQ2 { get; set; }
        public double PrecisionIndexBias2 { get; set; }
        public double RoomPressureAvg2 { get; set; }

        public RegressionResult()
        {
            Clear();
        }

        /// <summary>
        /// Correlation values reset to 1.0 and most others to 0. CGSBSxx, Student_t_95Factor, the
        /// precision indexes and the room pressure averages are not touched and keep earlier values
        /// when an instance is reused.
        /// </summary>
        public void Clear()
        {
            ResultValid = false;
            CalculatedSlope = 0.0;
            Intercept = 0.0;
            InterceptCenv = 0.0;
            InterceptCL = 0.0;
            ConfidenceN = 0.0;
            ConfidenceC = 0.0;
            CalculatedStdDeviationOfN = 0.0;
            CalculatedStdDeviationOfC = 0.0;
            CorrelationR2 = 1.0;
            CorrelationR = 1.0;
            XBar = 0.0;
            YBar = 0.0;
            PointsUsed = 0.0;
            SumOfLnPsquared = 0.0;
            SumOfLnPdiffsquared = 0.0;
            CGSBSyx = 0.0;
            CGSBq2 = 0.0;
            CGSBq2inp = 0.0;
            SlopeN_LowerConfidence = 0.0;
            SlopeN_UpperConfidence = 0.0;
            InterceptCEnv_LowerConfidence = 0.0;
            InterceptCEnv_UpperConfidence = 0.0;
            InterceptCL_LowerConfidence = 0.0;
            InterceptCL_UpperConfidence = 0.0;
        }

        /// <summary>
        /// The ref outputs are written only for a valid result. If a conversion throws, it returns
        /// false, and outputs converted before the throw keep their new values. Intercept is
        /// converted from cubic meters per second, the others from cubic meters per hour.
        /// </summary>
        public bool TryCalculateUnitConvertedValues(Units flowUnit, ref double convertedInterceptCenv, ref double convertedInterceptCL,
            ref double convertedIntercept,
            ref double convCenvLowerConf, ref double convCenvUpperConf, ref double convCLLowerConf, ref double convCLUpperConf)
        {
            var result = true;
            if (this.ResultValid)
            {
                try
                {
                    convertedInterceptCenv = Conversion.UnitConvert(this.InterceptCenv, Units.CubicMetersPerHour, flowUnit);
                    convertedInterceptCL = Conversion.UnitConvert(this.InterceptCL, Units.CubicMetersPerHour, flowUnit);
                    convertedIntercept = Conversion.UnitConvert(this.Intercept, Units.CubicMetersPerSecond, flowUnit);
                    convCenvLowerConf = Conversion.UnitConvert(this.InterceptCEnv_LowerConfidence, Units.CubicMetersPerHour, flowUnit);
                    convCenvUpperConf = Conversion.UnitConvert(this.InterceptCEnv_UpperConfidence, Units.CubicMetersPerHour, flowUnit);
                    convCLLowerConf = Conversion.UnitConvert(this.InterceptCL_LowerConfidence, Units.CubicMetersPerHour, flowUnit);
                    convCLUpperConf = Conversion.UnitConvert(this.InterceptCL_UpperConfidence, Units.CubicMetersPerHour, flowUnit);
                }
                catch { result = false; }
            }
            else { result = false; }
            return result;
        }

        public void SetResultAsValid()
        {
            ResultValid = true;
        }

        /// <summary>
        /// Gives a value only for 3 to 27 points, otherwise 0. The t value uses n - 2 degrees of
        /// freedom; for 5 points it reads table entry 3. That value scales StdDev(N) * sqrt((1 -
        /// 1/n) * SumOfLnPdiffsquared + (ln(Pref) - XBar)^2).
        /// </summary>
        public double AirFlowConfidence(double theReferencePa)
        {
            var tempConf = 0.0;
            if (PointsUsed > 2 && PointsUsed < 28)
            {
                var tempT = GeneralMath.PseudoTInv(PointsUsed - 2);
                tempConf = CalculatedStdDeviationOfN * System.Math.Sqrt((1 - 1 / PointsUsed) * SumOfLnPdiffsquared +
             System.Math.Pow(GeneralMath.Ln(theReferencePa) - XBar, 2));

                tempConf *= tempT;
            }
            else { tempConf = 0; }
            return tempConf;
        }

        public double EFLAConfidence(double ReferencePa)
        {
            var tempConf = 0.0;
            if (PointsUsed > 2 && PointsUsed < 28)
            {
                var tempT = GeneralMath.PseudoTInv(PointsUsed - 2);
                // (n - 1) / n equals AirFlowConfidence's 1 - 1/n, so for the same inputs both
                // methods return the same value up to rounding.
                tempConf = CalculatedStdDeviationOfN * System.Math.Sqrt((PointsUsed - 1) / PointsUsed * SumOfLnPdiffsquared
                    + System.Math.Pow(GeneralMath.Ln(ReferencePa) - XBar, 2));
                tempConf *= tempT;
            }
            else { tempConf = 0; }
            return tempConf;
        }
    }
}
