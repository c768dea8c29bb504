/*
 * Exposes localized strings whose keys cover address entry, verification, GPS, weather and
 * building details, as properties that each pass a fixed resource key to
 * LocalizationManager.Translate. Nothing is cached here, so every read of a property makes a fresh
 * Translate call. Strings that take values are grouped by argument count into nested classes built
 * on TranslateHelper. These are reached through the readonly fields IOS, OneParameter,
 * TwoParameter, ThreeParameter, SixParameter and SevenParameter, which are created with each
 * TestLocationStrings instance. Callers need no setup or call order beyond constructing the outer
 * class.
 */
using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// The only state is the six helper fields, so two instances differ only in which helper
    /// objects they hold.
    /// </summary>
    public class TestLocationStrings
    {
		/// <summary>
		/// For each plain property down to ZipOrPostalCode, the key literal equals the property
		/// name, except StreetAddress2. Renaming a property leaves its lookup unchanged; only
		/// editing the string literal changes the key.
		/// </summary>
		public string Accuracy =>
			LocalizationManager.Translate("Accuracy");
		public string Address =>
			LocalizationManager.Translate("Address");
		public string Address1 =>
			LocalizationManager.Translate("Address1");
		public string Address2 =>
			LocalizationManager.Translate("Address2");
		public string Address2Tooltip =>
			LocalizationManager.Translate("Address2Tooltip");
		public string AddressAlreadySaved =>
			LocalizationManager.Translate("AddressAlreadySaved");
		public string AddressCityStateEtcRequired =>
			LocalizationManager.Translate("AddressCityStateEtcRequired");
		public string AddressNameOptional =>
			LocalizationManager.Translate("AddressNameOptional");
		public string AddressNotFoundNewConstruction =>
			LocalizationManager.Translate("AddressNotFoundNewConstruction");
		public string AddressNumber =>
			LocalizationManager.Translate("AddressNumber");
		public string AddressSaveError =>
			LocalizationManager.Translate("AddressSaveError");
		public string AddressVerified =>
			LocalizationManager.Translate("AddressVerified");
		public string AddressVerifiedQ =>
			LocalizationManager.Translate("AddressVerifiedQ");
		public string AddToMyAddresses =>
			LocalizationManager.Translate("AddToMyAddresses");
		/// <summary>
		/// AreYouSureCancelTest, CancelTest and InternetConnectionRequiredTryAgain use the same
		/// keys as the same-named properties in TestResultsStrings. One resource entry therefore
		/// supplies the text for both classes.
		/// </summary>
		public string AreYouSureCancelTest =>
			LocalizationManager.Translate("AreYouSureCancelTest");
		public string Attached =>
			LocalizationManager.Translate("Attached");
		public string BarometricPressure =>
			LocalizationManager.Translate("BarometricPressure");
		public string Building =>
			LocalizationManager.Translate("Building");
		public string BuildingType =>
			LocalizationManager.Translate("BuildingType");
		public string CancelTest =>
			LocalizationManager.Translate("CancelTest");
		public string City =>
			LocalizationManager.Translate("City");
		public string ClearAll =>
			LocalizationManager.Translate("ClearAll");
		public string Conditions =>
			LocalizationManager.Translate("Conditions");
		public string CouldntFindAddressMatchNewConstruction =>
			LocalizationManager.Translate("CouldntFindAddressMatchNewConstruction");
		public string CouldntGetWeather =>
			LocalizationManager.Translate("CouldntGetWeather");
		public string Country =>
			LocalizationManager.Translate("Country");
		public string ExampleAddressName =>
			LocalizationManager.Translate("ExampleAddressName");
		public string FloorAreaSqFt =>
			LocalizationManager.Translate("FloorAreaSqFt");
		public string GetMyLocation =>
			LocalizationManager.Translate("GetMyLocation");
		public string GetWeather =>
			LocalizationManager.Translate("GetWeather");
		public string GPS =>
			LocalizationManager.Translate("GPS");
		public string GpsValidation =>
			LocalizationManager.Translate("GpsValidation");
		public string IfYouAreIndoorsTryMovingOutside =>
			LocalizationManager.Translate("IfYouAreIndoorsTryMovingOutside");
		public string InternetConnectionRequiredTryAgain =>
			LocalizationManager.Translate("InternetConnectionRequiredTryAgain");
		public string Latitude =>
			LocalizationManager.Translate("Latitude");
		public string LocationDisabled =>
			LocalizationManager.Translate("LocationDisabled");
		public string Longitude =>
			LocalizationManager.Translate("Longitude");
		public string MapUnavailable =>
			LocalizationManager.Translate("MapUnavailable");
		public string MfgHome =>
			LocalizationManager.Translate("MfgHome");
		public string MyLocation =>
			LocalizationManager.Translate("MyLocation");
		public string MySavedAddresses =>
			LocalizationManager.Translate("MySavedAddresses");
		public string NameAlreadyInUse =>
			LocalizationManager.Translate("NameAlreadyInUse");
		public string NewConstructionOrNotMapped =>
			LocalizationManager.Translate("NewConstructionOrNotMapped");
		public string NewConstructionQ =>
			LocalizationManager.Translate("NewConstructionQ");
		public string NewTestLocation =>
			LocalizationManager.Translate("NewTestLocation");
		public string None =>
			LocalizationManager.Translate("None");
		public string NotAvailable =>
			LocalizationManager.Translate("NotAvailable");
		public string Notes =>
			LocalizationManager.Translate("Notes");
		public string NoteUnableToChangeAFterTestStart =>
			LocalizationManager.Translate("NoteUnableToChangeAFterTestStart");
		public string Offline =>
			LocalizationManager.Translate("Offline");
		public string Required =>
			LocalizationManager.Translate("Required");
		public string RequiredFieldsMissing =>
			LocalizationManager.Translate("RequiredFieldsMissing");
		public string Saved =>
			LocalizationManager.Translate("Saved");
		public string SaveLocationError =>
			LocalizationManager.Translate("SaveLocationError");
		public string Settings =>
			LocalizationManager.Translate("Settings");
		public string StandAlone =>
			LocalizationManager.Translate("StandAlone");
		public string State =>
			LocalizationManager.Translate("State");
		public string StateOrProvince =>
			LocalizationManager.Translate("StateOrProvince");
		public string StreetName =>
			LocalizationManager.Translate("StreetName");
		/// <summary>
		/// This property reads the Address2Tooltip key, the same one Address2Tooltip uses, so both
		/// return the same text and editing that resource changes both.
		/// </summary>
		public string StreetAddress2 =>
			LocalizationManager.Translate("Address2Tooltip");
		public string SuiteNumber =>
			LocalizationManager.Translate("SuiteNumber");
		public string SuiteNumberTooltip =>
			LocalizationManager.Translate("SuiteNumberTooltip");
		public string TesterLocationNotVerified =>
			LocalizationManager.Translate("TesterLocationNotVerified");
		public string TesterLocationVerified =>
			LocalizationManager.Translate("TesterLocationVerified");
		/// <summary>
		/// Uses the same key as TestSetupStrings.TestFanLocation, so one resource entry serves both
		/// classes.
		/// </summary>
		public string TestFanLocation =>
			LocalizationManager.Translate("TestFanLocation");
		public string TestLocation =>
			LocalizationManager.Translate("TestLocation");
		public string ThisDeviceNoLocationSensor =>
			LocalizationManager.Translate("ThisDeviceNoLocationSensor");
		public string ThisWillRecordCurrentLocation =>
			LocalizationManager.Translate("ThisWillRecordCurrentLocation");
		public string UnableToAccessWeatherApi =>
			LocalizationManager.Translate("UnableToAccessWeatherApi");
		public string UnableToGetAccurateLocation =>
			LocalizationManager.Translate("UnableToGetAccurateLocation");
		public string UnableToGetLocationCheckSettings =>
			LocalizationManager.Translate("UnableToGetLocationCheckSettings");
		public string UnableToGetLocationCheckSettingsWindows =>
			LocalizationManager.Translate("UnableToGetLocationCheckSettingsWindows");
		public string UnableToSaveLocationAfterTestStart =>
			LocalizationManager.Translate("UnableToSaveLocationAfterTestStart");
		public string UnableToVerifyAddress =>
			LocalizationManager.Translate("UnableToVerifyAddress");
		public string UndoVerification =>
			LocalizationManager.Translate("UndoVerification");
		public string Unit =>
			LocalizationManager.Translate("Unit");
		public string UpdateSavedAddress =>
			LocalizationManager.Translate("UpdateSavedAddress");
		public string UseMyLocation =>
			LocalizationManager.Translate("UseMyLocation");
		public string VerifiedDistanceFromAddress =>
			LocalizationManager.Translate("VerifiedDistanceFromAddress");
		public string VerifyAddress =>
			LocalizationManager.Translate("VerifyAddress");
		public string YearConstructed =>
			LocalizationManager.Translate("YearConstructed");
		public string YourLocationNotSaved =>
			LocalizationManager.Translate("YourLocationNotSaved");
		public string YourLocationNotValidated =>
			LocalizationManager.Translate("YourLocationNotValidated");
		public string YourLocationValidated =>
			LocalizationManager.Translate("YourLocationValidated");
		public string YouMustEnterAddressDetails =>
			LocalizationManager.Translate("YouMustEnterAddressDetails");
		public string YouMustEnterStreetCityZipCountry =>
			LocalizationManager.Translate("YouMustEnterStreetCityZipCountry");
		public string ZipOrPostalCode =>
			LocalizationManager.Translate("ZipOrPostalCode");
		/// <summary>
		/// Initialized inline, so each outer instance builds its own helper objects when it is
		/// constructed. Marking the field readonly stops it being pointed at another helper, while
		/// the helper's members stay callable through it.
		/// </summary>
		public readonly IOSUIStrings IOS = new IOSUIStrings();
		public readonly OneParamStrings OneParameter = new OneParamStrings();
		public readonly TwoParamStrings TwoParameter = new TwoParamStrings();
		public readonly ThreeParamStrings ThreeParameter = new ThreeParamStrings();
		public readonly SixParamStrings SixParameter = new SixParamStrings();
		public readonly SevenParamStrings SevenParameter = new SevenParamStrings();
        #region iOS-specific names
        /// <summary>
        /// ValidationError looks up the key ValidationErrorTitle rather than its own name, so
        /// search by the key literal when editing resources.
        /// </summary>
        public class IOSUIStrings
		{
			public string RequiredFields =>
				LocalizationManager.Translate("RequiredFields");
			public string ValidationError =>
				LocalizationManager.Translate("ValidationErrorTitle");
		}
        #endregion
        /// <summary>
        /// Each method hands its key and single argument to TranslateOneParamString inherited from
        /// TranslateHelper, which decides how the value appears in the text. Because it is nested,
        /// this type is distinct from TestResultsStrings.OneParamStrings despite sharing the name.
        /// </summary>
        public class OneParamStrings : TranslateHelper
        {
			public string ElevationUnits(string elevationUnit) =>
				TranslateOneParamString("ElevationUnits", elevationUnit);
			public string EnvelopeAreaUnits(string areaUnit) =>
				TranslateOneParamString("EnvelopeAreaUnits", areaUnit);
			public string FloorAreaUnits(string areaUnit) =>
				TranslateOneParamString("FloorAreaUnits", areaUnit);
			public string InsideTempUnits(string temperatureUnit) =>
				TranslateOneParamString("InsideTempUnits", temperatureUnit);
			public string OutsideTempUnits(string temperatureUnit) =>
				TranslateOneParamString("OutsideTempUnits", temperatureUnit);
			/// <summary>
			/// The accuracy arrives as a string, so callers format the meters value themselves
			/// before passing it.
			/// </summary>
			public string UnableToGetAccurateLocationAccuracy(string reportedAccuracyMeters) =>
				TranslateOneParamString("UnableToGetAccurateLocationAccuracy", reportedAccuracyMeters);
			public string VolumeUnits(string volumeUnit) =>
				TranslateOneParamString("VolumeUnits", volumeUnit);
			public string WindSpeedUnits(string velocityUnit) =>
				TranslateOneParamString("WindSpeedUnits", velocityUnit);
        }
		public class TwoParamStrings: TranslateHelper
		{
			/// <summary>
			/// The arguments go to TranslateTwoParamString in declared order, foundName first and
			/// newName second. Swapping the parameters swaps the names in the output.
			/// </summary>
			public string MatchingAddressFoundWithNameUpdateWithName(string foundName, string newName)=> 
				TranslateTwoParamString("MatchingAddressFoundWithNameUpdateWithName", foundName, newName);
		}
		public class ThreeParamStrings: TranslateHelper
		{
			/// <summary>
			/// Both temperatures share the single temperatureUnit, which is passed last after
			/// indoorTemp and outdoorTemp.
			/// </summary>
			public string IndoorNTemperatureUnitsOutdoorMTemperatureUnits(string indoorTemp, string outdoorTemp, string temperatureUnit) =>
				TranslateThreeParamString("IndoorNTemperatureUnitsOutdoorMTemperatureUnits", indoorTemp, outdoorTemp, temperatureUnit);
			/// <summary>
			/// The arguments are forwarded as distance, accuracy, linearUnit, so one linear unit
			/// applies to both numbers.
			/// </summary>
			public string VerifiedDistFromAddressPlusMinusAccuracyLinearUnits(string distance, string accuracy, string linearUnit) =>
				TranslateThreeParamString("VerifiedDistFromAddressPlusMinusAccuracyLinearUnits", distance, accuracy, linearUnit);
		}
		public class SixParamStrings: TranslateHelper
		{
			/// <summary>
			/// Six arguments are forwarded in declared order, each value followed by its unit:
			/// elevation/linearUnit, area/squareInputUnit, volume/volumeUnit.
			/// </summary>
			public string ElevationNUnitsAreaNUnitsVolumeNUnits(string elevation, string linearUnit, string area, string squareInputUnit, string volume, string volumeUnit) =>
				TranslateSixParamString("ElevationNUnitsAreaNUnitsVolumeNUnits", elevation, linearUnit, area, squareInputUnit, volume, volumeUnit);
		}
		public class SevenParamStrings: TranslateHelper
		{
			/// <summary>
			/// envelopeSurfaceArea is passed seventh, after volumeUnit, even though the method name
			/// places EnvelopeArea before Volume. It has no unit parameter of its own, so callers
			/// supply only the number.
			/// </summary>
			public string ElevationNUnitsAreaNUnitsEnvelopeAreaNUnitsVolumeNUnits(string elevation, string linearUnit, string area, string squareInputUnit, string volume, string volumeUnit, string envelopeSurfaceArea) =>
				TranslateSevenParamString("ElevationNUnitsAreaNUnitsEnvelopeAreaNUnitsVolumeNUnits", elevation, linearUnit, area, squareInputUnit, volume, volumeUnit, envelopeSurfaceArea);
		}
    }
}
