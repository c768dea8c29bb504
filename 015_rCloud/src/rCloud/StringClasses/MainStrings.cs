/*
 * Exposes the app's main on-screen text as properties that call LocalizationManager.Translate with
 * a fixed key on every read, so nothing is cached and each access returns whatever that key
 * translates to at that moment. The strings sit in three places: properties directly on
 * MainStrings, a nested IOSUIStrings instance held in the IOS field, and a nested OneParamStrings
 * instance held in OneParameter. The OneParamStrings methods take one string argument and pass it,
 * with a key, to TranslateOneParamString inherited from TranslateHelper. None of these classes
 * keep state beyond the two field instances, so members can be read in any order.
 */
using System;
using PrilaVel;

namespace rCloud.StringClasses
{
	/// <summary>
	/// Main class for containing UI-specific strings for iOS/Android platforms
	/// </summary>
	public class MainStrings
	{
		/// <summary>
		/// UI Strings specific to the iOS implementation
		/// </summary>
		public class IOSUIStrings
		{
			/// <summary>
			/// Each getter here passes a key equal to its own name, so reading More translates
			/// "More". The class has no fields, so every instance gives the same results.
			/// </summary>
			public string More { get { return LocalizationManager.Translate("More"); } }
			public string NewVersionTitle { get { return LocalizationManager.Translate("NewVersionTitle"); } }
			public string OfflineUploadNeeded { get { return LocalizationManager.Translate("OfflineUploadNeeded"); } }
			public string OfflineCannotUpload { get { return LocalizationManager.Translate("OfflineCannotUpload"); } }
		}

		/// <summary>
		/// Access to all non-formatted strings
		/// </summary>
		public string A2ACancelTest { get { return LocalizationManager.Translate("A2ACancelTest"); } }

