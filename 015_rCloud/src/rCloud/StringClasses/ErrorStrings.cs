/*
 * Holds the validation and input-error messages, each property fetching its text from
 * LocalizationManager.Translate by key at the moment it is read. Messages that embed limits are
 * methods in nested classes grouped by how many values they take: OneParameter for one,
 * TwoParameter for a minimum and maximum, both created with the outer object and both inheriting
 * TranslateHelper.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    public class ErrorStrings
    {
        public string AccuracyOfBuildingMeasurementsRangeError => LocalizationManager.Translate("AccuracyOfBuildingMeasurementsRangeError");

        public string AddressError => LocalizationManager.Translate("AddressError");
        /// <summary>
        /// Reads the "AddressCityStateEtcRequired" entry; the key does not match the property name,
        /// so look it up by the key.
        /// </summary>
        public string AddressFieldsError => LocalizationManager.Translate("AddressCityStateEtcRequired");

        public string CannotBeEmpty => LocalizationManager.Translate("CannotBeEmpty");

        public string ElevationError => LocalizationManager.Translate("ElevationError");

        public string IndoorTempError => LocalizationManager.Translate("IndoorTempError");
        public string Invalid => LocalizationManager.Translate("Invalid");
        public string InvalidNumberFormat => LocalizationManager.Translate("InvalidNumberFormat");

        public string OutdoorTempError => LocalizationManager.Translate("OutdoorTempError");

        public string SquareFootageError => LocalizationManager.Translate("SquareFootageError");

        public string EnvelopeSurfaceAreaError => LocalizationManager.Translate("EnvelopeSurfaceAreaError");

        public string VolumeError => LocalizationManager.Translate("VolumeError");

        public string YearBuiltError => LocalizationManager.Translate("YearBuiltError");

        public string TestRequiresGPSError => LocalizationManager.Translate("TestRequiresGPSError");

        // OneParameter strings
        public OneParamStrings OneParameter = new OneParamStrings();
        public class OneParamStrings : TranslateHelper
        {
            /// <summary>
            /// The maximum arrives already as a string, so any number formatting must be done by
            /// the caller before it is passed with the key to the inherited helper.
            /// </summary>
            public string NumberStoriesRangeError(string maxFloors) => TranslateOneParamString("NumberStoriesRangeError", maxFloors);
        }

        // TwoParameter Strings
        public TwoParamStrings TwoParameter = new TwoParamStrings();
        /// <summary>
        /// Each method forwards its key plus min and max, in that order, to
        /// TranslateTwoParamString; swapping the arguments at a call site hands them over in
        /// swapped positions.
        /// </summary>
        public class TwoParamStrings : TranslateHelper
        {
            public string BarometricRangeError(string min, string max) => TranslateTwoParamString("BarometricRangeError", min, max);
            public string ConditionedFloorAreaRangeError(string min, string max) => TranslateTwoParamString("ConditionedFloorAreaRangeError", min, max);
            public string DuctSystemAreaRangeError(string min, string max) => TranslateTwoParamString("DuctSystemAreaRangeError", min, max);
            public string ElevationRangeError(string min, string max) => TranslateTwoParamString("ElevationRangeError", min, max);
            public string EnvelopeAreaRangeError(string min, string max) => TranslateTwoParamString("EnvelopeAreaRangeError", min, max);
            public string InsideTempRangeError(string min, string max) => TranslateTwoParamString("InsideTempRangeError", min, max);
            public string OutsideTempRangeError(string min, string max) => TranslateTwoParamString("OutsideTempRangeError", min, max);
            public string SquareFootageRangeError(string min, string max) => TranslateTwoParamString("SquareFootageRangeError", min, max);
            public string VolumeRangeError(string min, string max) => TranslateTwoParamString("VolumeRangeError", min, max);
            public string TestedAreaVolumeRangeError(string min, string max) => TranslateTwoParamString("TestedAreaVolumeRangeError", min, max);
        }
    }
}
