/*
 * Writes each debug message to the Android log under tag "DM32SDK.Droid".
 */
using Android.Util;
using PrivoMex;

namespace DM32SDK.Droid
{
    internal class DebugLogger : IDebugLogger
    {
        public void LogDebugMessage(string message)
        {
            Log.Debug("DM32SDK.Droid", message);
        }
    }
}
