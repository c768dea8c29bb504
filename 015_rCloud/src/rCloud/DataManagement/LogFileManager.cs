/*
 * Keeps a single log-file helper that is built once, without blocking, on first use. AsyncLazy
 * runs CreateAsync, which builds the object and awaits InitializeAsync. InitializeAsync makes sure
 * the "logs" folder exists under local storage and creates the fixed log file. The static writers
 * read the logger's messages and, under the instance's one-slot semaphore, either overwrite that
 * file or create a new timestamped .txt file in the same folder. If initialization throws, the
 * error is swallowed and LogFile stays null, so both writers then do nothing.
 */
using LocalStorageAccess;
using rCloud.Common;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace rCloud.DataManagement
{
    #pragma warning disable CS0108 // Member hides inherited member; missing new keyword
    public class LogFileManager : IDisposable
    #pragma warning restore CS0108 // Member hides inherited member; missing new keyword
    {
        const string _logFolderName = "logs";
        const string _logFileName = "most_recent_run.log";

        public ICrossFolderInfo LogFileFolder { get; private set; }

        public ICrossFileInfo LogFile { get; private set; }

        /// <summary>
        /// The factory runs on the first access to Value, and every caller then shares the single
        /// task it returns.
        /// </summary>
        static AsyncLazy<LogFileManager> instance = new AsyncLazy<LogFileManager>(() =>
        {
            return CreateAsync();
        });

        /// <summary>
        /// Count 1 with maximum 1 lets only one of initialization and the two writers touch the log
        /// folder at a time; each WaitAsync is paired with a Release in a finally block.
        /// </summary>
        readonly SemaphoreSlim _fileSemaphore = new SemaphoreSlim(1, 1);

        LogFileManager()
        {

        }

        /// <summary>
        /// Blocks the calling thread on Result until InitializeAsync has finished; later reads
        /// return the same completed instance.
        /// </summary>
        public static LogFileManager Instance => instance.Value.Result;

        async Task<LogFileManager> InitializeAsync()
        {
            await _fileSemaphore.WaitAsync();
            try
            {
                string logFolderPath = Path.Combine(FileHelpers.LocalStorageFolderPath, _logFolderName);
                ICrossFolderInfo logFolder = await FileHelpers.TryGetFolderFromPathAsync(logFolderPath);
                // When the lookup finds nothing, the directory is created through System.IO and
                // looked up again to obtain the ICrossFolderInfo wrapper.
                if (logFolder == null)
                {
                    Directory.CreateDirectory(logFolderPath);
                    logFolder = await FileHelpers.TryGetFolderFromPathAsync(logFolderPath);
                }
                LogFileFolder = logFolder;
                // The writers check LogFile for null before writing, so a null result here
                // disables file logging.
                LogFile =  await LogFileFolder.TryCreateFileAsync(_logFileName);
            }
            catch (Exception) { }
            finally
            {
                _fileSemaphore.Release();
            }
            return this;
        }

        static Task<LogFileManager> CreateAsync()
        {
            var instance = new LogFileManager();
            return instance.InitializeAsync();
        }

        private async Task<ICrossFolderInfo> GetLogFolder()
        {
            string logFolderPath = Path.Combine(FileHelpers.LocalStorageFolderPath, _logFolderName);

            ICrossFolderInfo localFolder = await FileHelpers.GetLocalStorageFolderAsync();
            ICrossFolderInfo logFolder = await FileHelpers.TryGetFolderFromPathAsync(logFolderPath);
            if (logFolder == null)
            {
               logFolder = await localFolder.TryCreateFolderAsync(_logFolderName);
            }

            return logFolder;
        }

        public static async Task WriteLogToFileAsync()
        {
            rCloudMobile.Droid.App.Logger.LogDebugMessage("LogFileManager.WriteLogToFileAsync()");

            string log = rCloudMobile.Droid.App.Logger?.GetLogMessages();

            if (Instance.LogFile != null)
            {
                // Both a null log and an empty log fail this test, so nothing is written.
                if (log?.Length > 0)
                {
                    await Instance._fileSemaphore.WaitAsync();
                    try
                    {
                        // WriteAllText replaces the whole file, so it holds only the messages read
                        // on the latest call.
                        File.WriteAllText(Instance.LogFile.Path, log);
                    }
                    catch (Exception) { return; }
                    finally
                    {
                        Instance._fileSemaphore.Release();
                    }
                }
            }
        }
        public static async Task<ICrossFileInfo> WriteLogToTxtFileAsync()
        {
            rCloudMobile.Droid.App.Logger.LogDebugMessage("LogFileManager.WriteLogToTxtFileAsync()");

            ICrossFileInfo txtLogFile = null;

            string log = rCloudMobile.Droid.App.Logger?.GetLogMessages();

            if (Instance.LogFile != null)
            {
                if (log?.Length > 0)
                {
                    await Instance._fileSemaphore.WaitAsync();
                    try
                    {
                        // The name includes the local time down to the second, so two calls within
                        // the same second build the same name.
                        string fileName = "rCloud App Log - " + DateTime.Now.ToString("yyyy-MM-dd-hhmmss") + ".txt";
                        if (Instance.LogFileFolder != null)
                        {
                            var filePath = Path.Combine(Instance.LogFileFolder.Path, fileName);
                            // If this lookup returns null, the call below throws, the exception is
                            // caught, and the method returns null.
                            var logFolder = await FileHelpers.TryGetFolderFromPathAsync(Instance.LogFileFolder.Path);
                            txtLogFile = await logFolder.CreateTextFileAsync(fileName, log);
                        }
                    }
                    catch (Exception) { }
                    finally
                    {
                        Instance._fileSemaphore.Release();
                    }
                }
            }
            // Null when there was no log text, no LogFile, no folder, or any exception while
            // writing.
            return txtLogFile;
        }


        #region IDisposable Support
        private bool disposedValue = false;
        /// <summary>
        /// The disposedValue flag makes repeated calls dispose the semaphore only once.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _fileSemaphore?.Dispose();
                }
                disposedValue = true;
            }
        }
        // This code added to correctly implement the disposable pattern.
        public void Dispose() => Dispose(true);
        #endregion
    }
}
