using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using MvvmLightAppCompat.Views;
using rCloud.DataManagement;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// The no-display theme, single-instance launch and NoHistory keep the dispatcher invisible and
    /// off the back stack. Exported plus the browsable filter let browsers and other apps open it.
    /// </summary>
    [Activity(Label = "rCloud", Theme = "@android:style/Theme.NoDisplay", LaunchMode = Android.Content.PM.LaunchMode.SingleInstance, NoHistory = true, Exported = true)]
    [IntentFilter(new[] { Intent.ActionView },
        DataScheme = "rcloud",
        DataHost = "test",
        Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable })]
    public class IncomingDataDispatcherActivity : AppCompatActivityBase
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            App.LogDebugMessage("IncomingDataDispatcherActivity.OnCreate - Starting");

            base.OnCreate(savedInstanceState);

            if (Intent.Data != null)
            {
                var vm = App.Locator;

                App.LogDebugMessage($"IncomingDataDispatcherActivity.OnCreate - Intent data found");

                // The full URI string is passed on; a false result means the request was not
                // taken, and nothing is restarted.
                if (IncomingAppDataManager.HandleIncomingTestUriRequest(Intent.Data.ToString()))
                {
                    if (CurrentActivity != null)
                    {
                        IncomingAppDataManager.PreIncomingDataPageKey = App.NavService.CurrentPageKey;

                        // A new instance of the current screen's type is started on a background
                        // task, and the old instance is finished in the continuation, after the
                        // new activity has been requested.
                        Task.Run(() =>
                        {
                            this.StartActivity(new Intent(this, CurrentActivity.GetType()));
                        }).ContinueWith((a) =>
                        {
                            CurrentActivity.Finish();
                        });
                    }
                    else
                    {
                        IncomingAppDataManager.PreIncomingDataPageKey = "SplashPage";

                        Task.Run(() =>
                        {
                            this.StartActivity(new Intent(this, typeof(SplashActivity)));
                        }).ContinueWith((a) =>
                        {
                            // CurrentActivity was null when this branch was chosen; only a screen
                            // other than the splash activity is finished here.
                            var current = CurrentActivity;
                            if (current != null && !(current is SplashActivity))
                            {
                                current.Finish();
                            }
                        });
                    }
                }
            }
            else
            {
                App.LogDebugMessage($"IncomingDataDispatcherActivity.OnCreate - No intent data found");
            }

            // Runs right after the tasks are queued and does not wait for them, so the dispatcher
            // closes whether or not a restart was queued.
            Finish();

            App.LogDebugMessage("IncomingDataDispatcherActivity.OnCreate - Finished");
        }
    }
}
