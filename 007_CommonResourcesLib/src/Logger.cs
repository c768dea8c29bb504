/*
 * Writes timestamped Info and Error lines through one shared instance, created in the static
 * constructor and exposed as Log. Each call formats the line with formatLogOutput, and writeToFile
 * appends it to the log file under a per-instance lock. If no log path is set, or the write
 * throws, the formatted line goes to Trace instead. When _disableLogging is set, neither output
 * happens.
 */
using System;
using System.IO;
using System.Diagnostics;
using IxlaNex;
using System.Threading;
namespace CommonResourcesLib
{
    public class Logger
    {
        /// <summary>
        /// Created once by the static constructor; Log has no setter, so every caller of Log gets
        /// this same object.
        /// </summary>
        private static Logger _instance;
        public static Logger Log { get { return _instance; } }
        private static string _techID;
        private static bool _useLive;
        private static string _appVersion;
        private static string _appName;
        /// <summary>
        /// Runs before Logger is first used, filling the static defaults and then creating the
        /// instance that Log returns.
        /// </summary>
        static Logger()
        {
            _techID = "??";
            _useLive = true;
            _appVersion = "??";
            _appName = "FanTestic6";
            sendlocker = new System.Object();
            theLoggerString = "TY^SDezl";

            _instance = new Logger();
        }
        private string _LogFilePath;
        public Logger()
        {
        }

        private static object sendlocker;
        private static string theLoggerString;
        private bool _disableLogging;
        public void LogDebugMessage(string message)
        {
        }

        /// <summary>
        /// Builds local time as year_MM_dd_HH_mm_ss, with every part after the year padded to two
        /// digits, so month 3 becomes 03; resolution is one second, so calls within the same second
        /// return equal strings.
        /// </summary>
        public static string UniqueDateTimeString()
        {
            DateTime now = DateTime.Now;
            String ret = now.Year.ToString() +
                "_" + now.Month.ToString("00") +
                "_" + now.Day.ToString("00") +
                "_" + now.Hour.ToString("00") +
                "_" + now.Minute.ToString("00") +
                "_" + now.Second.ToString("00");
            return ret;

        }

        static readonly SemaphoreSlim _sendSemaphore = new SemaphoreSlim(1);
        private object _fileLockObj = new object();
        public void Info(String caller, String message)
        {
          // A null message becomes an empty string; otherwise ", " is appended, so message
          // "started" from caller "Main" ends up as "Main: started, " after the timestamp and
          // severity.
          string cerrmsgs = message != null ? message + ", " : "";
          string newMsg = formatLogOutput("", "Info", caller, cerrmsgs);

          // Short-circuit order matters: when logging is disabled, writeToFile is not called and
          // nothing is traced; otherwise Trace is used only when the file write reports false.
          if (!_disableLogging && !writeToFile("Info", caller, cerrmsgs))
          {
                Trace.WriteLine(newMsg);
          }
            return;
        }

        public void Error(String caller, String message)
        {
            string cerrmsgs = message != null ? message + ", " : "";
            string newMsg = formatLogOutput("", "Error", caller, cerrmsgs);

            // Same flow as Info, differing only in the severity label.
            if (!_disableLogging && !writeToFile("Error", caller, cerrmsgs))
            {
                Trace.WriteLine(newMsg);
            }
        }
        protected bool writeToFile(String Severity, String Origin, String Message)
        {
            // A blank path means file logging is not configured; returning false sends the caller
            // to its Trace fallback.
            if (_disableLogging || String.IsNullOrWhiteSpace(_LogFilePath)) return false;
            // Serializes appends from concurrent threads on this instance so lines do not
            // interleave or collide on the open file.
            lock (_fileLockObj)
            {
                string message = string.Empty;
                try
                {
                    message = formatLogOutput(string.Empty, Severity, Origin, Message);
                    // Opens the file in append mode for each line and disposes it at the end of
                    // the block, so the file is not held open between calls.
                    using (StreamWriter w = new StreamWriter(_LogFilePath, true))
                    {
                        try
                        {
                            w.WriteLine(message);
                            return true;
                        }
                        catch (Exception e1)
                        {
                            if (e1 != null) { string m = e1.Message.ToString(); }
                            if (_LogFilePath != null) { string m = _LogFilePath; }
                            return false;
                        }
                        finally { }
                   }   
                }
                catch (Exception e2)
                {
                    if (e2 != null) { string m = e2.Message.ToString(); }
                    if (_LogFilePath != null) { string m = _LogFilePath; }
                    return false;
                }
                finally { }
            }    
        }
        /// <summary>
        /// Whitespace-only or null fields are replaced by empty strings, so the layout keeps its
        /// separators even when parts are missing.
        /// </summary>
        protected string formatLogOutput(String cuedErrorMessages, String Severity, String Origin, String Message)
        {
            string sev = !String.IsNullOrWhiteSpace(Severity) ? Severity : string.Empty;
            string origin = !String.IsNullOrWhiteSpace(Origin) ? Origin : string.Empty;
            string message = !String.IsNullOrWhiteSpace(Message) ? Message : string.Empty;
            string ret = string.Empty;
            // A non-blank prefix is written on its own line above the timestamped line; Info and
            // Error always pass an empty prefix.
            if (!String.IsNullOrWhiteSpace(cuedErrorMessages))
            {
                ret = cuedErrorMessages + Environment.NewLine;
            }
            // Layout is timestamp, tab, space, severity, tab, space, origin, ": ", message, for
            // example "<timestamp>\t Error\t Main: failed, ".
            ret = ret + UniqueDateTimeString() + '\t' + " " + sev + '\t' + " " + origin + ": " + message;
            return ret;
        }
    }
}
