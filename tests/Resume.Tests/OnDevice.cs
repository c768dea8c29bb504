using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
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

        /// <summary>Waits until the main loop shows what <paramref name="find"/> looks for.</summary>
        public static async Task<T> WaitFor<T>(Func<T> find, int seconds = 30) where T : class
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); ; await Task.Delay(100))
            {
                if (await AndroidHost.RunOnMain(find) is T found) return found;
                if (DateTime.UtcNow > until) throw new TimeoutException("Timed out on " + AndroidHost.TopActivity?.GetType().Name + "; log tail:\n"
                    + string.Join("\n", App.Logger.GetLogMessages().Split('\n').TakeLast(40)));
            }
        }

        /// <summary>The message box on screen that says <paramref name="text"/>.</summary>
        public static Task<AlertDialog> Alert(string text) => WaitFor(() => AndroidHost.ShownDialogs.OfType<AlertDialog>()
            .LastOrDefault(d => d.IsShowing && d.FindViewById<TextView>(Android.Resource.Id.Message)?.Text?.Contains(text) == true));

        /// <summary>The sign-in dialog's view, while it is shown.</summary>
        public static View LoginView() =>
            (MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity?.SupportFragmentManager.FindFragmentByTag("loginDialog") as LoginDialogFragment)?.View;

        /// <summary>Signs in on the splash screen's sign-in dialog.</summary>
        public static async Task SignInAsync()
        {
            var login = await WaitFor(LoginView);
            await AndroidHost.RunOnMain(() =>
            {
                login.FindViewById<EditText>(Resource.Id.EmailInput).Text = Email;
                login.FindViewById<EditText>(Resource.Id.PasswordInput).Text = Password;
                login.FindViewById<Button>(Resource.Id.SignInButton).PerformClick();
            });
        }
    }
}
