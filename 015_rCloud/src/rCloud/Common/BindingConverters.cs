/*
 * Converts between numbers and display strings for data binding, using
 * TranslationManager.CurrentCulture's number format so separators follow the selected language.
 * Flow parameters get fixed decimal patterns by name and otherwise fall back to a unit-based
 * format from EditFlowEPViewModel. The integer parsers go through double.Parse, clamp to the int
 * range and round. An overflow becomes int.MinValue or int.MaxValue according to the text's sign.
 * Other parse failures are logged through App.LogDebugMessage and become null, or 0 for
 * StringToInt, instead of being thrown.
 */
using System;
using System.Globalization;
using CommonCalcApp;
using rCloud.DataManagement;
using rCloud.ViewModel;
using rCloudMobile.Droid;

namespace rCloud.Common
{
    public static class BindingConverters
    {
        private const string CLASSNAME = nameof(BindingConverters);
        /// <summary>
        /// K1, K2, K4 and N show up to four decimals, G up to two and MF none, with trailing zeros
        /// dropped; for example K1 = 1.23456 gives "1.2346" and MF = 7.6 gives "8". The unit
        /// argument only affects parameters outside this list.
        /// </summary>
        public static string UnitConvertedFlowParameterToString(double value, Units unit, FlowParameterName parameterName)
        {
            switch (parameterName)
            {
                case FlowParameterName.K1:
                    return DoubleToStringCurrentCultureWithFormat(value, "0.####");
                case FlowParameterName.K2:
                    return DoubleToStringCurrentCultureWithFormat(value, "0.####");
                case FlowParameterName.K4:
                    return DoubleToStringCurrentCultureWithFormat(value, "0.####");
                case FlowParameterName.G:
                    return DoubleToStringCurrentCultureWithFormat(value, "0.##");
                case FlowParameterName.MF:
                    return DoubleToStringCurrentCultureWithFormat(value, "0");
                case FlowParameterName.N:
                    return DoubleToStringCurrentCultureWithFormat(value, "0.####");
                default:
                    // Every other parameter takes its pattern from the view model, so changing the
                    // pattern there also changes the text produced here.
                    var numberFormat = EditFlowEPViewModel.GetNumberFormatForFlowUnit(unit, parameterName);
                    return value.ToString(numberFormat, TranslationManager.CurrentCulture.NumberFormat);
            }
        }

        /// <summary>
        /// The format uses .NET custom numeric patterns, where '#' places drop trailing zeros, so
        /// 2.5 with "0.##" gives "2.5".
        /// </summary>
        public static string DoubleToStringCurrentCultureWithFormat(double value, string format)
        {
            var result = value.ToString(format, TranslationManager.CurrentCulture.NumberFormat);
            return result;
        }

        public static string DoubleToStringWithCurrentCulture(double value)
        {
            var result = value.ToString(TranslationManager.CurrentCulture.NumberFormat);
            return result;
        }

        /// <summary>
        /// The success flag from TryParseIfNotEmpty is ignored; the result is whatever the helper
        /// writes to its out argument.
        /// </summary>
        public static double StringToDoubleWithCurrentCulture(string value)
        {
            var convertedValue = 0.0;
            DoubleHelper.TryParseIfNotEmpty(value, NumberStyles.Float,
                TranslationManager.CurrentCulture.NumberFormat, out convertedValue);

            return convertedValue;
        }

        public static double StringToDoubleWithCurrentCulture(string value, NumberStyles numberStyles)
        {
            var convertedValue = 0.0;
            // AllowLeadingSign is added to whatever styles the caller passes, so "-3" parses even
            // when those styles leave out the sign.
            DoubleHelper.TryParseIfNotEmpty(value,
                numberStyles | NumberStyles.AllowLeadingSign, TranslationManager.CurrentCulture.NumberFormat,
                out convertedValue);


            return convertedValue;
        }

        public static string NullableIntToString(int? value)
        {
            if (value.HasValue)
            {
                // Uses int's default ToString, so no group separators appear: 12345 gives "12345".
                return value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Parsing as a double accepts decimals and group separators. Convert.ToInt32 then rounds
        /// half to even, so "2.5" gives 2 and "3.5" gives 4, and "1,234" in a culture that groups
        /// with ',' gives 1234.
        /// </summary>
        public static int? StringToNullableInt(string value)
        {
            var stringValue = value;
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                return null;
            }

            int? integerValue = null;
            double? tryDoubleResult = null;
            try
            {
                tryDoubleResult = double.Parse(stringValue,
                    NumberStyles.Number | NumberStyles.AllowThousands
                                        | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign,
                    TranslationManager.CurrentCulture.NumberFormat);
            }
            catch (OverflowException e)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {e.Message}");

                // For an overflowing value, the sign is taken from whether the text starts with
                // the culture's negative sign.
                if (stringValue.StartsWith(TranslationManager.CurrentCulture.NumberFormat.NegativeSign))
                {
                    integerValue = int.MinValue;
                }
                else
                {
                    integerValue = int.MaxValue;
                }
            }
            // Just return empty for all other exceptions
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {ex.Message} Returning null.");

                integerValue = null;
            }

