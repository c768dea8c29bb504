/*
 * Supplies localized wording for relative-time and yes/no displays. Fixed phrases are looked up by
 * key on each read, and OneParameter fills a count into day, hour and minute templates.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class ConverterStrings
    {
        public string JustNow { get { return LocalizationManager.Translate("JustNow"); } }
        /// <summary>
        /// Reads the same No key as ButtonAndDialogStrings.No, and Yes below likewise shares its
        /// key.
        /// </summary>
        public string No { get { return LocalizationManager.Translate("No"); } }
        public string OneDayAgo { get { return LocalizationManager.Translate("OneDayAgo"); } }
        public string OneHourAgo { get { return LocalizationManager.Translate("OneHourAgo"); } }
        public string OneMinuteAgo { get { return LocalizationManager.Translate("OneMinuteAgo"); } }
        public string Unknown { get { return LocalizationManager.Translate("Unknown"); } }
        public string Yes { get { return LocalizationManager.Translate("Yes"); } }
        public string Yesterday { get { return LocalizationManager.Translate("Yesterday"); } }

        /// <summary>
        /// Created once with each ConverterStrings instance and reused for every OneParameter
        /// access on that instance.
        /// </summary>
        public ConverterStrings.OneParmStrings OneParameter = new OneParmStrings();

        public class OneParmStrings : TranslateHelper
        {
            /// <summary>
            /// The count arrives as a string, so the caller formats the number first, e.g. "3",
            /// before it is passed on with the NumDaysAgo key.
            /// </summary>
            public string NumDaysAgo(string numDays) { return TranslateOneParamString("NumDaysAgo", numDays); }
            public string NumHoursAgo(string numHours) { return TranslateOneParamString("NumHoursAgo", numHours); }
            public string NumMinutesAgo(string numMinutes) { return TranslateOneParamString("NumMinutesAgo", numMinutes); }
        }
    }
}
