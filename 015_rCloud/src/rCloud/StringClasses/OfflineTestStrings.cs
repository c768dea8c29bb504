/*
 * Exposes translated text for test upload, test deletion and address entry, laid out the same way
 * as MainStrings. Properties call LocalizationManager.Translate with a fixed key on every read,
 * with no caching. An IOSUIStrings instance is held in the IOS field. A OneParamStrings instance
 * is held in OneParameter, and its methods forward a key plus one string argument to
 * TranslateOneParamString from TranslateHelper. The nested classes share their names with the ones
 * in MainStrings but are separate types, and no call order is needed.
 */
using System;
using PrilaVel;

namespace rCloud.StringClasses
{
	/// <summary>
	/// Class for containing offline test UI strings for iOS/Android platforms
	/// </summary>
	public class OfflineTestStrings
	{
		/// <summary>
		/// UI Strings specific to the iOS implementation
		/// </summary>
		public class IOSUIStrings
		{
			/// <summary>
			/// As in MainStrings.IOSUIStrings, each getter uses its own name as the key and the
			/// class keeps no fields.
			/// </summary>
			public string Confidence { get { return LocalizationManager.Translate("Confidence"); } }
			public string FoundMatchingAddressInformation { get { return LocalizationManager.Translate("FoundMatchingAddressInformation"); } }
			public string ManualUpload { get { return LocalizationManager.Translate("ManualUpload"); } }
			public string StreetAddress { get { return LocalizationManager.Translate("StreetAddress"); } }
		}

		/// <summary>
		/// Access to all non-formatted strings
		/// </summary>
		public string AcceptAndSubmit { get { return LocalizationManager.Translate("AcceptAndSubmit"); } }
		public string AccuracyLevel { get { return LocalizationManager.Translate("AccuracyLevel"); } }
		/// <summary>
		/// Address reads the same key "Address" as MainStrings.Address, so a change to that key's
		/// translation shows through both properties.
		/// </summary>
		public string Address { get { return LocalizationManager.Translate("Address"); } }
		public string Address1 { get { return LocalizationManager.Translate("Address1"); } }
		public string Address2 { get { return LocalizationManager.Translate("Address2"); } }
		/// <summary>
		/// The tooltip text is stored under its own keys (Address1Tooltip, Address2Tooltip),
		/// separate from the label keys Address1 and Address2, so label and hint are translated
		/// independently.
		/// </summary>
		public string Address1Tooltip { get { return LocalizationManager.Translate("Address1Tooltip"); } }
		public string Address2Tooltip { get { return LocalizationManager.Translate("Address2Tooltip"); } }
		public string AddressCityStateEtcRequired { get { return LocalizationManager.Translate("AddressCityStateEtcRequired"); } }
		public string AddressCouldntBeVerified { get { return LocalizationManager.Translate("AddressCouldntBeVerified"); } }
		public string AdjustedFlow { get { return LocalizationManager.Translate("AdjustedFlow"); } }
		public string AllTestsUploaded { get { return LocalizationManager.Translate("AllTestsUploaded"); } }
		public string AreYouSureDeleteTests { get { return LocalizationManager.Translate("AreYouSureDeleteTests"); } }
		public string Attached { get { return LocalizationManager.Translate("Attached"); } }
		public string BuildingType { get { return LocalizationManager.Translate("BuildingType"); } }
		public string CantUploadWhileOffline { get { return LocalizationManager.Translate("CantUploadWhileOffline"); } }
		public string City { get { return LocalizationManager.Translate("City"); } }
		public string Country { get { return LocalizationManager.Translate("Country"); } }
		public string DeleteCorruptedTestData {get { return LocalizationManager.Translate("DeleteCorruptedTestData"); } }
		public string DeleteSelectedTests { get { return LocalizationManager.Translate("DeleteSelectedTests"); } }
		public string DuctTests {get { return LocalizationManager.Translate("DuctTests"); } }
		public string FoundLocations { get { return LocalizationManager.Translate("FoundLocations"); } }
		public string ImageUnavailable { get { return LocalizationManager.Translate("ImageUnavailable"); } }
		public string MfgHome { get { return LocalizationManager.Translate("MfgHome"); } }
		public string MultiPointTests { get { return LocalizationManager.Translate("MultiPointTests"); } }
		public string NewConstructionOrNotMapped { get { return LocalizationManager.Translate("NewConstructionOrNotMapped"); } }
		/// <summary>
		/// NumTestsCouldntUploadAutomatically takes no argument and goes straight through
		/// Translate, unlike the counted strings under OneParameter that receive a value.
		/// </summary>
		public string NumTestsCouldntUploadAutomatically { get { return LocalizationManager.Translate("NumTestsCouldntUploadAutomatically"); } }
		public string OfflineTests { get { return LocalizationManager.Translate("OfflineTests"); } }
		public string OneAddressFound { get { return LocalizationManager.Translate("OneAddressFound"); } }
		public string OneOrMoreTestsHaveCorruptData { get { return LocalizationManager.Translate("OneOrMoreTestsHaveCorruptData"); } }
		public string RcloudIsOffline { get { return LocalizationManager.Translate("RcloudIsOffline"); } }
		public string RepeatedSinglePointTests { get { return LocalizationManager.Translate("RepeatedSinglePointTests"); } }
		public string RequiredFields {get { return LocalizationManager.Translate("RequiredFields"); } }
		public string SearchAgain { get { return LocalizationManager.Translate("SearchAgain"); } }
		public string Searching { get { return LocalizationManager.Translate("Searching"); } }
		public string SinglePointTests { get { return LocalizationManager.Translate("SinglePointTests"); } }
		public string SomethingWrongCheckConnectionTryAgain { get { return LocalizationManager.Translate("SomethingWrongCheckConnectionTryAgain"); } }
		public string StandAlone { get { return LocalizationManager.Translate("StandAlone"); } }
		/// <summary>
		/// StateOrProvince, SuiteNumber and the neighbouring address-field keys each map one form
		/// field label to one key.
		/// </summary>
		public string StateOrProvince { get { return LocalizationManager.Translate("StateOrProvince"); } }
		public string SuiteNumber { get { return LocalizationManager.Translate("SuiteNumber"); } }
		public string SuiteNumberTooltip { get { return LocalizationManager.Translate("SuiteNumberTooltip"); } }
		/// <summary>
		/// TestDataNotSaved and TestDataNotSavedMessage are a pair of separate keys, so the short
		/// text and the longer message are translated independently.
		/// </summary>
		public string TestDataNotSaved {get { return LocalizationManager.Translate("TestDataNotSaved"); } }
		public string TestDataNotSavedMessage {get { return LocalizationManager.Translate("TestDataNotSavedMessage"); } }
		public string TestDataSavedToCloud { get { return LocalizationManager.Translate("TestDataSavedToCloud"); } }
		public string TestDeleted { get { return LocalizationManager.Translate("TestDeleted"); } }
		public string TestFan { get { return LocalizationManager.Translate("TestFan"); } }
		public string TestHasCorruptData { get { return LocalizationManager.Translate("TestHasCorruptData"); } }
		public string TheTestsBelowNeedManualUpload { get { return LocalizationManager.Translate("TheTestsBelowNeedManualUpload"); } }
		public string ToUploadYourTestCheckAddressEtc { get { return LocalizationManager.Translate("ToUploadYourTestCheckAddressEtc"); } }
		public string UnableToFindMatchingLocationsCheckAddressEtc { get { return LocalizationManager.Translate("UnableToFindMatchingLocationsCheckAddressEtc"); } }
		/// <summary>
		/// Unknown is a plain key lookup with no argument, so its text does not depend on the value
		/// it stands in for.
		/// </summary>
		public string Unknown { get { return LocalizationManager.Translate("Unknown"); } }
		public string Unit { get { return LocalizationManager.Translate("Unit"); } }
		public string Upload {get { return LocalizationManager.Translate("Upload"); } }
		public string UploadAll {get { return LocalizationManager.Translate("UploadAll"); } }
		public string UploadTests { get { return LocalizationManager.Translate("UploadTests"); } }
		public string ViewOrEditDetails {get { return LocalizationManager.Translate("ViewOrEditDetails"); } }
		public string YearConstructed {get { return LocalizationManager.Translate("YearConstructed"); } }
		/// <summary>
		/// This is the last of the plain properties. Like the rest, it performs a fresh Translate
		/// call on each read.
		/// </summary>
		public string ZipOrPostalCode {get { return LocalizationManager.Translate("ZipOrPostalCode"); } }

