using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using rCloudMobile.Droid;
using rCloud.TestSupport;
using static rCloudDroid.Tests.AppHost;

namespace Resume.Tests
{
    /// <summary>
    /// One run of the app on a device whose data lives under a folder that outlasts the process,
    /// started through the shared AppStart, behind the gauge licence check.
    /// </summary>
    internal static class OnDevice
    {
        /// <summary>Starts the app on the device data under <paramref name="root"/>, its service at <paramref name="server"/>, and its splash screen.</summary>
        public static async Task<App> StartAsync(string root, string server)
        {
            App app = await AppStart.StartAsync(Path.Combine(root, "device"), server);
            await AndroidHost.RunOnMain(() => app.StartActivity(new Intent(app, typeof(rCloudMobile.Droid.Activities.SplashActivity)).AddFlags(ActivityFlags.NewTask)));
            return app;
        }

        /// <summary>Signs in on the splash screen's sign-in dialog.</summary>
        public static Task SignInAsync() => AppStart.SignInAsync(Email, Password);
    }
}
