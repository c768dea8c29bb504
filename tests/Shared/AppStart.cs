// Shared by the program's test projects (rCloud.Tests, rCloudDroid.Tests): the app started on the
// stand-in host as examples/Start starts it, less its activity-start callback (the one place it
// initialises the gauge manager, which refuses without a licence key), and set up behind that check.
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.OS;
using rCloudMobile.Droid;
using Environment = System.Environment;

namespace rCloud.TestSupport
{
    public static class AppStart
    {
        /// <summary>Forwards every lifecycle callback but the activity start.</summary>
        sealed class AllButStarted : Java.Lang.Object, Application.IActivityLifecycleCallbacks
        {
            readonly Application.IActivityLifecycleCallbacks _app;
            public AllButStarted(Application.IActivityLifecycleCallbacks app) { _app = app; }
            public void OnActivityCreated(Activity a, Bundle b) => _app.OnActivityCreated(a, b);
            public void OnActivityDestroyed(Activity a) => _app.OnActivityDestroyed(a);
            public void OnActivityPaused(Activity a) => _app.OnActivityPaused(a);
            public void OnActivityResumed(Activity a) => _app.OnActivityResumed(a);
            public void OnActivitySaveInstanceState(Activity a, Bundle b) => _app.OnActivitySaveInstanceState(a, b);
            public void OnActivityStarted(Activity a) { }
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
            });
            return app;
        }
    }
}
