/*
 * Maps a date and a UTC offset in minutes to a US time zone abbreviation. TimeZone is a small
 * record holding an offset in hours, a name and an abbreviation. TimeZoneHelpers builds fresh
 * standard and daylight lists of six zones each, uses a per-year table to decide whether daylight
 * saving applies to the date, and then returns the abbreviation of the first zone in the chosen
 * list whose offset equals the whole-hour offset. An offset outside the guarded range, or one with
 * no match in the chosen list, yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace RalraRio.Utils
{
    public class TimeZone
    {
        /// <summary>
        /// Whole hours. GetUsaTimeZoneAbbreviation compares this against an int with ==, so a
        /// fractional offset here would never match.
        /// </summary>
        public double UtcOffset { get; set; }

        /// <summary>
        /// Write-only: the value goes into the private names field, and this class has no getter
        /// for it.
        /// </summary>
        public string StandardName { set => names = value; }

        public string Abbreviation { set; get; }

        private string names;

        public TimeZone(double offset, string name, string abbr)
        {
            this.UtcOffset = offset;
            this.StandardName = name;
            this.Abbreviation = abbr;
        }
    }

    public static class TimeZoneHelpers
    {
        /// <summary>
        /// Integer division truncates toward zero, so -300 minutes gives -5, and -330 minutes also
        /// gives -5. Only hour offsets from -4 to -10 pass the guard. For example, -240 on a summer
        /// date matches EDT in the daylight list, while -240 on a winter date finds no standard
        /// zone at -4 and returns an empty string.
        /// </summary>
        public static string GetUsaTimeZoneAbbreviation(DateTimeOffset dateTime, int utcOffsetMinutes)
        {
            int offsetHours = utcOffsetMinutes / 60;
            if (offsetHours > -4 || offsetHours < -10) return "";
            
            // The date alone decides which list is searched; the offset is used only to look up a
            // zone within that list.
            if (DaylightSavingsIsActive(dateTime))
            {
                return GetUsaDaylightTimeZones().FirstOrDefault(t => t.UtcOffset == offsetHours)?.Abbreviation ?? "";
            }
            else
            {
                return GetUsaStandardTimeZones().FirstOrDefault(t => t.UtcOffset == offsetHours)?.Abbreviation ?? "";

            }
        }

        /// <summary>
        /// Builds a new list on every call, so callers can change it without affecting later calls.
        /// </summary>
        public static List<TimeZone> GetUsaStandardTimeZones()
        {
            return new List<TimeZone>()
            {
                new TimeZone(-10, "Hawaii Standard Time", "HST"),
                new TimeZone(-9, "Alaska Standard Time", "AKST"),
                new TimeZone(-8, "Pacific Standard Time", "PST"),
                new TimeZone(-7, "Mountain Standard Time", "MST"),
                new TimeZone(-6, "Central Standard Time", "CST"),
                new TimeZone(-5, "Eastern Standard Time", "EST")
            };
        }

        /// <summary>
        /// Each offset is one hour above its standard counterpart, paired with the daylight
        /// abbreviation.
        /// </summary>
        public static List<TimeZone> GetUsaDaylightTimeZones()
        {
            return new List<TimeZone>()
            {
                new TimeZone(-9, "Hawaii Standard Time", "HDT"),
                new TimeZone(-8, "Alaska Standard Time", "AKDT"),
                new TimeZone(-7, "Pacific Standard Time", "PDT"),
                new TimeZone(-6, "Mountain Standard Time", "MDT"),
                new TimeZone(-5, "Central Standard Time", "CDT"),
                new TimeZone(-4, "Eastern Standard Time", "EDT")
            };
        }

        /// <summary>
        /// Compares the date against midnight on the start and end days listed for its year, and
        /// both bounds are inclusive. The strings from DateTime.Parse are of unspecified kind, so
        /// they convert to DateTimeOffset using the local machine's offset; the result therefore
        /// depends on the server's time zone. Parsing with InvariantCulture reads each string as
        /// month/day/year on any machine.
        /// </summary>
        private static bool DaylightSavingsIsActive(DateTimeOffset date)
        {
            switch (date.Year)
            {
                case 2015:
                    return (date >= DateTime.Parse("3/8/2015", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/1/2015", CultureInfo.InvariantCulture));
                case 2016:
                    return (date >= DateTime.Parse("3/13/2016", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/6/2016", CultureInfo.InvariantCulture));
                case 2017:
                    return (date >= DateTime.Parse("3/12/2017", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/5/2017", CultureInfo.InvariantCulture));
                case 2018:
                    return (date >= DateTime.Parse("3/11/2018", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/4/2018", CultureInfo.InvariantCulture));
                case 2019:
                    return (date >= DateTime.Parse("3/10/2019", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/3/2019", CultureInfo.InvariantCulture));
                case 2020:
                    return (date >= DateTime.Parse("3/8/2020", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/1/2020", CultureInfo.InvariantCulture));
                case 2021:
                    return (date >= DateTime.Parse("3/14/2021", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/7/2021", CultureInfo.InvariantCulture));
                case 2022:
                    return (date >= DateTime.Parse("3/13/2022", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/6/2022", CultureInfo.InvariantCulture));
                case 2023:
                    return (date >= DateTime.Parse("3/12/2023", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/5/2023", CultureInfo.InvariantCulture));
                case 2024:
                    return (date >= DateTime.Parse("3/10/2024", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/3/2024", CultureInfo.InvariantCulture));
                case 2025:
                    return (date >= DateTime.Parse("3/9/2025", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/2/2025", CultureInfo.InvariantCulture));
                case 2026:
                    return (date >= DateTime.Parse("3/8/2026", CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/1/2026", CultureInfo.InvariantCulture));
                // A year with no case of its own falls back to a window built from that year
                // alone, running from the first day of the third month to the first day of the
                // eleventh month.
                default:
                    return (date >= DateTime.Parse("3/1/" + date.Year.ToString(), CultureInfo.InvariantCulture) && date <= DateTime.Parse("11/1/" + date.Year.ToString(), CultureInfo.InvariantCulture));
                    
            }

        }

    }
}