            // Convert.ToInt32 throws OverflowException for a double outside int range, e.g.
            // "3000000000", so the value is clamped to the int range before converting.
            if (tryDoubleResult != null)
            {
                integerValue = Convert.ToInt32(Math.Max(int.MinValue, Math.Min(int.MaxValue, tryDoubleResult.Value)));
            }
            return integerValue;
        }

        /// <summary>
        /// Follows the same steps as the overload above, but uses the caller's styles exactly as
        /// given with no sign flag added; a style without AllowLeadingSign therefore rejects "-5"
        /// and returns null.
        /// </summary>
        public static int? StringToNullableInt(string value, NumberStyles numberStyles)
        {
            var stringValue = value;
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                return null;
            }

            int? integerValue = null;

            double? tryDoubleResult = null;
            try
            {
                tryDoubleResult = double.Parse(stringValue, numberStyles,
                    TranslationManager.CurrentCulture.NumberFormat);
            }
            catch (OverflowException e)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {e.Message}");

                if (stringValue.StartsWith(TranslationManager.CurrentCulture.NumberFormat.NegativeSign))
                {
                    integerValue = int.MinValue;
                }
                else
                {
                    integerValue = int.MaxValue;
                }
            }
            // Just return empty for all other exceptions
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {ex.Message} Returning null.");

                integerValue = null;
            }

            if (tryDoubleResult != null)
            {
                integerValue = Convert.ToInt32(Math.Max(int.MinValue, Math.Min(int.MaxValue, tryDoubleResult.Value)));
            }
            return integerValue;
        }

        /// <summary>
        /// NumberStyles.Integer allows only whitespace and a sign around the digits, so "7.5" or
        /// "1,000" throws FormatException and the method returns 0. Blank input also returns 0, so
        /// a result of 0 does not distinguish a failed parse from a real zero.
        /// </summary>
        public static int StringToInt(string value)
        {
            var stringValue = value;
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                return 0;
            }

            var integerValue = 0;
            double? tryDoubleResult = null;
            try
            {
                tryDoubleResult = double.Parse(stringValue, NumberStyles.Integer,
                    TranslationManager.CurrentCulture.NumberFormat);
            }
            catch (OverflowException e)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {e.Message}");

                if (stringValue.StartsWith(TranslationManager.CurrentCulture.NumberFormat.NegativeSign))
                {
                    integerValue = int.MinValue;
                }
                else
                {
                    integerValue = int.MaxValue;
                }
            }
            // Just return 0 for all other exceptions
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToInt)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {ex.Message} Returning null.");

                integerValue = 0;
            }

            if (tryDoubleResult != null)
            {
                integerValue = Convert.ToInt32(Math.Max(int.MinValue, Math.Min(int.MaxValue, tryDoubleResult.Value)));
            }
            return integerValue;
        }

        public static string NullableDoubleToString(double? value)
        {
            if (value.HasValue)
            {
                // Formats with the thread's current culture through ToString(), not
                // TranslationManager.CurrentCulture, so the decimal separator can differ from the
                // other converters in this class.
                return value.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Unlike the int parsers, this does no rounding or clamping. An overflow maps by sign to
        /// double.MinValue or double.MaxValue, and any other failure returns null.
        /// </summary>
        public static double? StringToNullableDouble(string value)
        {
            var stringValue = value;
            if (string.IsNullOrWhiteSpace(stringValue))
            {
                return null;
            }
            double? doubleValue;
            try
            {
                doubleValue = double.Parse(stringValue,
                    NumberStyles.Number | NumberStyles.AllowThousands
                                        | NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign,
                    TranslationManager.CurrentCulture.NumberFormat);
            }
            catch (OverflowException e)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableDouble)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {e.Message}");

                if (stringValue.StartsWith(TranslationManager.CurrentCulture.NumberFormat.NegativeSign))
                {
                    doubleValue = double.MinValue;
                }
                else
                {
                    doubleValue = double.MaxValue;
                }
            }
            // Just return empty for all other exceptions
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.{nameof(StringToNullableDouble)}({stringValue}) - int.TryParse EXCEPTION CAUGHT: {ex.Message} Returning null.");

                doubleValue = null;
            }

            return doubleValue;
        }
    }
}
