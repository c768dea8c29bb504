/*
 * Turns resource keys into display text for the user profile screens. TranslateHelper wraps the
 * RC_NoParamKey through RC_SevenParamKey lookups, one protected method per argument count, and
 * logs an exception naming the key and the current culture whenever a lookup reports failure.
 * UserProfileStrings exposes one property per key that calls LocalizationManager.Translate on
 * every read, so text follows whatever culture is active when a view reads it, not when the object
 * was built. Strings that take arguments live in the nested OneParamStrings and
 * TwoParameterStrings classes, which inherit TranslateHelper to reach its protected methods; one
 * instance of each group is created per UserProfileStrings object.
 */
using System;
using rCloudMobile.Droid;

using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Base class for string groups whose text needs runtime arguments; its methods are protected,
    /// so only derived classes such as OneParamStrings and TwoParameterStrings can call them.
    /// </summary>
    public class TranslateHelper
    {
        private const string CLASSNAME  = "TranslateHelper";

        /// <summary>
        /// Looks up a key that takes no arguments through RC_NoParamKey.TryTranslate and returns
        /// the string that call writes to its out argument, whether or not it succeeded.
        /// </summary>
        protected string TranslateNoParamString(string key)
        {
            string translatedString = "Not translated";

            // A false result does not throw; the caller still gets text back, and the failure is
            // only recorded through App.LogAppException.
            if (!RC_NoParamKey.TryTranslate(key, out translatedString))
            {
                string s = "TranslateHelper.TranslateNoParamString";
                // The message carries the method name, the key and
                // TranslationManager.CurrentCulture.Name, read at the moment of failure, so a log
                // entry shows which culture lacked the key.
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            // Because resultString is an out argument, this is the value TryTranslate assigned, so
            // callers must not test it to detect failure; use the log instead.
            return translatedString;
        }

        /// <summary>
        /// Same flow as TranslateNoParamString, with one argument handed to
        /// RC_OneParamKey.TryTranslate. OneParamStrings routes every one of its methods through
        /// here.
        /// </summary>
        protected string TranslateOneParamString(string key, string param)
        {
            string resultString = "Not translated";

            string s;
            // The key and param go to TryTranslate unchanged; any formatting of the argument, such
            // as turning a DateTime into text, has to happen before this call.
            if (!RC_OneParamKey.TryTranslate(key, param, out resultString))
            {
                s = "TranslateHelper.TranslateOneParamString";
                // Identical log text to the other methods apart from the method name held in s, so
                // the name is what tells the argument count in the log.
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Two-argument form; param0 and param1 reach RC_TwoParamKey.TryTranslate in that order, so
        /// a caller that swaps them swaps the values in the output.
        /// </summary>
        protected string TranslateTwoParamString(string key, string param0, string param1)
        {
            string resultString = "Not translated";

            // On failure the key is logged but the argument values are not, so the log cannot show
            // what the caller tried to insert.
            if (!RC_TwoParamKey.TryTranslate(key, param0, param1, out resultString))
            {
                string s = "TranslateHelper.TranslateTwoParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Three-argument form built like the others; argument order from param0 to param2 is
        /// passed through as given.
        /// </summary>
        protected string TranslateThreeParamString(string key, string param0, string param1, string param2)
        {
            string resultString = "Not translated";

            if (!RC_ThreeParamKey.TryTranslate(key, param0, param1, param2, out resultString))
            {
                string s = "TranslateHelper.TranslateThreeParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Four-argument form; only the lookup class and the count of arguments differ from the
        /// methods above it.
        /// </summary>
        protected string TranslateFourParamString(string key, string param0, string param1, string param2, string param3)
        {
            string resultString = "Not translated";

            if (!RC_FourParamKey.TryTranslate(key, param0, param1, param2, param3, out resultString))
            {
                string s = "TranslateHelper.TranslateFourParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Five-argument form; the result is again whatever RC_FiveParamKey.TryTranslate writes to
        /// resultString.
        /// </summary>
        protected string TranslateFiveParamString(string key, string param0, string param1, string param2, string param3, string param4)
        {
            string resultString = "Not translated";
           
            if (!RC_FiveParamKey.TryTranslate(key, param0, param1, param2, param3, param4, out resultString))
            {
                string s = "TranslateHelper.TranslateFiveParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Six-argument form; a new argument count would need a matching RC_ lookup class and a
        /// method written in this same shape.
        /// </summary>
        protected string TranslateSixParamString(string key, string param0, string param1, string param2, string param3, string param4, string param5)
        {
            string resultString = "Not translated";

            if (!RC_SixParamKey.TryTranslate(key, param0, param1, param2, param3, param4, param5, out resultString))
            {
                string s = "TranslateHelper.TranslateSixParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }

        /// <summary>
        /// Seven arguments is the largest count this helper offers; the log message names
        /// TranslateSevenParamString so failures here can be told apart.
        /// </summary>
        protected string TranslateSevenParamString(string key, string param0, string param1, string param2, string param3, string param4, string param5, string param6)
        {
            string resultString = "Not translated";

            if (!RC_SevenParamKey.TryTranslate(key, param0, param1, param2, param3, param4, param5, param6, out resultString))
            {
                string s = "TranslateHelper.TranslateSevenParamString";
                App.LogAppException(new Exception($"{s} - Unable to translate string for key: {key}. Current culture:{rCloud.DataManagement.TranslationManager.CurrentCulture.Name}"),
                    false);
            }

            return resultString;
        }
    }

    /// <summary>
    /// Holds the profile screen strings. It keeps no translated text of its own; each property
    /// below looks up its key again on every read.
    /// </summary>
    public class UserProfileStrings
    {
		/// <summary>
		/// Each getter passes a fixed key to LocalizationManager.Translate. The property name and
		/// the key usually match, but where they differ the key is what must stay the same as in
		/// the translation data.
		/// </summary>
		public string Address                                        {get{return LocalizationManager.Translate("Address");}}
		public string Address1                                       {get{return LocalizationManager.Translate("Address1");}}
		public string Address2                                       {get{return LocalizationManager.Translate("Address2");}}
		public string Address2Tooltip                                {get{return LocalizationManager.Translate("Address2Tooltip");}}

		public string AddressAlreadySaved                            {get{return LocalizationManager.Translate("AddressAlreadySaved");}}
		public string AddressNameOptional                            {get{return LocalizationManager.Translate("AddressNameOptional");}}

		public string AFanWithNameAlreadySaved                       {get{return LocalizationManager.Translate("AFanWithNameAlreadySaved");}}
		public string AFanWithSerialAlreadySaved                     {get{return LocalizationManager.Translate("AFanWithSerialAlreadySaved");}}

		public string AlreadySaved                                   {get{return LocalizationManager.Translate("AlreadySaved");}}
		public string AnAddressWithNameAlreadySaved                  {get{return LocalizationManager.Translate("AnAddressWithNameAlreadySaved");}}

		public string ApplyCalibratedFlowFitsQ                       {get{return LocalizationManager.Translate("ApplyCalibratedFlowFitsQ");}}

		public string AreYouSureDeleteDoorFan                        {get{return LocalizationManager.Translate("AreYouSureDeleteDoorFan");}}

		public string CalibrationDataDownloaded                      {get{return LocalizationManager.Translate("CalibrationDataDownloaded");}}
		public string CalibrationDataDownloadError                   {get{return LocalizationManager.Translate("CalibrationDataDownloadError");}}
		public string CantEditSerialModelSavedFanWarning             {get{return LocalizationManager.Translate("CantEditSerialModelSavedFanWarning");}}
		public string CertificateFileDownloadError                   {get{return LocalizationManager.Translate("CertificateFileDownloadError");}}

		public string City                                           {get{return LocalizationManager.Translate("City");}}
		public string Company                                        {get{return LocalizationManager.Translate("Company");}}

		public string ConfirmDelete                                  {get{return LocalizationManager.Translate("ConfirmDelete");}}
		public string Country                                        {get{return LocalizationManager.Translate("Country");}}
		public string CurrentlyUsing                                 {get{return LocalizationManager.Translate("CurrentlyUsing");}}
		public string Custom                                         {get{return LocalizationManager.Translate("Custom");}}
		public string CustomFlowEquationParameters                   {get{return LocalizationManager.Translate("CustomFlowEquationParameters");}}

		public string Default                                        {get{return LocalizationManager.Translate("Default");}}

		public string EditAddress                                    {get{return LocalizationManager.Translate("EditAddress");}}
		public string EditFan                                        {get{return LocalizationManager.Translate("EditFan");}}
		public string EditParameters                                 {get{return LocalizationManager.Translate("EditParameters");}}
		/// <summary>
		/// The key here is EmailAddress1, not EmailAddress, so renaming the property is harmless
		/// but changing the key string would break the lookup.
		/// </summary>
		public string EmailAddress                                   {get{return LocalizationManager.Translate("EmailAddress1");}}

		public string ExampleAddressName                             {get{return LocalizationManager.Translate("ExampleAddressName");}}
		public string ExampleDoorFanName                             {get{return LocalizationManager.Translate("ExampleDoorFanName");}}

		public string FactoryDefaultFlowParameters                   {get{return LocalizationManager.Translate("FactoryDefaultFlowParameters");}}
		public string FanFlowEquationParameters                      {get{return LocalizationManager.Translate("FanFlowEquationParameters");}}
		public string FanModel                                       {get{return LocalizationManager.Translate("FanModel");}}
		public string FanSerialAvailable                             {get{return LocalizationManager.Translate("FanSerialAvailable");}}
		public string FanSerialNotAvailable                          {get{return LocalizationManager.Translate("FanSerialNotAvailable");}}
		public string FlowEPResetToFactoryDefault                    {get{return LocalizationManager.Translate("FlowEPResetToFactoryDefault");}}

		/// <summary>
		/// The key string is used exactly as written; LocalizationManager receives this literal.
		/// </summary>
		public string GetFromSelsato                                {get{return LocalizationManager.Translate("GetFromSelsato");}}

		public string InternetConnectionRequiredTryAgain             {get{return LocalizationManager.Translate("InternetConnectionRequiredTryAgain");}}

		/// <summary>
		/// A readonly field created once with this object, grouping strings used by the iOS user
		/// interface under a separate name.
		/// </summary>
		public readonly UserProfileStrings.IOSUIStrings IOS = new UserProfileStrings.IOSUIStrings();

		/// <summary>
		/// Formatted differently from its neighbours but works the same way, a fresh Translate call
		/// on every read.
		/// </summary>
		public string Me {get{return LocalizationManager.Translate("Me");}}
		public string Model                                          {get{return LocalizationManager.Translate("Model");}}
		public string MyAddresses                                    {get{return LocalizationManager.Translate("MyAddresses");}}
		public string MyDoorFans                                     {get{return LocalizationManager.Translate("MyDoorFans");}}

		public string Name                                           {get{return LocalizationManager.Translate("Name");}}
		public string NameAlreadyInUse                               {get{return LocalizationManager.Translate("NameAlreadyInUse");}}
		public string NANoSlash                                      {get{return LocalizationManager.Translate("NANoSlash");}}
		public string NewAddress                                     {get{return LocalizationManager.Translate("NewAddress");}}
		public string NewTestFan                                     {get{return LocalizationManager.Translate("NewTestFan");}}
		public string NoInternet                                     {get{return LocalizationManager.Translate("NoInternet");}}
		public string None                                           {get{return LocalizationManager.Translate("None");}}
		public string NoSavedAddressesFound                          {get{return LocalizationManager.Translate("NoSavedAddressesFound");}}
		public string NoSavedFansFound                               {get{return LocalizationManager.Translate("NoSavedFansFound");}}
		public string NoSerialNumber                                 {get{return LocalizationManager.Translate("NoSerialNumber");}}

		/// <summary>
		/// Get-only auto-property with an initializer, so one OneParamStrings instance is made with
		/// this object and the same instance is returned on every read.
		/// </summary>
		public UserProfileStrings.OneParamStrings OneParameter { get; } = new UserProfileStrings.OneParamStrings ();
        
		public string Optional                                       {get{return LocalizationManager.Translate("Optional");}}

		public string Required                                       {get{return LocalizationManager.Translate("Required");}}
		public string ResetToFactoryDefault                          {get{return LocalizationManager.Translate("ResetToFactoryDefault");}}
		public string ResetToFactoryDefaultWarningQ                  {get{return LocalizationManager.Translate("ResetToFactoryDefaultWarningQ");}}
		public string SelsatoCalibrationDataFound                   {get{return LocalizationManager.Translate("SelsatoCalibrationDataFound");}}
		public string SelsatoCalibratedFlowParameters               {get{return LocalizationManager.Translate("SelsatoCalibratedFlowParameters");}}
		public string SelsatoFanCertificateDisclaimer               {get{return LocalizationManager.Translate("SelsatoFanCertificateDisclaimer");}}

		/// <summary>
		/// SerialNumber reads the key SerialNumber1, while SerialNumberSymbol below reads the key
		/// SerialNumber; the two properties are not interchangeable.
		/// </summary>
		public string SerialNumber                                   {get{return LocalizationManager.Translate("SerialNumber1");}}
		public string SerialNumberSymbol                             {get{return LocalizationManager.Translate("SerialNumber");}}
		public string SelectADate                                    {get{return LocalizationManager.Translate("SelectADate");}}
		public string State                                          {get{return LocalizationManager.Translate("State");}}
		public string StateOrProvince                                {get{return LocalizationManager.Translate("StateOrProvince");}}
		public string StreetAddress                                  {get{return LocalizationManager.Translate("StreetAddress");}}
		public string SuiteNumber                                    {get{return LocalizationManager.Translate("SuiteNumber");}}
		public string SuiteNumberTooltip                             {get{return LocalizationManager.Translate("SuiteNumberTooltip");}}

		public string Unit                                           {get{return LocalizationManager.Translate("Unit");}}
		public string UserEditedFlowParameters                       {get{return LocalizationManager.Translate("UserEditedFlowParameters");}}
		/// <summary>
		/// The property is UserProfileTitle but the key is UserProfile.
		/// </summary>
		public string UserProfileTitle                               {get{return LocalizationManager.Translate("UserProfile");}}

		/// <summary>
		/// Like OneParameter, created once per UserProfileStrings and returned on every read.
		/// </summary>
		public UserProfileStrings.TwoParameterStrings TwoParameter { get; } = new UserProfileStrings.TwoParameterStrings ();

		public string ValidSerialRequiredToCustomizeParameters       {get{return LocalizationManager.Translate("ValidSerialRequiredToCustomizeParameters");}}
		public string ViewCalibrationCertificate                     {get{return LocalizationManager.Translate("ViewCalibrationCertificate");}}

		public string YearConstructed                                {get{return LocalizationManager.Translate("YearConstructed");}}
		public string YouMustEnterAddressDetails                     {get{return LocalizationManager.Translate("YouMustEnterAddressDetails");}}
		public string YouMustEnterNameSerial                         {get{return LocalizationManager.Translate("YouMustEnterNameSerial");}}
		public string YouMustEnterName                               {get{return LocalizationManager.Translate("YouMustEnterName");}}
		public string YouMustEnterSerial                             {get{return LocalizationManager.Translate("YouMustEnterSerial");}}
		public string YouMustEnterValidSerialNumber                  {get{return LocalizationManager.Translate("YouMustEnterValidSerialNumber");}}
		public string YouMustSavePendingChanges                      {get{return LocalizationManager.Translate("YouMustSavePendingChanges");}}
		public string ZipOrPostalCode                                {get{return LocalizationManager.Translate("ZipOrPostalCode");}}

        /// <summary>
        /// Reached through the IOS field; its single property follows the same per-read lookup as
        /// the outer class.
        /// </summary>
        public class IOSUIStrings
        {
            public string ViewOnline {get{return LocalizationManager.Translate("ViewOnline");}}
        }

        /// <summary>
        /// Methods here take the value to insert and forward it with a fixed key to
        /// TranslateOneParamString, so failures are logged the same way as everywhere else in
        /// TranslateHelper.
        /// </summary>
        public class OneParamStrings : TranslateHelper
        {
			public string ElevationUnits(string linearUnit)                                    {return TranslateOneParamString("ElevationUnits", linearUnit);}

			public string FanCertificateForSerialNotFound(string fanSerial)                    {return TranslateOneParamString("FanCertificateForSerialNotFound", fanSerial);}
			/// <summary>
			/// The method name says version but the key passed is FanCalibration; the version
			/// string is the one argument.
			/// </summary>
			public string FlowEquationParametersVersion(string version)                        {return TranslateOneParamString("FanCalibration", version);}
			public string FloorAreaUnits(string areaUnit)                                      {return TranslateOneParamString("FloorAreaUnits", areaUnit);}
			/// <summary>
			/// date.ToString() with no format uses the current culture's general date and time
			/// pattern, so the inserted text follows the user's culture rather than one fixed
			/// layout.
			/// </summary>
			public string FoundSelsatoCalibrationDataDate(DateTime date)                      {return TranslateOneParamString("FoundSelsatoCalibrationDataDate", date.ToString());}

			public string VolumeUnits(string volumeUnit)                                       {return TranslateOneParamString("VolumeUnits", volumeUnit);}

			/// <summary>
			/// The method is EnvelopeSurfaceAreaUnits but the key is EnvelopeAreaUnits.
			/// </summary>
			public string EnvelopeSurfaceAreaUnits(string areaUnit)                            {return TranslateOneParamString("EnvelopeAreaUnits", areaUnit);}
			/// <summary>
			/// K and N arrive already as strings; choosing digits or rounding is the caller's job,
			/// as these methods pass the text through unchanged.
			/// </summary>
			public string CoefficientK(string K)                                               {return TranslateOneParamString("CoefficientK", K);}
			public string ExponentN(string N)                                                  {return TranslateOneParamString("ExponentN", N);}

			/// <summary>
			/// The model name is inserted as given, with no checking or formatting here.
			/// </summary>
			public string FlowEPDontMatchFanModel(string excaliburFanModel)                    {return TranslateOneParamString("FlowEPDontMatchFanModel", excaliburFanModel);}
        }

        /// <summary>
        /// Group for strings that take two arguments, derived from TranslateHelper for access to
        /// TranslateTwoParamString.
        /// </summary>
        public class TwoParameterStrings : TranslateHelper
        {
			/// <summary>
			/// fanModel becomes param0 and fanSerial param1, in that order, when the key is looked
			/// up.
			/// </summary>
			public string NoCalibrationDataFoundForModelSerial(string fanModel, string fanSerial)                                         {return TranslateTwoParamString("NoCalibrationDataFoundForModelSerial", fanModel, fanSerial);}
        }
    }
}
