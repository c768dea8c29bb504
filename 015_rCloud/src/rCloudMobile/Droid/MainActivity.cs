/*
 * Runs the main screen, which lists test locations as a grid, a list or a map and passes user
 * actions to the main view model. OnCreate sets the layout and finds views lazily, then wires
 * bindings and click handlers, builds the navigation drawer and asks for permissions in one
 * request. The view model's events are attached in OnResume and detached in OnPause, so they reach
 * the screen only while it is active. OnPostResume sends any stored crash report and reads
 * navigation parameters to decide whether the view model syncs data. Switching views goes through
 * SwitchView, and map markers are rebuilt by SetupMapAsync. Saving the log either writes it
 * directly or goes through a document picker whose result arrives in OnActivityResult.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

using Android;
using Android.App;
using Activity = Android.App.Activity;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using AndroidX.AppCompat.Widget;
using AndroidX.CoordinatorLayout.Widget;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using AndroidX.Core.View;
using AndroidX.DrawerLayout.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

using BingMapsVerification;

using Google.Android.Material.Navigation;
using Google.Android.Material.Snackbar;

using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Ioc;

using Java.IO;

using MvvmLightAppCompat.Views;

using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.ViewModel;

using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Services;

using rCloudServiceClient;
using rCloudServiceClient.DataModel;

using RalraRio.Enums;

using PeldaRel;

using FileProvider = AndroidX.Core.Content.FileProvider;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// ConfigurationChanges lists rotation, screen size and keyboard changes, so Android does not
    /// recreate this activity for them, and the lazily found views, the adapter and the map
    /// fragment survive a turn of the device.
    /// </summary>
    [Activity(Icon = "@drawable/Icon", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class MainActivity : RcloudAppCompatActivity, IOnMapReadyCallback, ActivityCompat.IOnRequestPermissionsResultCallback
    {
        /// <summary>
        /// Resolved from the IoC container on every access. The cast assumes the registered
        /// IRcloudNavigationService is a DroidNavigationService, because GetAndRemoveParameter and
        /// NavigateTo are called on that concrete type.
        /// </summary>
        public DroidNavigationService Nav
        {
            get { return (DroidNavigationService)SimpleIoc.Default.GetService(typeof(IRcloudNavigationService)); }
        }

        /// <summary>
        /// Resolved on each access and used only by SetupMapAsync, to turn a location's address
        /// into map coordinates when neither stored coordinates nor a GPS-verified test give a
        /// position.
        /// </summary>
        private ISelsatoGeoCodingAndWeatherService SelsatoLocationService
        {
            get { return (ISelsatoGeoCodingAndWeatherService)SimpleIoc.Default.GetService(typeof(ISelsatoGeoCodingAndWeatherService)); }
        }

        /// <summary>
        /// Used by LogErrorReportAsync to send a stored crash report when the screen resumes.
        /// </summary>
        private IRcloudMobileServiceClient RcloudMobileService
        {
            get { return (IRcloudMobileServiceClient)SimpleIoc.Default.GetService(typeof(IRcloudMobileServiceClient)); }
        }

        /// <summary>
        /// VM_PropertyChanged takes this lock so that property notifications raised on different
        /// threads are dispatched one at a time. The actual view changes are still posted to the UI
        /// thread.
        /// </summary>
        readonly object propertyChangedLocker = new object();
        /// <summary>
        /// Created once in SetupTestLocationRecyclerView over the view model's location collection,
        /// shared by grid and list layouts, and disposed in OnDestroy.
        /// </summary>
        TestCategoryAdapter _adapter = null;
        const string CLASSNAME = "MainActivity";
        /// <summary>
        /// Holds "Grid", "List" or "Map" once SwitchView has run, and null before that. SwitchView
        /// returns early when the requested view equals it. The options menu, the FAB logic and the
        /// location-loaded handler read it to decide what to show.
        /// </summary>
        private string _selectedView = null;
        /// <summary>
        /// Created the first time the map view is chosen. DisposeAndNullifyViews clears it, so the
        /// next map view builds a new fragment.
        /// </summary>
        private SupportMapFragment _locationsMap;
        /// <summary>
        /// Set in OnMapReady and null until then. SetupMapAsync and SaveMapViewSettings do nothing
        /// while it is null.
        /// </summary>
        private GoogleMap _testMap;
        private GridLayoutManager _gridLayoutManager;
        private LinearLayoutManager _linearLayoutManager;
        /// <summary>
        /// Measured height of the upload banner in pixels. Zero means it has not been measured yet.
        /// ShowUploadView uses it as the content's bottom margin, and HideUploadView uses it to
        /// push the banner down by its own height.
        /// </summary>
        private int _uploadsHeight;
        /// <summary>
        /// Set while a full resync from the drawer runs, so a second confirmation cannot start
        /// another sync alongside it.
        /// </summary>
        private bool _refreshing = false;
        /// <summary>
        /// Each view model property reads the locator on every access instead of keeping its own
        /// reference.
        /// </summary>
        public MainViewModel VM { get => App.Locator.Main; }
        public LoginViewModel LoginVM { get => App.Locator.Login; }
        public AutoTestViewModel AutoTestVM { get => App.Locator.AutoTest; }
        public ExhaustFanTestViewModel ExhaustFanTestVM { get => App.Locator.ExhaustFanTest; }

        /// <summary>
        /// Kept so that DetachBindingsAndHandlers can remove IsBusy_ValueChanged from this binding.
        /// </summary>
        private Binding<bool, bool> _isBusyBinding;
        /// <summary>
        /// Built in OnCreate before CreateNavigationView, which uses it as the toolbar title.
        /// </summary>
        private string _appNameVersion = string.Empty;

        /// <summary>
        /// A two-column grid manager, created once and reused. ApplyGridView compares the
        /// RecyclerView's current manager against this same instance by reference, so a new
        /// instance on each call would force a rebind every time.
        /// </summary>
        private GridLayoutManager TestAdapterGridLayoutManager
        {
            get
            {
                if (_gridLayoutManager == null)
                {
                    _gridLayoutManager = new GridLayoutManager(this, 2);
                }

                return _gridLayoutManager;
            }
        }

        /// <summary>
        /// A vertical list manager, created once so that ApplyListView can detect by reference
        /// whether the list layout is already applied.
        /// </summary>
        private LinearLayoutManager TestAdapterLinearLayoutManager
        {
            get
            {
                if (_linearLayoutManager == null)
                {
                    _linearLayoutManager = new LinearLayoutManager(this);
                }

                return _linearLayoutManager;
            }
        }

        public MainStrings VMStrings { get { return App.AppStrings.Main; } }
        public ButtonAndDialogStrings DialogStrings { get { return App.AppStrings.ButtonsAndDialogs; } }
        private string _logFilePath;
        /// <summary>
        /// Request code for the document-creation intent started by TryCreateLogFileAsync and
        /// matched in OnActivityResult.
        /// </summary>
        private const int CREATE_LOG_FILE = 1;
        /// <summary>
        /// Extra key that carries the log file's absolute path on the document-creation intent.
        /// </summary>
        private const string EXTRA_LOGFILEPATH = "logFilePath";
        /// <summary>
        /// Request codes for runtime permission requests, matched in OnRequestPermissionsResult.
        /// REQUEST_EXTERNAL_WRITE starts the log export once it is granted.
        /// </summary>
        public const int REQUEST_EXTERNAL_WRITE = 0;
        public const int REQUEST_LOCATION = 1;
        public const int REQUEST_NOTIFICATION = 2;
        public const int REQUEST_NEARBY_WIFI = 3;

        /// <summary>
        /// Pairs a permission name with a request code. CheckRequestPermissions reads only
        /// Permission, and every entry goes out under a single code.
        /// </summary>
        public struct PermissionRequest
        {
            public string Permission;
            public int RequestCode;
            public PermissionRequest(string permission, int requestCode)
            {
                Permission = permission;
                RequestCode = requestCode;
            }
        }

        /// <summary>
        /// Each view property calls FindViewById on first access and caches the result. A null
        /// result is not kept, so a later access looks again, which matters before SetContentView
        /// and after DisposeAndNullifyViews has cleared the fields.
        /// </summary>
        public DrawerLayout MainDrawerLayout => _mainDrawerLayout ??= FindViewById<DrawerLayout>(Resource.Id.main_drawer_layout);
        public RecyclerView LocationItems => _locationItems ??= FindViewById<RecyclerView>(Resource.Id.location_items);
        public ProgressBar RefreshProgress => _refreshProgress ??= FindViewById<ProgressBar>(Resource.Id.refreshProgress);
        public View BgFade => _bgFade ??= FindViewById<View>(Resource.Id.bgFade);
        public Google.Android.Material.FloatingActionButton.FloatingActionButton NewTestButton => _newTestButon ??= FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.NewTestButton);
        public Google.Android.Material.FloatingActionButton.FloatingActionButton ReloadButton => _reloadButton ??= FindViewById<Google.Android.Material.FloatingActionButton.FloatingActionButton>(Resource.Id.ReloadButton);
        public AndroidX.AppCompat.Widget.Toolbar MainToolbar => _mainToolbar ??= FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.mainToolbar);
        public NavigationView MainNavView => _mainNavView ??= FindViewById<NavigationView>(Resource.Id.main_nav_view);
        /// <summary>
        /// Looked up inside the drawer layout rather than the activity, and null when the drawer is
        /// missing. OnCreateOptionsMenu refreshes the cached field as well.
        /// </summary>
        public TextView NavHeaderText => _navHeaderText ??= MainDrawerLayout?.FindViewById<TextView>(Resource.Id.navHeaderText);
        public LinearLayout UploadControl => _uploadControl ??= FindViewById<LinearLayout>(Resource.Id.upload_control);
        public LinearLayout UploadsLayout => _uploadsLayout ??= FindViewById<LinearLayout>(Resource.Id.uploadsLayout);
        public FrameLayout ContentLayout => _contentLayout ??= FindViewById<FrameLayout>(Resource.Id.content_frame);
        public FrameLayout MapContainer => _mapContainer ??= FindViewById<FrameLayout>(Resource.Id.mapContainer);
        public TextView BusyText => _busyText ??= FindViewById<TextView>(Resource.Id.busyText);
        public TextView NetworkStatusText => _networkStatusText ??= FindViewById<TextView>(Resource.Id.networkStatusText);
        public TextView UploadText => _uploadText ??= FindViewById<TextView>(Resource.Id.uploadText);
        public SwipeRefreshLayout LocationItemsRefresher => _locationItemsRefresher ??= FindViewById<SwipeRefreshLayout>(Resource.Id.locationItemsRefresher);
        public TextView NoTestsText => _noTestsText ??= FindViewById<TextView>(Resource.Id.noTestsText);
        public CoordinatorLayout CoordinatorLayout => _coordinatorLayout ??= FindViewById<CoordinatorLayout>(Resource.Id.coordinatorLayout);
        public ImageButton WifiSettingsButton => _wifiSettingsButton ??= FindViewById<ImageButton>(Resource.Id.wifiSettingsButton);
        public Button UpdateAvailableButton => _updateAvailableButton ??= FindViewById<Button>(Resource.Id.updateAvailableButton);
        private DrawerLayout _mainDrawerLayout;
        private RecyclerView _locationItems;
        public ProgressBar _refreshProgress;
        public View _bgFade;
        private Google.Android.Material.FloatingActionButton.FloatingActionButton _newTestButon;
        private Google.Android.Material.FloatingActionButton.FloatingActionButton _reloadButton;
        private AndroidX.AppCompat.Widget.Toolbar _mainToolbar;
        private Google.Android.Material.Navigation.NavigationView _mainNavView;
        public TextView _navHeaderText;
        private LinearLayout _uploadControl;
        private LinearLayout _uploadsLayout;
        private FrameLayout _contentLayout;
        private FrameLayout _mapContainer;
        private TextView _busyText;
        private TextView _networkStatusText;
        private TextView _uploadText;
        private SwipeRefreshLayout _locationItemsRefresher;
        private TextView _noTestsText;
        private CoordinatorLayout _coordinatorLayout;
        private ImageButton _wifiSettingsButton;
        private Button _updateAvailableButton;

        /// <summary>
        /// Called from OnCreate after SetContentView and the RecyclerView setup. It hides the busy
        /// overlay, registers bindings through AddBinding and attaches click and layout handlers.
        /// Each view is null-checked, so a layout without a given view only skips that wiring.
        /// DetachBindingsAndHandlers removes what this adds.
        /// </summary>
        private void CreateViewBindingsAndHandlers()
        {
            if (BgFade != null) { BgFade.Visibility = ViewStates.Invisible; }
            if (RefreshProgress != null) { RefreshProgress.Visibility = ViewStates.Invisible; }

            // One-way binding on VM.IsBusy. Its ValueChanged event drives the overlay and the FABs
            // through IsBusy_ValueChanged.
            _isBusyBinding = this.SetBinding(() => VM.IsBusy);
            _isBusyBinding.ValueChanged += IsBusy_ValueChanged;
            AddBinding(_isBusyBinding);

            if (BusyText != null)
            {
                AddBinding(this.SetBinding(() => VM.BusyMessage, () => BusyText.Text));
            }

            if (NetworkStatusText != null)
            {
                AddBinding(this.SetBinding(() => VM.NetworkName, () => NetworkStatusText.Text));
            }

            if (NewTestButton != null)
            {
                NewTestButton.Click += NewTestClicked;
            }

            if (UploadControl != null)
            {
                UploadControl.Click += UploadControlClicked;
            }

            if (UploadsLayout != null)
            {
                UploadsLayout.ViewAttachedToWindow += UploadsLayout_ViewAttachedToWindow;
            }

            if (LocationItemsRefresher != null)
            {
                LocationItemsRefresher.Refresh += LocationItemsRefresher_Refresh;
            }

            if (ReloadButton != null)
            {
                ReloadButton.Click += ReloadButton_Click;
            }

            if (WifiSettingsButton != null)
            {
                // The hotspot-settings button follows VM.IsMobileHotspotEnabled, with the
                // converter mapping the boolean to a view visibility.
                AddBinding(this.SetBinding(() => VM.IsMobileHotspotEnabled, () => WifiSettingsButton.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
                WifiSettingsButton.Click += WifiSettingsButton_Click;
            }

            if (UpdateAvailableButton != null)
            {
                // The click runs the view model's app update command. The label is set once here
                // and refreshed later when VM_PropertyChanged sees UpdateAvailableText change.
                UpdateAvailableButton.SetCommand(VM.GoToAppUpdatePageCommand);
                ShowUpdateAvailableText();
            }
        }

        /// <summary>
        /// The update notice shows only while the view model has a text for it.
        /// </summary>
        private void ShowUpdateAvailableText()
        {
            UpdateAvailableButton.Text = VM.UpdateAvailableText;
            // For example, an empty or null text gives Gone, so the button takes no layout space,
            // and any non-empty text makes it Visible.
            UpdateAvailableButton.Visibility = string.IsNullOrEmpty(VM.UpdateAvailableText) ? ViewStates.Gone : ViewStates.Visible;
        }

        private void WifiSettingsButton_Click(object sender, EventArgs e)
        {
            App.OpenHotspotSettings();
        }

        /// <summary>
        /// When busy, the dimming overlay and spinner appear only if the swipe-refresh indicator is
        /// not already spinning, so the two indicators are not shown together. When idle, both are
        /// hidden. The FABs change only while the new-test button is attached to the window.
        /// </summary>
        private void UpdateViewsForIsBusy(bool isBusy)
        {
            App.LogDebugMessage($"{CLASSNAME}.UpdateViewsForIsBusy(isBusy:{isBusy}) - Started");

            if (isBusy)
            {
                if (!LocationItemsRefresher.Refreshing)
                {
                    BgFade.Visibility = ViewStates.Visible;
                    RefreshProgress.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                BgFade.Visibility = ViewStates.Invisible;
                RefreshProgress.Visibility = ViewStates.Invisible;
            }

            // Before the button is attached, no FAB visibility is changed. The next IsBusy change
            // applies it.
            if (ViewCompat.IsAttachedToWindow(NewTestButton))
            {
                if (isBusy)
                {
                    HideNewTestFAB();
                    HideReloadFAB();
                }
                else
                {
                    ShowNewTestFab();
                    // The reload button comes back only in map view. Grid and list use
                    // pull-to-refresh instead.
                    ShowReloadFABForMapView();
                }
            }

            App.LogDebugMessage("MainActivity.UpdateViewsForIsBusy - Finished");
        }

        private void IsBusy_ValueChanged(object sender, EventArgs e)
        {
            // The binding can fire off the UI thread, so the update is posted. VM.IsBusy is read
            // when the posted action runs, not when the event fired.
            RunOnUiThread(() => UpdateViewsForIsBusy(VM.IsBusy));
        }

        /// <summary>
        /// Mirrors the handlers added in CreateViewBindingsAndHandlers, CreateNavigationView and
        /// OnMapReady. The view-model events are handled separately, by DestroyExternalHandlers.
        /// </summary>
        protected override void DetachBindingsAndHandlers()
        {
            // The base class runs its own detaching first. The handlers below belong to this
            // screen's views and map.
            base.DetachBindingsAndHandlers();

            if (_isBusyBinding != null)
            {
                _isBusyBinding.ValueChanged -= IsBusy_ValueChanged;
            }

            // The map handlers exist only after OnMapReady has set _testMap.
            if (_testMap != null)
            {
                _testMap.InfoWindowClick -= Map_InfoWindowClick;
                _testMap.CameraChange -= Map_CameraChange;
            }

            if (MainDrawerLayout != null) { MainDrawerLayout.DrawerOpened -= MainDrawerLayout_DrawerOpened; }
            if (MainNavView != null) { MainNavView.NavigationItemSelected -= NavMenuItemSelected; }
            if (NewTestButton != null) { NewTestButton.Click -= NewTestClicked; }
            if (UploadControl != null) { UploadControl.Click -= UploadControlClicked; }
            if (UploadsLayout != null) { UploadsLayout.ViewAttachedToWindow -= UploadsLayout_ViewAttachedToWindow; }
            if (LocationItemsRefresher != null) { LocationItemsRefresher.Refresh -= LocationItemsRefresher_Refresh; }
            if (ReloadButton != null) { ReloadButton.Click -= ReloadButton_Click; }
            if (WifiSettingsButton != null) { WifiSettingsButton.Click -= WifiSettingsButton_Click; }
        }

        private void NewTestClicked(object sender, EventArgs e)
        {
            VM.StartNewTestCommand.Execute(null);
        }

        private void ReloadButton_Click(object sender, EventArgs e)
        {
            VM.RefreshTestsCommand.Execute(null);
        }

        /// <summary>
        /// In offline mode tapping the upload banner does nothing. Otherwise it opens the
        /// offline-test browser through the view model.
        /// </summary>
        private void UploadControlClicked(object sender, EventArgs e)
        {
            if (VM.OfflineMode)
            {
                return;
            }

            VM.BrowseOfflineTestsCommand.Execute(null);
        }

        /// <summary>
        /// The banner's height is known only after layout, so attaching it to the window subscribes
        /// to the next global layout pass, where it is measured.
        /// </summary>
        private void UploadsLayout_ViewAttachedToWindow(object sender, View.ViewAttachedToWindowEventArgs e)
        {
            if (sender is LinearLayout layout)
            {
                layout.ViewTreeObserver.GlobalLayout += ViewTreeObserver_GlobalLayout;
            }
        }

        /// <summary>
        /// Runs at most once with a zero height. It unsubscribes both handlers, records the
        /// measured height and hides the banner. For example, a 120 px banner gives _uploadsHeight
        /// 120 and is moved 120 px down. If the height is already known, the callback returns at
        /// once.
        /// </summary>
        private void ViewTreeObserver_GlobalLayout(object sender, EventArgs e)
        {
            if (_uploadsHeight > 0) { return; }

            if (UploadsLayout != null)
            {
                UploadsLayout.ViewAttachedToWindow -= UploadsLayout_ViewAttachedToWindow;
                UploadsLayout.ViewTreeObserver.GlobalLayout -= ViewTreeObserver_GlobalLayout;
                _uploadsHeight = UploadsLayout.MeasuredHeight;
                HideUploadView();
            }
        }

        /// <summary>
        /// The order matters. The layout is set before any view property is read, the RecyclerView
        /// is set up before bindings, the drawer is built, the view-model handlers are attached,
        /// and then permissions are requested.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            App.LogDebugMessage("MainActivity.OnCreate()");

            base.OnCreate(bundle);
            App.CreateNotificationChannel();

            // The toolbar title is a fixed prefix followed by the app version. A null view model
            // or version leaves only the prefix.
            _appNameVersion = "rCloud " + VM?.AppVersion;

            // FindViewById returns null until this call, so every lazy view property must be read
            // after it.
            SetContentView(Resource.Layout.main);

            if(MainToolbar != null)
            {
                SetSupportActionBar(MainToolbar);
            }

            // When App.IsDM32XAndroid is true the network-name line is hidden, although its text
            // binding is still created later.
            if (App.IsDM32XAndroid)
            {
                NetworkStatusText.Visibility = ViewStates.Gone;
            }

            SetupTestLocationRecyclerView();
            CreateViewBindingsAndHandlers();
            CreateNavigationView();

            if (LocationItemsRefresher != null)
            {
                LocationItemsRefresher.SetColorSchemeResources(Resource.Color.rBlue, Resource.Color.rGreen, Resource.Color.rMedAmber);
            }

            // OnResume calls this again. It removes any existing subscription before adding, so
            // the handlers are never attached twice.
            CreateExternalHandlers();

            var permissionsRequested = new List<PermissionRequest>();

            // Build levels above 32 (33 and later) require the notification permission at runtime,
            // so it is added to the same request as location.
            if ((int)Build.VERSION.SdkInt > 32)
            {
                permissionsRequested.Add(new PermissionRequest(Android.Manifest.Permission.PostNotifications, REQUEST_NOTIFICATION));
            }

            // This may show a dialog about location services being off, but the permission request
            // below is sent either way.
            CheckLocationServicesStatus();

            permissionsRequested.Add(new PermissionRequest(Android.Manifest.Permission.AccessFineLocation, REQUEST_LOCATION));
            
            // All collected permissions go out in one system request. Its result arrives in
            // OnRequestPermissionsResult under REQUEST_LOCATION.
            CheckRequestPermissions(permissionsRequested);
        }

        /// <summary>
        /// Disposes the wrappers of the cached views and clears each cache field, so any later
        /// access calls FindViewById again. The map fragment is cleared as well, so the next switch
        /// to map view creates a new fragment.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            App.LogDebugMessage("MainActivity.DisposeAndNullifyViews()");

            LocationItems?.Dispose();
            _locationItems = null;

            RefreshProgress?.Dispose();
            _refreshProgress = null;

            BgFade?.Dispose();
            _bgFade = null;

            NewTestButton?.Dispose();
            _newTestButon = null;

            MainToolbar?.Dispose();
            _mainToolbar = null;

            MainNavView?.Dispose();
            _mainNavView = null;

            NavHeaderText?.Dispose();
            _navHeaderText = null;

            UploadControl?.Dispose();
            _uploadControl = null;

            UploadsLayout?.Dispose();
            _uploadsLayout = null;

            ContentLayout?.Dispose();
            _contentLayout = null;

            MapContainer?.Dispose();
            _mapContainer = null;

            BusyText?.Dispose();
            _busyText = null;

            NetworkStatusText?.Dispose();
            _networkStatusText = null;

            UploadText?.Dispose();
            _uploadText = null;

            MainDrawerLayout?.Dispose();
            _mainDrawerLayout = null;

            ReloadButton?.Dispose();
            _reloadButton = null;

            _locationsMap?.Dispose();
            _locationsMap = null;

            CoordinatorLayout?.Dispose();
            _coordinatorLayout = null;

            WifiSettingsButton?.Dispose();
            _wifiSettingsButton = null;

            UpdateAvailableButton?.Dispose();
            _updateAvailableButton = null;
        }

        protected override void OnResume()
        {
            base.OnResume();

            // A drawer left open when another screen was opened from it is closed on return.
            if (MainDrawerLayout?.IsDrawerOpen(MainNavView) == true)
            {
                MainDrawerLayout.CloseDrawer(MainNavView);
            }

            // The view-model handlers are added on each resume and removed in OnPause, so
            // background events never reach a paused activity. OnCreate also adds them, and any
            // earlier copy is removed before they are added again.
            CreateExternalHandlers();
        }

        /// <summary>
        /// An async void lifecycle override. The crash report is sent first, then the navigation
        /// parameter decides whether the main page load includes a sync.
        /// </summary>
        protected override async void OnPostResume()
        {
            App.LogDebugMessage("MainActivity.OnPostResume - Starting");

            base.OnPostResume();

            // The view model shows a busy message while the crash report is sent, and the rest of
            // this method waits for it.
            await LogErrorReportAsync();

            MainPageSyncArgs sync = null;

            if (Nav != null)
            {
                App.LogDebugMessage("MainActivity.OnPostResume - getting Navigation Service parameters");

                // The parameter is read from this activity's intent. It may be a
                // NavigationParameter that wraps the content, or the raw value itself.
                var t = Nav.GetAndRemoveParameter(Intent);

                object p = (t as NavigationParameter)?.Content ?? t;

                // Only a non-empty string is deserialized into sync arguments. Any other value
                // leaves sync null, which means no sync and not from login.
                if (!string.IsNullOrEmpty(p as string))
                {
                    sync = MainPageSyncArgs.Deserialize(p as string);
                }
            }

            var fromLogin = sync != null ? sync.FromLogin : false;
            // A sync runs only when sync arguments asking for one were passed. A plain resume does not sync.
            var doSync = sync != null && sync.DoSync;

            // Runs the main page load on the thread pool and does not await it, so OnPostResume
            // returns while loading continues, and an exception inside the task is not observed
            // here.
            Task.Run(
                async () =>
                {
                    await VM.OnNavigateToMainPageAsync(doSync, fromLogin);
                }
            );

            // Test screens are closed once the main screen has resumed.
            App.TestActivityManager.DestroyAll();

            App.LogDebugMessage("MainActivity.OnPostResume - Finishing");

            return;
        }

        protected override void OnPause()
        {
            base.OnPause();

            // Detaching here means view-model events raised while the screen is paused never run
            // the UI handlers. OnResume attaches them again.
            DestroyExternalHandlers();
        }

        /// <summary>
        /// The adapter is disposed and cleared before the base teardown, and the view-model
        /// handlers are detached here as well as in OnPause.
        /// </summary>
        protected override void OnDestroy()
        {
            if (_adapter != null)
            {
                _adapter.Dispose();
                _adapter = null;
            }

            DestroyExternalHandlers();
            base.OnDestroy();
        }

        /// <summary>
        /// The header text is looked up again through the cached drawer field. If that field is
        /// null the cache becomes null, and the NavHeaderText property looks it up on its next use.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu_main_page, menu);
            _navHeaderText = _mainDrawerLayout?.FindViewById<TextView>(Resource.Id.navHeaderText);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// The sort menu is hidden in map view. In grid and list view it is shown, with arrow icons
        /// that match the current sort key.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            if (_selectedView == "Map")
            {
                menu.FindItem(Resource.Id.action_sort_locations).SetVisible(false);
            }
            else
            {
                menu.FindItem(Resource.Id.action_sort_locations).SetVisible(true);
                ToggleSortIcons(VM.SelectedViewSortKey, menu);
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        /// <summary>
        /// Home is the menu icon set in CreateNavigationView. Opening the drawer refreshes the
        /// header with the current technician's name, or clears it when there is none.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    if(NavHeaderText != null)
                    {
                        NavHeaderText.Text = VM.CurrentTechnician?.FullName;
                    }
                    MainDrawerLayout?.OpenDrawer((int)GravityFlags.Start);
                    return true;
                case Resource.Id.action_select_view:
                    // The view submenu's checks are set from the current view before it opens.
                    ToggleViewMenuItems(item.SubMenu);
                    return true;
                case Resource.Id.action_grid_view:
                    // These commands only tell the view model which view to use. The layout itself
                    // changes in SwitchView, which is reached through the view model's
                    // StartSwitchView event.
                    VM.SelectMainPageViewCommand.Execute("Grid");
                    return true;
                case Resource.Id.action_list_view:
                    VM.SelectMainPageViewCommand.Execute("List");
                    return true;
                case Resource.Id.action_map_view:
                    VM.SelectMainPageViewCommand.Execute("Map");
                    return true;
                case Resource.Id.action_sort_locations:
                    ToggleSortMenuItems(item.SubMenu);
                    return true;
                case Resource.Id.action_sort_locations_address:
                    VM.SortLocationsCommand.Execute("Address");
                    return true;
                case Resource.Id.action_sort_locations_date:
                    VM.SortLocationsCommand.Execute("Date");
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        /// <summary>
        /// Sets the title, installs the toolbar as the action bar with a menu icon as its home
        /// button, and makes every drawer item non-checkable, so no item stays highlighted after it
        /// is tapped.
        /// </summary>
        private void CreateNavigationView()
        {
            MainToolbar.Title = _appNameVersion;

            SetSupportActionBar(MainToolbar);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.ic_menu);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            if (MainNavView != null)
            {
                MainNavView.NavigationItemSelected += NavMenuItemSelected;

                var navMenuSize = MainNavView.Menu.Size();

                for (var i = 0; i < navMenuSize; i++)
                {
                    MainNavView.Menu.GetItem(i).SetCheckable(false);
                }

                // Each time the drawer opens, the save-log item is added or removed for the
                // current technician.
                MainDrawerLayout.DrawerOpened += MainDrawerLayout_DrawerOpened;
            }
        }

        /// <summary>
        /// The save-log item is kept only when the current technician's email ends with the domain
        /// checked below. With no technician the comparison yields null, which is not true, so the
        /// item is removed.
        /// </summary>
        private void MainDrawerLayout_DrawerOpened(object sender, DrawerLayout.DrawerOpenedEventArgs e)
        {
            var navView = e.DrawerView as NavigationView;

            if (navView != null)
            {
                var existingSaveLogItem = navView.Menu.FindItem(Resource.Id.nav_save_log);

                if (VM.CurrentTechnician?.EmailAddress.EndsWith("@selsato.com") != true)
                {
                    if (existingSaveLogItem != null)
                    {
                        navView.Menu.RemoveItem(Resource.Id.nav_save_log);
                    }
                }
                else
                {
                    // The existing item is reused. Otherwise one is added, and if adding fails
                    // nothing more is done.
                    var saveLogItem = existingSaveLogItem ?? navView.Menu.Add(Resource.Id.nav_save_log);

                    if (saveLogItem == null) { return; }

                    saveLogItem.SetVisible(true);
                }
            }
        }

        /// <summary>
        /// Removing before adding keeps exactly one subscription per event, whether this runs from
        /// OnCreate, OnResume or both.
        /// </summary>
        private void CreateExternalHandlers()
        {
            DestroyExternalHandlers();
            VM.StartSwitchView += VM_StartSwitchView;
            VM.PropertyChanged += VM_PropertyChanged;
            VM.FanTestLocationsLoaded += VM_FanTestLocationsLoaded;
        }
        private void DestroyExternalHandlers()
        {
            VM.StartSwitchView -= VM_StartSwitchView;
            VM.PropertyChanged -= VM_PropertyChanged;
            VM.FanTestLocationsLoaded -= VM_FanTestLocationsLoaded;
        }

        /// <summary>
        /// Only four properties are acted on, and any other name is ignored. Each branch posts its
        /// view work to the UI thread because notifications can come from background work.
        /// </summary>
        private void VM_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            lock (propertyChangedLocker)
            {
                switch (e.PropertyName)
                {
                    case nameof(VM.OfflineMode):
                        // The text shows the online wording when OfflineMode is false, and the
                        // wait-until-online wording when it is true.
                        RunOnUiThread(() => UpdateUploadsText(!VM.OfflineMode));
                        break;
                    case nameof(VM.UploadsPending):
                        if (VM.UploadsPending)
                        {
                            RunOnUiThread(() => ShowUploadView());
                        }
                        else
                        {
                            RunOnUiThread(() => HideUploadView());
                        }
                        break;
                    case nameof(VM.UpdateAvailableText):
                        RunOnUiThread(() => ShowUpdateAvailableText());
                        break;
                    case nameof(VM.NoEquipmentFound):
                        // The dialog appears only when no equipment was found and the user has not
                        // ticked the option to hide it. That option is stored under the same key
                        // ToggleHideNoEquipmentWarning writes.
                        if (VM.NoEquipmentFound && !App.Preferences.GetBoolean("hide_equipment_warning", false))
                        {
                            RunOnUiThread(() => ShowNoEquipmentDialog());
                        }
                        break;
                }
            }
        }

        private void VM_StartSwitchView(object sender, MainPageViewEventArgs e)
        {
            // SwitchView posts its own UI work, so this can run on any thread.
            SwitchView(e.NewMainPageView);
        }

        /// <summary>
        /// An empty location list shows the no-tests text. In map view the markers are rebuilt from
        /// the new list.
        /// </summary>
        private async void VM_FanTestLocationsLoaded(object sender, EventArgs e)
        {
            if (VM.FanTestLocationsViewSource.Count == 0)
            {
                NoTestsText.Visibility = ViewStates.Visible;
            }
            else
            {
                NoTestsText.Visibility = ViewStates.Invisible;
            }

            if (_selectedView == "Map")
            {
                await SetupMapAsync();
            }
        }

        /// <summary>
        /// Pull-to-refresh is ignored while a background sync or busy state is active, and the
        /// spinner is stopped at once. Otherwise permissions are requested again and a normal,
        /// non-full sync runs.
        /// </summary>
        private async void LocationItemsRefresher_Refresh(object sender, EventArgs e)
        {
            if (VM.BackgroundDataSyncInProgress || VM.IsBusy)
            {
                LocationItemsRefresher.Refreshing = false;
                return;
            }

            var permissionsRequested = new List<PermissionRequest>();

            if ((int)Build.VERSION.SdkInt > 32)
            {
                permissionsRequested.Add(new PermissionRequest(Android.Manifest.Permission.PostNotifications, REQUEST_NOTIFICATION));
            }

            CheckLocationServicesStatus();

            permissionsRequested.Add(new PermissionRequest(Android.Manifest.Permission.AccessFineLocation, REQUEST_LOCATION));

            CheckRequestPermissions(permissionsRequested);

            //refresh location items from data service
            await Task.Run(async () =>
            {
                // Both flags false, whereas the drawer's resync passes true as the second
                // argument.
                await VM.SyncUserCloudDataAsync(false, false);
            })
            .ConfigureAwait(false);

            // After ConfigureAwait(false) this may run on a pool thread, so stopping the spinner
            // is posted to the UI thread.
            RunOnUiThread(() => LocationItemsRefresher.Refreshing = false);
        }

        /// <summary>
        /// Opens the user profile screen with the equipment tab chosen through the "CurrentTab"
        /// extra.
        /// </summary>
        private void OpenUserProfileEquipmentTab()
        {
            var tab = (int)UserProfileTabs.Equipment;
            var intent = new Intent(BaseContext, typeof(UserProfileActivity));
            intent.PutExtra("CurrentTab", tab); 
            StartActivity(intent);
        }

        /// <summary>
        /// The checkbox writes its preference as soon as it changes, whichever button then closes
        /// the dialog. The positive button opens the equipment tab, and on dismiss the checkbox
        /// handler is removed and the checkbox disposed.
        /// </summary>
        private void ShowNoEquipmentDialog()
        {
            var view = View.Inflate(this, Resource.Layout.dialog_checkbox, null);
            var noEquipmentDialogCheckBox = view.FindViewById<CheckBox>(Resource.Id.dialog_checkbox);
            noEquipmentDialogCheckBox.Text = VMStrings.DoNotShowWarningAgain;
            noEquipmentDialogCheckBox.CheckedChange += AddEquipment_CheckBox_CheckedChange;

            var optionsDialog = new Android.App.AlertDialog.Builder(this)
                .SetTitle(VMStrings.NoSavedFansFound)
                .SetMessage($"{VMStrings.NoEquipmentFoundLine1}{System.Environment.NewLine}{VMStrings.NoEquipmentFoundLine2}")
                .SetView(view)
                .SetPositiveButton(VMStrings.AddEquipment, (s, e) =>
                {
                    OpenUserProfileEquipmentTab();
                })
                .SetNegativeButton(VMStrings.NotNow, (s, e) =>
                {
                    DismissDialog(s);
                })
                .Show();

            optionsDialog.DismissEvent += (object sender, EventArgs args) =>
            {
                if (noEquipmentDialogCheckBox != null)
                {
                    noEquipmentDialogCheckBox.CheckedChange -= AddEquipment_CheckBox_CheckedChange;
                    noEquipmentDialogCheckBox.Dispose();
                    noEquipmentDialogCheckBox = null;
                }
            };
        }

        /// <summary>
        /// Same pattern as the equipment dialog. The positive button opens the device location
        /// settings, and the checkbox stores the hide-location-warning preference.
        /// </summary>
        private void ShowLocationServicesDisabledDialog()
        {
            var view = View.Inflate(this, Resource.Layout.dialog_checkbox, null);
            var dialogCheckBox = view.FindViewById<CheckBox>(Resource.Id.dialog_checkbox);
            dialogCheckBox.Text = VMStrings.DoNotShowWarningAgain;
            dialogCheckBox.CheckedChange += LocationDisabled_CheckBox_CheckedChange;

            var optionsDialog = new Android.App.AlertDialog.Builder(this)
                .SetTitle(App.AppStrings.ButtonsAndDialogs.Warning)
                .SetMessage(VMStrings.LocationDisabledDialogWarning)
                .SetView(view)
                .SetPositiveButton(App.AppStrings.Settings.Settings, (s, e) =>
                {
                    App.GoToDeviceLocationPermissions();
                })
                .SetNegativeButton(DialogStrings.OK, (s, e) =>
                {
                    DismissDialog(s);
                })
                .Show();

            optionsDialog.DismissEvent += (object sender, EventArgs args) =>
            {
                if (dialogCheckBox != null)
                {
                    dialogCheckBox.CheckedChange -= LocationDisabled_CheckBox_CheckedChange;
                    dialogCheckBox.Dispose();
                    dialogCheckBox = null;
                }
            };
        }

        private void LocationDisabled_CheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ToggleHideLocationDisabledWarning(e.IsChecked);
        }

        private void AddEquipment_CheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            ToggleHideNoEquipmentWarning(e.IsChecked);
        }

        /// <summary>
        /// Button callbacks pass the dialog as sender. It is dismissed only if still showing, and a
        /// sender of any other type is ignored.
        /// </summary>
        private void DismissDialog(object sender)
        {
            if (sender is AlertDialog dialog)
            {
                if (dialog.IsShowing)
                {
                    dialog.Dismiss();
                }
            }
        }

        /// <summary>
        /// Commit writes the preference synchronously, so the next check in VM_PropertyChanged
        /// already sees it.
        /// </summary>
        private void ToggleHideNoEquipmentWarning(bool hideWarning)
        {
            var editor = App.Preferences.Edit();
            editor.PutBoolean("hide_equipment_warning", hideWarning);
            editor.Commit();
        }

        /// <summary>
        /// This key is read by CheckLocationServicesStatus to suppress the location-services
        /// dialog.
        /// </summary>
        private void ToggleHideLocationDisabledWarning(bool hideWarning)
        {
            var editor = App.Preferences.Edit();
            editor.PutBoolean("hide_location_warning", hideWarning);
            editor.Commit();
        }

        /// <summary>
        /// Runs only when a crash report is stored. The report is sent, with a flag set when the
        /// app is offline, and is deleted even if reading it returned null. If sending throws, the
        /// delete and the reset of the busy flags are skipped and the exception reaches
        /// OnPostResume.
        /// </summary>
        private async Task LogErrorReportAsync()
        {
            if (DroidCrashLogger.CheckErrorReportExists())
            {
                VM.IsLoggingErrorReport = true;

                VM.BusyMessage = VMStrings.LoggingErrorReport;

                var report = DroidCrashLogger.ReadErrorReport();

                if (report != null)
                {
                    await RcloudMobileService.LogErrorReportAsync(report, !App.IsOnline);
                }

                DroidCrashLogger.DeleteErrorReport();

                VM.IsLoggingErrorReport = false;
                VM.BusyMessage = string.Empty;;
            }
        }

        /// <summary>
        /// The adapter is built once over the view model's location collection, with item and
        /// new-test callbacks. The list starts invisible, and ApplyGridView then makes it visible
        /// as a two-column grid. _selectedView stays null until SwitchView runs.
        /// </summary>
        private void SetupTestLocationRecyclerView()
        {
            if (_adapter == null && VM != null)
            {
                _adapter = new TestCategoryAdapter(this, VM.FanTestLocationsViewSource);
                _adapter.ItemClick = OnLocationItemClick;
                _adapter.NewTestClick = OnLocationNewTestClick;
            }

            if (LocationItems != null)
            {
                LocationItems.SetAdapter(_adapter);
                LocationItems.SetLayoutManager(TestAdapterGridLayoutManager);
                LocationItems.Visibility = ViewStates.Invisible;
                ApplyGridView();
            }
        }

        /// <summary>
        /// Without Google Play services the map entry is removed from the submenu. Exactly one
        /// remaining entry is checked: list or map when selected, and grid for "Grid" or a null
        /// _selectedView.
        /// </summary>
        private void ToggleViewMenuItems(IMenu menu)
        {
            var gridViewMenuItem = menu.FindItem(Resource.Id.action_grid_view);
            var listViewMenuItem = menu.FindItem(Resource.Id.action_list_view);
            var mapViewMenuItem = menu.FindItem(Resource.Id.action_map_view);

            if (!App.GooglePlayServicesAvailable && mapViewMenuItem != null)
            {
                menu.RemoveItem(Resource.Id.action_map_view);
            }

            switch (_selectedView)
            {
                case "List":
                    if (gridViewMenuItem != null)
                    {
                        gridViewMenuItem.SetChecked(false);
                    }

                    if (listViewMenuItem != null)
                    {
                        listViewMenuItem.SetChecked(true);
                    }

                    if (mapViewMenuItem != null)
                    {
                        mapViewMenuItem.SetChecked(false);
                    }
                    break;
                case "Map":
                    if (gridViewMenuItem != null)
                    {
                        gridViewMenuItem.SetChecked(false);
                    }

                    if (listViewMenuItem != null)
                    {
                        listViewMenuItem.SetChecked(false);
                    }

                    if (mapViewMenuItem != null)
                    {
                        mapViewMenuItem.SetChecked(true);
                    }
                    break;
                default:
                    if (gridViewMenuItem != null)
                    {
                        gridViewMenuItem.SetChecked(true);
                    }

                    if (listViewMenuItem != null)
                    {
                        listViewMenuItem.SetChecked(false);
                    }

                    if (mapViewMenuItem != null)
                    {
                        mapViewMenuItem.SetChecked(false);
                    }
                    break;
            }
        }

        /// <summary>
        /// A key containing "Address" is tested first, and one containing "Date" second. For
        /// example "DateDescending" checks the date item. A key matching neither leaves both checks
        /// unchanged.
        /// </summary>
        private void ToggleSortMenuItems(IMenu menu)
        {
            var sortAddressItem = menu.FindItem(Resource.Id.action_sort_locations_address);
            var sortDateItem = menu.FindItem(Resource.Id.action_sort_locations_date);

            if (VM.SelectedViewSortKey.Contains("Address"))
            {
                sortDateItem.SetChecked(false);
                sortAddressItem.SetChecked(true);
            }
            else if (VM.SelectedViewSortKey.Contains("Date"))
            {
                sortDateItem.SetChecked(true);
                sortAddressItem.SetChecked(false);
            }
        }

        /// <summary>
        /// Map without Google Play services becomes List, and the view model is told so that its
        /// view matches. For example, a request for "Map" while "List" is shown ends at the
        /// equality check after that command. A new view is recorded, then applied on the UI
        /// thread.
        /// </summary>
        private void SwitchView(string view)
        {
            if (!App.GooglePlayServicesAvailable && view == "Map")
            {
                view = "List";

                //refresh main VM MainPageView
                VM.SelectMainPageViewCommand.Execute(view);
            }

            if (_selectedView == view)
            {
                return;
            }

            _selectedView = view;

            switch (view)
            {
                case "List":
                    RunOnUiThread(() => ApplyListView());
                    break;
                case "Map":
                    // The async lambda is async void, so a failure inside ApplyMapViewAsync is not
                    // seen by SwitchView.
                    RunOnUiThread(async () => await ApplyMapViewAsync());
                    break;
                default:
                    RunOnUiThread(() => ApplyGridView());
                    break;
            }
        }

        /// <summary>
        /// Shows the refresher and the list, hides the map and the reload button, and swaps in the
        /// grid manager and grid item type only when another manager is active. Otherwise it only
        /// rebinds the items.
        /// </summary>
        private void ApplyGridView()
        {
            if (LocationItemsRefresher != null && LocationItemsRefresher.Visibility != ViewStates.Visible)
            {
                LocationItemsRefresher.Visibility = ViewStates.Visible;
            }

            if (LocationItems != null && LocationItems.Visibility != ViewStates.Visible)
            {
                LocationItems.Visibility = ViewStates.Visible;
            }

            if (MapContainer != null && MapContainer.Visibility != ViewStates.Gone)
            {
                MapContainer.Visibility = ViewStates.Gone;
            }

            ReloadButton?.Hide();

            if(LocationItems != null)
            {
                if(LocationItems.GetLayoutManager() != TestAdapterGridLayoutManager)
                {
                    LocationItems.SetLayoutManager(TestAdapterGridLayoutManager);
                    if(_adapter != null)
                    {
                        _adapter.SetViewType(TestCategoryAdapter.GRIDVIEWTYPE);
                        _adapter.NotifyDataSetChanged();
                    }
                }
                else
                {
                    if(_adapter != null)
                    {
                        _adapter.NotifyDataSetChanged();
                    }
                }
            }
        }

        /// <summary>
        /// The list counterpart of ApplyGridView. The linear manager and list item type are applied
        /// only when not already active.
        /// </summary>
        private void ApplyListView()
        {
            if (LocationItemsRefresher != null && LocationItemsRefresher.Visibility != ViewStates.Visible)
            {
                LocationItemsRefresher.Visibility = ViewStates.Visible;
            }

            if (LocationItems != null && LocationItems.Visibility != ViewStates.Visible)
            {
                LocationItems.Visibility = ViewStates.Visible;
            }

            if (MapContainer != null && MapContainer.Visibility != ViewStates.Gone)
            {
                MapContainer.Visibility = ViewStates.Gone;
            }

            ReloadButton?.Hide();

            if (LocationItems != null)
            {
                if (LocationItems.GetLayoutManager() != TestAdapterLinearLayoutManager)
                {
                    LocationItems.SetLayoutManager(TestAdapterLinearLayoutManager);

                    if(_adapter != null)
                    {
                        _adapter.SetViewType(TestCategoryAdapter.LISTVIEWTYPE);
                        _adapter.NotifyDataSetChanged();
                    }
                }
                else
                {
                    _adapter.NotifyDataSetChanged();
                }
            }
        }

        /// <summary>
        /// Hides the list and shows the map container. The first time, a map fragment is added and
        /// GetMapAsync leads to OnMapReady, which loads the markers. Later times reload the markers
        /// directly. The reload button appears only when not busy, and the new-test button always
        /// does.
        /// </summary>
        private async Task ApplyMapViewAsync()
        {
            if (LocationItemsRefresher != null && LocationItemsRefresher.Visibility != ViewStates.Gone)
            {
                LocationItemsRefresher.Visibility = ViewStates.Gone;
            }

            if (LocationItems != null && LocationItems.Visibility != ViewStates.Gone)
            {
                LocationItems.Visibility = ViewStates.Gone;
            }

            if (MapContainer != null && MapContainer.Visibility != ViewStates.Visible)
            {
                MapContainer.Visibility = ViewStates.Visible;
            }

            if (_locationsMap == null)
            {
                _locationsMap = SupportMapFragment.NewInstance();
                // CommitAllowingStateLoss lets the fragment be added even when the activity's
                // state has already been saved, where a plain Commit would throw.
                SupportFragmentManager.BeginTransaction().Add(Resource.Id.mapContainer, _locationsMap).CommitAllowingStateLoss();
                _locationsMap.GetMapAsync(this);
            }
            else
            {
                await SetupMapAsync();
            }

            if(!VM.IsBusy)
            {
                ReloadButton?.Show();
            }
            
            NewTestButton?.Show();
        }

        /// <summary>
        /// Each action is awaited before the drawer closes, so the drawer stays open while a resync
        /// confirmation or a sign-out runs.
        /// </summary>
        private async void NavMenuItemSelected(object sender, NavigationView.NavigationItemSelectedEventArgs e)
        {
            switch (e.MenuItem.ItemId)
            {
                case Resource.Id.nav_profile:
                    VM.GoToUserProfileCommand.Execute(null);
                    break;
                case Resource.Id.nav_locations:
                    await ShowRefreshMessageAsync();
                    break;
                case Resource.Id.nav_logout:
                    // Sign-out runs on the thread pool and is awaited.
                    await Task.Run(() => VM.SignOutAsync(false));
                    break;
                case Resource.Id.nav_about:
                    GoToAboutScreen();
                    break;
                case Resource.Id.nav_settings:
                    GoToSettingsScreen();
                    break;
                case Resource.Id.nav_view_log:
                    ShowAppLog();
                    break;
                case Resource.Id.nav_save_log:
                    await RequestSaveAppLogAsync();
                    break;
            }

            MainDrawerLayout.CloseDrawers();
        }

        private async Task RequestSaveAppLogAsync()
        {
            // Below API 23 permissions are granted at install time, and from API 29 the user picks
            // the file's place, so no runtime request is needed.
            if ((int)Build.VERSION.SdkInt < 23 || (int)Build.VERSION.SdkInt >= 29)
            {
                //no permission request needed
                await TryExportLogFileAsync();
            }
            else
            {
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.WriteExternalStorage) != (int)Permission.Granted)
                {
                    // This method only starts the permission request. The export continues from
                    // OnRequestPermissionsResult once the user grants it.
                    App.RequestExternalWritePermission(this, ContentLayout);
                }
                else
                {
                    await TryExportLogFileAsync();
                }
            }
        }

        /// <summary>
        /// saveSuccess has three states: true after a direct save below API 29, null once the
        /// document picker has started and OnActivityResult will report, and false after an
        /// exception. For example, on API 30 no message is shown here.
        /// </summary>
        public async Task TryExportLogFileAsync()
        {
            bool? saveSuccess;

            try
            {
                if ((int)Build.VERSION.SdkInt < 29)
                {
                    await App.TrySaveLogFileToDownloadsAsync();
                    saveSuccess = true;
                }
                else
                {
                    await TryCreateLogFileAsync();
                    saveSuccess = null;
                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.TryExportLogFileAsync - EXCEPTION: " + ex.Message);
                saveSuccess = false;
            }

            if (saveSuccess != null)
            {
                ShowLogFileSavedResult(saveSuccess.GetValueOrDefault());
            }
        }

        /// <summary>
        /// Writes the log to a text file and stores its path for OnActivityResult, then asks the
        /// user where to save a copy. An empty file stops here with no message, and exceptions are
        /// only logged.
        /// </summary>
        public async Task TryCreateLogFileAsync()
        {
            try
            {
                var result = await LogFileManager.WriteLogToTxtFileAsync();
                _logFilePath = result.Path;

                //Convert this path to an android format
                Java.IO.File outFile = new Java.IO.File(_logFilePath);

                if (outFile.Length() == 0) //don't export a 0 byte file
                {
                    return;
                }

                // The authority string must match a FileProvider declared for the app, or
                // GetUriForFile throws, which the catch below logs.
                var fileUri = FileProvider.GetUriForFile(this, "com.selsato.rcloud.fileprovider", outFile);

                //create an intent that will allow user to create a log file
                Intent intent = new Intent(Intent.ActionCreateDocument);
                // CategoryOpenable limits the picker to places that can be opened as a stream,
                // which OnActivityResult needs for writing.
                intent.AddCategory(Intent.CategoryOpenable);
                intent.PutExtra(Intent.ExtraStream, fileUri);

                // The MIME type comes from the provider for this URI, and the title suggests the
                // log file's own name.
                var mimeType = ContentResolver.GetType(fileUri);

                intent.SetType(mimeType);
                intent.PutExtra(Intent.ExtraTitle, outFile.Name);
                intent.PutExtra(EXTRA_LOGFILEPATH, outFile.AbsolutePath);
                // The result comes back to OnActivityResult with CREATE_LOG_FILE.
                StartActivityForResult(intent, CREATE_LOG_FILE, new Bundle(intent.Extras));
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.TrySaveLogFileAsync - Exception caught: {ex.Message}");
            }
        }

        /// <summary>
        /// Handles only a successful pick for the log file. It copies the stored log into the
        /// chosen URI, then reports success when the source file exists and is non-empty. A
        /// cancelled or empty result goes to the base class.
        /// </summary>
        protected override async void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            if (resultCode == Result.Ok && data != null)
            {
                if (requestCode == CREATE_LOG_FILE)
                {
                    Stream outStream = null;

                    try
                    {
                        outStream = ContentResolver.OpenOutputStream(data.Data);

                        // With an empty path nothing is copied, and the FileInfo constructor below
                        // then throws, which the catch logs, so no message is shown.
                        if (!string.IsNullOrEmpty(_logFilePath))
                        {
                            using (FileStream fs = new FileStream(_logFilePath, FileMode.Open))
                            {
                                await fs.CopyToAsync(outStream);
                            }
                        }

                        var fi = new FileInfo(_logFilePath);
                        var saveSuccess = fi.Exists && fi.Length > 0;

                        ShowLogFileSavedResult(saveSuccess);
                    }
                    catch (Exception ex)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.OnActivityResult - CAUGHT EXCEPTION: {ex.Message}");
                    }
                    finally
                    {
                        // The output stream from the content resolver is closed on every path,
                        // including after an exception.
                        outStream?.Close();
                    }
                }
            }
            else
            {
                base.OnActivityResult(requestCode, resultCode, data);
            }
        }

        /// <summary>
        /// Posted to the UI thread because it can run after awaits on other threads. Success shows
        /// a snackbar whose action opens the downloads view, and failure shows a toast.
        /// </summary>
        private void ShowLogFileSavedResult(bool saveSuccess)
        {
            if (saveSuccess)
            {
                RunOnUiThread(() => Snackbar.Make(CoordinatorLayout, "Log file saved to Download folder", Snackbar.LengthLong)
                    .SetAction(Resource.String.notification_action, (View view) =>
                    {
                        StartActivity(new Intent(Intent.ActionViewDownloads));
                    })
                    .Show());
            }
            else
            {
                RunOnUiThread(() => Android.Widget.Toast.MakeText(this, "ERROR: Log file not saved", Android.Widget.ToastLength.Long).Show());
            }
        }

        private void ShowAppLog()
        {
            // A null logger passes null text, so the dialog shows only its title.
            var logDialog = new LogDialog(App.Logger?.GetLogMessages(), this);
            logDialog.Show(this.SupportFragmentManager.BeginTransaction(), "logFragment");
        }

        /// <summary>
        /// A dialog fragment that shows fixed log text in an alert. The text and activity are
        /// supplied through its constructor.
        /// </summary>
        public class LogDialog : AndroidX.Fragment.App.DialogFragment
        {
            private Activity _context;
            private string _logText = "";

            public LogDialog(string logText, Activity context)
            {
                _logText = logText;
                _context = context;
            }

            public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                var alert = new Android.App.AlertDialog.Builder(_context);
                alert.SetTitle(App.AppStrings.Main.AppLog);
                alert.SetMessage(_logText);
                return alert.Create();
            }
        }

        /// <summary>
        /// Asks for confirmation first. The answer is compared with the ReSync label, so only that
        /// button starts the full download.
        /// </summary>
        private async Task ShowRefreshMessageAsync()
        {
            var answer = await App.ShowMessageAsync(this.VMStrings.ResyncingWillDeleteAllData + System.Environment.NewLine + this.VMStrings.ItIsRecommendedConnectedToWiFi,
                VMStrings.AreYouSure,
                new DialogService.DialogCommand(this.VMStrings.ReSync),
                new DialogService.DialogCommand(this.DialogStrings.Cancel));

            if (answer == this.VMStrings.ReSync)
            {
                MainDrawerLayout.CloseDrawers();

                //redownload all users' data from the cloud
                if (!_refreshing)
                {
                    // While _refreshing is set, a second confirmed resync does nothing. The second
                    // argument true marks this as a full resync.
                    _refreshing = true;
                    await VM.SyncUserCloudDataAsync(false, true);
                    _refreshing = false;
                }
            }
        }

        /// <summary>
        /// isOnline true selects the upload-now wording, and false selects the upload-when-online
        /// wording.
        /// </summary>
        private void UpdateUploadsText(bool isOnline)
        {
            if (isOnline)
            {
                UploadText.Text = VMStrings.UploadOfflineTests;
            }
            else
            {
                UploadText.Text = VMStrings.UploadTestsWhenOnline;
            }
        }

        /// <summary>
        /// Slides the banner into place over 200 ms and waits the same time, then sets the
        /// content's bottom margin to the banner height so the last rows are not covered. For
        /// example, a 120 px banner gives a 120 px margin. Views disposed meanwhile throw
        /// ObjectDisposedException, which is only logged.
        /// </summary>
        private async void ShowUploadView()
        {
            try
            {
                UpdateUploadsText(!VM.OfflineMode);

                UploadsLayout.Animate().TranslationY(0f).SetDuration(200);
                await Task.Delay(200);

                var contentParams = (ViewGroup.MarginLayoutParams)ContentLayout.LayoutParameters;
                contentParams.SetMargins(contentParams.LeftMargin, contentParams.TopMargin, contentParams.RightMargin, _uploadsHeight);
                ContentLayout.LayoutParameters = contentParams;
            }
            catch (System.ObjectDisposedException dex)
            {
                App.LogDebugMessage(dex.ToString());
            }
        }

        /// <summary>
        /// Measures the banner again, moves it down by its full height off the bottom and removes
        /// the content's bottom margin. Disposed views are only logged, as in ShowUploadView.
        /// </summary>
        private void HideUploadView()
        {
            try
            {
                _uploadsHeight = UploadsLayout.MeasuredHeight;

                UploadsLayout.TranslationY = _uploadsHeight;

                var contentParams = (ViewGroup.MarginLayoutParams)ContentLayout.LayoutParameters;
                contentParams.SetMargins(contentParams.LeftMargin, contentParams.TopMargin, contentParams.RightMargin, 0);
                ContentLayout.LayoutParameters = contentParams;
            }
            catch (System.ObjectDisposedException dex)
            {
                App.LogDebugMessage(dex.ToString());
            }
        }

        /// <summary>
        /// Taps are ignored while busy. The position is used directly as an index into the view
        /// model's location collection.
        /// </summary>
        private void OnLocationItemClick(int position)
        {
            if (VM.IsBusy)
            {
                return;
            }

            GoToTestLocationCategory(VM.FanTestLocationsViewSource[position]);
        }

        /// <summary>
        /// A negative position, such as RecyclerView's -1 for no position, is ignored, as is a
        /// category without a location.
        /// </summary>
        private void OnLocationNewTestClick(int position)
        {
            if (position < 0)
            {
                return;
            }

            var selectedCategory = VM.FanTestLocationsViewSource[position];

            var loc = selectedCategory.Location;

            if (loc != null)
            {
                VM.NewTestFromLocationCommand.Execute(selectedCategory.Location);
            }
        }

        private void GoToTestLocationCategory(FanTestLocationCategory locationCategory)
        {
            VM.GoToTestCategory(locationCategory);
            // A generation-0 garbage collection is requested right after navigation is started.
            GC.Collect(0);
        }

        /// <summary>
        /// Only a Visible button is changed, and Invisible keeps its place in the layout.
        /// </summary>
        private void HideNewTestFAB()
        {
            if (NewTestButton.Visibility == ViewStates.Visible)
            {
                NewTestButton.Visibility = ViewStates.Invisible;
            }
        }

        private void ShowNewTestFab()
        {
            if ((NewTestButton.Visibility == ViewStates.Gone) || (NewTestButton.Visibility == ViewStates.Invisible))
            {
                NewTestButton.Visibility = ViewStates.Visible;
            }
        }

        private void HideReloadFAB()
        {
            ReloadButton?.Hide();
        }

        /// <summary>
        /// The reload button belongs to map view, so in grid or list view it stays hidden.
        /// </summary>
        private void ShowReloadFABForMapView()
        {
            if (_selectedView == "Map")
            {
                ReloadButton?.Show();
            }
        }

        private void GoToAboutScreen()
        {
            Nav.NavigateTo("About");
        }

        private void GoToSettingsScreen()
        {
            Nav.NavigateTo("Settings");
        }

        /// <summary>
        /// The active key gets an up arrow for ascending or a down arrow for descending, and the
        /// other item's icon is cleared. A key outside these four leaves both icons as they are.
        /// </summary>
        private void ToggleSortIcons(string selectedSortKey, IMenu menu)
        {
            var sortAddressItem = menu.FindItem(Resource.Id.action_sort_locations_address);
            var sortDateItem = menu.FindItem(Resource.Id.action_sort_locations_date);

            switch (selectedSortKey)
            {
                case "AddressAscending":
                    sortAddressItem.SetIcon(Resource.Drawable.round_arrow_drop_up_white_24);
                    sortDateItem.SetIcon(null);
                    break;
                case "AddressDescending":
                    sortAddressItem.SetIcon(Resource.Drawable.round_arrow_drop_down_white_24);
                    sortDateItem.SetIcon(null);
                    break;
                case "DateAscending":
                    sortAddressItem.SetIcon(null);
                    sortDateItem.SetIcon(Resource.Drawable.round_arrow_drop_up_white_24);
                    break;
                case "DateDescending":
                    sortAddressItem.SetIcon(null);
                    sortDateItem.SetIcon(Resource.Drawable.round_arrow_drop_down_white_24);
                    break;
            }
        }

        /// <summary>
        /// Shows the dialog only when location services are off and the user has not chosen to hide
        /// this warning.
        /// </summary>
        private void CheckLocationServicesStatus()
        {
            //if location services are disabled, bring up a dialog to take user to device settings
            if (!App.IsLocationServicesEnabled() && !App.Preferences.GetBoolean("hide_location_warning", false))
            {
                ShowLocationServicesDisabledDialog();
            }
        }

        /// <summary>
        /// -1 marks an unset value. The saved view counts only when zoom, latitude and longitude
        /// are all set.
        /// </summary>
        private bool HasSavedMapViewSettings()
        {
            var zoomLevel = AppSettings.MapViewZoomLevel;
            var latitude = AppSettings.MapViewCenterLat;
            var longitude = AppSettings.MapViewCenterLon;

            return zoomLevel != -1 && latitude != -1 && longitude != -1;
        }

        /// <summary>
        /// Nothing is saved before the first marker load finishes, so camera moves made while the
        /// map is set up do not overwrite the stored view.
        /// </summary>
        private void SaveMapViewSettings()
        {    
            if(_testMap == null || !_mapInitialized) { return; }

            AppSettings.MapViewZoomLevel = _testMap.CameraPosition.Zoom;
            AppSettings.MapViewCenterLat = _testMap.CameraPosition.Target.Latitude;
            AppSettings.MapViewCenterLon = _testMap.CameraPosition.Target.Longitude;
        }

        /// <summary>
        /// Stores the map, hooks marker and camera events, restores the saved camera if one exists
        /// and then loads the markers. DetachBindingsAndHandlers removes the two handlers.
        /// </summary>
        public async void OnMapReady(GoogleMap map)
        {
            _testMap = map;
            map.MapType = GoogleMap.MapTypeNormal;
            map.InfoWindowClick += Map_InfoWindowClick;
            map.CameraChange += Map_CameraChange;

            if (HasSavedMapViewSettings())
            {
                SetMapViewFromSavedSettings();
            }

            await SetupMapAsync();
        }

        /// <summary>
        /// Every camera move stores the position, so the next map setup starts at the last view.
        /// </summary>
        private void Map_CameraChange(object sender, GoogleMap.CameraChangeEventArgs e)
        {
            SaveMapViewSettings();
        }

        /// <summary>
        /// The tapped marker is matched to a location by title. If titles repeat, the first match
        /// is used.
        /// </summary>
        private void Map_InfoWindowClick(object sender, GoogleMap.InfoWindowClickEventArgs e)
        {
            var category = VM.FanTestLocationsViewSource.FirstOrDefault(f => f.Title == e.Marker.Title);

            if (category != null)
            {
                GoToTestLocationCategory(category);
            }
        }

        /// <summary>
        /// Set while SetupMapAsync runs and cleared when it ends, whether it succeeds or fails.
        /// </summary>
        private bool _loadingMapData = false;
        /// <summary>
        /// Becomes true after the first complete marker load. It enables SaveMapViewSettings.
        /// </summary>
        private bool _mapInitialized = false;

        /// <summary>
        /// Clears and rebuilds every marker. Locations with stored coordinates get green markers.
        /// Others use the newest GPS-verified test or geocode their address and get red markers. A
        /// location where all three fail gets no marker. When no view was saved, the camera is then
        /// fitted to the markers.
        /// </summary>
        private async Task SetupMapAsync()
        {
            // This guard stops a second load from starting while one is running, for example when
            // OnMapReady and FanTestLocationsLoaded arrive together. The flag is cleared when the
            // load ends, whether it succeeds or fails.
            if (_testMap == null || _loadingMapData)
            {
                return;
            }

            try
            {
                _loadingMapData = true;
                _testMap.Clear();

                var locations = new List<LatLng>();
                // Locations that have a geocoded address are ordered first.
                var locs = VM.FanTestLocationsViewSource.OrderByDescending(f => f.Location.HasGeocodedAddress).ToList();

                foreach (var loc in locs)
                {
                    LatLng latLng = null;

                    var marker = new MarkerOptions()
                        .SetTitle(loc.Title)
                        .SetSnippet($"{loc.TestCount} {VMStrings.Tests}");

                    marker.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueGreen));

                    if (loc.Location.HasCoordinates)
                    {
                        // HasCoordinates is taken to mean both Lat and Long hold values, since
                        // .Value is read without a further check.
                        latLng = new LatLng(loc.Location.Lat.Value, loc.Location.Long.Value);
                    }
                    else
                    {
                        //Load one test for this location to get coordinates
                        var test = (await UserDataManager.GetTestsAtTestLocationAsync(loc.Location.Id, true))
                            .Where(t => t.GpsVerified)
                            .OrderByDescending(t => t.TestDate).FirstOrDefault();

                        if (test != null)
                        {
                            latLng = new LatLng(test.GpsLat.Value, test.GpsLon.Value);
                            marker.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                        }
                    }

                    if (latLng == null)
                    {
                        // An address is geocoded only when its compare string is non-empty.
                        // Otherwise the location keeps no position.
                        var addressCS = loc.Location != null && !string.IsNullOrEmpty(loc.Location.AddressCompareString) ? loc.Location.AddressCompareString : string.Empty;

                        if (!string.IsNullOrEmpty(addressCS))
                        {
                            var locFound = await SelsatoLocationService.FindLocationByAddressAsync(loc.Location.Address1, loc.Location.City, loc.Location.State, loc.Location.Zip, loc.Location.Country, loc.Location.SuiteNumber, loc.Location.Address2, BingMapsResponseConfidence.Low, false);

                            if (locFound != null)
                            {
                                // The returned point is read as latitude first, then longitude.
                                var lat = locFound.Location.Point.Coordinates[0];
                                var lon = locFound.Location.Point.Coordinates[1];

                                latLng = new LatLng(lat, lon);
                                marker.SetIcon(BitmapDescriptorFactory.DefaultMarker(BitmapDescriptorFactory.HueRed));
                            }
                        }
                    }

                    if (latLng != null)
                    {
                        //Check if latLng belongs to existing location
                        if (locations.Any(l => l.Latitude == latLng.Latitude && l.Longitude == latLng.Longitude))
                        {
                            //adjust it so lat-lon marker doesn't overlap
                            var fudge = 0.0001;
                            // A position equal to one already placed is moved by 0.0001 degrees on
                            // both axes. For example, a second location at (40.0, -75.0) is placed
                            // at (40.0001, -74.9999), so both markers can be tapped.
                            latLng = new LatLng(latLng.Latitude + fudge, latLng.Longitude + fudge);
                        }

                        locations.Add(latLng);
                        marker.SetPosition(latLng);
                        _testMap.AddMarker(marker);
                    }
                }

                // The camera is fitted only when no view was saved. Otherwise the saved view from
                // OnMapReady is kept.
                if (locations.Count > 0 && !HasSavedMapViewSettings())
                {
                    LatLngBounds.Builder builder = new LatLngBounds.Builder();

                    foreach (var loc in locations)
                    {
                        builder.Include(loc);
                    }

                    LatLngBounds bounds = builder.Build();

                    // Fitting to bounds needs a laid-out map with a size, so it is skipped while
                    // the container is hidden or has zero width or height. Padding is 4 dp.
                    if (MapContainer.Visibility == ViewStates.Visible && MapContainer.Width > 0 && MapContainer.Height > 0)
                    {
                        _testMap.MoveCamera(CameraUpdateFactory.NewLatLngBounds(bounds, DroidHelpers.DpsToPixels(this, 4)));
                    }

                    // A single marker or close markers would zoom in very far, so the zoom is
                    // capped at 16.
                    if (_testMap.CameraPosition.Zoom > 16)
                    {
                        _testMap.MoveCamera(CameraUpdateFactory.ZoomTo(16)); //zoom out to point of interest level
                    }

                    SaveMapViewSettings();
                }

                // Marker info windows are drawn by this adapter, with a hint that tapping opens
                // the tests.
                this._testMap.SetInfoWindowAdapter(new ThreeLineInfoWindowAdapter(this.LayoutInflater, VMStrings.TapToViewTests));

                _mapInitialized = true;
                _loadingMapData = false;
            }
            catch
            {
                // Any failure clears the loading flag so a later call can retry, and shows an
                // error message. Markers already added stay on the map.
                _loadingMapData = false;
                await App.ShowMessageAsync(VMStrings.SomethingWentWrongMapView, VMStrings.MapViewError);
            }
        }

        /// <summary>
        /// Jumps to the saved centre and zoom without animation. It does nothing when any saved
        /// value is unset or the map is not ready.
        /// </summary>
        private void SetMapViewFromSavedSettings()
        {
            if (!HasSavedMapViewSettings() || _testMap == null)
            {
                return;
            }

            var latitude = AppSettings.MapViewCenterLat;
            var longitude = AppSettings.MapViewCenterLon;
            var zoom = (float)AppSettings.MapViewZoomLevel;

            _testMap.MoveCamera(CameraUpdateFactory.NewLatLngZoom(new LatLng(latitude, longitude), zoom));
        }

        private void CheckRequestPermissions(List<PermissionRequest> permissionsRequested)
        {
            // Every permission in the list is requested under REQUEST_LOCATION, so the whole
            // result is handled by the location branch of OnRequestPermissionsResult.
            ActivityCompat.RequestPermissions(this, permissionsRequested.Select(p => p.Permission).ToArray(), REQUEST_LOCATION);
        }

        /// <summary>
        /// Returns at once if already granted, and below API 33 nothing is requested. On 33 and
        /// later, a rationale snackbar with a request action is shown when Android suggests one,
        /// otherwise the request is sent directly.
        /// </summary>
        private void CheckRequestNearbyWifiPermission()
        {
            //Only required for Android 33+
            //check if we already have permission
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.NearbyWifiDevices) == (int)Permission.Granted)
            {
                return;
            }

            if ((int)Build.VERSION.SdkInt >= 33)
            {
                //Rationale dialog - Provide an additional rationale to the user if the permission was not granted
                //and if the user would benefit from additional context for the use of the permission.
                if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.NearbyWifiDevices))
                {
                    var text = "rCloud needs this permission for WiFi services.";

                    // The snackbar stays until acted on, and its action sends the request with
                    // REQUEST_NEARBY_WIFI.
                    Snackbar.Make(ContentLayout, text, Snackbar.LengthIndefinite)
                    .SetAction(Resource.String.request, new System.Action<View>((obj) =>
                    {
                        //Request the permission - the result will be handled in the callback 
                        ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.NearbyWifiDevices }, REQUEST_NEARBY_WIFI);
                    }))
                    .Show();
                }
                else
                {
                    //request permission
                    ActivityCompat.RequestPermissions(this, new string[] { Android.Manifest.Permission.NearbyWifiDevices }, REQUEST_NEARBY_WIFI);
                }
            }
        }

        /// <summary>
        /// Does nothing while location services are off or the permission is already granted.
        /// Otherwise it shows a rationale snackbar when Android suggests one, with wording that
        /// depends on App.IsDM32XAndroid, or requests the permission directly.
        /// </summary>
        private void CheckRequestLocationPermissions()
        {
            if (!App.IsLocationServicesEnabled())
            {
                return;
            }

            //check if we already have permission
            if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.AccessFineLocation) != (int)Permission.Granted)
            {
                if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.AccessFineLocation))
                {
                    string text;

                    if (App.IsDM32XAndroid)
                    {
                        text = "rCloud needs permission to access location for WiFi services.";
                    }
                    else
                    {
                        text = "rCloud needs permission to access location for GPS and WiFi services.";
                    }

                    Snackbar.Make(ContentLayout, text, Snackbar.LengthIndefinite)
                    .SetAction(Resource.String.request, new System.Action<View>((obj) =>
                    {
                        RequestPermissions(new string[] { Android.Manifest.Permission.AccessFineLocation }, REQUEST_LOCATION);
                    }))
                    .Show();
                }
                else
                {
                    RequestPermissions(new string[] { Android.Manifest.Permission.AccessFineLocation }, REQUEST_LOCATION);
                }
            }
        }

        /// <summary>
        /// Returns when notifications are already allowed. On API 33 and later it asks for the
        /// notification permission, showing a rationale snackbar first when Android suggests one.
        /// </summary>
        private void CheckRequestNotificationPermission()
        {
            if (App.IsNotificationPermissionEnabled())
            {
                return;
            }

            if ((int)Build.VERSION.SdkInt >= 33)
            {
                //check if we already have permission
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != (int)Permission.Granted)
                {
                    if (ShouldShowRequestPermissionRationale(Android.Manifest.Permission.PostNotifications))
                    {
                        Snackbar.Make(ContentLayout, "rCloud needs permission to show notifications for background data sync.", Snackbar.LengthIndefinite)
                            .SetAction(Resource.String.request, new System.Action<View>((obj) =>
                            {
                                RequestPermissions(new string[] { Android.Manifest.Permission.PostNotifications }, REQUEST_NOTIFICATION);
                            }))
                            .Show();
                    }
                    else
                    {
                        RequestPermissions(new string[] { Android.Manifest.Permission.PostNotifications }, REQUEST_NOTIFICATION);
                    }
                }
            }
        }

        /// <summary>
        /// For REQUEST_LOCATION, only the fine-location entry is checked. A missing entry, as in an
        /// empty result from a cancelled request, counts as denied. Other codes can start the log
        /// export and then go to the base class, which the location branch does not call.
        /// </summary>
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            if (requestCode == REQUEST_LOCATION)
            {
                App.LogDebugMessage("Received response for Location permission request.");
                // Check if the only required permission has been granted
                var permIndex = -1;
                // Starts as denied, so the else branch runs unless the fine-location entry is
                // found and granted.
                var grantResult = Permission.Denied;

                var locPerm = permissions.FirstOrDefault(p => p == Android.Manifest.Permission.AccessFineLocation);

                if (locPerm != null)
                {
                    permIndex = System.Array.IndexOf(permissions, locPerm);
                    grantResult = grantResults[permIndex];
                }

                if (grantResult == Permission.Granted)
                {
                    App.LogDebugMessage("Location permission has now been granted.");

                    // Without location permission Android reports the Wi-Fi name as "<unknown
                    // ssid>", so the connection info is read again once permission arrives.
                    if (VM.NetworkName.Contains("<unknown ssid>"))
                    {
                        VM.GetConnectionInfo(true);
                    }
                }
                else
                {
                    //Permission request was denied.
                    App.LogDebugMessage("Location permission was NOT granted.");
                    if (App.IsDM32XAndroid)
                    {
                        // The wording depends on App.IsDM32XAndroid: only Wi-Fi features when it
                        // is true, GPS and Wi-Fi features otherwise.
                        Snackbar.Make(ContentLayout, "WiFi app features will be unavailable", Snackbar.LengthLong).Show();
                    }
                    else
                    {
                        Snackbar.Make(ContentLayout, "GPS & WiFi app features will be unavailable", Snackbar.LengthLong).Show();
                    }
                }
            }
            else
            {
                if (requestCode == REQUEST_EXTERNAL_WRITE && grantResults.Length > 0 && grantResults[0] == Permission.Granted)
                {
                    // The write permission was requested by RequestSaveAppLogAsync, so a grant
                    // resumes the export. The task is not awaited here.
                    _ = TryExportLogFileAsync();
                }

                base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            }
        }
    }
}
