/*
 * Keeps help PDFs cached per language code in local storage, opens them in a viewer, and downloads
 * a newer copy when the device is online and the user agrees. The constructor reads a JSON index
 * file into an in-memory dictionary from language code to version record. CheckHelpFileVersion
 * compares the cached record with the latest one from the service by published date. After a
 * confirmed download, it stores the file in a per-language subfolder, updates the dictionary and
 * rewrites the index file. LoadPDFFileIntoViewer opens a cached entry directly and falls back to
 * CheckHelpFileVersion only for codes missing from the index.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using RalraRio;
using RalraRio.DTO;
using GallaLia;
using RalraRio.Enums;
using LocalStorageAccess;
using rCloud.StringClasses;
using rCloudMobile.Droid;
using rCloud.Common;

namespace rCloud.DataManagement
{
    public class HelpFileManager
    {
        #region Constants

        public const int PageNumber_Start = 1;
        public const int PageNumber_AboutRCloud = 3;
        public const int PageNumber_AboutSelsato = 6;
        public const int PageNumber_ContactSelsato = 9;
        public const int PageNumber_ConnectingToDM32 = 10;
        public const int PageNumber_iOSDeviceConnectivity = 12;
        public const int PageNumber_AndroidDeviceConnectivity = 18;
        public const int PageNumber_WindowsDeviceConnectivity = 19;
        /// <summary>
        /// Name of the subfolder under the user folder that holds the index file at its root and
        /// one subfolder per language below it.
        /// </summary>
        const string HelpFileDirectory = "HelpFiles";
        const string HelpFileIndexFile = "helpfileindex.txt";
        const string _className = "HelpFileManager";
        const string UnableToDisplayPDFFile = "Unable to display rCloud Help File in PDF Viewer.";

        #endregion

        #region Init / Constructor

        /// <summary>
        /// Blocks until the index has been read, so HelpFileIndex is set before any public method
        /// runs; a missing or unreadable index leaves it empty rather than null.
        /// </summary>
        public HelpFileManager()
        {
            _helpFileServices = new HelpFileServices();
            ReadHelpFileIndex();
        }

        #endregion

        #region Properties

        private HelpFileServices _helpFileServices { get; }
        /// <summary>
        /// Maps the language code a caller asked for to the version record of the file cached for
        /// it; keys compare with the default case-sensitive string comparer.
        /// </summary>
        private Dictionary<string, HelpFileVersionDTO> HelpFileIndex { get; set; }

        public DataManagerStrings DataManagerStrings => App.AppStrings.DataManagers;

        #endregion

        #region ReadWriteHelpFileIndex

        /// <summary>
        /// Overwrites the index file with the whole dictionary; failures are only logged, so the
        /// file on disk can lag behind the in-memory index.
        /// </summary>
        async Task SaveHelpFileIndexAsync()
        {
            try
            {
                App.LogDebugMessage("HelpFileManager: SaveHelpFileIndex started");
                string indexJson = JsonConvert.SerializeObject(HelpFileIndex);
                string helpFileDirectory = (await GetHelpFileFolderAsync()).Path;
                string helpFileIndexFilePath = Path.Combine(helpFileDirectory, HelpFileIndexFile);
                if (!System.IO.File.Exists(helpFileIndexFilePath))
                {
                    File.CreateText(helpFileIndexFilePath).Dispose();
                }
                System.IO.File.WriteAllText(helpFileIndexFilePath, indexJson);
                App.LogDebugMessage("HelpFileManager: SaveHelpFileIndex completed");
            }
            catch (Exception ex)
            {
                App.LogDebugMessage("HelpFileManager: SaveHelpFileIndex error thrown: " + ex.Message);
            }
        }

        void ReadHelpFileIndex()
        {
            // The loader runs on a thread-pool thread and is waited on there, so its continuations
            // don't need the calling thread's synchronization context; its own catch keeps read
            // errors from surfacing through Wait.
            Task.Run(() => { return GetHelpFileIndexAsync(); }).Wait();
        }

        #endregion

        #region PDFFile

        /// <summary>
        /// Any exception, including a missing help folder, ends in a generic "unable to display"
        /// message instead of propagating.
        /// </summary>
        public async Task LoadPDFFileIntoViewer(string languageCode)
        {
            try
            {
                HelpFileVersionDTO currentVersion = null;
                // A cached entry is opened as-is; this path neither checks for a newer version nor
                // confirms the file still exists.
                if (HelpFileIndex.ContainsKey(languageCode))
                {
                    currentVersion = HelpFileIndex[languageCode];
                    
                    string filePath = (await GetHelpFileFolderForLanguageCodeAsync(currentVersion.FileLanguage)).Path;
                    App.OpenPdfFile(Path.Combine(filePath, currentVersion.FileName), currentVersion.FileName);
                }
                else
                {
                    if (App.IsOnline)
                    {
                        // The key is absent here, so CheckHelpFileVersion sees no current version
                        // and returns true only after a successful download has added the entry,
                        // which makes the indexer below safe to read.
                        bool gotFile = await CheckHelpFileVersion(languageCode);
                        if (gotFile)
                        {
                            currentVersion = HelpFileIndex[languageCode];

                            string filePath = (await GetHelpFileFolderForLanguageCodeAsync(currentVersion.FileLanguage)).Path;
                            App.OpenPdfFile(Path.Combine(filePath, currentVersion.FileName), currentVersion.FileName);
                        }
                        else
                        {
                            await App.ShowMessageAsync(DataManagerStrings.UnableToFindHelpFileWithLanguageCode + languageCode, DataManagerStrings.RCloudHelpFile);
                        }
                    }
                    else
                    {
                        await App.ShowMessageAsync(DataManagerStrings.UnableToFindHelpFileWithLanguageCode + languageCode, DataManagerStrings.RCloudHelpFile);
                    }
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage("HelpFileManager: LoadPDFFileIntoViewer exception thrown: " + ex.Message);
                await App.ShowMessageAsync(UnableToDisplayPDFFile, DataManagerStrings.RCloudHelpFile);
            }
        }

        /// <summary>
        /// Returns whether a local copy may be shown. When online with the latest record fetched, a
        /// newer version prompts the user. Downloading then yields true only on success, skipping
        /// yields true only if a copy is cached, and no newer version yields true. When online but
        /// the fetch fails, the result is false even with a cached copy. When offline, the result
        /// is true only with a cached copy.
        /// </summary>
        public async Task<bool> CheckHelpFileVersion(string languageCode)
        {
            App.LogDebugMessage("HelpFileManager: CheckHelpFileVersion started");

            HelpFileVersionDTO currentVersion = null;
            bool okToDisplayHelpFile = false;
            if (HelpFileIndex.ContainsKey(languageCode))
            {
                currentVersion = HelpFileIndex[languageCode];
            }

            if (App.IsOnline)
            {
                // Null when the service call failed; the message has already been shown and
                // okToDisplayHelpFile stays false.
                HelpFileVersionDTO latestVersion = await GetLatestVersionDTOAsync(languageCode);
                if (latestVersion != null)
                {
                    if (NeedToDownloadLatestVersion(currentVersion, latestVersion))
                    {
                        string message = DataManagerStrings.ANewVersionOfRCloudHelpAvailable;
                        // With nothing cached, the prompt says a download is needed rather than
                        // offering an update.
                        if (currentVersion == null)
                        {
                            message = DataManagerStrings.TheRCLoudHelpFileNeedsToDownload;
                        }

                        string result = await App.ShowMessageAsync(message, DataManagerStrings.RCloudHelpFile, new DialogService.DialogCommand(DataManagerStrings.DownloadNow), new DialogService.DialogCommand(DataManagerStrings.SkipDownload));
                        // The dialog result is matched against the button label text, so any other
                        // result, including the skip button, takes the else branch.
                        if (result == DataManagerStrings.DownloadNow)
                        {
                            // A failed download leaves the index untouched and returns false, even
                            // if an older copy is cached.
                            bool success = await GetHelpFileAsync(latestVersion);
                            if (success)
                            {
                                // The entry is keyed by the requested code, while the file sits in
                                // the folder named by the record's FileLanguage, which
                                // LoadPDFFileIntoViewer uses to rebuild the path.
                                if (HelpFileIndex.ContainsKey(languageCode))
                                {
                                    HelpFileIndex[languageCode] = latestVersion;
                                }
                                else
                                {
                                    HelpFileIndex.Add(languageCode, latestVersion);
                                }
                                // Persisting here lets the next constructor find the new file.
                                await SaveHelpFileIndexAsync();

                                okToDisplayHelpFile = true;
                            }
                        }
                        else
                        {
                            if (currentVersion != null)
                            {
                                okToDisplayHelpFile = true;
                            }
                            else
                            {
                                okToDisplayHelpFile = false;
                            }
                        }
                    }
                    else
                    {
                        okToDisplayHelpFile = true;
                    }
                }
            }
            else
            {
                if (currentVersion != null)
                {
                    okToDisplayHelpFile = true;
                }
                else
                {
                    okToDisplayHelpFile = false;
                    await App.ShowMessageAsync(DataManagerStrings.UnableToDisplayHelpOfflineNoCachedVersion, DataManagerStrings.RCloudHelpFile);
                }
            }

            App.LogDebugMessage("HelpFileManager: CheckHelpFileVersion completed");
            return okToDisplayHelpFile;
        }

        /// <summary>
        /// Downloads into the language subfolder named by the record's FileLanguage and shows its
        /// own failure message, so callers only need the returned flag.
        /// </summary>
        async Task<bool> GetHelpFileAsync(HelpFileVersionDTO latestVersion)
        {
            App.LogDebugMessage("HelpFileManager: GetHelpFile started");

            ICrossFolderInfo languageFolder = await GetHelpFileFolderForLanguageCodeAsync(latestVersion.FileLanguage);

            bool downloadedSuccessfully;
            var downloadResult = await _helpFileServices.DownloadHelpFile(languageFolder.Path, latestVersion);
            if (downloadResult.Result == WebApiResultEnum.Success)
            {
                downloadedSuccessfully = true;
            }
            else
            {
                downloadedSuccessfully = false;
                await App.ShowMessageAsync(DataManagerStrings.UnableToDownloadHelpFile, DataManagerStrings.RCloudHelpFile);
            }

            App.LogDebugMessage("HelpFileManager: GetHelpFile completed");
            return downloadedSuccessfully;
        }

        /// <summary>
        /// A missing current version always needs a download; otherwise only a strictly later
        /// published time does. For example, cached and latest both published at 10:00 gives false,
        /// while latest at 11:00 gives true.
        /// </summary>
        bool NeedToDownloadLatestVersion(HelpFileVersionDTO currentVersion, HelpFileVersionDTO latestVersion)
        {
            App.LogDebugMessage("HelpFileManager: NeedToDownloadLatestVersion started");

            bool needToDownload;
            if (currentVersion != null)
            {
                if (latestVersion.PublishedDateTime > currentVersion.PublishedDateTime)
                {
                    needToDownload = true;
                }
                else
                {
                    needToDownload = false;
                }
            }
            else
            {
                needToDownload = true;
            }

            App.LogDebugMessage("HelpFileManager: NeedToDownloadLatestVersion completed");
            return needToDownload;
        }

        /// <summary>
        /// The service call is synchronous and is passed the current local time. Any non-success
        /// result shows a message and returns null.
        /// </summary>
        async Task<HelpFileVersionDTO> GetLatestVersionDTOAsync(string languageCode)
        {
            App.LogDebugMessage("HelpFileManager: GetLatestVersionDTO started");

            HelpFileVersionDTO latestVersion = null;
            WebApiResult<HelpFileVersionDTO> getLatestVersionResult = _helpFileServices.GetLastHelpFileVersion(languageCode, DateTime.Now);

            if (getLatestVersionResult.Result == WebApiResultEnum.Success)
            {
                latestVersion = getLatestVersionResult.DTO;
            }
            else
            {
                await App.ShowMessageAsync(DataManagerStrings.UnableToFindHelpFileWithLanguageCode, DataManagerStrings.RCloudHelpFile);
            }

            App.LogDebugMessage("HelpFileManager: GetLatestVersionDTO completed");
            return latestVersion;
        }

        /// <summary>
        /// Returns null when the user folder path is empty or the folder can't be found. Callers
        /// read .Path on the result directly, so a null surfaces as an exception in them.
        /// </summary>
        async Task<ICrossFolderInfo> GetHelpFileFolderAsync()
        {
            App.LogDebugMessage("HelpFileManager: GetHelpFileFolderAsync started");
            ICrossFolderInfo helpFileFolder = null;
            string applicationFormFolderPath = UserDataManager.TryGetUserFolderPath();
            if (!string.IsNullOrEmpty(applicationFormFolderPath))
            {
                var userFolder = await FileHelpers.TryGetFolderFromPathAsync(applicationFormFolderPath);
                if (userFolder != null)
                {
                    // An existing help folder is reused; otherwise it is created under the user
                    // folder.
                    helpFileFolder = await userFolder.TryGetFolderAsync(HelpFileDirectory);
                    if (helpFileFolder == null)
                    {
                        helpFileFolder = await userFolder.CreateFolderAsync(HelpFileDirectory);
                    }
                }
            }

            App.LogDebugMessage("HelpFileManager: GetHelpFileFolderAsync completed");
            return helpFileFolder;
        }

        async Task<ICrossFolderInfo> GetHelpFileFolderForLanguageCodeAsync(string languageCode)
        {
            App.LogDebugMessage("HelpFileManager: GetHelpFileDirectoryForLanguageCode started");
            ICrossFolderInfo helpFileFolder = await GetHelpFileFolderAsync();
            // The language code names a subfolder beneath the help-file folder.
            ICrossFolderInfo languageHelpFileFolder = await helpFileFolder.CreateFolderAsync(languageCode);
            App.LogDebugMessage("HelpFileManager: GetHelpFileDirectoryForLanguageCode completed");
            return languageHelpFileFolder;
        }

        async Task GetHelpFileIndexAsync()
        {
            App.LogDebugMessage("HelpFileManager: GetHelpFileIndex started");

            try
            {
                // The dictionary is reset first, so on a first run, where the index file doesn't
                // exist and ReadAllText throws, the exception is logged and the index stays empty.
                HelpFileIndex = new Dictionary<string, HelpFileVersionDTO>();
                string helpFileDirectory = (await GetHelpFileFolderAsync()).Path;
                string indexJson = System.IO.File.ReadAllText(Path.Combine(helpFileDirectory, HelpFileIndexFile));
                // A blank index file also leaves the empty dictionary in place.
                if (!string.IsNullOrWhiteSpace(indexJson))
                {
                    HelpFileIndex = JsonConvert.DeserializeObject<Dictionary<string, HelpFileVersionDTO>>(indexJson);
                }
                App.LogDebugMessage("HelpFileManager: GetHelpFileIndex completed");
            }
            catch (Exception ex)
            {
                App.LogDebugMessage("HelpFileManager: GetHelpFileIndex exception thrown: " + ex.Message);
            }
        }

        #endregion
    }
}
