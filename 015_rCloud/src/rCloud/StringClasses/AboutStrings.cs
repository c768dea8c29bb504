using PrilaVel;

namespace rCloud.StringClasses
{
    /// <summary>
    /// About screen texts; each property calls Translate again on every read.
    /// </summary>
    public class AboutStrings
    {
        public string MapDataProvidedBy => LocalizationManager.Translate("MapDataProvidedBy");
        public string RealEstateDataProvidedBy => LocalizationManager.Translate("RealEstateDataProvidedBy");
        public string WeatherDataProvidedBy => LocalizationManager.Translate("WeatherDataProvidedBy");
    }
}