		/// <summary>
		/// Object to access all iOS-specific namespaced strings
		/// </summary>
		public readonly OfflineTestStrings.IOSUIStrings IOS = new OfflineTestStrings.IOSUIStrings();

		/// <summary>
		/// Object to access all strings requiring one parameter
		/// </summary>
		public OneParamStrings OneParameter = new OneParamStrings();
		/// <summary>
		/// This is a distinct class from MainStrings.OneParamStrings despite the shared name. Both
		/// inherit TranslateHelper and forward a key plus one string to TranslateOneParamString.
		/// </summary>
		public class OneParamStrings:TranslateHelper
		{
			/// <summary>
			/// The unit methods take the unit label as an already-formed string and pass it as the
			/// single argument alongside their key.
			/// </summary>
			public string ElevationUnits(string elevationUnit) { return TranslateOneParamString("ElevationUnits", elevationUnit); }
			public string FloorAreaUnits(string areaUnit) { return TranslateOneParamString("FloorAreaUnits", areaUnit); }
			/// <summary>
			/// NAddressesFound uses the key "NumAddressesFound", so the N in the method name maps
			/// to Num in the key. A count must be converted to a string by the caller.
			/// </summary>
			public string NAddressesFound(string numAddresses) { return TranslateOneParamString("NumAddressesFound", numAddresses); }
			public string VolumeUnits(string volumeUnit) { return TranslateOneParamString("VolumeUnits", volumeUnit); }
			/// <summary>
			/// EnvelopeAreaUnits and FloorAreaUnits both take an area unit but use different keys,
			/// so each surrounding phrase can be worded separately.
			/// </summary>
			public string EnvelopeAreaUnits(string areaUnit) { return TranslateOneParamString("EnvelopeAreaUnits", areaUnit); }
		}
	}
}
