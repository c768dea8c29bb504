/*
 * Launcher activity that shows the login layout while the main view model runs its startup steps.
 * After every resume it calls the notification-permission check, reads an optional serialized
 * SplashPageNavArgs string stored for this Intent by the navigation service, and hands the
 * resulting arguments, or defaults when there are none, to VM.OnNavigateToSplashPage. Bindings
 * made on each fragment resume connect the busy text and spinner to the view models, and
 * VM.LoginImpossible decides the visibility of the busy text, the login-impossible text and the
 * retry button. Back exits the app.
 */
using System.Threading.Tasks;

using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using DialogService.Droid;
using AndroidX.Core.App;
using Android;
using rCloud;
using rCloud.Common;
using rCloud.Services;
using rCloud.Model;
using rCloudMobile.Droid.Services;
using rCloudMobile.Droid.Common;
using rCloud.ViewModel;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// MainLauncher makes this the activity started from the launcher icon; the listed
    /// configuration changes do not recreate it.
    /// </summary>
    [Activity(MainLauncher = true, Theme = "@style/MyTheme.Splash", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.KeyboardHidden, WindowSoftInputMode = SoftInput.StateHidden)]
    public class SplashActivity : RcloudAppCompatActivity
    {
        private const string CLASSNAME = "SplashActivity";
        public const int REQUEST_NOTIFICATION = 2;

        #region ViewModel
        public MainViewModel VM => App.Locator.Main;
        public LoginViewModel LoginVM => App.Locator.Login;
        /// <summary>
        /// Returns null until the IoC container has created the navigation service, because
        /// ContainsCreated checks for an existing instance and does not create one; a registered
        /// instance of another type would fail the cast.
        /// </summary>
        public DroidNavigationService Nav
        {
            get
            {
                if (SimpleIoc.Default.ContainsCreated<IRcloudNavigationService>())
                {
                    return (DroidNavigationService)SimpleIoc.Default.GetService(typeof(IRcloudNavigationService));
                }
                return null;
            }
        }
        #endregion
        #region Widgets

        private TextView _loginImpossibleText;
        public TextView LoginImpossibleText => _loginImpossibleText ?? (_loginImpossibleText = FindViewById<TextView>(Resource.Id.LoginImpossibleText));
        private TextView _busyText;
        public TextView BusyText => _busyText ?? (_busyText = FindViewById<TextView>(Resource.Id.BusyText));
        private ProgressBar _busyProgress;
        public ProgressBar BusyProgressBar => _busyProgress ?? (_busyProgress = FindViewById<ProgressBar>(Resource.Id.BusyProgressBar));
        private Button _retryButton;
        public Button RetryButton => _retryButton ?? (_retryButton = FindViewById<Button>(Resource.Id.RetryButton));
        /// <summary>
        /// Holds the RetryButton instance that already has the command, so CreateBindings, which
        /// runs on every resume, binds the command once per button instance.
        /// </summary>
        private Button _retryCommandButton;
        private FrameLayout _splashFrame;
        public FrameLayout SplashFrame => _splashFrame ?? (_splashFrame = FindViewById<FrameLayout>(Resource.Id.SplashFrame));
        #endregion

        #region ---- Lifecycle Methods ----
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Uses the Login layout, which holds every view the widget properties look up.
            SetContentView(Resource.Layout.Login);
        }

        /// <summary>
        /// Any open dialog is dismissed when the activity pauses.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (DialogHelper.Current.IsDialogActive)
                DialogHelper.Dismiss();
        }
 
        protected override void DisposeAndNullifyViews()
        {
            LoginImpossibleText.Dispose();
            _loginImpossibleText = null;
            BusyText.Dispose();
            _busyText = null;
            BusyProgressBar.Dispose();
            _busyProgress = null;
            RetryButton.Dispose();
            _retryButton = null;
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            CreateBindings();
        }

        /// <summary>
        /// Runs on every resume, not only the first one, so the arguments are read and the view
        /// model is notified each time.
        /// </summary>
        protected override void OnPostResume()
        {
            base.OnPostResume();
            App.LogDebugMessage("SplashActivity.OnPostResume()");
            CheckRequestNotificationPermission();
            var args = new SplashPageNavArgs();
            if (Nav != null)
            {
                // A null or empty string leaves the default SplashPageNavArgs; otherwise the
                // string is deserialized into the arguments.
                var argsStr = Nav.GetAndRemoveParameter<string>(Intent);
                if (!string.IsNullOrEmpty(argsStr))
                {
                    args = SplashPageNavArgs.Deserialize(argsStr);
                }
            }
            VM.OnNavigateToSplashPage(args);
        }

        public override Task<bool> BackPressed()
        {
            // App.Exit is called before the base class handles back.
            App.Exit();
            return base.BackPressed();
        }
        #endregion

        #region ---- Cross-Platform Bindings ----
        /// <summary>
        /// The empty delegates do nothing when raised; the retry command is bound separately below.
        /// </summary>
        private void CreateBindings()
        {
            #region -- Widget Handlers --
            RetryButton.Click += delegate { };
            RetryButton.SystemUiVisibilityChange += delegate { };
            #endregion

            #region -- Command Bindings --
            if (!ReferenceEquals(_retryCommandButton, RetryButton))
            {
                RetryButton.SetCommand(VM.RetryConnectivityCheckCommand);
                _retryCommandButton = RetryButton;
            }
            #endregion

            #region ---- Binding Methods ----
            // Bindings go to the base class's AddBinding instead of being kept in fields here.
            AddBinding(this.SetBinding(() => LoginVM.LoginStatusText, () => BusyText.Text));

            AddBinding(this.SetBinding(() => VM.IsBusy, () => BusyProgressBar.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.LoginImpossible, () => LoginImpossibleText.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            // The same LoginImpossible flag drives three views; BusyText uses
            // BooleanToOppositeVisibilityConverter while the text and retry button use
            // BooleanToVisibilityConverter.
            AddBinding(this.SetBinding(() => VM.LoginImpossible, () => BusyText.Visibility).ConvertSourceToTarget(Converters.BooleanToOppositeVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.LoginImpossible, () => RetryButton.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            #endregion
        }
        #endregion

        #region ---- Platform Methods ----
        private void CheckRequestNotificationPermission()
        {
            // The return value of App.IsNotificationPermissionEnabled is not used here.
            App.IsNotificationPermissionEnabled();
        }
        #endregion
    }
}
