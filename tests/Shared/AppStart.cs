// Shared by the program's test projects (rCloud.Tests, rCloudDroid.Tests, Resume.Tests): the app
// started on the stand-in host as examples/Start starts it, its activity-start callback run up to
// its licence check (the gauge manager's initialisation, which refuses without a key), and set up
// behind that check.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using rCloudMobile.Droid;
using Environment = System.Environment;

namespace rCloud.TestSupport
{
    public static class AppStart
    {
        /// <summary>Forwards every lifecycle callback; of the activity start, only its part before the licence check.</summary>
        sealed class AllButStarted : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            readonly App _app;
            public AllButStarted(App app) { _app = app; }
            public void OnActivityCreated(Activity a, Bundle b) => _app.OnActivityCreated(a, b);
            public void OnActivityDestroyed(Activity a) => _app.OnActivityDestroyed(a);
            public void OnActivityPaused(Activity a) => _app.OnActivityPaused(a);
            public void OnActivityResumed(Activity a) => _app.OnActivityResumed(a);
            public void OnActivitySaveInstanceState(Activity a, Bundle b) => _app.OnActivitySaveInstanceState(a, b);
            /// <summary>The splash screen's check for a saved test to resume, as the callback runs it first.</summary>
            public async void OnActivityStarted(Activity a)
            {
                if (a is rCloudMobile.Droid.Activities.SplashActivity)
                    await (Task)typeof(App).GetMethod("ResumeCheckRestoreAppStateAsync", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_app, null);
            }
            public void OnActivityStopped(Activity a) => _app.OnActivityStopped(a);
        }

        /// <summary>
        /// The device in <paramref name="deviceDir"/>, prepared as examples/Start prepares it, and the
        /// app created on it (App.OnCreate) talking to the service at <paramref name="server"/>; the
        /// gauge manager is left as a passed licence check leaves it. The activities are the caller's to start.
        /// </summary>
        public static async Task<App> StartAsync(string deviceDir, string server)
        {
            Environment.SetEnvironmentVariable("RCLOUD_SERVICE_URL", server);
            AndroidHost.DataDir = deviceDir;
            // The app's personal folder (its local stores) is the device's files folder, as on Android;
            // here it is HOME/Documents, and only once that folder exists.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateDirectory(Path.Combine(deviceDir, "files")).FullName);
            Directory.SetCurrentDirectory(Environment.GetEnvironmentVariable("HOME"));
            Directory.CreateDirectory("Documents");
            App app = null;
            await AndroidHost.RunOnMain(() =>
            {
                app = new App(IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
                app.OnCreate();
                // The weather URL setting names this machine; its requests go on to the port the server got.
                WeatherLookupApi.WeatherService.InitializeClient(new System.Net.Http.HttpClient(new ToServer(server)));
                app.UnregisterActivityLifecycleCallbacks(app);
                app.RegisterActivityLifecycleCallbacks(new AllButStarted(app));
                BehindLicence.PrepareGaugeManager();
                App.Logger.MessageLogged += Count;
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

        /// <summary>The sign-in dialog's view, while it is shown.</summary>
        public static View LoginView() =>
            (MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity?.SupportFragmentManager.FindFragmentByTag("loginDialog") as LoginDialogFragment)?.View;

        /// <summary>Signs in on the splash screen's sign-in dialog, once it shows.</summary>
        public static async Task SignInAsync(string email, string password)
        {
            var login = await WaitFor(LoginView);
            await AndroidHost.RunOnMain(() =>
            {
                login.FindViewById<EditText>(Resource.Id.EmailInput).Text = email;
                login.FindViewById<EditText>(Resource.Id.PasswordInput).Text = password;
                login.FindViewById<Button>(Resource.Id.SignInButton).PerformClick();
            });
        }

        /// <summary>
        /// The main page's arrivals and network updates still running, counted from the app's log as it
        /// is written: MainActivity.OnPostResume starts the arrival (the view model's
        /// OnNavigateToMainPageAsync) on a pool thread, so the page turns busy a moment after it shows,
        /// and a network update that the arrival's sync sets off may run after it.
        /// </summary>
        static int _arriving, _updating;

        static void Count(object sender, string line)
        {
            if (line.EndsWith("MainActivity.OnPostResume - Starting")) Interlocked.Increment(ref _arriving);
            else if (line.EndsWith("MainViewModel.OnNavigateToMainPageAsync - Finished.")) Interlocked.Decrement(ref _arriving);
            else if (line.Contains("MainViewModel.OnlineStatusMessageReceivedAsync(msg.IsOnline:")) Interlocked.Increment(ref _updating);
            else if (line.EndsWith("MainViewModel.OnlineStatusMessageReceivedAsync - FINISHED")) Interlocked.Decrement(ref _updating);
        }

        /// <summary>
        /// The main page takes taps: its arrivals and network updates are over and its view model is not
        /// busy (it drops taps that navigate while busy). Read on the main loop.
        /// </summary>
        public static bool MainPageSettled => Volatile.Read(ref _arriving) == 0 && Volatile.Read(ref _updating) == 0 && !App.Locator.Main.IsBusy;
    }
}
