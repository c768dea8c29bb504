/*
 * Supplies localized strings whose keys cover photos, calibration certificates, saving, uploading
 * and the results summary. Each plain property calls LocalizationManager.Translate with a fixed
 * key on every read. Messages that take one value are methods on the nested OneParamStrings, which
 * forwards to TranslateOneParamString from TranslateHelper. A few iOS-only strings sit in the
 * nested IOSUIStrings. Both helpers are created with each TestResultsStrings instance and reached
 * through its IOS and OneParameter fields.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class TestResultsStrings
    {
		/// <summary>
		/// Every plain property in this class uses its own name as the key. AreYouSureCancelTest,
		/// CancelTest and InternetConnectionRequiredTryAgain also back the same-named properties of
		/// TestLocationStrings.
		/// </summary>
		public string AddPhoto =>
			LocalizationManager.Translate("AddPhoto");
		public string AddPhotos =>
			LocalizationManager.Translate("AddPhotos");
		public string AreYouSureCancelTest =>
			LocalizationManager.Translate("AreYouSureCancelTest");
		public string CalibrationCertificates =>
			LocalizationManager.Translate("CalibrationCertificates");
		public string CancelTest =>
			LocalizationManager.Translate("CancelTest");
		public string CertificateFileDownloadError =>
			LocalizationManager.Translate("CertificateFileDownloadError");
		public string ComplianceSummary =>
			LocalizationManager.Translate("ComplianceSummary");
		public string Confirmed =>
			LocalizationManager.Translate("Confirmed");
		public string CouldntConnectToUpload =>
			LocalizationManager.Translate("CouldntConnectToUpload");
		public string CouldntUpload =>
			LocalizationManager.Translate("CouldntUpload");
		public string DM32WifiUploadErrorTip =>
			LocalizationManager.Translate("DM32WifiUploadErrorTip");
		public string EnterNameForTest =>
			LocalizationManager.Translate("EnterNameForTest");
		public string EnterTestNotesHere =>
			LocalizationManager.Translate("EnterTestNotesHere");
		public string ErrorCollectingtestData =>
			LocalizationManager.Translate("ErrorCollectingtestData");
		public string FanCertificate =>
			LocalizationManager.Translate("FanCertificate");
		public string FiftyCharsMax =>
			LocalizationManager.Translate("FiftyCharsMax");
		public string GaugeCertificate =>
			LocalizationManager.Translate("GaugeCertificate");
		public string InternetConnectionRequiredTryAgain =>
			LocalizationManager.Translate("InternetConnectionRequiredTryAgain");
		public string MustIncludeNameForTest =>
			LocalizationManager.Translate("MustIncludeNameForTest");
		public string NoInternet =>
			LocalizationManager.Translate("NoInternet");
		public string NoPhotosAdded =>
			LocalizationManager.Translate("NoPhotosAdded");
		public string NotConfirmed =>
			LocalizationManager.Translate("NotConfirmed");
		public string NoteThisIsForPersonalVerificationOnly =>
			LocalizationManager.Translate("NoteThisIsForPersonalVerificationOnly");
		public string OnlineStatusChanged =>
			LocalizationManager.Translate("OnlineStatusChanged");
		public string OnlySixPhotos =>
			LocalizationManager.Translate("OnlySixPhotos");
		public string PhotoLimitReached =>
			LocalizationManager.Translate("PhotoLimitReached");
		public string PhotosToUpload6Max =>
		LocalizationManager.Translate("PhotosToUpload6Max");
		public string RcloudCouldntOpenFileFromPath =>
			LocalizationManager.Translate("RcloudCouldntOpenFileFromPath");
		public string RemoveSelected =>
			LocalizationManager.Translate("RemoveSelected");
		public string ReportPreview =>
			LocalizationManager.Translate("ReportPreview");
		public string SelsatoFanCertificateDisclaimer =>
			LocalizationManager.Translate("SelsatoFanCertificateDisclaimer");
		public string SavingTest =>
			LocalizationManager.Translate("SavingTest");
		public string SelectPhotoForTest =>
			LocalizationManager.Translate("SelectPhotoForTest");
		public string SomethingWrongTestNotSaved =>
			LocalizationManager.Translate("SomethingWrongTestNotSaved");
		public string Submit =>
			LocalizationManager.Translate("Submit");
		public string TestDataPhotosSaved =>
			LocalizationManager.Translate("TestDataPhotosSaved");
		public string TestDataSavedPhotoError =>
			LocalizationManager.Translate("TestDataSavedPhotoError");
		public string TestDataSavedSuccessfully =>
			LocalizationManager.Translate("TestDataSavedSuccessfully");
		public string TestNotes =>
			LocalizationManager.Translate("TestNotes");
		public string TestResultsSummary =>
			LocalizationManager.Translate("TestResultsSummary");
		public string TestSaveError =>
			LocalizationManager.Translate("TestSaveError");
		public string TheFollowingErrorsFoundWithTest =>
			LocalizationManager.Translate("TheFollowingErrorsFoundWithTest");
		public string TryMovingFileTryAgain =>
			LocalizationManager.Translate("TryMovingFileTryAgain");
		public string YourTestDataSavedLocally =>
			LocalizationManager.Translate("YourTestDataSavedLocally");

		public readonly IOSUIStrings IOS = new IOSUIStrings();
		/// <summary>
		/// Unlike IOS, this field is not readonly, so code holding the outer object can replace it
		/// with another OneParamStrings instance after construction.
		/// </summary>
		public OneParamStrings OneParameter = new OneParamStrings();
		#region iOS-specific names
		/// <summary>
		/// EmailSubject, ErrorMessage and SharePDF look up differently named keys:
		/// EmailTestSubjectText, UnableToSharePdf and ShareTestResults. Match on the key literal,
		/// not the property name, when changing resources.
		/// </summary>
		public class IOSUIStrings
		{
			public string EmailSubject =>
				LocalizationManager.Translate("EmailTestSubjectText");
			public string ErrorMessage =>
				LocalizationManager.Translate("UnableToSharePdf");
			public string NoPhotosForTest =>
				LocalizationManager.Translate("NoPhotosForTest");
			public string NoPhotosHeader =>
				LocalizationManager.Translate("NoPhotosHeader");
			public string SharePDF =>
				LocalizationManager.Translate("ShareTestResults");
			public string UnableToCreatePDF =>
				LocalizationManager.Translate("UnableToCreatePDF");
		}
		#endregion

		public class OneParamStrings : TranslateHelper
		{
			/// <summary>
			/// The serial is taken as a string and passed as the single argument after the key.
			/// Callers holding a numeric serial must convert it first.
			/// </summary>
			public string FanCertificateForSerialNotFound(string fanSerial) =>
				TranslateOneParamString("FanCertificateForSerialNotFound", fanSerial);
			public string GaugeCertificateForSerialNotFound(string gaugeSerial) =>
				TranslateOneParamString("GaugeCertificateForSerialNotFound", gaugeSerial);
			public string TestDataNotSavedMessage(string message) =>
					TranslateOneParamString("TestDataNotSavedMessage", message);
		}
	}
}
