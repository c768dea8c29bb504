/*
 * Keeps at most one error report across app restarts by storing it as JSON in a private
 * SharedPreferences file under a single key. Writing replaces any earlier report, and the report
 * stays until DeleteErrorReport removes it. CheckErrorReportExists and ReadErrorReport only look
 * it up. Every method catches all exceptions, logs a debug message and returns a neutral result
 * instead of throwing.
 */
using Android.App;
using Android.Content;
using Newtonsoft.Json;
using rCloudServiceClient.DataModel;

namespace rCloudMobile.Droid.Common
{
    public static class DroidCrashLogger
    {
        /// <summary>
        /// Preferences file name and key shared by all four methods; changing either leaves reports
        /// already saved unreachable.
        /// </summary>
        private const string _prefName = "err_report_log";
        private const string _prefKey = "error_report";

        public static void WriteErrorReport(ErrorReport errReport)
        {
            try {
                var serialized = JsonConvert.SerializeObject(errReport);
                // Apply updates the in-memory preferences at once and writes to disk in the
                // background, so later reads in this process see the report straight away.
                Application.Context.GetSharedPreferences(_prefName, FileCreationMode.Private).Edit().PutString(_prefKey, serialized).Apply();
            } 
            catch {
                App.LogDebugMessage($"{nameof(DroidCrashLogger)}.{nameof(WriteErrorReport)} failed.");
            }
        }

        public static bool CheckErrorReportExists()
        {
            try {
                var pref = Application.Context.GetSharedPreferences(_prefName, FileCreationMode.Private);
                // Comparing to true turns a null preferences object into false.
                return pref?.Contains(_prefKey) == true;
            }
            catch { 
                App.LogDebugMessage($"{nameof(DroidCrashLogger)}.{nameof(CheckErrorReportExists)} failed."); 
                return false; 
            }
        }

        public static ErrorReport ReadErrorReport()
        {
            try {
                var pref = Application.Context.GetSharedPreferences(_prefName, FileCreationMode.Private);
                var serialized = pref?.GetString(_prefKey, null);
                // A missing key gives null without deserializing; malformed JSON throws inside the
                // try and also yields null.
                return serialized == null ? null : JsonConvert.DeserializeObject<ErrorReport>(serialized);
            }
            catch {
                App.LogDebugMessage($"{nameof(DroidCrashLogger)}.TryGetErrorReport failed.");
                return null; 
            }
        }

        public static void DeleteErrorReport()
        {
            try {
                var pref = Application.Context.GetSharedPreferences(_prefName, FileCreationMode.Private);
                pref?.Edit().Remove(_prefKey).Apply();
            }
            catch {
                App.LogDebugMessage($"{nameof(DroidCrashLogger)}.{nameof(DeleteErrorReport)} failed.");
            }
        }
    }
}
