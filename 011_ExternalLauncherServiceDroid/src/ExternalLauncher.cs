using System;
using System.Linq;
using System.Globalization;

using ExternalLauncherService.Abstraction;

using Android.App;
using Android.Net;
using Android.Content;

using Uri = Android.Net.Uri;

namespace ExternalLauncherService.Droid
{
    /// <summary>
    /// Implementation for Feature
    /// </summary>
    public class ExternalLauncher : ILauncher
    {
        /// <summary>
        /// With PublicationOnly, racing threads may each build a launcher, but only one instance is
        /// ever published to Current.
        /// </summary>
        static System.Lazy<ILauncher> Implementation = new System.Lazy<ILauncher>(() => CreateLauncher(), System.Threading.LazyThreadSafetyMode.PublicationOnly);

        /// <summary>
        /// Current launcher to use
        /// </summary>
        public static ILauncher Current
        {
            get => Implementation.Value;
        }

        static ILauncher CreateLauncher() => new ExternalLauncher();

        bool TryIntent(Intent intent)
        {
            try
            {
                intent.SetFlags(ActivityFlags.ClearTop);

                // A start from the application context, which is not an activity, needs NewTask,
                // or Android refuses to start the activity.
                intent.SetFlags(ActivityFlags.NewTask);

                Android.App.Application.Context.StartActivity(intent);

                return true;
            }
            catch (Android.Content.ActivityNotFoundException)
            {
                // Only a missing handler is caught; returning false lets the caller try its next
                // option.
                return false;
            }
        }


        /// <summary>
        /// Open standard Google maps
        /// </summary>
        /// <param name="name"></param>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        public void LaunchMap(string name, double latitude, double longitude)
        {
            // https://developers.google.com/maps/documentation/android/intents

            // This one works with the app and the mobile website
            // http://google.com/maps?&daddr=55.71,13.22 (arbitrary POI name)

            // This one works with the app, but not with the mobile website (only -q parameter)
            // geo:55.71,13.22?q=55.71,13.22(arbitrary POI name)

            // has (more or less) latlong prefix which might help the app find the location they want

            var specificMapsUri = string.Format("http://google.com/maps?&daddr={0},{1} ({2})", latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture), name);
            var specificMapsIntent = new Intent(Intent.ActionView, Uri.Parse(specificMapsUri));
            // Pinning the component means this succeeds only when that maps app is installed.
            specificMapsIntent.SetClassName("com.google.android.apps.maps", "com.google.android.maps.MapsActivity");
            if (TryIntent(specificMapsIntent))
                return;

            // Invariant culture keeps a dot as the decimal point. For example, 55.71 and 13.22
            // give geo:55.71,13.22?q=55.71,13.22(name).
            var moreGenericGeoUri = string.Format("geo:{0},{1}?q={0},{1}({2})", latitude.ToString(CultureInfo.InvariantCulture), longitude.ToString(CultureInfo.InvariantCulture), name);
            var moreGenericGeoIntent = new Intent(Intent.ActionView, Uri.Parse(moreGenericGeoUri));
            if (TryIntent(moreGenericGeoIntent))
                return;

            // worst case, simple open generic maps
            var maps = new Intent(Intent.ActionView, Uri.Parse(specificMapsUri));
            // This is the same web address with no component, so any handler, such as a browser,
            // may take it.
            if (TryIntent(maps))
                return;

            // The notice is shown only after all three attempts fail.
            Android.Widget.Toast.MakeText(Android.App.Application.Context, "No maps app installed", Android.Widget.ToastLength.Long).Show();
        }

        /// <summary>
        /// Open URI from external app or browser
        /// </summary>
        /// <param name="uri">URI to open.  Could be a http or https site</param>
        public void LaunchUri(string uri)
        {
            var intent = new Intent(Intent.ActionView, Uri.Parse(uri));
            // The result is ignored, so the user sees nothing when no app handles the address.
            TryIntent(intent);
        }
    }
}
