/*
 * Wraps double.TryParse so that input equal to the empty string fails at once, with one overload
 * giving a plain double and one giving a nullable double.
 */
using System;
using System.Globalization;

namespace rCloud.Common
{
    public static class DoubleHelper
    {
        public static bool TryParseIfNotEmpty(string s, NumberStyles style, IFormatProvider provider, out double result)
        {
            // Only the exact empty string takes this branch; null and whitespace-only input still
            // go to double.TryParse, which rejects them.
            if (s == string.Empty)
            {
                result = 0;
                return false;
            }
            else
            {
                return double.TryParse(s, style, provider, out result);
            }  
        }

        /// <summary>
        /// Convert sring to Nullable double 
        /// </summary>
        public static bool TryParseIfNotEmpty(string s, NumberStyles style, IFormatProvider provider, out double? result)
        {
            if (s == string.Empty)
            {
                result = null;
                return false;
            }
            else
            {
                
                double valueOut;
                bool b = double.TryParse(s, style, provider, out valueOut);
                result = valueOut;
                return b;
            }
        }
    }
}