		/// <summary>
		/// In most of this list the property name and the key string are identical, so a new entry
		/// usually copies its name into the Translate call. The lookup uses only the key, so
		/// renaming a property alone does not change the text it returns.
		/// </summary>
		public string A2ACorruptData { get { return LocalizationManager.Translate("A2ACorruptData"); } }
		public string A2ACurrentlyBusy { get { return LocalizationManager.Translate("A2ACurrentlyBusy"); } }
		public string A2ACurrentlyRunningATest {  get { return LocalizationManager.Translate("A2ACurrentlyRunningATest"); } }
		public string A2ANotSupported { get { return LocalizationManager.Translate("A2ANotSupported"); } }
		public string A2ASettingUpTest { get { return LocalizationManager.Translate("A2ASettingUpTest"); } }
		public string A2ATestRequestReceived { get { return LocalizationManager.Translate("A2ATestRequestReceived"); } }
		public string A2AWrongUser { get { return LocalizationManager.Translate("A2AWrongUser"); } }
		public string AddEquipment { get { return LocalizationManager.Translate("AddEquipment"); } }
		public string Address { get { return LocalizationManager.Translate("Address"); } }
		public string AddressFilter { get { return LocalizationManager.Translate("AddressFilter"); } }
		public string AppLog { get { return LocalizationManager.Translate("AppLog"); } }
		public string ApplyUpdatesNowQ { get { return LocalizationManager.Translate("ApplyUpdatesNowQ"); } }
		public string AppUpdateAvailable { get { return LocalizationManager.Translate("AppUpdateAvailable"); } }
		public string AreYouSure { get { return LocalizationManager.Translate("AreYouSure"); } }
		public string AutoLoginFailed { get { return LocalizationManager.Translate("AutoLoginFailed"); } }
		public string BackgroundSyncInProgress { get { return LocalizationManager.Translate("BackgroundSyncInProgress"); } }
		/// <summary>
		/// The four BackgroundSyncMessageLine keys are separate entries, so each line of that
		/// message is translated and read independently rather than coming from a single key.
		/// </summary>
		public string BackgroundSyncMessageLine1 { get { return LocalizationManager.Translate("BackgroundSyncMessageLine1"); } }
		public string BackgroundSyncMessageLine2 { get { return LocalizationManager.Translate("BackgroundSyncMessageLine2"); } }
		public string BackgroundSyncMessageLine3 { get { return LocalizationManager.Translate("BackgroundSyncMessageLine3"); } }
		public string BackgroundSyncMessageLine4 { get { return LocalizationManager.Translate("BackgroundSyncMessageLine4"); } }
		public string CheckingNetwork { get { return LocalizationManager.Translate("CheckingNetwork"); } }
		public string CheckYourConnectionAndReload { get { return LocalizationManager.Translate("CheckYourConnectionAndReload"); } }
		public string CityStateEtc { get { return LocalizationManager.Translate("CityStateEtc"); } }
		public string ClickHereToUpdate { get { return LocalizationManager.Translate("ClickHereToUpdate"); } }
		public string CouldntReconnectToGauge { get { return LocalizationManager.Translate("CouldntReconnectToGauge"); } }
		public string CreateNewTest { get { return LocalizationManager.Translate("CreateNewTest"); } }
		public string DefaultBusyText { get { return LocalizationManager.Translate("DefaultBusyText"); } }
		public string Discard { get { return LocalizationManager.Translate("Discard"); } }
		public string DoNotShowWarningAgain { get { return LocalizationManager.Translate("DoNotShowWarningAgain"); } }
		public string ErrorSyncingData { get { return LocalizationManager.Translate("ErrorSyncingData"); } }
		public string Filter { get { return LocalizationManager.Translate("Filter"); } }
		public string Grid { get { return LocalizationManager.Translate("Grid"); } }
		public string Help { get { return LocalizationManager.Translate("Help"); } }
		public string ItIsRecommendedConnectedToWiFi { get { return LocalizationManager.Translate("ItIsRecommendedConnectedToWiFi"); } }
		public string Last { get { return LocalizationManager.Translate("Last"); } }
		public string LastTest { get { return LocalizationManager.Translate("LastTest"); } }
		public string Loading { get { return LocalizationManager.Translate("Loading"); } }
		/// <summary>
		/// Loading and LoadingData are distinct keys, so each can carry its own wording even though
		/// the names are close.
		/// </summary>
		public string LoadingData { get { return LocalizationManager.Translate("LoadingData"); } }
		public string LocationDisabledDialogWarning { get { return LocalizationManager.Translate("LocationDisabledDialogWarning"); } }
		public string LoggingErrorReport { get { return LocalizationManager.Translate("LoggingErrorReport"); } }
		public string List { get { return LocalizationManager.Translate("List"); } }
		public string Map { get { return LocalizationManager.Translate("Map"); } }
		public string MapUnavailable { get { return LocalizationManager.Translate("MapUnavailable"); } }
		public string MapViewError { get { return LocalizationManager.Translate("MapViewError"); } }
		public string MobileHotspotAddress { get { return LocalizationManager.Translate("MobileHotspotAddress"); } }
        public string MostRecent { get { return LocalizationManager.Translate("MostRecent"); } }
        public string MyProfile { get { return LocalizationManager.Translate("MyProfile"); } }
		public string MyTests { get { return LocalizationManager.Translate("MyTests"); } }
		public string NetworkChangedCheckingConnection { get { return LocalizationManager.Translate("NetworkChangedCheckingConnection"); } }
		public string NetworkError {	get { return LocalizationManager.Translate("NetworkError"); } }
		public string NewTest { get { return LocalizationManager.Translate("NewTest"); } }
		public string NewTestAtThisLocation { get { return LocalizationManager.Translate("NewTestAtThisLocation"); } }
		public string NewTestLocation { get { return LocalizationManager.Translate("NewTestLocation"); } }
		/// <summary>
		/// NoEquipmentFoundLine1 and NoEquipmentFoundLine2 follow the same numbered-line pattern,
		/// with one key per line.
		/// </summary>
		public string NoEquipmentFoundLine1 { get { return LocalizationManager.Translate("NoEquipmentFoundLine1"); } }
		public string NoEquipmentFoundLine2 { get { return LocalizationManager.Translate("NoEquipmentFoundLine2"); } }
		public string NoInternet { get { return LocalizationManager.Translate("NoInternet"); } }
		public string NoSavedFansFound { get { return LocalizationManager.Translate("NoSavedFansFound"); } }
		public string NotConnected { get { return LocalizationManager.Translate("NotConnected"); } }
		public string NotNow { get { return LocalizationManager.Translate("NotNow"); } }
		public string NoTestsFound { get { return LocalizationManager.Translate("NoTestsFound"); } }
		public string NoTestsFoundTapToGetStarted { get { return LocalizationManager.Translate("NoTestsFoundTapToGetStarted"); } }
		public string OfflineSignout { get { return LocalizationManager.Translate("OfflineSignout"); } }
		public string OfflineSignoutWarning1 { get { return LocalizationManager.Translate("OfflineSignoutWarning1"); } }
		public string OfflineSignoutWarning2 { get { return LocalizationManager.Translate("OfflineSignoutWarning2"); } }
		/// <summary>
		/// RCloud is the one property on MainStrings that skips Translate and returns the literal
		/// "rCloud", so it reads the same whatever language is active.
		/// </summary>
		public string RCloud { get { return "rCloud"; } }
		public string RCloudIsOfflineNoUserSignedIn { get { return LocalizationManager.Translate("RCloudIsOfflineNoUserSignedIn"); } }
		public string ReconnectingToGauge { get { return LocalizationManager.Translate("ReconnectingToGauge"); } }
		public string Refresh { get { return LocalizationManager.Translate("Refresh"); } }
		public string ReloadingAllData { get { return LocalizationManager.Translate("ReloadingAllData"); } }
		public string Resume { get { return LocalizationManager.Translate("Resume"); } }
		public string ResumeAutoTest { get { return LocalizationManager.Translate("ResumeAutoTest"); } }
		/// <summary>
		/// ResumingAutotest looks up the key "Resuming", not a key matching its name, so it returns
		/// whatever "Resuming" translates to. Renaming the property or the key must keep this
		/// pairing intact.
		/// </summary>
		public string ResumingAutotest { get { return LocalizationManager.Translate("Resuming"); } }
		public string ReSync { get { return LocalizationManager.Translate("ReSync"); } }
		public string ReSyncAllData { get { return LocalizationManager.Translate("ReSyncAllData"); } }
		/// <summary>
		/// ReSync, ReSyncAllData and ResyncingWillDeleteAllData are three separate keys, so each
		/// piece of resync wording is translated on its own.
		/// </summary>
		public string ResyncingWillDeleteAllData { get { return LocalizationManager.Translate("ResyncingWillDeleteAllData"); } }
		public string RetrievingSavedTestData { get { return LocalizationManager.Translate("RetrievingSavedTestData"); } }
		public string SignOut { get { return LocalizationManager.Translate("SignOut"); } }
		public string SomethingWentWrongMapView { get { return LocalizationManager.Translate("SomethingWentWrongMapView"); } }
		public string Sort { get { return LocalizationManager.Translate("Sort"); } }
		public string SyncError { get { return LocalizationManager.Translate("SyncError"); } }
		public string SyncInProgress { get { return LocalizationManager.Translate("SyncInProgress"); } }
		public string TapToViewTests { get { return LocalizationManager.Translate("TapToViewTests"); } }
		public string TestResumeError { get { return LocalizationManager.Translate("TestResumeError"); } }
		public string Tests { get { return LocalizationManager.Translate("Tests"); } }
		public string UnableToContactRcloudService { get { return LocalizationManager.Translate("UnableToContactRcloudService"); } }
		public string UnableToRecoverTest { get { return LocalizationManager.Translate("UnableToRecoverTest"); } }
		public string UploadingOfflineTests { get { return LocalizationManager.Translate("UploadingOfflineTests"); } }
		public string UploadOfflineTests { get { return LocalizationManager.Translate("UploadOfflineTests"); } }
		public string UploadTestsWhenOnline { get { return LocalizationManager.Translate("UploadTestsWhenOnline"); } }
		public string UserPreferences { get { return LocalizationManager.Translate("UserPreferences"); } }
		public string UsingNetwork { get { return LocalizationManager.Translate("UsingNetwork"); } }
		/// <summary>
		/// Version and VersionUnavailable are separate keys, so the label and its fallback text are
		/// worded independently.
		/// </summary>
		public string Version {get { return LocalizationManager.Translate("Version"); } }
		public string VersionUnavailable { get { return LocalizationManager.Translate("VersionUnavailable"); } }
		public string View {	get { return LocalizationManager.Translate("View"); } }
		/// <summary>
		/// This looks up the "ViewTests" key through Translate.
		/// </summary>
		public string ViewTests { get { return LocalizationManager.Translate("ViewTests"); } }
		/// <summary>
		/// These entries keep the same one-key-per-property pattern. The list is mostly
		/// alphabetical by property name, which is where a new entry would normally be inserted.
		/// </summary>
		public string YouHaveTestsManualUpload { get { return LocalizationManager.Translate("YouHaveTestsManualUpload"); } }
		public string YouHaveTestsNotUploaded { get { return LocalizationManager.Translate("YouHaveTestsNotUploaded"); } }
		public string YourPreviousTestWasPaused { get { return LocalizationManager.Translate("YourPreviousTestWasPaused"); } }
		public string YourSavedEquipmentStillSyncing { get { return LocalizationManager.Translate("YourSavedEquipmentStillSyncing"); } }

