using System.Collections.Generic;
using System.Linq;

namespace rCloudServiceClient.Utils
{
    public static class StringExtensions
    {
        /// <summary>
        /// The distinct values of the sequence, in first-seen order.
        /// </summary>
        public static IEnumerable<string> Unique(this IEnumerable<string> values)
        {
            return values.Distinct();
        }

        /// <summary>
        /// The text with everything but letters and digits removed.
        /// </summary>
        public static string ToAlphanumeric(this string text)
        {
            return new string(text.Where(char.IsLetterOrDigit).ToArray());
        }
    }
}
