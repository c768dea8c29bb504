/*
 * Builds display strings from DateTime values: a time of day, a date, or both joined by a space.
 * FormatAsDateTime calls FormatAsDate and then FormatAsTime, so its date part follows the culture
 * and format-string rules below, and its time part never shows milliseconds.
 */
using System;
using System.Linq;

namespace CommonCalcApp
{
    public class Dates
    {
        public static string FormatAsTime(DateTime forTime, bool showSeconds, bool showMilliS = false)
        {
            string results = string.Empty;
            results += forTime.Hour.ToString("00") + ":" +
                       forTime.Minute.ToString("00") +
                       (showSeconds ? ":" + forTime.Second.ToString("00") : "");
            if (showMilliS)
            {
                // The "00" format pads to at least two digits, so 7 ms prints "07" while 123 ms
                // prints "123".
                results += ":" + forTime.Millisecond.ToString("00");
            }

            return results;
        }

        public static string FormatAsDate(DateTime ForDate, bool ForceStandardForEncoding = false, string dateFormatString = null)
        {
            // A null culture becomes an empty name, so the StartsWith check below cannot throw.
            string cultureGroup = System.Globalization.CultureInfo.CurrentCulture == null ? "" : System.Globalization.CultureInfo.CurrentCulture.ToString();

            // Cultures whose name starts with "de", such as "de-DE", always get dd-MM-yyyy, and
            // any dateFormatString is ignored.
            if (!ForceStandardForEncoding && cultureGroup.StartsWith("de"))
                return ForDate.Day.ToString("00") + "-" +
                       ForDate.Month.ToString("00") + "-" +
                       ForDate.Year.ToString("0000");
            else if (!ForceStandardForEncoding)
            {
                if (string.IsNullOrWhiteSpace(dateFormatString))
                    dateFormatString = @"yyyy-MM-dd";

                // Only the text before the first space is kept, so "dd/MM/yyyy HH:mm" becomes
                // "dd/MM/yyyy" and the time is not printed twice by FormatAsDateTime.
                string[] splitString = dateFormatString.Split(' ');
                if (splitString.Count() > 1)
                {
                    dateFormatString = splitString.First();
                }

                return ForDate.ToString(dateFormatString);
            }
            else
                return ForDate.Year.ToString("0000") + "-" +
                       ForDate.Month.ToString("00") + "-" +
                       ForDate.Day.ToString("00");
        }

        public static string FormatAsDateTime(DateTime forDate, bool showSeconds = false, bool forceStandardForEncoding = false, string dateFormatString = null)
        {
            string results = FormatAsDate(forDate, forceStandardForEncoding, dateFormatString) + " " + FormatAsTime(forDate, showSeconds);

            return results;
        }

    }
}
