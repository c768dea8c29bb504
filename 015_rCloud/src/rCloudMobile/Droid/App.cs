/*
 * Boots the Android process and then serves as the shared static hub that activities and view
 * models call for navigation, the service client, the gauge manager, online state, dialogs, file
 * sharing, notifications and error reports. OnCreate runs once per process and wires up
 * Xamarin.Essentials, logging, the weather and address-verification HTTP clients, both crash
 * handlers, the activity lifecycle callbacks, the navigation service and view-model locator, the
 * network listener, preferences, localization, templates, the image loader and the Play services
 * check. The lifecycle callbacks share the IsSuspended flag: a pause sets it, and any create,
 * start or resume clears it. When an activity stops while the flag is still set, the app stops fan
 * updates, releases the gauge, saves unfinished test state and writes the log. When the splash
 * activity starts, the app looks for saved state so a test can be resumed after login.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Locations;
using Android.Net;
using Android.Net.Wifi;
using Android.Runtime;
using Android.Gms.Common;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using DM32SDK.Droid;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Messaging;
using LocalStorageAccess;
using LocalStorageAccess.Droid;
using MvvmLightAppCompat.Views;
using PrilaVel;
using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.ViewModel;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Services;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using IxlaNex.Enum;
using CommonResourcesLib;
using Square.Picasso;
using Xamarin.Android.Net;
using rCloud.StringClasses;
using Logger = CommonResourcesLib.Logger;
using Environment = Android.OS.Environment;
using Android.Util;
using MimeKit.Encodings;
using System.Collections;
using Google.Android.Material.Snackbar;
using Syncfusion.Licensing;
using MelveNix;
using PeldaRel;
using NetworkHelper.Droid;
using DM32SDKBase;
using System.Threading;
using PrivoMex;
using System.Net.Http.Headers;
using Xamarin.Essentials;
using ExhaustFanTestResult = AutoTestManagement.TestClasses.PassiveTestBase;

namespace rCloudMobile.Droid
{
	/// <summary>
	/// Registers this class as the process-wide Application object, with the label and icon Android
	/// shows for the app.
	/// </summary>
	[Application(Label = "rCloud", Icon = "@drawable/icon", Debuggable = false)]
	public class App : Android.App.Application, Android.App.Application.IActivityLifecycleCallbacks
	{
		#region Constructor

		/// <summary>
		/// Xamarin calls this constructor to wrap the Java-side instance. The UI component licence
		/// is registered here, before any activity or control exists.
		/// </summary>
		public App(IntPtr handle, JniHandleOwnership transfer) : base (handle, transfer)
		{
			SyncfusionLicenseProvider.RegisterLicense("YOUR-SYNCFUSION-LICENSE-KEY");
		}

		#endregion

		/// <summary>
		/// The page key the app navigates to after login. CreateNavigationService maps "Main" to
		/// MainActivity.
		/// </summary>
		public static string PostLoginStartPage = "Main";
		/// <summary>
		/// ResumeCheckRestoreAppStateAsync sets this from whether a saved app state was found when
		/// the splash activity started.
		/// </summary>
		public static bool ResumeAutoTestOnLogin = false;
		/// <summary>
		/// OnCreate resets this to null on every process start.
		/// </summary>
		public static string LaunchPageKey = null;

		/// <summary>
		/// Sent to the service as the app identifier when asking for the published version.
		/// </summary>
		public const string AppSourceId = "5";

		public static AllStrings AppStrings { get; } = new AllStrings();

		// The reachability check asks the service address the RCLOUD_SERVICE_URL setting gives, when set.
		private static readonly string RCLOUDAPPURL = System.Environment.GetEnvironmentVariable("RCLOUD_SERVICE_URL") ?? "https://app-backend.example/";
		/// <summary>
		/// Prefix used in log lines that show the class name.
		/// </summary>
		private const string CLASSNAME = "App";

		/// <summary>
		/// Static initializers run the first time the App type is touched. If no application
		/// context exists yet, GetAppVersionString returns "" and caches nothing, so a later call
		/// reads the version again.
		/// </summary>
		private static string _appVersionString = GetAppVersionString();
		/// <summary>
		/// Cached only once an application context is available, as GetAppVersion shows.
		/// </summary>
		private static AppVersion _appVersion = GetAppVersion();
		/// <summary>
		/// The device's preferred ABI. The error-report methods append it to the OS string.
		/// </summary>
		private static string _cpuAbi = Build.SupportedAbis[0];
		/// <summary>
		/// Assigned in OnCreate, so Preferences returns null before OnCreate has run.
		/// </summary>
		private static ISharedPreferences _prefs;

		/// <summary>
		/// When true, OnCreate skips the Google Play services check and OpenPdfFile uses the in-app
		/// PdfViewerActivity instead of an external app.
		/// </summary>
		public static bool IsDM32XAndroid = false;

		internal bool HasActiveConnection = false;
		internal bool ActiveConnectionConnected = false;
		internal string ActiveConnectionNetworkName = string.Empty;
		/// <summary>
		/// Lets only one TryCleanupReleaseGaugeLock call from OnActivityStopped run at a time.
		/// </summary>
		private readonly object _gaugeReleaseLocker = new object();
		/// <summary>
		/// True while the keep-screen-on flag is cleared. It changes only inside the posted UI
		/// callbacks, so two calls made before the post runs both pass the early-return check.
		/// </summary>
		private static bool _sleepEnabled = true;

		/// <summary>
		/// Shared by both crash handlers so their cleanup runs only once, even when both events
		/// fire for the same crash.
		/// </summary>
		private bool _exceptionHandled;
		/// <summary>
		/// Read once in OnCreate. IsMobileHotspotEnabled queries the helper afresh instead of using
		/// this field.
		/// </summary>
		internal bool IsMobileAPEnabled;

		/// <summary>
		/// Created in RegisterNetworkListener and wrapped by _networkCallback. The crash handlers
		/// pass it to UnregisterReceiver during cleanup.
		/// </summary>
		private NetworkMonitor _netMon;
		/// <summary>
		/// Set true once the default network callback is registered. The Android crash handler
		/// unregisters only while this is true.
		/// </summary>
		private bool _isNetMonRegistered;
		/// <summary>
		/// Registered as the default network callback. The Android crash handler unregisters it on
		/// API 28 and later.
		/// </summary>
		private NetworkCallbackListener _networkCallback;

		internal static Android.Content.ISharedPreferences Preferences
		{
			get { return _prefs; }
		}

		/// <summary>
		/// Returns null when NetworkHelper.Current is some other implementation, because the "as"
		/// cast yields null for a type mismatch.
		/// </summary>
		internal static NetworkHelper.Droid.NetworkHelper DroidNetworkHelper
		{
			get => NetworkHelper.Droid.NetworkHelper.Current as NetworkHelper.Droid.NetworkHelper;
		}

		/// <summary>
		/// Holds the type AppCompatActivityBase.CurrentActivity had when the last created, started
		/// or resumed callback ran.
		/// </summary>
		internal static Type PreviousActivityType = null;

		private static bool _navServiceConfigured = false;

        /// <summary>
        /// Maps every page key the view models use to the activity type that shows it, then
        /// registers the configured service in SimpleIoc. The _navServiceConfigured guard makes
        /// repeat calls return early, so the registration happens only once per process. Locator
        /// calls this before it builds the ViewModelLocator.
        /// </summary>
        internal static void CreateNavigationService()
        {
			LogDebugMessage("App.CreateNavigationService()");

            if (_navServiceConfigured)
			{
				return;
            }

			DroidNavigationService nav = new DroidNavigationService(Logger);
			nav.Configure("About", typeof(AboutActivity));
			nav.Configure("AutoTestEquipmentSetup", typeof(TestEquipmentActivity));
			nav.Configure("AutoTestNewLocation", typeof(NewTestLocationActivity));
			nav.Configure("AutoTestLocationPreload", typeof(PreloadLocationActivity));
			nav.Configure("AutoTestResults", typeof(TestResultsActivity));
			nav.Configure("ComplianceChecklist", typeof(ComplianceChecklistActivity));
			nav.Configure("FanTestView", typeof(FanTestViewActivity));
			nav.Configure("Main", typeof(MainActivity));
			nav.Configure("MultiPointAutoTest", typeof(MultiPointTestActivity));
			nav.Configure("NewTestTemplateEnclosures", typeof(NewTestSelectEnclosureTypeActivity));
			nav.Configure("NewTestTemplateStandards", typeof(NewTestSelectStandardActivity));
			nav.Configure("NewTestTemplatePoints", typeof(NewTestSelectTestPointsActivity));
			nav.Configure("NewTestTemplateParameters", typeof(NewTestSelectCriteriaActivity));
			nav.Configure("OfflineTestsBrowse", typeof(OfflineTestsBrowseActivity));
			nav.Configure("OfflineTestsUpload", typeof(OfflineTestsUploadActivity));
			nav.Configure("RepeatedSinglePointAutoTest", typeof(RepeatedTestActivity));
			nav.Configure("SinglePointAutoTest", typeof(SinglePointTestActivity));
			nav.Configure("SplashPage", typeof(SplashActivity));
			nav.Configure("TestLocationBrowseView", typeof(BrowseTestsActivity));
			nav.Configure("UserProfile", typeof(UserProfileActivity));
			nav.Configure("Settings", typeof(SettingsActivity));
			nav.Configure("NewTestTemplateVariants", typeof(NewTestSelectVariantActivity));
			nav.Configure("ExhaustFanTest", typeof(ExhaustFanTestActivity));
			nav.Configure(ViewModelLocator.PageKeys.EditFlowEP, typeof(EditFlowEPActivity));

			// The factory returns the same captured instance, so every resolve of
			// IRcloudNavigationService yields this one configured service.
			SimpleIoc.Default.Register<IRcloudNavigationService>(() => nav);

			_navServiceConfigured = true;		
		}

        public static IRcloudNavigationService NavService
        {
            // Resolves from the container on each access instead of caching, so it reflects
            // whatever CreateNavigationService registered.
            get { return SimpleIoc.Default.GetInstance<IRcloudNavigationService>(); }
        }

		public static rCloudServiceClient.IRcloudMobileServiceClient RcloudMobileService
		{
			get { return SimpleIoc.Default.GetInstance<rCloudServiceClient.IRcloudMobileServiceClient>(); }
		}

		/// <summary>
		/// Exposes the DM32Manager singleton. Nothing is created here.
		/// </summary>
		public static DM32Manager GaugeManager { get { return DM32Manager.Instance; } }

		private static rCloud.ViewModel.ViewModelLocator _locator;
		/// <summary>
		/// Lazily builds the locator on first access and registers navigation first. OnCreate
		/// touches this property early so both exist before any activity runs.
		/// </summary>
		public static rCloud.ViewModel.ViewModelLocator Locator
        {
            get
            {
                if (_locator == null)
                {
                    CreateNavigationService();
                    _locator = new rCloud.ViewModel.ViewModelLocator();
                }

                return _locator;
            }
        }

		private static bool _isOnline = false;

        /// <summary>
        /// Every assignment through the setter sends an OnlineStatusMessage to subscribers, even if
        /// the value did not change. RegisterNetworkListener writes _isOnline directly, so the
        /// initial value is not broadcast.
        /// </summary>
        public static bool IsOnline
		{
			get => _isOnline;

			private set {
				_isOnline = value;
				Messenger.Default.Send<rCloud.OnlineStatusMessage>(new rCloud.OnlineStatusMessage(value));
			}
		}
		public static TestActivityManager TestActivityManager
		{
			get
			{
				// Created on first access and then reused for the rest of the process.
				return _testActivityManager ?? (_testActivityManager = new TestActivityManager());
			}
		}

		private static TestActivityManager _testActivityManager;

		public static string RetroString { get { return "RETRO-STRING-PLACEHOLDER"; } }

		/// <summary>
		/// Set at the end of OnCreate. It is false whenever IsDM32XAndroid is true or the Play
		/// services check returns anything but Success.
		/// </summary>
		public static bool GooglePlayServicesAvailable { get; private set; }

		public static TemplateCollection TemplateData { get; } = TemplateCollection.Instance;

		public static Logger Log
		{
			get
			{
				return CommonResourcesLib.Logger.Log;
			}
		}

		#region Server Connectivity

		/// <summary>
		/// Returns the cached package VersionName once it is known. Without an application context
		/// it returns "" and leaves the cache empty, so the next call tries again.
		/// </summary>
		internal static string GetAppVersionString()
		{
			if (!string.IsNullOrWhiteSpace(_appVersionString))
			{
				return _appVersionString;
			}

			string versionString = string.Empty;
			Android.Content.Context ctx = Android.App.Application.Context.ApplicationContext;
			if (ctx != null)
			{
				versionString = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;
				_appVersionString = versionString;
			}

			return versionString;
		}

		/// <summary>
		/// Splits VersionName into exactly four dot-separated parts: major, minor, revision and
		/// build. Any other part count leaves a default AppVersion, which is still cached whenever
		/// a context existed. A non-numeric part makes int.Parse throw.
		/// </summary>
		internal static AppVersion GetAppVersion()
		{
			if (_appVersion != null)
			{
				return _appVersion;
			}

			AppVersion result = new AppVersion();
			Android.Content.Context ctx = Android.App.Application.Context.ApplicationContext;
			if (ctx != null)
			{
				string versionString = ctx.PackageManager.GetPackageInfo(ctx.PackageName, 0).VersionName;

				string[] versionStringParts = versionString.Split('.');
				if (versionStringParts.Length == 4)
				{
					result.ClientMajorVersion = int.Parse(versionStringParts[0]);
					result.ClientMinorVersion = int.Parse(versionStringParts[1]);
					result.ClientRevisionVersion = int.Parse(versionStringParts[2]);

					string buildString = versionStringParts[3];
					if (buildString.Contains("rc"))
					{
						int rcIndex = buildString.IndexOf("rc");
						buildString = buildString.Substring(0, rcIndex);
					}
					result.ClientBuildNumber = int.Parse(buildString);
				}

				// Cached even when the format did not match, so later calls return the same
				// default values instead of parsing again.
				_appVersion = result;
			}

			return result;
		}

		/// <summary>
		/// FinishAffinity closes the current activity and every activity below it in the same task.
		/// Without a current activity this does nothing.
		/// </summary>
		internal static void Exit()
		{
			AppCompatActivityBase currentActivity = AppCompatActivityBase.CurrentActivity;
			if (currentActivity != null)
			{
				currentActivity.FinishAffinity();
			}
		}

		internal static void OpenStoreUpdatePage()
		{
			ExternalLauncherService.Droid.ExternalLauncher.Current.LaunchUri("https://play.google.com/store/apps/details?id=" + Android.App.Application.Context.PackageName);
		}

		/// <summary>
		/// Sends AppSourceId and the four parsed version numbers to the service. A version string
		/// that failed to parse is sent as the default values.
		/// </summary>
		internal static async Task<AppVersion> GetPublishedAppVersionAsync()
		{
			string appId = App.AppSourceId;
			AppVersion appVersion = App.GetAppVersion();

			return await RcloudMobileService.GetPublishedAppVersionAsync(appId, appVersion.ClientMajorVersion, appVersion.ClientMinorVersion, appVersion.ClientRevisionVersion, appVersion.ClientBuildNumber);
        }

		/// <summary>
		/// TaskScheduler.FromCurrentSynchronizationContext throws InvalidOperationException on a
		/// thread with no synchronization context, so this must run on the main thread.
		/// OnActivityStarted calls it there.
		/// </summary>
		internal static void InitializeGaugeManager()
        {
			// The licence array is built from the company name and API key resources, in that
			// order.
			string[] licenceKeys = { RTExtensions.Resources.CompanyName, RTExtensions.Resources.ApiKey };
			GaugeManager.Initialize(System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext(), licenceKeys, "", isDebugRun: false, debugLogger: Logger);
			// Also hands the gauge manager Android's main-thread synchronization context.
			GaugeManager.SetAndroidSyncContext(Android.App.Application.SynchronizationContext);
		}

		/// <summary>
		/// Order matters here. Essentials is initialized before anything uses it. Logging is wired
		/// before the first LogDebugMessage so messages reach logcat. The locator, and with it
		/// navigation, is built before the network listener and preferences are set up.
		/// </summary>
		public override void OnCreate()		
		{
			base.OnCreate();

			Xamarin.Essentials.Platform.Init(this);

			SetupLogging();
			InitializeWeatherService();
			InitializeBingMapsVerificationClient();

			LogDebugMessage("rCloud Android Version " + _appVersionString);
			LogDebugMessage("App.OnCreate()");

			_exceptionHandled = false;
			// Both handlers share _exceptionHandled. Resetting it here re-arms crash cleanup for
			// this process.
			Android.Runtime.AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironment_UnhandledExceptionRaiser;

			AppDomain currentDomain = AppDomain.CurrentDomain;
			currentDomain.UnhandledException += CurrentDomain_UnhandledException;

			// Passes this object as the callback target, so the lifecycle methods below run for
			// every activity in the app.
			RegisterActivityLifecycleCallbacks(this);

			// NOTE: Temporary fix to handle when app is closed by user and then onCreate is called when restarted
			LaunchPageKey = null;

			Context appContext = this;
			// The value is unused. Reading Locator forces the navigation service and
			// ViewModelLocator to be created now.
			var vm = Locator;

			RegisterNetworkListener(appContext);

			// Private preferences file, readable only by this app and exposed through Preferences.
			_prefs = appContext.GetSharedPreferences("AppPreferences", FileCreationMode.Private);

			IsMobileAPEnabled = DroidNetworkHelper.GetMobileApEnabled();

			rCloud.Common.AppSettings.ResetMapViewSettings();

			AppCompatActivityBase.ThemeResource = Resource.Style.AppTheme;

			rCloud.DataManagement.TranslationManager.InitializeLocalizationLibrary();
			TemplateData.InitializeTemplates();

			#region Picasso 

			// Picasso.SetSingletonInstance throws if a singleton already exists. This block must
			// therefore run before the first Picasso.Get() anywhere in the app.
			MyPicassoListener pListener = new MyPicassoListener();

			Picasso built = new Picasso.Builder(this).Listener(pListener).Build();

			Picasso.SetSingletonInstance(built);

			// Turns off the coloured debug indicators Picasso can draw on loaded images.
			Picasso.Get().SetIndicatorsEnabled(false);

			Picasso.Get().LoggingEnabled = false;

			#endregion

			if (IsDM32XAndroid)
			{
				GooglePlayServicesAvailable = false;
			}
			else
			{
				int checkPlayServices = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(appContext);

				// Only ConnectionResult.Success counts as available. Codes such as service-missing
				// or update-required all give false.
				GooglePlayServicesAvailable = (checkPlayServices == ConnectionResult.Success);
			}
		}

        /// <summary>
        /// Gives the weather client its own HttpClient, built on Android's native HTTP handler.
        /// </summary>
        private void InitializeWeatherService()
        {
			Xamarin.Android.Net.AndroidClientHandler clientHandler = new Xamarin.Android.Net.AndroidClientHandler();
			HttpClient client = new HttpClient(clientHandler);

			WeatherLookupApi.WeatherService.InitializeClient(client);
        }

		/// <summary>
		/// Gives the address-verification client a separate HttpClient, also built on the Android
		/// native handler.
		/// </summary>
		private void InitializeBingMapsVerificationClient()
		{
			Xamarin.Android.Net.AndroidClientHandler clientHandler = new Xamarin.Android.Net.AndroidClientHandler();
			HttpClient client = new HttpClient(clientHandler);

			BingMapsVerification.BingMapsAddressVerification.InitializeClient(client);		
		}

		/// <summary>
		/// Runs on an uncaught Android-side exception. As an async void handler, it returns to the
		/// runtime at the first await. The cleanup after the log write continues on whatever thread
		/// completes it, because of ConfigureAwait(false).
		/// </summary>
		private async void AndroidEnvironment_UnhandledExceptionRaiser(object sender, RaiseThrowableEventArgs e)
		{
			LogDebugMessage("App.AndroidEnvironment_UnhandledExceptionRaiser");

			if (_exceptionHandled)
			{
				return;
			}

			// The crash report is written synchronously, before the first await, so it exists even
			// if the process dies during the log write.
			LogUnhandledAppException(e.Exception, true);

			await LogFileManager.WriteLogToFileAsync().ConfigureAwait(false);

			TestActivityManager.DestroyAll();

			// Clears keep-screen-on so the device is not left awake after a crash.
			EnableDeviceSleep();

			if (_isNetMonRegistered)
			{
				// The API level decides which unregister call is made: the receiver below API 28,
				// the network callback from 28 on.
				if ((int)Build.VERSION.SdkInt < 28)
				{
					Context context = this;
					try
					{
						context.UnregisterReceiver(_netMon);
					}
					catch (Exception ex)
					{
						LogDebugMessage("App.AndroidEnvironment_UnhandledExceptionRaiser - Exception caught trying to unregister NetworkMonitor: " + ex.ToString());
					}
				}
				else if (_networkCallback != null)
				{
					ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
					connectivityManager.UnregisterNetworkCallback(_networkCallback);
				}

				_isNetMonRegistered = false;
			}

			// Set only after cleanup finishes. A later call from either handler then returns at
			// the top.
			_exceptionHandled = true;

			AppCompatActivityBase.CurrentActivity?.FinishAffinity();
		}

		/// <summary>
		/// Logs every managed unhandled exception. Cleanup and closing the activities happen only
		/// when the runtime reports IsTerminating.
		/// </summary>
		private async void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
		{
			LogDebugMessage("App.CurrentDomain_UnhandledException");

			if (_exceptionHandled)
			{
				return;
			}

			bool isTerminating = e.IsTerminating;
			Exception exception = (Exception)e.ExceptionObject;
			if (exception != null)
			{
				LogUnhandledAppException(exception, isTerminating);
			}

			if (isTerminating)
			{
				await LogFileManager.WriteLogToFileAsync().ConfigureAwait(false);

				TestActivityManager.DestroyAll();

				EnableDeviceSleep();

				Context context = this;
				try
				{
					context.UnregisterReceiver(_netMon);
				}
				catch
				{
					LogDebugMessage("App.CurrentDomain_UnhandledException - Exception caught trying to unregister NetworkMonitor");
				}

				_exceptionHandled = true;

				AppCompatActivityBase.CurrentActivity?.FinishAffinity();
			}
		}

		/// <summary>
		/// Starts a task on GaugeManager.UIContext that opens the dialog. .Result waits only until
		/// the dialog task exists, not until the user answers. The returned inner task completes
		/// with a string that callers compare against the button labels, as OpenPdfFileExternalApp
		/// does with Yes.
		/// </summary>
		internal static Task<string> ShowMessageAsync(string message, string title = "", DialogService.DialogCommand confirmCommand = null, DialogService.DialogCommand cancelCommand = null, DialogService.DialogCommand extraCommand = null)
		{
			return Task.Factory.StartNew<Task<string>>(() =>
			{
				return DialogService.Droid.DialogHelper.Current.ShowMessageAsync(message, title, confirmCommand, cancelCommand, extraCommand);
			}, CancellationToken.None, TaskCreationOptions.None, GaugeManager.UIContext).Result;
		}

		/// <summary>
		/// Same UI-scheduler hand-off as the overload above, for a message with no command buttons
		/// and no result.
		/// </summary>
		internal static Task ShowMessageAsync(string message, string title = null)
		{
			return Task.Factory.StartNew<Task>(() =>
			{
				return DialogService.Droid.DialogHelper.Current.ShowMessageAsync(message, title);
			}, CancellationToken.None, TaskCreationOptions.None, GaugeManager.UIContext).Result;
		}

		/// <summary>
		/// Seeds _isOnline from the monitor without broadcasting. It then registers a
		/// default-network callback that wraps the monitor, so later network changes arrive through
		/// NetworkCallbackListener.
		/// </summary>
		private void RegisterNetworkListener(Context appContext)
		{
			LogDebugMessage("App.RegisterNetworkListener()");

			_netMon = new NetworkMonitor().Create();
			_isOnline = _netMon.IsOnline;

			_networkCallback = new NetworkCallbackListener(appContext, _netMon);

			ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
			connectivityManager.RegisterDefaultNetworkCallback(_networkCallback);

			_isNetMonRegistered = true;
		}

		/// <summary>
		/// Returns "" if the helper throws. The exception is only logged.
		/// </summary>
		public static string GetNetworkName()
		{
			LogDebugMessage("App.GetNetworkName()");

			string networkName = "";

			try
			{
				networkName = DroidNetworkHelper.GetNetworkName();
			}
			catch (Exception ex)
			{
				LogDebugMessage("App.GetNetworkName - EXCEPTION: " + ex.ToString());
			}

			return networkName;
		}

		public static bool IsMobileHotspotEnabled()
		{
			return DroidNetworkHelper.GetMobileApEnabled();
		}

		/// <summary>
		/// Logs the call and returns an empty string.
		/// </summary>
		public static string GetHotSpotIPAddress()
		{
			LogDebugMessage("App.GetHotSpotIPAddress()");

			return string.Empty;
		}

		public static void OpenHotspotSettings()
		{
			// Targets the system tethering screen by its explicit package and class name rather
			// than by an action.
			Intent tetherSettingsIntent = new Intent().SetClassName("com.android.settings", "com.android.settings.TetherSettings");
			AppCompatActivityBase.CurrentActivity.StartActivity(tetherSettingsIntent);
		}

		public static string GetWiFiIPAddress()
		{
			LogDebugMessage("App.GetWiFiIPAddress()");

			string ipAddress = "";

			try
			{
				ipAddress = DroidNetworkHelper.GetWiFiIPAddress();
			}
			catch (Exception ex)
			{
				LogDebugMessage(string.Format("App.GetWiFiIPAddress() - EXCEPTION CAUGHT: {0}", ex));
			}

			return ipAddress;
		}

		/// <summary>
		/// Each show creates a new fragment and adds it under _loginDialogTag. The tag is how
		/// LoginUIVisible and HideLoginUI find the dialog again, and they search only the current
		/// activity's fragment manager.
		/// </summary>
		public static void ShowLoginUI()
		{
			LogDebugMessage("App.ShowLoginUI()");

			if (!LoginUIVisible)
			{
				LogDebugMessage("App.ShowLoginUI - LoginUIVisible = false. Beginning fragment transaction.");

				AppCompatActivityBase currentActivity = AppCompatActivityBase.CurrentActivity;
				if (currentActivity != null)
				{
					_loginDialogFragment = new LoginDialogFragment();

					// NOTE: Dialog theme is made in styles.xml
					int loginDialogStyle = Resource.Style.LoginDialogTheme;		

					_loginDialogFragment.SetStyle(AndroidX.Fragment.App.DialogFragment.StyleNormal, loginDialogStyle);

					_loginDialogFragment.Show(currentActivity.SupportFragmentManager, _loginDialogTag);
				}
				else
				{

					LogDebugMessage("App.ShowLoginUI - currentActivity = null. Can't show Login UI.");
				}
			}
			else
			{
				LogDebugMessage("App.ShowLoginUI - LoginUIVisible = true. Login UI already showing.");
			}
		}		

		private const string _loginDialogTag = "loginDialog";
		/// <summary>
		/// Replaced on every ShowLoginUI call. The lookups use the fragment tag, not this field.
		/// </summary>
		private static LoginDialogFragment _loginDialogFragment = new LoginDialogFragment();

        /// <summary>
        /// Finds the dialog by tag and does nothing when LoginUIVisible is false.
        /// </summary>
        public static void HideLoginUI()
        {
			if (LoginUIVisible)
			{
				LogDebugMessage("App.HideLoginUI() - LoginUIVisible = true. Dismissing.");

				LoginDialogFragment loginDialogFragment = GetLoginDialogFragment();
				if (loginDialogFragment != null)
				{
					// NOTE: As per recommendation by Android, we will use
					//	DismissAllowingStateLoss() instead of .Dismiss(). This is just
					//	because Dismiss() will throw an exception if it's called after
					//	the app has been resumed/shown again in certain circumstances. 
					//	When this happens, the app can crash. DismissAllowingStateLoss()
					//	fixes this.
					loginDialogFragment.DismissAllowingStateLoss();
				}
			}
			else
			{
				LogDebugMessage("App.HideLoginUI() - LoginUIVisible = false.");
			}
		}

		/// <summary>
		/// Visible only when the tagged fragment exists, its Dialog is showing, and the fragment is
		/// not being removed. It is false when there is no current activity or no fragment with the
		/// tag.
		/// </summary>
		public static bool LoginUIVisible
		{
			get
			{
				bool visible = false;

				LoginDialogFragment loginDialogFragment = GetLoginDialogFragment();
				if (loginDialogFragment != null)
				{
					// NOTE: Checking  for !loginDialogFragment.IsRemoving doesn't seem to
					//	be enough on it's own when the app is resumed. App can crash with
					//	Dismiss() because it still says the LoginUIVisible is still true
					//	when it's not actually showing yet (probably because it's async?)
					//	I got around this by adding a check for Dialog.IsShowing which
					//	returns false when the app is in the background/paused and I turn
					//	it on causing LoginUIVisible to return false. Then when the app
					//	is resumed(), since IsRemoving is also true is will finally
					//	register as false. This seems to have stopped the crash, but I'm
					//	not 100% sure it's going to stick.
					visible = (loginDialogFragment.Dialog?.IsShowing ?? false) && !loginDialogFragment.IsRemoving;
				}
				else
				{
					LogDebugMessage("App.LoginUIVisible - loginDialogFragment is null. Returning false.");
				}

				return visible;
			}
		}

		/// <summary>
		/// Returns null when there is no current activity or no fragment carries the login tag.
		/// </summary>
		private static LoginDialogFragment GetLoginDialogFragment()
		{
			LoginDialogFragment dlg = null;

			AppCompatActivityBase currentActivity = AppCompatActivityBase.CurrentActivity;
			if (currentActivity != null)
			{
				dlg = (LoginDialogFragment)currentActivity.SupportFragmentManager.FindFragmentByTag(_loginDialogTag);
			}

			return dlg;
		}

		/// <summary>
		/// Issues a blocking GET to the service address with a 5000 ms timeout and holds the
		/// calling thread until it finishes. The lock makes concurrent checks run one after
		/// another.
		/// </summary>
		public static bool IsRcloudServiceReachable()
		{
			lock (_serviceCheckLocker)
			{
				bool connected = false;
				HttpWebResponse myResp = null;

				try
				{
					HttpWebRequest myReq = WebRequest.CreateHttp(new System.Uri(RCLOUDAPPURL));
					myReq.Timeout = 5000;

					// HttpWebRequest throws WebException for error statuses and timeouts. The
					// catch turns those into false.
					myResp = (HttpWebResponse)myReq.GetResponse();
					if (myResp != null)
					{
						LogDebugMessage("App.IsRcloudServiceReachable - response StatusCode = " + myResp.StatusCode);
					}
					else
					{
						LogDebugMessage("App.IsRcloudServiceReachable - no response received for request: " + myReq.Address.OriginalString);
					}

					// Only HTTP 200 counts as reachable. A 204 or any other success code still
					// gives false.
					if (myResp != null && myResp.StatusCode == HttpStatusCode.OK)
					{
						connected = true;
					}
				}
				catch (Exception ex)
				{
					LogDebugMessage("App.IsRcloudServiceReachable - EXCEPTION: " + ex.Message);
					connected = false;
				}
				finally
				{
					if (myResp != null)
					{
						// Disposing the response releases its connection whether or not the
						// request succeeded.
						myResp.Dispose();
					}
				}

				LogDebugMessage($"{CLASSNAME}.IsRcloudServiceReachable - connected = {connected}");

				return connected;

			}
		}

		/// <summary>
		/// Sets IsOnline, which broadcasts the change, then awaits the service client's connection
		/// check.
		/// </summary>
		public static async Task SetIsOnlineAsync(bool isOnline)
		{
			App.IsOnline = isOnline;	// NOTE: This will actually set the field and send out a broadcast message
			await App.RcloudMobileService.CheckClientConnectionAsync("SetIsOnlineAsync");
			
			// Going offline also cancels the client's remote operations, once the connection check
			// has completed.
			if (!isOnline)
			{
				// Abort all webrequests in progress
				App.RcloudMobileService.CancelRemoteOperations();
			}
		}

		/// <summary>
		/// Probes the service synchronously and stores the result through IsOnline, which
		/// broadcasts it. It returns the fresh result.
		/// </summary>
		public static bool RecheckConnectivity()
        {
			bool currentlyOnline = IsOnline;
			bool nowOnline = IsRcloudServiceReachable();

			IsOnline = nowOnline;

			return nowOnline;
        }

        /// <summary>
        /// Both branches use the request code MainActivity.REQUEST_EXTERNAL_WRITE, so the grant or
        /// denial arrives in the activity's permission-result callback with that code. On the
        /// rationale path, the request waits until the user taps the Snackbar action.
        /// </summary>
        internal static void RequestExternalWritePermission(Activity activity, Android.Views.View view)
        {
			if (activity.ShouldShowRequestPermissionRationale(Manifest.Permission.WriteExternalStorage))
			{
				// Show rationale and request permission
				Snackbar.Make(view, "rCloud needs permission to save the log file to Downloads.", Snackbar.LengthIndefinite)
						.SetAction(Resource.String.str_ok, (obj) =>
						{
							activity.RequestPermissions(new string[] { Manifest.Permission.WriteExternalStorage }, MainActivity.REQUEST_EXTERNAL_WRITE);
						})
						.Show();
			}
			else
			{
				// Permission has not been granted yet. Request it directly.
				activity.RequestPermissions(new string[] { Manifest.Permission.WriteExternalStorage }, MainActivity.REQUEST_EXTERNAL_WRITE);
			}


		}

		internal static void GoToDeviceLocationPermissions()
        {
			// Opens the system location-source settings screen from the current activity.
			Intent locationIntent = new Intent(Android.Provider.Settings.ActionLocationSourceSettings);
            AppCompatActivityBase.CurrentActivity.StartActivity(locationIntent);
		}

		/// <summary>
		/// From API 28, reads the device-wide location switch. Older versions check only the GPS
		/// provider, so network-only location reports false there.
		/// </summary>
		internal static bool IsLocationServicesEnabled()
        {
			LocationManager locationManager = (LocationManager)Android.App.Application.Context.GetSystemService(Context.LocationService);
			bool locationStatusEnabled;
			if (((int)Build.VERSION.SdkInt) >= 28)
			{
				locationStatusEnabled = locationManager.IsLocationEnabled;
			}
			else
			{
				locationStatusEnabled = locationManager.IsProviderEnabled(LocationManager.GpsProvider);
			}

			return locationStatusEnabled;
		}

		internal static bool IsNotificationPermissionEnabled()
		{
			// Starts false, so a missing NotificationManager is reported as notifications being
			// disabled.
			bool permissionEnabled = false;
			var notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Service.NotificationService);
			if (notificationManager != null)
            {
				permissionEnabled = notificationManager.AreNotificationsEnabled();
			}

			return permissionEnabled;
		}

		/// <summary>
		/// Looks up a string resource by its name. GetIdentifier returns 0 for an unknown name, so
		/// missing keys, and calls with no current activity, return "".
		/// </summary>
		public static string GetResourceString(string key)
		{
			string returnVal = "";

			int id = 0;

			if (AppCompatActivityBase.CurrentActivity != null)
			{
				id = AppCompatActivityBase.CurrentActivity.Resources.GetIdentifier(key, "string", AppCompatActivityBase.CurrentActivity.PackageName);
			}

			if (id != 0)
			{
				returnVal = AppCompatActivityBase.CurrentActivity.Resources.GetString(id);
			}

			return returnVal;
		}
		#endregion

		/// <summary>
		/// Guards IsRcloudServiceReachable. It is static so the lock covers callers from every
		/// activity.
		/// </summary>
		private readonly static object _serviceCheckLocker = new object();

        public static bool IsCameraAvailable
		{
			get
			{
				// Reports whether the device can capture a photo, as MediaPicker determines.
				return MediaPicker.IsCaptureSupported;
			}
		}

		#region Photo handling

		public static bool PhotosSupported
		{
			get
			{
				// Uses the same capture-support check as IsCameraAvailable.
				return MediaPicker.IsCaptureSupported;
			}
		}

		/// <summary>
		/// Opens the system photo picker through MediaPicker and returns its result directly.
		/// </summary>
		public static async Task<FileResult> PickPhotoAsync()
		{
			return await MediaPicker.PickPhotoAsync();
		}

		/// <summary>
		/// Method to pick photos from android galleries.
		/// </summary>
		/// <returns></returns>
		public static async Task<List<LocalStorageAccess.ICrossFileInfo>> PickPhotosAsync()
		{
			// Returns an empty list when the picker yields null. Picked entries whose FullPath
			// does not exist as a local file are skipped.
			List<LocalStorageAccess.ICrossFileInfo> result = new List<LocalStorageAccess.ICrossFileInfo>();

			IEnumerable<FileResult> fileResults = await FilePicker.PickMultipleAsync(new PickOptions
			{
				FileTypes = FilePickerFileType.Images,
				PickerTitle = PrilaVel.LocalizationManager.Translate("TestPhotos", false)
			});

			if (fileResults != null)
			{
				foreach (FileResult fileResult in fileResults)
				{
					FileInfo fileInfo = new FileInfo(fileResult.FullPath);
					if (fileInfo.Exists)
					{
						CrossFileInfo crossFileInfo = new CrossFileInfo(fileInfo);
						result.Add(crossFileInfo);
					}
				}
			}

			return result;
		}

		#endregion

		/// <summary>
		/// Set true only by OnActivityPaused and cleared by the created, started and resumed
		/// callbacks.
		/// </summary>
		public static bool IsSuspended { get => _isSuspended; private set => _isSuspended = value; }
		private static bool _isSuspended = false;

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState)
		{
			LogDebugMessage("App.OnActivityCreated(activity:" + activity.GetClassName() + ")");

			// Records the type CurrentActivity had when this callback ran and clears IsSuspended.
			PreviousActivityType = AppCompatActivityBase.CurrentActivity?.GetType();

			IsSuspended = false;
		}

		public void OnActivityDestroyed(Activity activity)
		{
			LogDebugMessage("App.OnActivityDestroyed(activity:" + activity.GetClassName() + ")");
		}

		/// <summary>
		/// Within the app, Android calls the old activity's pause, then the new activity's create,
		/// start and resume, then the old one's stop. IsSuspended is therefore already false again
		/// by that stop, and stays true at stop only when no activity resumed, meaning the app went
		/// to the background.
		/// </summary>
		public void OnActivityPaused(Activity activity)
		{
			IsSuspended = true;
		}

		public void OnActivityResumed(Activity activity)
		{
			LogDebugMessage("App.OnActivityResumed(activity:" + activity.GetClassName() + ")");

			PreviousActivityType = AppCompatActivityBase.CurrentActivity?.GetType();

			IsSuspended = false;
		}

		public void OnActivitySaveInstanceState(Activity activity, Bundle outState)
		{
			LogDebugMessage("App.OnActivitySaveInstanceState(activity:" + activity.GetClassName() + ")");
		}

		/// <summary>
		/// As an async void callback, this returns to Android at the first await. For the splash
		/// activity, the saved-state check finishes before the gauge manager is checked.
		/// </summary>
		public async void OnActivityStarted(Activity activity)
		{
			var activityName = activity.GetClassName();

			LogDebugMessage("App.OnActivityStarted(activity:" + activityName + ")");

			PreviousActivityType = AppCompatActivityBase.CurrentActivity?.GetType();

			IsSuspended = false;

			if (activityName == "SplashActivity")
			{
                await ResumeCheckRestoreAppStateAsync();
            }

            // Initializes the gauge manager on this main-thread callback whenever it is
            // unauthorized or has no UI context. One case is after TryCleanupReleaseGaugeLock
            // disposed it while the app was backgrounded.
            if (!(GaugeManager.IsAuthorized() && GaugeManager.UIContext != null))
			{
				InitializeGaugeManager();		// Have to define the main thread with this first so that the DM32 database can write to the correct database path (i.e. the one set by MainActivity.Instance) 
			}
		}

		/// <summary>
		/// Decides two things: whether to save app state and whether to write the log. When
		/// backgrounded, both happen and the gauge is released. When stopped during navigation,
		/// state is saved only if an AutoTest view model exists with no test running, and the log
		/// is not written. The splash activity always skips the save.
		/// </summary>
		public async void OnActivityStopped(Activity activity)
		{
			string activityName = activity.GetClassName();

			LogDebugMessage("App.OnActivityStopped(activity:" + activityName + ")");

			bool attemptSaveAppState = false;
			bool writeAppLog = false;

			if (IsSuspended)
			{
				// NOTE: This helps block fan from running if connection is lost and app has been suspended
				Locator.ExhaustFanTest?.PassiveAutoTest?.StopUpdateRealTimePropertiesTask();

				lock (_gaugeReleaseLocker)
				{
					// NOTE: This helps block fan from running if connection is lost and app has been suspended
					TryCleanupReleaseGaugeLock();
				}

				attemptSaveAppState = true;
				writeAppLog = true;
			}
			else
			{
				// ContainsCreated checks for a created instance without creating one, so this
				// branch never builds the AutoTest view model as a side effect.
				if (SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
				{
					// NOTE: We don't want to go through the app state save process when the app is closed and an
					//	autotest is currently in progress and about to be completed because it saves extra files
					//	to help repopulate the view if the app closed in the middle of an autotest. When
					//	OnStop() is called after an autotest is complete and it's just sitting there showing
					//	the results screen, however, we need to go through the state save process so it will
					//	repopulate the autotest when resumed.
					//
					// If the app is being stopped and there is an autotest running, we don't want to go
					//	through the app state save process becuase it will close all the IDM as the device
					//	has been put in the background. This is not something we want to happen. So instead
					//	we just let it continue along its own path.
					if (Locator.AutoTest.IsAutoTestRunning())
                        {
						// NOTE: If AutoTest view model is found and there is a test in progress we don't
						//	try to save the app state because it will destroy and cleanup the IDM, which we
						//	don't want to happen when the app is closed in the middle of a test.
						LogDebugMessage("App.OnActivityStopped - AutoTest currently running. Not calling SuspendTrySaveAppStateAsync.");

						attemptSaveAppState = false;
					}
					else
					{
						// NOTE: If the AutoTest view model is created, but there is NOT an autotest
						//	currently running, we want to go through the app state save process because
						//	it will attempt to save the test we've just completed.
						LogDebugMessage("App.OnActivityStopped - Autotest not currently in progress. Calling SuspendTrySaveAppStateAsync.");
						attemptSaveAppState = true;
					}
				}
			}


			// NOTE: Stupid hack to avoid OnStop() getting called when the toast message for 'AutoTest Saved'
			//	occurs in the middle of an AutoTest. This is *not* desirable because it trips the
			//	process to save the app state, which is not what we want when an auto test is finishing
			//	up.
			if (activityName == "SplashActivity")
			{
				attemptSaveAppState = false;
			}

			if (attemptSaveAppState)
			{
				// The save finishes before the log is written, so the log includes the save's own
				// messages.
				await SuspendTrySaveAppStateAsync();
			}

			try
			{
				if (writeAppLog)
				{
					await LogFileManager.WriteLogToFileAsync();
				}
			}
			catch (Exception ex)
			{
				LogDebugMessage("App.OnActivityStopped(activity:" + activityName + ") - Exception trying to write log to file: " + ex.Message);
				Log.Error("rCloud", ex.Message);
			}
		}

		/// <summary>
		/// Stops the fan only when the active gauge is connected and reports a speed above zero. It
		/// then disposes the gauge manager whenever one exists. Any exception is sent as a
		/// non-fatal error report.
		/// </summary>
		private void TryCleanupReleaseGaugeLock()
		{
			LogDebugMessage("App.TryCleanupReleaseGaugeLock - Starting");

			try
			{
				if (GaugeManager != null)
				{
					IDMGaugeLib.IDMGauge gauge = GaugeConnectionManager.ActiveGauge;
					if (gauge != null && gauge.IsConnected)
					{
						if (gauge != null && gauge.GetFanSpeed() > 0)
						{
							LogDebugMessage("App.TryCleanupReleaseGaugeLock - Stopping fan.");

							if (gauge != null)
							{
								gauge.StopFan();
							}
						}
					}

					GaugeManager?.Dispose();
				}
			}
			catch (Exception ex)
			{
				LogAppException(ex, false);
			}

			LogDebugMessage("App.TryCleanupReleaseGaugeLock - Finished");
		}

		/// <summary>
		/// Saves an AutoTest that is in progress, or complete but unsaved. If no AutoTest was
		/// saved, it then checks for an unsaved passive fan test. The current page key is saved in
		/// every case unless an exception occurs first. Exceptions are logged and not rethrown.
		/// </summary>
		private async Task SuspendTrySaveAppStateAsync()
		{
			LogDebugMessage("App.SuspendTrySaveAppStateAsync()");

			bool savedAutoTest = false;

			try
			{
				if (SimpleIoc.Default.ContainsCreated<AutoTestViewModel>())
				{
					if (Locator.AutoTest.IsAutoTestInProgress()
						       || (Locator.AutoTest.AutoTestComplete && !Locator.AutoTest.TestSaved))
					{
						LogDebugMessage("App.TrySaveAppStateAsync - AutoTest found and not saved. Saving test and viewmodel state");

                        // NOTE: This gets rigged back up in UserDataManager.SaveSinglePointAutoTestAsync()
                        await UserDataManager.TrySaveAppStateAsync();

						savedAutoTest = true;
					}
					else
					{
						LogDebugMessage("App.TrySaveAppStateAsync - No AutoTest data to save");
					}
				}

				// The fan test is considered only when no AutoTest was saved, so at most one
				// TrySaveAppStateAsync call happens per stop.
				if (!savedAutoTest && SimpleIoc.Default.ContainsCreated<ExhaustFanTestViewModel>())
				{
					ExhaustFanTestViewModel fanTestVM = Locator.ExhaustFanTest;

					ExhaustFanTestResult fanTestResult = fanTestVM.PassiveAutoTest;
					if ((fanTestResult != null) && (fanTestVM.TestSaved == false))
					{
						LogDebugMessage("App.TrySaveAppStateAsync - PassiveTest found and not saved. Saving test and viewmodel state");

						// NOTE: This gets rigged back up in UserDataManager.SavePassiveFanTestAsync()
						await UserDataManager.TrySaveAppStateAsync();
					}
					else
					{
						LogDebugMessage("App.TrySaveAppStateAsync - No PassiveTest data to save");
					}
				}
				else
				{
					LogDebugMessage("App.TrySaveAppStateAsync - Valid test ViewModel not found");
				}

				// Also runs when no test was saved, so the page being shown can still be restored
				// later.
				UserDataManager.SaveCurrentPageKey();
			}
			catch (Exception ex)
			{
				LogDebugMessage("App.SuspendTrySaveAppStateAsync - Exception caught: " + ex.Message);
				Log.Error("rCloud", ex.Message);
			}
		}

		/// <summary>
		/// Sets ResumeAutoTestOnLogin from whether saved state exists. If an AutoTest view model is
		/// already alive with a test in progress, it reruns the view-load logic so the test screen
		/// refreshes.
		/// </summary>
		private async Task ResumeCheckRestoreAppStateAsync()
		{
			LogDebugMessage("App.ResumeCheckRestoreAppStateAsync() - Starting");

			bool appStateFound = await UserDataManager.GetAppStateFoundAsync();

			if (appStateFound)
			{
				LogDebugMessage("App.ResumeCheckRestoreAppStateAsync - Found saved app state. Setting ResumeAutoTestOnLogin to true.");
				ResumeAutoTestOnLogin = true;
			}
			else
			{
				LogDebugMessage("App.ResumeCheckRestoreAppStateAsync - Saved app state NOT found. Setting ResumeAutoTestOnLogin to false.");

				// There will be nothing to restore, because the test wasn't saved when it was suspended
				ResumeAutoTestOnLogin = false;
			}


			bool vmFound = SimpleIoc.Default.ContainsCreated<AutoTestViewModel>();
			if (vmFound)
			{
				AutoTestViewModel autoTestVM = Locator.AutoTest;
				bool testInProgress = autoTestVM.IsAutoTestInProgress();

				if (testInProgress )
				{
					LogDebugMessage("App.ResumeCheckRestoreAppStateAsync - Found AutoTest in progress. Refreshing test view.");
					await autoTestVM.OnViewLoadedAsync();
				}
			}

			LogDebugMessage("App.ResumeCheckRestoreAppStateAsync - Finished");
		}

		/// <summary>
		/// Posts to the main thread to add KeepScreenOn to the current activity's window. The flag
		/// applies to that window only, so other activities do not inherit it.
		/// </summary>
		public static void DisableDeviceSleep()
		{
			if (!_sleepEnabled)
			{
				return;
			}

			LogDebugMessage("App.DisableDeviceSleep()");

			try
			{
				Android.App.Application.SynchronizationContext.Post((_) =>
				{
					AppCompatActivityBase currentActivity = AppCompatActivityBase.CurrentActivity;
					currentActivity.Window.AddFlags(WindowManagerFlags.KeepScreenOn);

					_sleepEnabled = false;
				}, null);
			}
			catch (Exception ex)
			{
				LogAppException(ex, false);
			}
		}

		/// <summary>
		/// Mirrors DisableDeviceSleep. The flag is cleared only when a current activity exists, but
		/// the state becomes true in every case.
		/// </summary>
		public static void EnableDeviceSleep()
		{
			if (_sleepEnabled)
			{
				return;
			}

			LogDebugMessage("App.EnableDeviceSleep()");

			try
			{
				Android.App.Application.SynchronizationContext.Post((_) =>
				{
					AppCompatActivityBase currentActivity = AppCompatActivityBase.CurrentActivity;
					if (currentActivity != null)
						currentActivity.Window.ClearFlags(WindowManagerFlags.KeepScreenOn);

					_sleepEnabled = true;
				}, null);
			}
			catch (Exception ex)
			{
				LogAppException(ex, false);
			}
		}

		public static async void LogAppException(Exception ex, bool isFatal = true)
		{
			string os = "Android " + _appVersionString + " " + _cpuAbi;

			string userString = string.Empty;
			if (UserDataManager.Instance.CurrentUserTechnician != null)
			{
				userString += UserDataManager.Instance.CurrentUserTechnician.Id;
			}

			string culture = string.Empty;
			if (TranslationManager.CurrentCulture != null)
			{
				culture = TranslationManager.CurrentCulture.Name;
			}

			ErrorReport newReport = new ErrorReport(ReportType.LoggedError,
														os,
														OSPlatform.Android,
														DeviceInformation.ModelAndOSVersion,
														userString,
														ex,
														ex.InnerException,
														isFatal,
														"",
														culture);

            try
            {
				// set up stack trace to include log
				string appLogMessages = Logger?.GetLogMessages();
				// The log is attached below a header line. Any failure while reading it leaves the
				// report without the log.
				string appLogString = "========  APPLICATION LOG  ========" + System.Environment.NewLine + appLogMessages;
				newReport.StackTrace = newReport.StackTrace + System.Environment.NewLine + System.Environment.NewLine + appLogString;
			}
            catch (Exception)
            {
            }

			await ErrorReporter.LogErrorAsync(newReport);
		}

		/// <summary>
		/// Builds the same report as LogAppException but marks it as an unhandled exception. It
		/// writes the report synchronously through DroidCrashLogger, which lets the crash handlers
		/// record it before their first await.
		/// </summary>
		public static void LogUnhandledAppException(Exception ex, bool isFatal = true)
		{
			string os = "Android " + _appVersionString + " " + _cpuAbi;

			string userString = string.Empty;
			if (UserDataManager.Instance.CurrentUserTechnician != null)
			{
				userString += UserDataManager.Instance.CurrentUserTechnician.Id;
			}

			string culture = string.Empty;
			if (TranslationManager.CurrentCulture != null)
			{
				culture = TranslationManager.CurrentCulture.Name;
			}

			ErrorReport newReport = new ErrorReport(ReportType.UnhandledException,
														os,
														OSPlatform.Android,
														DeviceInformation.ModelAndOSVersion,
														userString,
														ex,
														ex.InnerException,
														isFatal,
														"",
														culture);

            try
            {
				// set up stack trace to include log
				string appLogMessages = Logger?.GetLogMessages();
				string appLogString = "========  APPLICATION LOG  ========" + System.Environment.NewLine + appLogMessages;
				newReport.StackTrace = newReport.StackTrace + System.Environment.NewLine + System.Environment.NewLine + appLogString;
			}
            catch (Exception)
            {
            }

			DroidCrashLogger.WriteErrorReport(newReport);
		}

		/// <summary>
		/// For a message without an exception object: fatal calls are classed as unhandled and
		/// others as logged. The application log is not appended here.
		/// </summary>
		public static async void LogAppExceptionWithData(string message, string data, bool isFatal = true, string stackTrace = "")
		{
			string os = "Android " + _appVersionString + " " + _cpuAbi;

			string userString = string.Empty;
			if (UserDataManager.Instance.CurrentUserTechnician != null)
			{
				userString += UserDataManager.Instance.CurrentUserTechnician.Id;
			}

			string culture = string.Empty;
			if (TranslationManager.CurrentCulture != null)
			{
				culture = TranslationManager.CurrentCulture.Name;
			}

			ErrorReport newReport = new ErrorReport(isFatal ? ReportType.UnhandledException : ReportType.LoggedError,
														os,
														OSPlatform.Android,
														DeviceInformation.ModelAndOSVersion,
														userString,
														message,
														isFatal,
														stackTrace,
														data,
														culture);

			await ErrorReporter.LogErrorAsync(newReport);
		}

		/// <summary>
		/// Creates the logger on first use. If construction throws, the getter returns null and the
		/// null-conditional calls elsewhere skip logging.
		/// </summary>
		public static rCloud.Common.LocalDebugLogger Logger
		{
            get
            {
				try
				{
					return _logger ?? (_logger = new rCloud.Common.LocalDebugLogger());
				}
				catch (Exception)
				{
					return null;
				}
			}
		}
		
		private static rCloud.Common.LocalDebugLogger _logger = null;

        /// <summary>
        /// Shares the one logger with the weather and address-verification clients. Every logged
        /// message is also forwarded to logcat under the "rCloud" tag.
        /// </summary>
        private static void SetupLogging()
        {
			BingMapsVerification.BingMapsAddressVerification.Instance.Logger = Logger;
			WeatherLookupApi.WeatherService.Instance.Logger = Logger;
			Logger.MessageLogged += Logger_MessageLogged;
		}

		private static void Logger_MessageLogged(object sender, string e)
        {
			Android.Util.Log.Debug("rCloud", e);
		}

		/// <summary>
		/// Writes through the shared logger, which raises MessageLogged and so also reaches logcat.
		/// </summary>
		public static void LogDebugMessage(string logMessage)
		{
			Logger.WriteLine(logMessage);
		}

		/// <summary>
		/// Writes the log to a text file and copies it into the public Downloads folder, replacing
		/// a file of the same name. The copy is skipped if the folder does not exist. All
		/// exceptions are swallowed, so callers get no signal of failure.
		/// RequestExternalWritePermission asks for the storage permission this copy can need.
		/// </summary>
		public static async Task TrySaveLogFileToDownloadsAsync()
		{
			try
			{
				ICrossFileInfo logFile = await LogFileManager.WriteLogToTxtFileAsync();

				string destFolder = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).Path;
				DirectoryInfo dirInfo = new DirectoryInfo(destFolder);
				if (dirInfo.Exists)
				{
					string destPath = Path.Combine(destFolder, logFile.Name);
					File.Copy(logFile.Path, destPath, true);
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Does nothing for a null URI. The MIME type comes from the content resolver, and a read
		/// grant is attached so the receiving app can open the content URI.
		/// </summary>
		public static void ShareFile(Context context, Android.Net.Uri attachmentUri)
		{
			if (attachmentUri == null)
			{
				return;
			}

			try
			{
				Intent emailIntent = new Intent(Intent.ActionSend);
				emailIntent.SetFlags(ActivityFlags.ClearTop);
				// SetFlags replaces the whole flag set rather than adding to it.
				emailIntent.SetFlags(ActivityFlags.NewTask);

				// Content type is set based on attachment file extension
				string type = context.ContentResolver.GetType(attachmentUri);
				emailIntent.SetType(type);

				emailIntent.PutExtra(Intent.ExtraStream, attachmentUri);

				emailIntent.AddFlags(ActivityFlags.GrantReadUriPermission);  // temp permission for receiving app to read this file  

				context.StartActivity(emailIntent);
			}
			catch (Exception ex)
			{
				if (ex != null && !string.IsNullOrWhiteSpace(ex.Message))
				{
					LogDebugMessage("Exception in App.ShareFile - Exception: " + ex.Message);
				}
			}
		}

		/// <summary>
		/// The internal viewer is used when IsDM32XAndroid is true. All other devices hand the file
		/// to an external PDF app.
		/// </summary>
		public static void OpenPdfFile(string filePath, string fileName = "")
		{
			if (IsDM32XAndroid)
			{
				OpenPdfFileInternalViewer(filePath, fileName);
			}
			else
			{
				OpenPdfFileExternalApp(filePath);
			}
		}

		/// <summary>
		/// Passes the path and display name to PdfViewerActivity as the "FilePath" and "FileName"
		/// extras.
		/// </summary>
		private static void OpenPdfFileInternalViewer(string filePath, string fileName)
		{
			Intent viewActivity = new Intent(Android.App.Application.Context, typeof(PdfViewerActivity));
			viewActivity.PutExtra("FilePath", filePath);
			viewActivity.PutExtra("FileName", fileName);
			AppCompatActivityBase.CurrentActivity.StartActivity(viewActivity);
		}

		/// <summary>
		/// Wraps the file in a FileProvider content URI and grants read access to the viewer app.
		/// If no app handles PDFs, it offers on the main thread to share the same URI instead.
		/// Other failures are only logged.
		/// </summary>
		private static void OpenPdfFileExternalApp(string filePath)
		{
			Android.Net.Uri contentUri = null;

			try
			{
				var file = new Java.IO.File(filePath);
				// GetUriForFile throws IllegalArgumentException when the path is outside the
				// provider's configured roots. That case falls to the general catch.
				contentUri = AndroidX.Core.Content.FileProvider.GetUriForFile(Android.App.Application.Context, "com.selsato.rcloud.fileprovider", file);

				Intent viewPdfIntent = new Intent(Intent.ActionView);
				// NewTask is required because the activity is started from the application
				// context, not from an activity.
				viewPdfIntent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);

				viewPdfIntent.SetDataAndType(contentUri, "application/pdf");
				viewPdfIntent.AddFlags(ActivityFlags.GrantReadUriPermission);

				Android.App.Application.Context.StartActivity(viewPdfIntent);
			}
			catch (ActivityNotFoundException)
			{
				// Handle gracefully - no app installed that can open pdf docs. Offer to let user share the PDF with some other app they might have installed.
				MainThread.BeginInvokeOnMainThread(async () =>
				{
					DialogService.DialogCommand confirmCommand = new DialogService.DialogCommand(AppStrings.ButtonsAndDialogs.Yes);
					DialogService.DialogCommand cancelCommand = new DialogService.DialogCommand(AppStrings.ButtonsAndDialogs.No);
					string confirmationResult = await App.ShowMessageAsync("No app installed that can open pdf files. Share the file instead?", "Can't open pdf", confirmCommand, cancelCommand);

					// The dialog returns the chosen command's label, so the comparison is made
					// against the same Yes string used to build the command.
					if (confirmationResult == AppStrings.ButtonsAndDialogs.Yes)
					{
						ShareFile(Android.App.Application.Context, contentUri);
					}
				});
			}
			catch (System.Exception ex)
			{
				LogDebugMessage(ex.Message);
			}
		}

		/// <summary>
		/// Shares through a system chooser titled "Select app to share file", granting both read
		/// and write access on the content URI. Unlike the URI overload, it does not catch
		/// exceptions from the provider lookup or the activity start.
		/// </summary>
		public static void ShareFile(Android.Content.Context context, string filePath, string subject)
		{
			var file = new Java.IO.File(filePath);

			Android.Net.Uri contentUri = AndroidX.Core.Content.FileProvider.GetUriForFile(context, "com.selsato.rcloud.fileprovider", file);

			string ct = context.ContentResolver.GetType(contentUri);

			Intent intent = new Intent();
			intent.SetAction(Intent.ActionSend);
			intent.AddFlags(ActivityFlags.GrantReadUriPermission | ActivityFlags.GrantWriteUriPermission);

			intent.PutExtra(Intent.ExtraStream, contentUri);
			intent.SetType(ct);
			intent.PutExtra(Intent.ExtraSubject, subject);

			Intent chooser = Intent.CreateChooser(intent, "Select app to share file");
			// NewTask is set because the context passed in may be a non-activity context, which
			// Android does not allow to start an activity without it.
			chooser.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
			context.StartActivity(chooser);
		}

        public static void LaunchUrlInternalWebView(string url)
        {
			// WebViewActivity reads the address from the "Url" extra and is started from the
			// current activity.
			Intent viewActivity = new Intent(Android.App.Application.Context, typeof(WebViewActivity));
			viewActivity.PutExtra("Url", url);
			AppCompatActivityBase.CurrentActivity.StartActivity(viewActivity);
        }

        /// <summary>
        /// Recreates the current activity on its UI thread, which reruns its lifecycle and rebuilds
        /// its views. Activities that are not RcloudAppCompatActivity are left unchanged.
        /// </summary>
        internal static void UpdateCurrentView()
        {
            var currActivity = AppCompatActivityBase.CurrentActivity as RcloudAppCompatActivity;
            if (currActivity != null)
            {
                currActivity.RunOnUiThread(() =>
                {
                    currActivity.Recreate();
                });
            }
        }

        /// <summary>
        /// Notification channels exist only from API 26, and notifications posted to an
        /// unregistered channel do not appear there. The sync notifications rely on this channel
        /// being created first.
        /// </summary>
        internal static void CreateNotificationChannel()
        {
			if ((int)Build.VERSION.SdkInt >= 26)
            {
				string channelName = "Sync notifications";
				string channelDescription = "Displays notifications about rCloud sync status";
				Android.App.NotificationChannel channel = new Android.App.NotificationChannel(SYNC_CHANNEL_ID, channelName, Android.App.NotificationImportance.Low)
				{
					Description = channelDescription
				};

				var notificationManager = (Android.App.NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Service.NotificationService);
				notificationManager.CreateNotificationChannel(channel);
			}
		}

		/// <summary>
		/// Both sync notifications post to this channel.
		/// </summary>
		private const string SYNC_CHANNEL_ID = "rCloudSyncNotificationsChannel";
		/// <summary>
		/// Both sync notifications share this ID, so the completion notice replaces the in-progress
		/// one instead of adding a second.
		/// </summary>
		private const int SyncNotificationID = 0;

		/// <summary>
		/// Posts an ongoing sync notice with an indeterminate spinner. Below API 21, a toast with
		/// the same text is shown as well.
		/// </summary>
		internal static void ShowSyncInProgressMessage()
        {
			// Get notification manager
			var notificationManager = Android.App.Application.Context.GetSystemService(Android.App.Service.NotificationService) as Android.App.NotificationManager;

			if ((int)Build.VERSION.SdkInt < 21)
			{
				Toast.MakeText(Android.App.Application.Context, AppStrings.Main.BackgroundSyncInProgress, ToastLength.Long).Show();
			}

			#region User Notification

			// Build notification
			var notificationBuilder = new NotificationCompat.Builder(Android.App.Application.Context, SYNC_CHANNEL_ID)
					.SetContentTitle("rCloud sync status")
					.SetContentText(AppStrings.Main.BackgroundSyncInProgress)
					.SetSmallIcon(Resource.Drawable.ic_spinner_b);

			// The arguments max 0, progress 0 and indeterminate true draw an animated bar with no
			// percentage.
			notificationBuilder.SetProgress(0, 0, true);

			// Optionally set category for notification
			if ((int)Build.VERSION.SdkInt >= 21)
			{
				notificationBuilder.SetCategory(Android.App.Notification.CategoryProgress);
			}

			var notification = notificationBuilder.Build();

			#endregion

			// Show notification
			notificationManager.Notify(SyncNotificationID, notification);
		}
		/// <summary>
		/// Replaces the in-progress notice with a completion notice. Calling SetProgress(0, 0,
		/// false) removes the progress bar.
		/// </summary>
		internal static void ShowSyncCompleteMessage()
		{
			// Get notification manager
			var notificationManager = Android.App.Application.Context.GetSystemService(Android.App.Service.NotificationService) as Android.App.NotificationManager;

			if ((int)Build.VERSION.SdkInt < 21)
			{
				Toast.MakeText(Android.App.Application.Context, AppStrings.App.BackgroundDataSyncComplete, ToastLength.Long).Show();
			}

			// Build notification
			var notification = new NotificationCompat.Builder(Android.App.Application.Context, SYNC_CHANNEL_ID)
					.SetContentText(AppStrings.App.BackgroundDataSyncComplete)
					.SetSmallIcon(Resource.Drawable.ic_check_accent_24dp)

					.SetProgress(0, 0, false)

					.Build();

			// Show notification
			notificationManager.Notify(SyncNotificationID, notification);
		}

		/// <summary>
		/// Registered as the Picasso singleton's listener in OnCreate. Failed loads are logged with
		/// their URI and message, and OnSuccess does nothing.
		/// </summary>
		public class MyPicassoListener : Java.Lang.Object, Picasso.IListener
		{
			public void OnImageLoadFailed(Picasso picasso, Android.Net.Uri uri, Java.Lang.Exception exception)
			{
				LogDebugMessage("PICASSO - ERROR LOADING URI:" + uri?.ToString() + ": " + exception?.Message);
			}

			public void OnSuccess()
			{
			}
		}
    }
}
