/*
 * Supplies the text for the settings screens. Each property looks up one fixed key through
 * LocalizationManager.Translate every time it is read, and keeps no result. A caller therefore
 * gets whatever Translate returns at the moment of reading, so reading again after the active
 * language changes can pick up different text. The class has no fields, so any instance behaves
 * the same as any other.
 */
using PrilaVel;
using rCloud.Common;

namespace rCloud.StringClasses
{
    /// <summary>
    /// Every property is a read-only getter that maps one property name to one translation key.
    /// Most keys equal the property name; the few that differ are noted where they occur.
    /// </summary>
    public class SettingsStrings
    {
        public string ChangeLanguage { get { return LocalizationManager.Translate("ChangeLanguage"); } }
        /// <summary>
        /// The key here is "LanguageWord", not "Language", so renaming the property does not change
        /// which entry is looked up.
        /// </summary>
        public string Language { get { return LocalizationManager.Translate("LanguageWord"); } }
        public string LanguageToUse { get { return LocalizationManager.Translate("LanguageToUse"); } }
        public string Settings { get { return LocalizationManager.Translate("Settings"); } }
        public string UserPreferences { get { return LocalizationManager.Translate("UserPreferences"); } }
        /// <summary>
        /// Units is the only property in this class that changes the translated text before
        /// returning it: the result of Translate is passed through ToCapitalized, while every other
        /// property returns Translate's output as is.
        /// </summary>
        public string Units { get { return LocalizationManager.Translate("Units").ToCapitalized(); } }
        public string Privacy { get { return LocalizationManager.Translate("Privacy"); } }
        public string PrivacyPolicy { get { return LocalizationManager.Translate("PrivacyPolicy"); } }
        public string RcloudEula { get { return LocalizationManager.Translate("RcloudEula"); } }
        public string Reporting { get { return LocalizationManager.Translate("Reporting"); } }
        public string ChooseAnAppMode { get { return LocalizationManager.Translate("ChooseAnAppMode"); } }
        public string Light { get { return LocalizationManager.Translate("Light"); } }
        public string Dark { get { return LocalizationManager.Translate("Dark"); } }
        public string WindowsColorSettings { get { return LocalizationManager.Translate("WindowsColorSettings"); } }
        public string WindowsDefault { get { return LocalizationManager.Translate("WindowsDefault"); } }
        public string ChangeUnits { get { return LocalizationManager.Translate("ChangeUnits"); } }
        public string UnitSetToUse { get { return LocalizationManager.Translate("UnitSetToUse"); } }
        public string Metric { get { return LocalizationManager.Translate("Metric"); } }
        /// <summary>
        /// The property is named Mixed, but its key is "ImperialMixed". Code or markup that refers
        /// to Mixed must keep using that name even though the resource entry is named differently.
        /// </summary>
        public string Mixed { get { return LocalizationManager.Translate("ImperialMixed"); } }
        public string Imperial { get { return LocalizationManager.Translate("Imperial"); } }
        public string Custom { get { return LocalizationManager.Translate("Custom"); } }
        public string CustomUnits { get { return LocalizationManager.Translate("CustomUnits"); } }
        public string Mass { get { return LocalizationManager.Translate("Mass"); } }
        public string Length { get { return LocalizationManager.Translate("Length"); } }
        public string Area { get { return LocalizationManager.Translate("Area"); } }
        public string AreaLeakage { get { return LocalizationManager.Translate("AreaLeakage"); } }
        public string AreaPermeability { get { return LocalizationManager.Translate("AreaPermeability"); } }
        /// <summary>
        /// Volume reads the key "Volume1" rather than "Volume". The property name and the lookup
        /// key are independent, so either can change without changing the other.
        /// </summary>
        public string Volume { get { return LocalizationManager.Translate("Volume1"); } }
        public string Flow { get { return LocalizationManager.Translate("Flow"); } }
        public string FlowPerArea { get { return LocalizationManager.Translate("FlowPerArea"); } }
        public string Temperature { get { return LocalizationManager.Translate("Temperature"); } }
        public string Pressure { get { return LocalizationManager.Translate("Pressure"); } }
        public string MassFlow { get { return LocalizationManager.Translate("MassFlow"); } }
        public string Velocity { get { return LocalizationManager.Translate("Velocity"); } }
        public string About { get { return LocalizationManager.Translate("About"); } }
        public string EndUserLicenseAgreement { get { return LocalizationManager.Translate("EndUserLicenseAgreement"); } }
        public string MapDataProvidedBy { get { return LocalizationManager.Translate("MapDataProvidedBy"); } } 
        public string RCloudVersion { get { return LocalizationManager.Translate("RCloudVersion"); } }
        public string RealEstateDataProvidedBy { get { return LocalizationManager.Translate("RealEstateDataProvidedBy"); } }
        public string ThirdPartySoftware { get { return LocalizationManager.Translate("ThirdPartySoftware"); } } 
        public string WeatherDataProvidedBy { get { return LocalizationManager.Translate("WeatherDataProvidedBy"); } }
        public string Other { get { return LocalizationManager.Translate("Other"); } } 
        
        /// <summary>
        /// The property names SaveAppLog and ReSyncAllData match their keys exactly, like most
        /// entries above them.
        /// </summary>
        public string SaveAppLog { get { return LocalizationManager.Translate("SaveAppLog"); } }
        public string ReSyncAllData { get { return LocalizationManager.Translate("ReSyncAllData"); } }
    }
}
