using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using rCloudMobile.Droid;
using rCloud.TestSupport;

namespace Resume.Tests
{
    /// <summary>
    /// One run of the app on a device whose data lives under a folder that outlasts the process,
    /// started as the host starts it and begun behind the gauge licence check: the activity-start
    /// callback runs its resume check on the splash screen and leaves out the gauge manager's set-up,
    /// which refuses without a key; the manager is set up as a passed check leaves it.
    /// </summary>
    internal static class OnDevice
    {
        public const string Email = "tech@example.test", Password = "secret";

        /// <summary>The app's activity-start callback up to its licence check; every other callback as the app has it.</summary>
        private sealed class BehindTheGaugeCheck : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            private readonly App _app;
            public BehindTheGaugeCheck(App app) { _app = app; }
            public void OnActivityCreated(Activity a, Bundle b) => _app.OnActivityCreated(a, b);
            public void OnActivityDestroyed(Activity a) => _app.OnActivityDestroyed(a);
            public void OnActivityPaused(Activity a) => _app.OnActivityPaused(a);
            public void OnActivityResumed(Activity a) => _app.OnActivityResumed(a);
            public void OnActivitySaveInstanceState(Activity a, Bundle b) => _app.OnActivitySaveInstanceState(a, b);
            public void OnActivityStopped(Activity a) => _app.OnActivityStopped(a);
            public async void OnActivityStarted(Activity a)
            {
                if (a is rCloudMobile.Droid.Activities.SplashActivity)
                    await (Task)typeof(App).GetMethod("ResumeCheckRestoreAppStateAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_app, null);
            }
        }

        /// <summary>Starts the app on the device data under <paramref name="root"/>, its service at <paramref name="server"/>.</summary>
        public static async Task<App> StartAsync(string root, string server)
        {
            System.Environment.SetEnvironmentVariable("RCLOUD_SERVICE_URL", server);
            AndroidHost.DataDir = Path.Combine(root, "device");
            // The app's personal folder (its local stores) is on the device: HOME/Documents on this platform.
            System.Environment.SetEnvironmentVariable("HOME", Path.Combine(AndroidHost.DataDir, "files"));
            Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(AndroidHost.DataDir, "files", "Documents")).FullName);
            App app = null;
            await AndroidHost.RunOnMain(() =>
            {
                app = new App(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                app.OnCreate();
                WeatherLookupApi.WeatherService.InitializeClient(new System.Net.Http.HttpClient(new ToServer(server)));
                app.UnregisterActivityLifecycleCallbacks(app);
                app.RegisterActivityLifecycleCallbacks(new BehindTheGaugeCheck(app));
                BehindLicence.PrepareGaugeManager();
                app.StartActivity(new Intent(app, typeof(rCloudMobile.Droid.Activities.SplashActivity)).AddFlags(ActivityFlags.NewTask));
            });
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
