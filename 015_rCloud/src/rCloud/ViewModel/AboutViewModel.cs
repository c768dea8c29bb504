using rCloud.StringClasses;
using rCloudMobile.Droid;
using System.Xml.Serialization;
using Newtonsoft.Json;
namespace rCloud.ViewModel
{
    public class AboutViewModel : GalaSoft.MvvmLight.ViewModelBase
    {
        /// <summary>
        /// These values never change, so the matching properties raise no PropertyChanged
        /// notification.
        /// </summary>
        private const string
            _wwoLink = @"http://www.worldweatheronline.com/",
            _bingMapsUrl = @"http://www.microsoft.com/maps/assets/docs/terms.aspx",
            _rCloudEULAPdfLink = @"https://vendor.example/rcloud-eula",
            _zillowLink = @"http://www.zillow.com/",
            _privacyPolicyLink = @"https://vendor.example/privacy-policy",
            _googleMapsLink = @"https://www.google.com/maps";
        public string BingMapsUrl { get { return _bingMapsUrl; } }
        public string GoogleMapsLink { get { return _googleMapsLink; } }
        public string RCloudEULAPdfLink { get { return _rCloudEULAPdfLink; } }
        public string WWOLink { get { return _wwoLink; } }
        public string ZillowLink { get { return _zillowLink; } }
        public string PrivacyPolicyLink { get { return _privacyPolicyLink; } }

        /// <summary>
        /// Excluded from JSON and XML serialization; each get reads App.AppStrings.About afresh
        /// rather than holding its own copy.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        /// <summary>
        /// Passes App's strings related to this page to its view.
        /// </summary>
        public AboutStrings VMStrings { get { return App.AppStrings.About; } }
        /// <summary>
        /// Plain auto-properties, so assigning them after construction does not notify bound views.
        /// </summary>
        public string AppNameVersion { get; set; }
        public string CopyrightText { get; set; }

        public AboutViewModel()
        {
            // The version suffix comes from App.GetAppVersionString when the view model is
            // created.
            AppNameVersion = "Selsato rCoud " + App.GetAppVersionString();
            CopyrightText = "© 2018 Selsato";
        }
    }
}
