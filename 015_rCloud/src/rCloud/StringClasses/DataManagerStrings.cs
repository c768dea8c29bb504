/*
 * Supplies translated prompts and messages for cancelling a test, data sync problems, and
 * downloading or showing the help file. Each getter calls LocalizationManager.Translate with its
 * literal key on every read and stores nothing, so instances hold no state and can be created
 * freely. Every message here is fixed text; none takes an argument.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class DataManagerStrings
    {
        public string ANewVersionOfRCloudHelpAvailable { get { return LocalizationManager.Translate("ANewVersionOfRCloudHelpAvailable"); } }
        public string AreYouSureCancelTest { get { return LocalizationManager.Translate("AreYouSureCancelTest"); } }
        public string CancelTest { get { return LocalizationManager.Translate("CancelTest"); } }
        public string DataSyncError { get { return LocalizationManager.Translate("DataSyncError"); } }
        public string DownloadNow { get { return LocalizationManager.Translate("DownloadNow"); } }
        public string FoundRepairedLocalData { get { return LocalizationManager.Translate("FoundRepairedLocalData"); } }
        public string RCloudHelpFile { get { return LocalizationManager.Translate("RCloudHelpFile"); } }
        public string SkipDownload { get { return LocalizationManager.Translate("SkipDownload"); } }
        /// <summary>
        /// The key is read exactly as written, with the capitalisation RCLoud, which differs from
        /// the RCloud keys above.
        /// </summary>
        public string TheRCLoudHelpFileNeedsToDownload { get { return LocalizationManager.Translate("TheRCLoudHelpFileNeedsToDownload"); } }
        public string UnableToDisplayHelpOfflineNoCachedVersion { get { return LocalizationManager.Translate("UnableToDisplayHelpOfflineNoCachedVersion"); } }
        public string UnableToDownloadHelpFile { get { return LocalizationManager.Translate("UnableToDownloadHelpFile"); } }
        /// <summary>
        /// Returns only the translated text; this class fills in no language code.
        /// </summary>
        public string UnableToFindHelpFileWithLanguageCode { get { return LocalizationManager.Translate("UnableToFindHelpFileWithLanguageCode"); } }
    }
}