		/// <summary>
		/// Object to access all iOS-specific namespaced strings
		/// </summary>
		public readonly MainStrings.IOSUIStrings IOS = new MainStrings.IOSUIStrings();

		/// <summary>
		/// Object to access all strings requiring one parameter
		/// </summary>
		public OneParamStrings OneParameter = new OneParamStrings();
		/// <summary>
		/// Inherits TranslateHelper to get TranslateOneParamString. Each method pairs a fixed key
		/// with the single caller-supplied string and returns what that helper produces.
		/// </summary>
		public class OneParamStrings : TranslateHelper
		{
			/// <summary>
			/// The parameter names (requester, username) show what text the caller passes in. The
			/// method forwards it with the key unchanged.
			/// </summary>
			public string A2AAllowTest(string requester) { return TranslateOneParamString("A2AAllowTest", requester); }
			public string A2ADifferentUser(string username) { return TranslateOneParamString("A2ADifferentUser", username); }
			public string A2APreparingToStartTest(string requester) { return TranslateOneParamString("A2APreparingToStartTest", requester); }
			/// <summary>
			/// Every argument is a string, so a numeric value such as an update count must be
			/// converted by the caller first, for example FoundNUpdatesForSavedFans(3.ToString()).
			/// </summary>
			public string FoundNUpdatesForSavedFans(string updatesCount) { return TranslateOneParamString("FoundNUpdatesForSavedFans", updatesCount); }
			/// <summary>
			/// MyTestsFilteredByX drops the trailing X in its key and uses "MyTestsFilteredBy", so
			/// the method name and the key differ here.
			/// </summary>
			public string MyTestsFilteredByX(string filterString) { return TranslateOneParamString("MyTestsFilteredBy", filterString); }
			/// <summary>
			/// NTestsUploaded uses the key "NumTestsUploaded": the N in the method name maps to Num
			/// in the key.
			/// </summary>
			public string NTestsUploaded(string numTests) { return TranslateOneParamString("NumTestsUploaded", numTests); }
		}
	}
}
