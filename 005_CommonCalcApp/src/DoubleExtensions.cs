/*
 * Turns doubles into display text by rounding or truncating to a count of significant figures and
 * by building .NET custom format patterns for fixed decimals or significant figures. SigFigs
 * combines the two rounding helpers so that a fractional figure count can snap to half steps. The
 * Conditional methods choose a format from the value itself or from the length of the output.
 */
using System;
using System.Linq;

namespace CommonCalcApp
{
    public static class DoubleExtensions
    {
        public static double RoundToSignificantDigits(this double d, int digits)
        {
            if (d == 0)
                return 0;

            // scale is the power of ten just above |d|, so d/scale lies in [0.1, 1) and rounding
            // it to digits decimals keeps digits figures: 1234 with digits 3 gives 0.123 × 10000 =
            // 1230. Math.Round rounds halves to even and throws when digits is outside 0 to 15.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1);
            return scale != 0 ? scale * Math.Round(d / scale, digits) : 0;
        }

        public static double TruncateToSignificantDigits(this double d, int digits)
        {
            if (d == 0)
                return 0;

            // scale is the place value of the last kept figure, and Math.Truncate moves toward
            // zero: 1238 with digits 3 gives 10 × 123 = 1230, and -1238 gives -1230.
            double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(d))) + 1 - digits);
            return scale != 0 ? scale * Math.Truncate(d / scale) : 0;
        }

        public static string SigFigs(this double? d, double digits)
        {
            if (!d.HasValue)
            {
                return "";
            }

            return ((double)d).SigFigs(digits);
        }

        public static string SigFigs(this double d, double digits)
        {
            if (double.IsNaN(d) || double.IsInfinity(d))
            {
                return "";
            }

            double rounded;
            string numbersAfterDecimal;
            try
            {
                // A fractional count such as 3.5 becomes 4, and only such counts can reach the
                // half-step branch below.
                int digitsI = Convert.ToInt32(Math.Ceiling(digits));
                rounded = 0;
                double roundedD4 = RoundToSignificantDigits(d, digitsI);
                double roundedD3 = TruncateToSignificantDigits(d, digitsI - 1);
                // Figures before the decimal point; zero or negative below 1, as 0.01234 gives -1.
                int wholeDigits = d == 0 ? 1 : Convert.ToInt32(Math.Floor(Math.Log10(Math.Abs(d)))) + 1;


                // Otherwise rounded is plain rounding to digitsI figures. With 1238.7 at 3.5, the
                // 4- and 3-figure results are 1239 and 1230, so the value snaps to 1240.
                if (digits != digitsI && roundedD4 != roundedD3)
                {
                    double differenceBetweenDigit3and4 = Math.Abs(roundedD4 - roundedD3);
                    // factor1 is the place value of the last figure kept by the rounding; for 1234
                    // with digitsI 4 it is 1.
                    double factor1 = Math.Pow(10, wholeDigits - digitsI);


                    double factor2 = d < 0 ? -1 : 1;
                    // The gap in units of factor1, from 0 up to 10. Below 2.5 it snaps down, from
                    // 2.5 to 7.5 it snaps to the half step, and above that to the next whole step.
                    // A gap of 4 gives 1230 + 5 = 1235.
                    double factor3 = differenceBetweenDigit3and4 / factor1;

                    if (factor3 < 2.5)
                    {
                        rounded = roundedD3;
                    }
                    else if (factor3 >= 2.5 && factor3 <= 7.5)
                    {
                        rounded = roundedD3 + (5 * factor1 * factor2);
                    }
                    else if (factor3 > 7.5)
                    {
                        rounded = roundedD3 + (10 * factor1 * factor2);
                    }
                }
                else
                {
                    rounded = roundedD4;
                }
                numbersAfterDecimal = wholeDigits > 0 ? "#," : "0.";
                int digitsAfterDecimalOriginal = Math.Max(0, wholeDigits);
                int roundCount = 0;
                // Appends a 0 for each whole digit and a point after the last one, then adds
                // decimals until digitsI figures are counted; zeros right after "0." do not count.
                // So 1234 at 4 gives "#,0000.", 12.34 gives "#,00.00", and 0.01234 at 3 gives
                // "0.0000".
                while (roundCount < digitsI || digitsAfterDecimalOriginal > 0)
                {
                    numbersAfterDecimal += "0";
                    digitsAfterDecimalOriginal -= 1;
                    if (digitsAfterDecimalOriginal < wholeDigits)
                    {
                        roundCount += 1;
                    }
                    if (digitsAfterDecimalOriginal == 0)
                    {
                        numbersAfterDecimal += ".";
                    }
                }
            }
            catch
            {
                // Exceptions, such as Math.Round rejecting a digitsI above 15 or below 0, give an
                // empty string.
                return "";
            }

            return rounded.ToString(numbersAfterDecimal, Conversion.CurrentNumberConversionProvider);
        }

        public static string Decimals(this double? d, int DigitsAfterDecimal)
        {
            if (!d.HasValue)
            {
                return "";
            }

            return ((double)d).Decimals(DigitsAfterDecimal);
        }

        /// <summary>
        /// Zero or negative counts give "0"; 2 gives "0.00".
        /// </summary>
        public static string Decimals(this double d, int DigitsAfterDecimal)
        {
            string numbersAfterDecimal = "0";
            if (DigitsAfterDecimal > 0)
            {
                numbersAfterDecimal += ".";
            }
            for (int i = 0; i < DigitsAfterDecimal; i++)
            {
                numbersAfterDecimal += "0";
            }

            return d.ToString(numbersAfterDecimal, Conversion.CurrentNumberConversionProvider);
        }

        public static string ConditionalDecimals(this double d, int DigitsAfterDecimal, double Minimum, int DigitsAfterDecimalIfBelowMinimum)
        {
            // NaN compares false with <, so it takes the first branch.
            if (!(d < Minimum))
            {
                return d.Decimals(DigitsAfterDecimal);
            }
            else
            {
                return d.Decimals(DigitsAfterDecimalIfBelowMinimum);
            }
        }

        public static string ConditionalDecimalsWithMaxLength(this double d, int DigitsAfterDecimal, int maxLength)
        {
            string minimalQuote = d.Decimals(DigitsAfterDecimal);

            // Length counts the sign and the group and decimal separators; maxLength is reused as
            // the figure count.
            if (minimalQuote.Length > maxLength)
            {
                return d.SigFigs(maxLength);
            }
            else
            {
                return minimalQuote;
            }

        }
        public static string ToStringOrNA(this double d)
        {
            // Both 0.0 and -0.0 equal 0 and show as N/A.
            if (d == 0)
            {
                return "N/A";
            }
            else
            {
                return d.ToString(Conversion.CurrentNumberConversionProvider);
            }
        }
    }
}
