/*
 * Shows the page whose address comes in the Intent's "Url" extra in a WebView with JavaScript
 * enabled, and uses that address as the title. Toolbar items go back, forward or reload in the
 * page history, while home leaves through AppCompatActivityBase.GoBack. InternalWebViewClient
 * loads each requested link in the same view.
 */
using Android.Content.PM;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using AndroidX.AppCompat.App;
using MvvmLightAppCompat.Views;
using rCloud;
using Button = Android.Widget.Button;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using Android.App;
using Android.OS;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "Web View", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class WebViewActivity : RcloudAppCompatActivity
    {
        private WebView _webView;

        /// <summary>
        /// Null if the layout has no webView, which OnCreate checks before changing settings.
        /// </summary>
        public WebView WebView => _webView ?? (_webView = FindViewById<WebView>(Resource.Id.webView));

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.WebViewLayout);
            using (var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolbar);
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Set before the first load, so the first page already runs JavaScript and opens links
            // through InternalWebViewClient.
            if (WebView != null)
            {
                WebView.Settings.JavaScriptEnabled = true;

                WebView.SetWebViewClient(new InternalWebViewClient());
            }
            if (Intent != null)
            {
                // A missing extra gives null, which LoadUrl sends to its blank branch; the title
                // is then null too.
                var url = Intent.GetStringExtra("Url");
                LoadUrl(url);
                this.Title = url;
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.web_view_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home leaves the activity, while the other three items act only on the page history.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                AppCompatActivityBase.GoBack();
                return true;
            }

            if (item.ItemId == Resource.Id.menuBack)
            {
                WebView.GoBack();
                return true;
            }

            if (item.ItemId == Resource.Id.menuForward)
            {
                WebView.GoForward();
                return true;
            }

            if (item.ItemId == Resource.Id.menuReload)
            {
                WebView.Reload();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }


        protected override void DisposeAndNullifyViews()
        {
            WebView?.Dispose();
            _webView = null;
        }

        /// <summary>
        /// A null, empty or whitespace address is not loaded; the view gets LoadData with null
        /// arguments instead.
        /// </summary>
        internal void LoadUrl(string url)
        {
            if (!string.IsNullOrWhiteSpace(url))
            {
                WebView.LoadUrl(url);
            }
            else
            {
                WebView.LoadData(null, null, null);
            }
        }

        internal class InternalWebViewClient : WebViewClient
        {
            public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
            {
                // The link is loaded in the same view, and returning false keeps the WebView
                // handling it rather than passing it to another app.
                view.LoadUrl(request.Url.ToString());
                return false;
            }
        }
    }
}
