/*
 * Provides the text for fan-test results, certificates, photos and report sharing, each property
 * calling LocalizationManager.Translate with a fixed key on every read. Strings used only on iOS
 * are reached through the readonly IOS field, and strings that take a serial, test name or address
 * go through OneParameter, whose methods pass that value to the TranslateHelper base.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class FanTestStrings
    {
        public string AccuracyLevelInvalid => LocalizationManager.Translate("AccuracyLevelInvalid");
        public string AccuracyLevelReduced => LocalizationManager.Translate("AccuracyLevelReduced");
        public string AccuracyLevelStandard => LocalizationManager.Translate("AccuracyLevelStandard");

        public string CalibrationCertificates => LocalizationManager.Translate("CalibrationCertificates");
        public string CertificateFileDownloadError => LocalizationManager.Translate("CertificateFileDownloadError");
        public string CopyExportId => LocalizationManager.Translate("CopyExportId");

        public string DownloadPhotos => LocalizationManager.Translate("DownloadPhotos");

        public string ExportId => LocalizationManager.Translate("ExportId");
        public string Email => LocalizationManager.Translate("Email");

        public string FanCertificate => LocalizationManager.Translate("FanCertificate");
        public string GaugeCertificate => LocalizationManager.Translate("GaugeCertificate");

        public string InternetConnectionRequiredTryAgain => LocalizationManager.Translate("InternetConnectionRequiredTryAgain");

        /// <summary>
        /// Uses the same "NoInternet" key as EquipmentSetupStrings.NoInternet, so both read the
        /// same entry.
        /// </summary>
        public string NoInternet => LocalizationManager.Translate("NoInternet");

        /// <summary>
        /// Reads the "Print1" entry rather than "Print"; keep the suffix when moving or renaming
        /// this member.
        /// </summary>
        public string Print => LocalizationManager.Translate("Print1");
        public string PrintSaveReport => LocalizationManager.Translate("PrintSaveReport");

        public string Reload => LocalizationManager.Translate("Reload");
        public string SelsatoFanCertificateDisclaimer => LocalizationManager.Translate("SelsatoFanCertificateDisclaimer");

        public string Share => LocalizationManager.Translate("Share");
        public string ShowOnMap => LocalizationManager.Translate("ShowOnMap");

        public string TestPhotos => LocalizationManager.Translate("TestPhotos");
        public string TestReport => LocalizationManager.Translate("TestReport");

        public string Unknown => LocalizationManager.Translate("Unknown");

        public string ViewPhotos => LocalizationManager.Translate("ViewPhotos");

        // iOS UI TEXT
        public readonly IOSUIStrings IOS = new IOSUIStrings();
        public class IOSUIStrings
        {
            public string MustBeOnline => LocalizationManager.Translate("MustBeOnline");
            /// <summary>
            /// Same "Share" key as the outer Share property, so IOS.Share and Share give the same
            /// text.
            /// </summary>
            public string Share => LocalizationManager.Translate("Share");
            public string ShareTestResults => LocalizationManager.Translate("ShareTestResults");
            public string UnableToCreatePDF => LocalizationManager.Translate("UnableToCreatePDF");
        }

        // One parameter strings
        public OneParamStrings OneParameter = new OneParamStrings();
        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// The serial is passed unchanged with the key; the two certificate methods differ only
            /// in the key they use.
            /// </summary>
            public string FanCertificateForSerialNotFound(string fanSerial) => TranslateOneParamString("FanCertificateForSerialNotFound", fanSerial);
            public string GaugeCertificateForSerialNotFound(string gaugeSerial) => TranslateOneParamString("GaugeCertificateForSerialNotFound", gaugeSerial);
            /// <summary>
            /// The X suffix appears only in the method name; the key passed is
            /// "TechniciansVerifiedLocationForTest".
            /// </summary>
            public string TechniciansVerifiedLocationForTestX(string testName) => TranslateOneParamString("TechniciansVerifiedLocationForTest", testName);
            public string VerifiedLocationOfAddressX(string address) => TranslateOneParamString("VerifiedLocationOfAddress", address);
        }
    }
}
