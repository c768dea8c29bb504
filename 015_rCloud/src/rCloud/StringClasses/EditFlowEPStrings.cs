/*
 * Supplies the localized labels and range-error messages for editing flow equation parameters.
 * Fixed text is looked up by key through LocalizationManager on each read. Messages that embed
 * values go through two nested TranslateHelper subclasses: one takes a single argument, and the
 * other takes a minimum and a maximum. Those helpers are built once per EditFlowEPStrings instance
 * and handed out through read-only properties.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class EditFlowEPStrings
    {
        public string CalibrationDate { get { return LocalizationManager.Translate("CalibrationDate"); } }
        public string CertificateNumber { get { return LocalizationManager.Translate("CertificateNumber"); } }
        public string CustomFlowEquationParameters { get { return LocalizationManager.Translate("CustomFlowEquationParameters"); } }
        public string Edited { get { return LocalizationManager.Translate("Edited"); } }
        public string EditParameters { get { return LocalizationManager.Translate("EditParameters"); } }
        public string GRangeError { get { return LocalizationManager.Translate("GRangeError"); } }
        public string NRangeError { get { return LocalizationManager.Translate("NRangeError"); } }
        public string Range { get { return LocalizationManager.Translate("Range"); } }
        public string Reset { get { return LocalizationManager.Translate("Reset"); } }
        public string Revert { get { return LocalizationManager.Translate("Revert"); } }
        public string SelectKValuesUnit { get { return LocalizationManager.Translate("SelectKValuesUnit"); } }
        public string Undo { get { return LocalizationManager.Translate("Undo"); } }
        public string Unedited { get { return LocalizationManager.Translate("Unedited"); } }
        public string YouMustEnterCertNumber { get { return LocalizationManager.Translate("YouMustEnterCertNumber"); } }

        /// <summary>
        /// Both properties return the same instance on every read, because they only hand back the
        /// readonly fields below.
        /// </summary>
        public EditFlowEPStrings.OneParamStrings OneParameter { get { return _oneParameter; } }
        public EditFlowEPStrings.TwoParamStrings TwoParameter { get { return _twoParameter; } }

        /// <summary>
        /// Field initializers run when the object is constructed, before any property can be read,
        /// so the getters above never return null.
        /// </summary>
        private readonly EditFlowEPStrings.OneParamStrings _oneParameter = new EditFlowEPStrings.OneParamStrings();
        private readonly EditFlowEPStrings.TwoParamStrings _twoParameter = new EditFlowEPStrings.TwoParamStrings();

        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// Reads the key FanCalibration, not one named after the method, and passes the version
            /// string on as the single argument.
            /// </summary>
            public string FlowEquationParametersVersion(string version) { return TranslateOneParamString("FanCalibration", version); }
            public string CoefficientK(string K) { return TranslateOneParamString("CoefficientK", K); }
            public string ExponentN(string N) { return TranslateOneParamString("ExponentN", N); }
            /// <summary>
            /// Only the upper bound is passed, unlike the min-and-max errors in TwoParamStrings.
            /// </summary>
            public string KRangeError(string max) { return TranslateOneParamString("KRangeError", max); }
        }

        public class TwoParamStrings : TranslateHelper
        {
            /// <summary>
            /// Passes min then max to TranslateTwoParamString in that order, so callers must keep
            /// the same order; this holds for every method in this class.
            /// </summary>
            public string K1RangeError(string min, string max) { return TranslateTwoParamString("K1RangeError", min, max); }
            public string K3RangeError(string min, string max) { return TranslateTwoParamString("K3RangeError", min, max); }
            public string ARangeError(string min, string max) { return TranslateTwoParamString("ARangeError", min, max); }
            public string BRangeError(string min, string max) { return TranslateTwoParamString("BRangeError", min, max); }
            public string CRangeError(string min, string max) { return TranslateTwoParamString("CRangeError", min, max); }
            public string DRangeError(string min, string max) { return TranslateTwoParamString("DRangeError", min, max); }
            public string FRangeError(string min, string max) { return TranslateTwoParamString("FRangeError", min, max); }
        }
    }
}
