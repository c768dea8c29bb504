/*
 * Shows the about screen: the app version, one line per data provider and a licence link. Each
 * link line is an HTML anchor string built from a view-model link and a localized prefix, then
 * passed to DroidHelpers.InsertTextViewHyperLink. Views are looked up lazily through cached
 * properties, and DisposeAndNullifyViews releases them so that a later access looks them up again.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using rCloud.StringClasses;
using rCloud.ViewModel;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "AboutActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class AboutActivity : RcloudAppCompatActivity
    {
        private string _appVersionString;

        private TextView _versionText;
        private TextView _weatherDataText;
        private TextView _mapDataText;
        private TextView _zillowDataText;
        private TextView _eulaText;

        /// <summary>
        /// The new modifier hides the base activity's VM member, so this screen gets the about view
        /// model from the locator instead.
        /// </summary>
        public new AboutViewModel VM => App.Locator.About;
        public AboutStrings VMStrings => App.AppStrings.About;


        /// <summary>
        /// The version is computed once and cached; OnCreate overwrites the cache, so each creation
        /// reads the version again.
        /// </summary>
        public string AppVersionString => _appVersionString ?? (_appVersionString = App.GetAppVersionString());

        /// <summary>
        /// Each view property calls FindViewById on first access and caches the result, so it must
        /// be read only after SetContentView has set the layout; before that the lookup finds
        /// nothing and returns null.
        /// </summary>
        public TextView VersionText => _versionText ?? (_versionText = FindViewById<TextView>(Resource.Id.versionTextView));
        public TextView WeatherDataText => _weatherDataText ?? (_weatherDataText = FindViewById<TextView>(Resource.Id.weatherDataTextView));
        public TextView MapDataText => _mapDataText ?? (_mapDataText = FindViewById<TextView>(Resource.Id.mapDataTextView));
        public TextView ZillowDataText => _zillowDataText ?? (_zillowDataText = FindViewById<TextView>(Resource.Id.zillowDataTextView));
        public TextView EulaText => _eulaText ?? (_eulaText = FindViewById<TextView>(Resource.Id.eulaTextView));


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.AboutLayout);

            _appVersionString = App.GetAppVersionString();

            VersionText.Text = "rCloud " + AppVersionString;
            // Each link text is an anchor string whose href comes from the view model and whose
            // leading words come from the localized about strings.
            DroidHelpers.InsertTextViewHyperLink(WeatherDataText, $"{VMStrings.WeatherDataProvidedBy} <a href=\"{VM.WWOLink}\">World Weather Online</a>");
            DroidHelpers.InsertTextViewHyperLink(MapDataText, $"{VMStrings.MapDataProvidedBy} <a href=\"{VM.BingMapsUrl}\">Microsoft Bing Maps</a> and <a href=\"{VM.GoogleMapsLink}\">Google Maps</a>");
            DroidHelpers.InsertTextViewHyperLink(ZillowDataText, $"{VMStrings.RealEstateDataProvidedBy} <a href=\"{VM.ZillowLink}\">Zillow</a>");
            DroidHelpers.InsertTextViewHyperLink(EulaText, $"<a href=\"{VM.RCloudEULAPdfLink}\">rCloud EULA</a>");
        }

        /// <summary>
        /// Each view is disposed and then its field is cleared; because the getters refill a null
        /// field, a later access calls FindViewById again rather than reaching a disposed wrapper.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            VersionText.Dispose();
            _versionText = null;

            WeatherDataText.Dispose();
            _weatherDataText = null;

            MapDataText.Dispose();
            _mapDataText = null;

            ZillowDataText.Dispose();
            _zillowDataText = null;

            EulaText.Dispose();
            _eulaText = null;
        }
    }
}
