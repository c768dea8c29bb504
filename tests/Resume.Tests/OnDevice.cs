using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using rCloudMobile.Droid;
using rCloud.TestSupport;

namespace Resume.Tests
{
    /// <summary>
    /// One run of the app on a device whose data lives under a folder that outlasts the process,
    /// started through the shared AppStart, behind the gauge licence check.
    /// </summary>
    internal static class OnDevice
    {
        public const string Email = "tech@example.test", Password = "secret";

        /// <summary>Starts the app on the device data under <paramref name="root"/>, its service at <paramref name="server"/>, and its splash screen.</summary>
        public static async Task<App> StartAsync(string root, string server)
        {
            App app = await AppStart.StartAsync(Path.Combine(root, "device"), server);
            await AndroidHost.RunOnMain(() => app.StartActivity(new Intent(app, typeof(rCloudMobile.Droid.Activities.SplashActivity)).AddFlags(ActivityFlags.NewTask)));
            return app;
        }

        public static Task<T> WaitFor<T>(Func<T> find, int seconds = 30) where T : class => AppStart.WaitFor(find, seconds);

        /// <summary>The message box on screen that says <paramref name="text"/>.</summary>
        public static Task<AlertDialog> Alert(string text) => WaitFor(() => AndroidHost.ShownDialogs.OfType<AlertDialog>()
            .LastOrDefault(d => d.IsShowing && d.FindViewById<TextView>(Android.Resource.Id.Message)?.Text?.Contains(text) == true));

        /// <summary>Signs in on the splash screen's sign-in dialog.</summary>
        public static Task SignInAsync() => AppStart.SignInAsync(Email, Password);
    }
}
