/*
 * Backs the main page with bindable state for network status, busy overlays, pending uploads,
 * equipment notices and the sorted location list, plus commands for new tests, navigation,
 * sorting, filtering and sign-out. Online-status messages from the messenger are handled one at a
 * time under _netUpdateSemaphore, and only on the root, splash or main page; they drive login,
 * navigation and sync when connectivity changes, and on other pages they are parked until the main
 * page is shown. The navigation hooks OnNavigateToMainPage and OnNavigateToSplashPage choose
 * between auto-login, resuming a saved test and a cloud sync. CheckSetIsBusy folds nine activity
 * flags into IsBusy and picks the busy message, and IsBusy together with LoggingIn decides
 * SignOutEnabled. Most setters post their change notification through the UI dispatcher, so they
 * can be set from worker threads.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;


using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;

using AutoTestManagement;
using DialogService;
using ExternalLauncherService.Droid;
using LocalStorageAccess;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Design;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using RalraRio.Enums;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.ViewModel
{
    /// <summary>
    /// This class contains properties that the main View can data bind to.
    /// </summary>
    public partial class MainViewModel : ViewModelBase, IDisposable
    {
        #region PROPERTIES
        #region Private members
        /// <summary>
        /// Supplies login state, the authenticated user id and the background-sync events; set once
        /// in the constructor.
        /// </summary>
        private readonly IRcloudMobileServiceClient _azureService;
        private readonly IRcloudNavigationService _navigationService;
        /// <summary>
        /// InternalOnlineStatusMessageReceivedAsync cancels this source when the connection drops
        /// during a login; Dispose disposes it.
        /// </summary>
        private CancellationTokenSource _cloudServiceCTS;
        private const string CLASSNAME = "MainViewModel";

        /// <summary>
        /// Gets whether or not the MainViewModel has been disposed.
        /// </summary>
        private bool disposedValue = false;

        /// <summary>
        /// Gets whether or not the equipment sync task has completed.
        /// </summary>
        private bool _equipmentSyncComplete = false;

        /// <summary>
        /// Set when connectivity came back while another page was shown. OnNavigateToMainPage turns
        /// it into a sync, and InternalSyncUserCloudDataAsync clears it once a run completes.
        /// </summary>
        private bool _onlineChangedPendingSync = false;
        /// <summary>
        /// The first-sync information dialog, awaited by AzureServiceBackgroundSyncComplete before
        /// it shows the completion message.
        /// </summary>
        private Task _initialSyncMessageAccepted;
        /// <summary>
        /// An online-status message that arrived on another page, replayed on the next main-page
        /// navigation. Only the latest one is kept.
        /// </summary>
        private bool _pendingOnlineStatusMessageReceived = false;
        private OnlineStatusMessage _pendingOnlineStatusMessage = null;
        /// <summary>
        /// Local half of LoggingIn; the getter combines it with the login view model's own progress
        /// flag.
        /// </summary>
        private bool _loggingIn = false;

        /// <summary>
        /// Master list of location categories. FanTestLocationsViewSource is the sorted or filtered
        /// copy that the page shows.
        /// </summary>
        private readonly List<FanTestLocationCategory> _fanTestLocations = new List<FanTestLocationCategory>();
        /// <summary>
        /// Count-1 semaphore that serializes online-status handling; InternalSyncUserCloudDataAsync
        /// waits for it to be free. Dispose sets it to null.
        /// </summary>
        private SemaphoreSlim _netUpdateSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Serializes GetConnectionInfo, so two callers cannot interleave their updates of
        /// NetworkName and OfflineMode.
        /// </summary>
        private readonly object connectionInfoLocker = new object();
        #endregion Private members

        #region Helper properties
        /// <summary>
        /// Gets the key of the page currently displayed, or null if it cannot be determined.
        /// </summary>
        private string CurrentPageKey
        {
            get
            {
                // Any exception from the navigation service becomes null, so comparisons with page
                // keys simply fail to match.
                try
                {
                    return _navigationService.CurrentPageKey;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Gets whether or not a login is in progress.
        /// </summary>
        public bool LoggingIn
        {
            get
            {
                // True while either this view model or the login view model reports a login.
                // Setting false clears only the local flag, so the getter stays true while the
                // login view model is still logging in.
                return _loggingIn || LoginVM.LoginInProgress;
            }
            set
            {
                _loggingIn = value;
                // Sign-out availability depends on LoggingIn, so it is re-evaluated on every
                // assignment.
                ValidateSignOutEnabled();
            }
        }

        private LoginViewModel LoginVM
        {
            get { return App.Locator.Login; }
        }

        /// <summary>
        /// Gets whether or not a background data sync is running.
        /// </summary>
        internal bool BackgroundDataSyncInProgress { get; private set; }

        /// <summary>
        /// Resolved from App.AppStrings on every access rather than cached, so a changed string set
        /// shows up on the next read.
        /// </summary>
        public MainStrings VMStrings
        {
            get { return App.AppStrings.Main; }
        }

        public ButtonAndDialogStrings DialogStrings
        {
            get { return App.AppStrings.ButtonsAndDialogs; }
        }
        #endregion Helper properties

        #region CORE PROPERTIES
        #region PUBLIC LISTS AND OBSERVABLECOLLECTIONS
        /// <summary>
        /// The bound list is refilled from _fanTestLocations by sorting, filtering and preference
        /// code, and cleared whenever the app leaves the main page.
        /// </summary>
        public ObservableCollection<FanTestLocationCategory> FanTestLocationsViewSource { get; } = new ObservableCollection<FanTestLocationCategory>();
        #endregion

        #region MainPageSortKey and MainPageViewKey
        /// <summary>
        /// The view and sort keys are the string values stored in the MainPageView and MainPageSort
        /// preferences.
        /// </summary>
        internal const string MAINPAGEVIEW_GRID = "Grid";
        internal const string MAINPAGEVIEW_LIST = "List";
        internal const string MAINPAGEVIEW_MAP = "Map";

        internal const string MAINPAGESORT_DATE_ASC = "DateAscending";
        internal const string MAINPAGESORT_DATE_DES = "DateDescending";
        internal const string MAINPAGESORT_ADDRESS_ASC = "AddressAscending";
        internal const string MAINPAGESORT_ADDRESS_DES = "AddressDescending";
        /// <summary>
        /// The two TYPE keys are command parameters for SortTestLocationCategoriesAndSaveAsync,
        /// which turns them into a direction-specific sort key.
        /// </summary>
        internal const string MAINPAGESORT_TYPE_ADDRESS = "Address";
        internal const string MAINPAGESORT_TYPE_DATE = "Date";

        /// <summary>
        /// Gets the <see cref="SelectedViewSortKey"/> which is a string indicating the sort order of the locations displayed on the main page.
        /// </summary>
        public string SelectedViewSortKey { get; private set; } = MAINPAGESORT_ADDRESS_ASC;

        /// <summary>
        /// Gets the <see cref="SelectedViewTypeKey"/> which indicates whether the main page is displaying a grid or list view of test location categories.
        /// </summary>
        public string SelectedViewTypeKey { get; private set; } = MAINPAGEVIEW_GRID;
        #endregion MainPageSortKey and MainPageViewKey

        #region OfflineMode, ConnectedToDm32Hotspot
        /// <summary>
        /// Name constants give one shared spelling for change notifications and for code that
        /// listens for them.
        /// </summary>
        public const string OfflineModePropertyName = nameof(OfflineMode);
        private bool _offlineMode = false;

        /// <summary>
        /// Gets whether or not the app is offline.
        /// </summary>
        public bool OfflineMode
        {
            get
            {
                return _offlineMode;
            }

            set
            {
                // The equality check stops the repeated assignments from GetConnectionInfo from
                // raising redundant notifications.
                if (_offlineMode == value)
                    return;

                _offlineMode = value;
                // The field is already updated before the notification is posted, so readers on
                // any thread see the new value before the UI hears of it.
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(OfflineModePropertyName);
                });
            }
        }

        public const string ConnectedToDm32HospotPropertyName = nameof(ConnectedToDm32Hospot);
        private bool _connectedToDm32Hospot = false;

        /// <summary>
        /// Gets whether or not the device's wifi is connected to the DM32's hotspot.
        /// </summary>
        public bool ConnectedToDm32Hospot
        {
            get { return _connectedToDm32Hospot; }
            set
            {
                if (_connectedToDm32Hospot == value)
                    return;

                _connectedToDm32Hospot = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(ConnectedToDm32HospotPropertyName);
                });
            }
        }
        #endregion OfflineMode, ConnectedToDm32Hospot

        #region BusyMessage, IsBusy, IsRetryingConnectivity
        private string _busyMessage = "";

        public const string BusyMessagePropertyName = nameof(BusyMessage);

        /// <summary>
        /// Gets whatever busy message is meant to be displayed along with the busy indicators.
        /// </summary>
        public string BusyMessage
        {
            get { return _busyMessage; }
            set
            {
                if (_busyMessage == value)
                    return;

                _busyMessage = value;
                // Unlike the other setters, a failure while dispatching the notification is caught
                // and only logged.
                try
                {
                    MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RaisePropertyChanged(BusyMessagePropertyName);
                    });
                }
                catch (Exception e)
                {
                    App.LogDebugMessage($"MainViewModel.set_BusyMessage - EXCEPTION CAUGHT in RaisePropertyChanged: {e.Message}");
                }
            }
        }

        public const string IsBusyPropertyName = nameof(IsBusy);
        private bool _isBusy = false;

        /// <summary>
        /// Gets whether or not the app is doing some background process.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            // Only CheckSetIsBusy assigns IsBusy. A change re-evaluates SignOutEnabled before the
            // notification is posted.
            private set
            {
                if (_isBusy == value)
                    return;

                _isBusy = value;
                ValidateSignOutEnabled();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsBusyPropertyName);
                });
            }
        }

        public const string IsRetryingConnectivityPropertyName = nameof(IsRetryingConnectivity);
        private bool _isRetryingConnectivity = false;

        /// <summary>
        /// Gets whether or not the app is trying to recheck network connectivity.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsRetryingConnectivity
        {
            get
            {
                return _isRetryingConnectivity;
            }
            set
            {
                if (_isRetryingConnectivity == value)
                    return;

                _isRetryingConnectivity = value;
                // Each activity-flag setter calls CheckSetIsBusy so that IsBusy and BusyMessage
                // follow the flags.
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsRetryingConnectivityPropertyName);
                });
            }
        }

        public const string IsNavigatingToMainPagePropertyName = nameof(IsNavigatingToMainPage);
        private bool _isNavigatingToMainPage = false;

        /// <summary>
        /// Gets whether or not the app is navigating to the main page.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsNavigatingToMainPage
        {
            get
            {
                return _isNavigatingToMainPage;
            }
            set
            {
                if (_isNavigatingToMainPage == value)
                    return;

                _isNavigatingToMainPage = value;
                // Set for the whole of OnNavigateToMainPage, which keeps NavigateToPage and the
                // other navigation commands blocked while the page loads.
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsNavigatingToMainPagePropertyName);
                });
            }
        }

        public const string IsAutoLoggingInPropertyName = nameof(IsAutoLoggingIn);
        private bool _isAutoLoggingIn = false;

        /// <summary>
        /// Gets whether or not the app is doing an automatic login.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsAutoLoggingIn
        {
            get
            {
                return _isAutoLoggingIn;
            }
            set
            {
                if (_isAutoLoggingIn == value)
                    return;

                _isAutoLoggingIn = value;
                // AutoLoginAsync sets this for the duration of the login call, so the overlay
                // shows the loading message.
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsAutoLoggingInPropertyName);
                });
            }
        }

        public const string IsResumingTestStatePropertyName = nameof(IsResumingTestState);
        private bool _isResumingTestState = false;

        /// <summary>
        /// Gets whether or not the app is resuming a test from saved state.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsResumingTestState
        {
            get
            {
                return _isResumingTestState;
            }
            set
            {
                if (_isResumingTestState == value)
                    return;

                _isResumingTestState = value;
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsResumingTestStatePropertyName);
                });
            }
        }

        public const string IsStartingTestFromIncomingDataPropertyName = nameof(IsStartingTestFromIncomingData);
        private bool _isStartingTestFromIncomingData = false;

        /// <summary>
        /// Gets whether or not the app is starting a test from incoming 3rd-party application test data.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsStartingTestFromIncomingData
        {
            get
            {
                return _isStartingTestFromIncomingData;
            }
            set
            {
                if (_isStartingTestFromIncomingData == value)
                    return;

                _isStartingTestFromIncomingData = value;
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsStartingTestFromIncomingDataPropertyName);
                });
            }
        }

        public const string IsUploadingPendingTestPropertyName = nameof(IsUploadingPendingTest);
        private bool _isUploadingPendingTest = false;

        /// <summary>
        /// Gets whether or not the app is uploading tests that were done while offline.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsUploadingPendingTest
        {
            get
            {
                return _isUploadingPendingTest;
            }
            set
            {
                if (_isUploadingPendingTest == value)
                    return;

                _isUploadingPendingTest = value;
                // Besides the overlay, this flag makes SyncUserCloudDataAsync drop requests and
                // makes UploadPendingTestsAsync return at once.
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsUploadingPendingTestPropertyName);
                });
            }
        }

        public const string IsSyncingUserCloudDataPropertyName = nameof(IsSyncingUserCloudData);
        private bool _isSyncingUserCloudData = false;

        /// <summary>
        /// Gets whether or not the app is syncing data with rCloud.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsSyncingUserCloudData
        {
            get
            {
                return _isSyncingUserCloudData;
            }
            set
            {
                if (_isSyncingUserCloudData == value)
                    return;

                _isSyncingUserCloudData = value;
                // Also the reentrancy guard of InternalSyncUserCloudDataAsync, which sets it
                // before the try and clears it in finally.
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsSyncingUserCloudDataPropertyName);
                });
            }
        }

        public const string IsLoggingErrorReportPropertyName = nameof(IsLoggingErrorReport);
        private bool _isLoggingErrorReport = false;

        /// <summary>
        /// Gets whether or not the app is logging the error report it generated.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsLoggingErrorReport
        {
            get
            {
                return _isLoggingErrorReport;
            }
            set
            {
                if (_isLoggingErrorReport == value)
                    return;

                _isLoggingErrorReport = value;
                CheckSetIsBusy();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsLoggingErrorReportPropertyName);
                });
            }
        }

        public const string IsBusyNetworkPropertyName = nameof(IsBusyNetwork);
        private bool _isBusyNetwork = false;

        /// <summary>
        /// Gets whether or not the app is busy checking and updating its network status.
        /// </summary>
        [Newtonsoft.Json.JsonIgnore]
        public bool IsBusyNetwork
        {
            get { return _isBusyNetwork; }
            set
            {
                if (_isBusyNetwork == value)
                    return;

                _isBusyNetwork = value;
                // Sign-out is re-evaluated here directly, as well as later through the IsBusy
                // change that CheckSetIsBusy queues.
                CheckSetIsBusy();
                ValidateSignOutEnabled();
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsBusyNetworkPropertyName);
                });
            }
        }
        #endregion BusyMessage, IsBusy, IsRetryingConnectivity

        #region AppVersion, UploadsPendingText, UploadsPending, NoTestsFound, NetworkName, CurrentTechnician, MainPageTestsHeaderText,
        public const string UploadsPendingTextPropertyName = nameof(UploadsPendingText);
        private string _uploadsPendingText = "";

        /// <summary>
        /// Gets the text for the 'uploads pending' notification.
        /// </summary>
        public string UploadsPendingText
        {
            get
            {
                return _uploadsPendingText;
            }
            set
            {
                if (_uploadsPendingText == value)
                    return;

                _uploadsPendingText = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(UploadsPendingTextPropertyName);
                });
            }
        }

        public const string UploadsPendingPropertyName = nameof(UploadsPending);
        private bool _uploadsPending = false;

        /// <summary>
        /// Gets whether or not there are offline tests that need uploading.
        /// </summary>
        public bool UploadsPending
        {
            get
            {
                return _uploadsPending;
            }
            // No equality check: every assignment raises a notification, even with an unchanged
            // value.
            set
            {
                _uploadsPending = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(UploadsPendingPropertyName);
                });
            }
        }

        public const string NoTestsFoundPropertyName = nameof(NoTestsFound);
        private bool _noTestsFound = false;

        /// <summary>
        /// Gets whether or not no tests were found on rCloud.
        /// </summary>
        public bool NoTestsFound
        {
            get { return _noTestsFound; }
            set
            {
                if (_noTestsFound == value)
                    return;

                _noTestsFound = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NoTestsFoundPropertyName);
                });
            }
        }

        public const string AppVersionPropertyName = nameof(AppVersion);
        private string _appVersion;

        /// <summary>
        /// Gets the display string associated with the app version.
        /// </summary>
        public string AppVersion
        {
            get { return _appVersion; }
            set
            {
                if (_appVersion == value)
                    return;

                _appVersion = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AppVersionPropertyName);
                });
            }
        }

        public const string NetworkNamePropertyName = nameof(NetworkName);
        private string _networkName = "";

        /// <summary>
        /// Gets the DM32 hotspot name if connected to one.
        /// </summary>
        public string NetworkName
        {
            get { return _networkName; }
            set
            {
                if (_networkName == value)
                    return;

                _networkName = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NetworkNamePropertyName);
                });
            }
        }

        public const string CurrentTechnicianPropertyName = nameof(CurrentTechnician);
        private Technician _currentTechnician;

        /// <summary>
        /// Gets the Technician object for the logged-in user.
        /// </summary>
        public Technician CurrentTechnician
        {
            get { return _currentTechnician; }
            set
            {
                // Reference comparison: assigning the same Technician instance again does nothing.
                if (_currentTechnician == value)
                    return;

                _currentTechnician = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentTechnicianPropertyName);
                });
            }
        }

        public const string MainPageTestsHeaderTextPropertyName = nameof(MainPageTestsHeaderText);
        private string _mainPageTestsHeaderText;

        /// <summary>
        /// Gets the header text for the list of tests displayed on the main page.
        /// </summary>
        public string MainPageTestsHeaderText
        {
            get { return _mainPageTestsHeaderText; }
            set
            {
                if (_mainPageTestsHeaderText == value)
                    return;

                _mainPageTestsHeaderText = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(MainPageTestsHeaderTextPropertyName);
                });
            }
        }

        public const string NoEquipmentTextPropertyName = nameof(NoEquipmentText);
        private string _noEquipmentText = "";

        /// <summary>
        /// Gets the text that appears if there are no saved equipment devices available.
        /// </summary>
        public string NoEquipmentText
        {
            get
            {
                return _noEquipmentText;
            }
            set
            {
                if (_noEquipmentText == value)
                    return;

                _noEquipmentText = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NoEquipmentTextPropertyName);
                });
            }
        }

        public const string NoEquipmentFoundPropertyName = nameof(NoEquipmentFound);
        private bool _noEquipmentFound = false;

        /// <summary>
        /// Gets whether or not any equipment has been found for the logged in user.
        /// </summary>
        public bool NoEquipmentFound
        {
            get
            {
                return _noEquipmentFound;
            }
            set
            {
                if (_noEquipmentFound == value)
                    return;

                _noEquipmentFound = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NoEquipmentFoundPropertyName);
                });
            }
        }

        public const string NetworkSignalBarsPropertyName = nameof(NetworkSignalBars);
        private string _networkSignalBars = "";

        /// <summary>
        /// Gets the signal strength graphic for the device's current wifi signal.
        /// </summary>
        public string NetworkSignalBars
        {
            get
            {
                return _networkSignalBars;
            }
            set
            {
                if (_networkSignalBars == value)
                    return;

                _networkSignalBars = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NetworkSignalBarsPropertyName);
                });
            }
        }

        public const string LoginImpossiblePropertyName = nameof(LoginImpossible);
        private bool _loginImpossible = false;

        /// <summary>
        /// Gets whether or not it is impossible for the user to log in given the device's current network connectivity status.
        /// </summary>
        public bool LoginImpossible
        {
            get
            {
                return _loginImpossible;
            }
            set
            {
                if (_loginImpossible == value)
                    return;

                _loginImpossible = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(LoginImpossiblePropertyName);
                });
            }
        }

        public const string AccountStatusTextPropertyName = nameof(AccountStatusText);
        private string _accountStatusText = string.Empty;

        /// <summary>
        /// Gets the account info string that is sometimes visible near the login button.
        /// </summary>
        public string AccountStatusText
        {
            get
            {
                return _accountStatusText;
            }
            set
            {
                if (_accountStatusText == value)
                    return;

                _accountStatusText = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AccountStatusTextPropertyName);
                });
            }
        }

        public const string SignOutEnabledPropertyName = nameof(SignOutEnabled);
        private bool _signOutEnabled = false;

        /// <summary>
        /// Gets whether or not sign out command should be enabled.
        /// </summary>
        public bool SignOutEnabled
        {
            get { return _signOutEnabled; }
            set
            {
                if (_signOutEnabled == value)
                    return;

                _signOutEnabled = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(SignOutEnabledPropertyName);
                });
            }
        }

        public const string UpdateAvailableTextPropertyName = nameof(UpdateAvailableText);
        private string _updateAvailableText = "";

        /// <summary>
        /// Gets the text used on the app update button that appears near the top of the main page when an update is available.
        /// </summary>
        public string UpdateAvailableText
        {
            get { return _updateAvailableText; }
            set
            {
                if (_updateAvailableText == value)
                    return;

                _updateAvailableText = value;
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(UpdateAvailableTextPropertyName);
                });
            }
        }

        public const string IsMobileHotspotEnabledPropertyName = "IsMobileHotspotEnabled";
        private bool _isMobileHotspotEnabled = false;

        /// <summary>
        /// Gets whether or not the mobile hotspot is enabled supposedly.
        /// </summary>
        public bool IsMobileHotspotEnabled
        {
            get { return _isMobileHotspotEnabled; }
            set
            {
                if (_isMobileHotspotEnabled == value)
                    return;

                _isMobileHotspotEnabled = value;
                // Raised on the calling thread, unlike the others. GetHotSpotInfo sets it while
                // GetConnectionInfo holds its lock.
                RaisePropertyChanged(IsMobileHotspotEnabledPropertyName);
            }
        }
        #endregion

        #region COMMANDS
        /// <summary>
        /// StartSwitchView asks the page to change layout; FanTestLocationsLoaded tells it the list
        /// has been refilled.
        /// </summary>
        public event EventHandler<MainPageViewEventArgs> StartSwitchView;
        public event EventHandler FanTestLocationsLoaded;

        public RelayCommand<string> NavigateToPageCommand { get; private set; }
        public RelayCommand<string> NavigateToWebCommand { get; private set; }
        public RelayCommand<object> NavigateToTestCategoryCommand { get; private set; }
        public RelayCommand BrowseCompanyLogoCommand { get; private set; }
        public RelayCommand StartNewTestCommand { get; set; }
        public RelayCommand<UnitConvertedTestLocation> NewTestFromLocationCommand { get; set; }
        public RelayCommand SignOutCommand { get; set; }
        public RelayCommand GoToTestCommand { get; set; }
        public RelayCommand GoToUserProfileCommand { get; set; }
        public RelayCommand GoToAllTestsCommand { get; set; }
        public RelayCommand BrowseOfflineTestsCommand { get; set; }
        public RelayCommand<string> SelectMainPageViewCommand { get; set; }
        public RelayCommand<string> SortLocationsCommand { get; set; }
        public RelayCommand<string> FilterLocationsCommand { get; set; }
        public RelayCommand RefreshTestsCommand { get; set; }
        public RelayCommand GoToAppUpdatePageCommand { get; set; }
        public RelayCommand RetryConnectivityCheckCommand { get; set; }
        public RelayCommand RequestAccountDeleteCommand { get; set; }
        #endregion COMMANDS
        #endregion
        #endregion PROPERTIES

        #region METHODS
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the MainViewModel class.
        /// </summary>
        public MainViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService)
        {
            _azureService = azureService;
            _azureService.BackgroundSyncStarted -= AzureServiceBackgroundSyncStarted;
            _azureService.BackgroundSyncComplete -= AzureServiceBackgroundSyncComplete;

            _azureService.BackgroundSyncStarted += AzureServiceBackgroundSyncStarted;
            _azureService.BackgroundSyncComplete += AzureServiceBackgroundSyncComplete;

            // In design mode the navigation service is cast to DesignNavigationService; the cast
            // throws if another type is passed.
            if (!IsInDesignMode)
            {
                _navigationService = navigationService;
            }
            else
            {
                _navigationService = (DesignNavigationService)navigationService;
            }

            _cloudServiceCTS = new CancellationTokenSource();

            // Backing fields are assigned directly, so no change notifications are posted from the
            // constructor.
            _mainPageTestsHeaderText = VMStrings.MyTests;
            _appVersion = VMStrings.VersionUnavailable;

            InitRelayCommands();
            RegisterMessages();

            // Design mode skips the platform calls for the version and network state.
            if (!IsInDesignMode)
            {
                GetAppVersion();
                // With false, the current network state is read without forcing a connectivity
                // recheck.
                GetConnectionInfo(false);
            }
        }
        #endregion Constructors

        #region Command Methods
        /// <summary>
        /// Instantiates our command methods.
        /// </summary>
        private void InitRelayCommands()
        {
            // The async lambdas run as fire-and-forget inside RelayCommand, so an exception from
            // the awaited method is not returned to the command's caller.
            StartNewTestCommand = new RelayCommand(async () => await StartNewTestAsync());
            NewTestFromLocationCommand = new RelayCommand<UnitConvertedTestLocation>(async location => await StartNewTestFromLocationAsync(location));
            SignOutCommand = new RelayCommand(async () => await SignOutAsync());
            SelectMainPageViewCommand = new RelayCommand<string>(async view => await ApplyMainPageViewAndSaveAsync(view));
            SortLocationsCommand = new RelayCommand<string>(async sort => await SortTestLocationCategoriesAndSaveAsync(sort));
            FilterLocationsCommand = new RelayCommand<string>(FilterTestLocationByAddress);
            // Refresh goes through SyncUserCloudDataAsync, so it is ignored while busy, and it
            // asks for the background test-data sync.
            RefreshTestsCommand = new RelayCommand(async () => await SyncUserCloudDataAsync(true));
            RetryConnectivityCheckCommand = new RelayCommand(async () => await RetryConnectivityCheckAsync());

            NavigateToPageCommand = new RelayCommand<string>(NavigateToPage);
            NavigateToWebCommand = new RelayCommand<string>(NavigateToWebAsync);
            NavigateToTestCategoryCommand = new RelayCommand<object>(category =>
            {
                GoToTestCategory(category);
            });
            GoToUserProfileCommand = new RelayCommand(GoToUserProfile);
            GoToAllTestsCommand = new RelayCommand(() => NavigateToPage("AllTests"));
            BrowseOfflineTestsCommand = new RelayCommand(GoToBrowseOfflineTests);
            GoToAppUpdatePageCommand = new RelayCommand(OpenStoreUpdatePage);
            RequestAccountDeleteCommand = new RelayCommand(async () => await SendAccountDeleteRequestEmailAsync());
        }
        #endregion Command Methods

        #region AZURE SERVICE

        #region EVENT HANDLING
        /// <summary>
        /// Registers all relevant events that the MainViewModel uses.
        /// </summary>
        private void RegisterMessages()
        {
            // Each message runs OnlineStatusMessageReceivedAsync without being awaited by the
            // messenger. Ordering comes from the semaphore inside that method.
            Messenger.Default.Register<OnlineStatusMessage>(this, async msg => await OnlineStatusMessageReceivedAsync(msg));
        }

        /// <summary>
        /// Sets the appropriate UI message when a data sync process begins.
        /// </summary>
        private void AzureServiceBackgroundSyncStarted(object sender, EventArgs e)
        {
            App.LogDebugMessage("MainViewModel.AzureServiceBackgroundSyncStarted()");
            // The sync-in-progress message is shown through the UI dispatcher, whatever thread
            // raised the service event.
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                App.ShowSyncInProgressMessage();
            });
        }

        /// <summary>
        /// Resets any changed UI properties relating to background data sync, and starts a test from incoming
        /// data if one was requested.
        /// </summary>
        private async void AzureServiceBackgroundSyncComplete(object sender, EventArgs e)
        {
            App.LogDebugMessage("MainViewModel.AzureServiceBackgroundSyncComplete()");

            // Cleared first, even with no technician, so SyncUserCloudDataAsync accepts requests
            // again.
            BackgroundDataSyncInProgress = false;

            if (CurrentTechnician != null)
            {
                // The first completed sync for an account records the account id and then waits
                // for the information dialog shown at the start before it shows the completion
                // message.
                if (!AppSettings.CheckInitialSyncCompleteForUser(CurrentTechnician.SelsatoAccountId))
                {
                    AppSettings.AddToInitialSyncCompleteForUsers(CurrentTechnician.SelsatoAccountId);
                    if (_initialSyncMessageAccepted != null)
                        await _initialSyncMessageAccepted;
                }

                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    App.ShowSyncCompleteMessage();
                });

                // A test requested by another app starts only after the sync, on a thread-pool
                // thread, without being awaited.
                if (IncomingAppDataManager.StartIncomingAutoTestOnLogin)
                {
                    App.LogDebugMessage($"MainViewModel.AzureServiceBackgroundSyncComplete() - IncomingAppDataManager.StartIncomingAutoTestOnLogin is TRUE. Starting test...");
                    _ = Task.Run(async () => await TryStartTestFromIncomingDataAsync());
                }
            }
        }
        #endregion

        #region JOB MANAGEMENT, DATA UPDATES
        /// <summary>
        /// Sets various view model properties based on the app's version.
        /// </summary>
        internal void GetAppVersion()
        {
            AppVersion = App.GetAppVersionString();
        }

        /// <summary>
        /// Checks whether an app update is available and updates UI elements if so.
        /// </summary>
        private async Task CheckUpdateAvailableAsync()
        {
            bool updateAvailable = false;
            var clientVersion = App.GetAppVersion();
            var publishedVersion = await App.GetPublishedAppVersionAsync();

            if (publishedVersion != null)
            {
                // A positive comparison shows the update text. A null published version, or a
                // comparison of zero or less, clears it.
                var comparison = publishedVersion.CompareClientVersion(clientVersion);
                updateAvailable = comparison > 0;
            }

            if (updateAvailable)
            {
                UpdateAvailableText = VMStrings.AppUpdateAvailable;
            }
            else
            {
                UpdateAvailableText = "";
            }
        }

        /// <summary>
        /// A debug method used to test sending test app data to rCloud from another application.
        /// </summary>
        internal void TestSendAppUri()
        {
            var incomingState = IncomingTestState.GetSampleResnetBlowerDoorTestData();
            string serializedData = Newtonsoft.Json.JsonConvert.SerializeObject(incomingState);
            string encodedData = HttpUtility.UrlEncode(Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(serializedData)));
            ExternalLauncher.Current.LaunchUri($"rcloud://test?test_type=1&schema_version=1&source_application=rCloud&data={encodedData}");
        }
        #endregion JOB MANAGEMENT, DATA UPDATES

        #region UI INTERACTION
        /// <summary>
        /// Sets IsBusy and chooses an appropriate busy message.
        /// </summary>
        private void CheckSetIsBusy()
        {
            // Runs on the UI thread, so IsBusy and BusyMessage change together there; a flag
            // setter on a worker thread only queues the work.
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                IsBusy = IsBusyNetwork
                    || IsRetryingConnectivity
                    || IsNavigatingToMainPage
                    || IsAutoLoggingIn
                    || IsResumingTestState
                    || IsStartingTestFromIncomingData
                    || IsUploadingPendingTest
                    || IsSyncingUserCloudData
                    || IsLoggingErrorReport;

                SetBusyMessage();
            });
        }

        /// <summary>
        /// Chooses an appropriate busy message.
        /// </summary>
        private void SetBusyMessage()
        {
            // Later checks overwrite earlier ones, so with several flags set the last matching
            // line wins. Example: syncing and uploading at once shows the uploading message, not
            // loading data.
            if (IsBusy)
            {
                if (IsBusyNetwork)
                    BusyMessage = VMStrings.CheckingNetwork;
                if (IsRetryingConnectivity)
                    BusyMessage = VMStrings.CheckingNetwork;
                if (IsNavigatingToMainPage)
                    BusyMessage = VMStrings.LoadingData;
                if (IsResumingTestState)
                    BusyMessage = VMStrings.ResumingAutotest;
                if (IsSyncingUserCloudData)
                    BusyMessage = VMStrings.LoadingData;
                if (IsStartingTestFromIncomingData)
                    BusyMessage = VMStrings.A2ASettingUpTest;
                if (IsAutoLoggingIn)
                    BusyMessage = VMStrings.LoadingData;
                if (IsUploadingPendingTest)
                    BusyMessage = VMStrings.UploadingOfflineTests;
                if (IsLoggingErrorReport)
                    BusyMessage = VMStrings.LoggingErrorReport;
            }
            else
            {
                BusyMessage = string.Empty;
            }
        }

        /// <summary>
        /// Applies saved sort and view preferences.
        /// </summary>
        /// <returns>Task</returns>
        private async Task GetAndApplyMainPageViewPreferencesAsync()
        {
            App.LogDebugMessage("MainViewModel.ApplyMainPageViewPreferencesAsync()");

            // The defaults are grid view and newest-first sort; they apply when the preferences
            // cannot be read.
            UserPreference prefs = null;
            string selectedViewStyle = MAINPAGEVIEW_GRID;
            string selectedViewSort = MAINPAGESORT_DATE_DES;

            try
            {
                App.LogDebugMessage("MainViewModel.ApplyMainPageViewPreferencesAsync - Reading user preferences");
                prefs = await UserDataManager.GetUserPreferencesAsync();
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.ApplyMainPageViewPreferencesAsync - EXCEPTION reading user preferences: {e.Message}");
            }

            if (prefs != null)
            {
                // An unknown or empty stored view falls back to grid.
                switch (prefs.MainPageView)
                {
                    case MAINPAGEVIEW_LIST:
                        selectedViewStyle = MAINPAGEVIEW_LIST;
                        break;
                    case MAINPAGEVIEW_MAP:
                        selectedViewStyle = MAINPAGEVIEW_MAP;
                        break;
                    default:
                        selectedViewStyle = MAINPAGEVIEW_GRID;
                        break;
                }

                // The stored sort is used only when there are locations to sort; otherwise
                // newest-first stays.
                if (!string.IsNullOrEmpty(prefs.MainPageSort) && _fanTestLocations.Count > 0)
                {
                    selectedViewSort = prefs.MainPageSort;
                }

                App.LogDebugMessage($"MainViewModel.ApplyMainPageViewPreferencesAsync - Got user prefs: MainPageSort:{prefs.MainPageSort}, MainPageView:{prefs.MainPageView}");
            }

            try
            {
                if (SelectedViewTypeKey != selectedViewStyle)
                {
                    SelectedViewTypeKey = selectedViewStyle;
                }

                // The page is told to switch to the chosen layout even when the key was already
                // set.
                SendMainPageViewMessage(selectedViewStyle);
            }
            catch (Exception viewChangeException)
            {
                App.LogDebugMessage($"MainViewModel.ApplyMainPageViewPreferencesAsync - Exception in SendMainPageViewMessage: {viewChangeException.Message}");
                App.LogAppException(viewChangeException);

                // If switching the layout throws, the list is refilled unsorted from the master
                // list on the UI thread and the view key is set back to grid, so the page still
                // shows its data.
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FanTestLocationsViewSource.Clear();
                    foreach (FanTestLocationCategory flt in _fanTestLocations.Where(f => f != null))
                    {
                        FanTestLocationsViewSource.Add(flt);
                    }
                });

                SelectedViewTypeKey = MAINPAGEVIEW_GRID;
            }

            try
            {
                if (SelectedViewSortKey != selectedViewSort)
                {
                    SelectedViewSortKey = selectedViewSort;
                }

                // Sorting refills the visible list. Its loaded event is suppressed here and raised
                // once at the end of this method instead.
                SortTestLocationCategories(selectedViewSort, -1, true);
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.ApplyMainPageViewPreferencesAsync - Exception in SortTestLocationCategories: {e.Message}");
                App.LogAppException(e);

                // If sorting throws, the list is shown unsorted and the sort key is set to address
                // ascending, which differs from the newest-first default above.
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    FanTestLocationsViewSource.Clear();
                    foreach (FanTestLocationCategory flt in _fanTestLocations.Where(f => f != null))
                    {
                        FanTestLocationsViewSource.Add(flt);
                    }
                });

                SelectedViewSortKey = MAINPAGESORT_ADDRESS_ASC;
            }

            OnFanTestLocationsLoaded();
        }

        /// <summary>
        /// Applies the desired main page view and saves it to user preferences.
        /// </summary>
        /// <param name="view">Main page view key.</param>
        /// <returns>Task</returns>
        private async Task ApplyMainPageViewAndSaveAsync(string view)
        {
            // The layout switches before the preference is saved, so the page responds at once.
            // The save is skipped when preferences are missing or already hold this view.
            SelectedViewTypeKey = view;
            SendMainPageViewMessage(view);

            var prefs = await UserDataManager.GetUserPreferencesAsync();
            if (prefs != null)
            {
                if (prefs.MainPageView != view)
                {
                    prefs.MainPageView = view;
                    await UserDataManager.UpdateUserPreferencesAsync(prefs);
                }
            }
        }

        /// <summary>
        /// The event is raised through the UI dispatcher.
        /// </summary>
        private void OnFanTestLocationsLoaded()
        {
            App.LogDebugMessage("MainViewModel.OnFanTestLocationsLoaded() - FanTestLocationsViewSource loaded.");
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                FanTestLocationsLoaded?.Invoke(this, new EventArgs());
            });
        }

        /// <summary>
        /// Raises <see cref="StartSwitchView"/> so the main page switches to the desired view.
        /// </summary>
        /// <param name="view">Main page view key.</param>
        private void OnStartSwitchView(string view)
        {
            StartSwitchView?.Invoke(this, new MainPageViewEventArgs(view));
        }

        /// <summary>
        /// Sorts locations based on provided sort description.
        /// </summary>
        /// <param name="sortDescription">String describing how to sort the locations.</param>
        /// <param name="returnLimit">Maximum number of locations to display, or -1 for no limit.</param>
        /// <param name="suppressLocationsLoadedEvent">Whether or not to skip raising <see cref="FanTestLocationsLoaded"/>.</param>
        private void SortTestLocationCategories(string sortDescription, int returnLimit = -1, bool suppressLocationsLoadedEvent = false)
        {
            App.LogDebugMessage($"{CLASSNAME}.SortTestLocationCategories(sortDescription:{sortDescription}, returnLimit:{returnLimit})");

            // Works on a snapshot without nulls, so later changes to the master list do not affect
            // this sort.
            List<FanTestLocationCategory> tempFanTestLocations = _fanTestLocations.Where(f => f != null).ToList();
            App.LogDebugMessage($"{CLASSNAME}.SortTestLocationCategories - Found {tempFanTestLocations.Count} locations to sort");

            // The clear and the refill are dispatched separately; the sorted sequence is
            // enumerated lazily when the refill runs.
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                FanTestLocationsViewSource.Clear();
            });

            IEnumerable<FanTestLocationCategory> sortedLocations = new List<FanTestLocationCategory>();
            // Unknown keys, including DateDescending, sort newest first. Example: MostRecent
            // values 3, 1, 2 give 1, 2, 3 under DateAscending and 3, 2, 1 under the default.
            switch (sortDescription)
            {
                case MAINPAGESORT_ADDRESS_ASC:
                    sortedLocations = tempFanTestLocations.OrderBy(l => l.Title);
                    break;
                case MAINPAGESORT_ADDRESS_DES:
                    sortedLocations = tempFanTestLocations.OrderByDescending(l => l.Title);
                    break;
                case MAINPAGESORT_DATE_ASC:
                    sortedLocations = tempFanTestLocations.OrderBy(l => l.MostRecent);
                    break;
                default:
                    sortedLocations = tempFanTestLocations.OrderByDescending(l => l.MostRecent);
                    break;
            }

            // A limit of 0 or below keeps every location; a limit of 5 keeps the first five after
            // sorting.
            if (returnLimit > 0)
            {
                sortedLocations = sortedLocations.Take(returnLimit);
            }

            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                foreach (FanTestLocationCategory loc in sortedLocations)
                {
                    FanTestLocationsViewSource.Add(loc);
                }
            });

            if (!suppressLocationsLoadedEvent)
            {
                OnFanTestLocationsLoaded();
            }
            App.LogDebugMessage($"{CLASSNAME}.SortTestLocationCategories - FanTestLocationsViewSource[{tempFanTestLocations.Count}] sorted by {sortDescription}");
        }

        /// <summary>
        /// Sorts test locations based on sort description and saves new sort preferences to the user account.
        /// </summary>
        /// <param name="sortDescription">Description of sort order.</param>
        /// <returns>Task</returns>
        internal async Task SortTestLocationCategoriesAndSaveAsync(string sortDescription)
        {
            string viewSort = string.Empty;
            // Each tap toggles direction. Address flips between its two keys according to the
            // current key, and any other parameter flips the date sort. Example: current
            // DateDescending with "Date" gives DateAscending; current AddressAscending with "Date"
            // also gives DateAscending.
            if (sortDescription == MAINPAGESORT_TYPE_ADDRESS)
            {
                if (SelectedViewSortKey == MAINPAGESORT_ADDRESS_ASC)
                {
                    viewSort = MAINPAGESORT_ADDRESS_DES;
                }
                else
                {
                    viewSort = MAINPAGESORT_ADDRESS_ASC;
                }
            }
            else if (SelectedViewSortKey == MAINPAGESORT_DATE_ASC)
            {
                viewSort = MAINPAGESORT_DATE_DES;
            }
            else
            {
                viewSort = MAINPAGESORT_DATE_ASC;
            }

            // The preference is saved before sorting, and the new key applies even when no
            // preferences exist.
            UserPreference prefs = await UserDataManager.GetUserPreferencesAsync();
            if (prefs != null)
            {
                if (prefs.MainPageSort != viewSort)
                {
                    prefs.MainPageSort = viewSort;
                    await UserDataManager.UpdateUserPreferencesAsync(prefs);
                }
            }

            SelectedViewSortKey = viewSort;
            SortTestLocationCategories(viewSort);
        }

        /// <summary>
        /// Filteres the fan test locations by the input text.
        /// </summary>
        /// <param name="filterQuery">Input text.</param>
        private void FilterTestLocationByAddress(string filterQuery)
        {
            // Runs on the calling thread. An empty query restores every category in master-list
            // order, not in the selected sort.
            FanTestLocationsViewSource.Clear();
            if (string.IsNullOrEmpty(filterQuery))
            {
                foreach (FanTestLocationCategory location in _fanTestLocations)
                {
                    FanTestLocationsViewSource.Add(location);
                }

                MainPageTestsHeaderText = VMStrings.MyTests;
            }
            else
            {
                // Case-insensitive substring match on the location's address compare string; for
                // example, "main" matches an address containing "Main St".
                foreach (FanTestLocationCategory location in _fanTestLocations.Where(l => l.Location.AddressCompareString.ToLower().Contains(filterQuery.ToLower())))
                {
                    FanTestLocationsViewSource.Add(location);
                }

                MainPageTestsHeaderText = VMStrings.OneParameter.MyTestsFilteredByX(filterQuery);
            }
        }

        /// <summary>
        /// Sends a message that the main page view should be updated.
        /// </summary>
        /// <param name="view">Indicates a value describing the view key.</param>
        private void SendMainPageViewMessage(string view)
        {
            App.LogDebugMessage($"MainViewModel.SendMainPageViewMessage({view})");
            // Unknown view keys switch to grid, matching the fallback for stored preferences.
            switch (view)
            {
                case MAINPAGEVIEW_LIST:
                    OnStartSwitchView(MAINPAGEVIEW_LIST);
                    break;
                case MAINPAGEVIEW_MAP:
                    OnStartSwitchView(MAINPAGEVIEW_MAP);
                    break;
                default:
                    OnStartSwitchView(MAINPAGEVIEW_GRID);
                    break;
            }
        }
        #endregion

        #region NETWORK
        /// <summary>
        /// Handler for when an <see cref="OnlineStatusMessage"/> is received.
        /// </summary>
        /// <param name="msg">The <see cref="OnlineStatusMessage"/> containing the online state.</param>
        private async Task OnlineStatusMessageReceivedAsync(OnlineStatusMessage msg)
        {
            App.LogDebugMessage($"{CLASSNAME}.OnlineStatusMessageReceivedAsync(msg.IsOnline:{msg.IsOnline})");
            string currentPageKey = "";
            try
            {
                currentPageKey = _navigationService.CurrentPageKey;
                App.LogDebugMessage($"MainViewModel.OnlineStatusMessageReceivedAsync - currentPageKey = '{currentPageKey}'.");
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.OnlineStatusMessageReceivedAsync - Exception: {e.Message}");
            }

            // The message is handled now only on the root, splash or main page, one at a time
            // under the semaphore; elsewhere it is parked for OnNavigateToMainPage. Handler
            // exceptions are logged and the semaphore is still released.
            if (currentPageKey == "-- ROOT --" || currentPageKey == "SplashPage" || currentPageKey == "Main")
            {
                await _netUpdateSemaphore.WaitAsync();
                try
                {
                    await InternalOnlineStatusMessageReceivedAsync(msg.IsOnline);
                }
                catch (Exception e)
                {
                    App.LogDebugMessage($"MainViewModel.OnlineStatusMessageReceivedAsync - EXCEPTION caught calling InternalOnlineStatusMessageReceivedAsync: {e.Message}");
                }
                finally
                {
                    // The semaphore is released only while held, because releasing a SemaphoreSlim
                    // with maximum count 1 that is already free throws.
                    if (_netUpdateSemaphore.CurrentCount < 1)
                        _netUpdateSemaphore.Release();
                }
            }
            else
            {
                // Only the latest parked message is kept; an earlier one is overwritten.
                _pendingOnlineStatusMessageReceived = true;
                _pendingOnlineStatusMessage = msg;
            }
            App.LogDebugMessage($"MainViewModel.OnlineStatusMessageReceivedAsync - FINISHED");
        }

        /// <summary>
        /// Handler for when an <see cref="OnlineStatusMessage"/> is received. Should make absolutely sure this task doesn't become re-entrant.
        /// </summary>
        /// <param name="isOnline">If the application is online now.</param>
        private async Task InternalOnlineStatusMessageReceivedAsync(bool isOnline)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalOnlineStatusMessageReceivedAsync(isOnline:{isOnline}) - Started");
            // IsBusyNetwork shows the checking-network overlay and disables sign-out until it is
            // cleared near the end.
            IsBusyNetwork = true;

            // Captured before GetConnectionInfo refreshes OfflineMode. The branches below then use
            // the old state, the message's isOnline and the refreshed OfflineMode.
            bool wasOffline = OfflineMode;
            bool doSync = false;

            GetConnectionInfo();

            // The connection dropping during a login cancels the shared token source.
            if (!isOnline && LoggingIn)
            {
                _cloudServiceCTS.Cancel();
            }

            string currentPageKey = "";
            try
            {
                currentPageKey = _navigationService.CurrentPageKey;
                App.LogDebugMessage($"MainViewModel.InternalOnlineStatusMessageReceivedAsync - currentPageKey = '{currentPageKey}'.");
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.InternalOnlineStatusMessageReceivedAsync - Exception: {e.Message}");
            }

            // App.LoginUIVisible is read through the UI dispatcher. Off the UI thread the read is
            // only queued, so it is awaited.
            var loginVisibleRead = new TaskCompletionSource<bool>();
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                loginVisibleRead.SetResult(App.LoginUIVisible);
            });
            bool loginVisible = await loginVisibleRead.Task;

            // Four cases. Offline to online handles login and sync; offline to offline does
            // nothing; online to offline, judged by the refreshed OfflineMode, handles the splash
            // page and marks login impossible; online to online does nothing.
            if (wasOffline)
            {
                if (isOnline)
                {
                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Was offline, went online.");
                    LoginImpossible = false;

                    // Each location's map image path is refreshed now that the app is online; an
                    // empty image string keeps the old path.
                    foreach (FanTestLocationCategory location in _fanTestLocations)
                    {
                        var mapImage = location.Location.GetMapImage();

                        if (!string.IsNullOrEmpty(mapImage))
                        {
                            location.ImagePath = new System.Uri(mapImage);
                        }
                    }

                    // Reapplies the view and sort, which refills the visible list from the master
                    // list.
                    await GetAndApplyMainPageViewPreferencesAsync();

                    App.LogDebugMessage($"{CLASSNAME}.InternalOnlineStatusMessageReceivedAsync - _azureService.IsUserLoggedIn:{_azureService.IsUserLoggedIn}");
                    if (!_azureService.IsUserLoggedIn)
                    {
                        // Login UI hidden and no user. On the splash page the splash handler runs
                        // with auto-login off, which shows the login UI; on the root page the app
                        // navigates to the splash page.
                        if (!loginVisible)
                        {
                            if (currentPageKey == "-- ROOT --" || currentPageKey == "SplashPage")
                            {
                                App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Login UI is hidden and no user logged in.");

                                if (currentPageKey == "SplashPage")
                                {
                                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Showing Login UI.");
                                    OnNavigateToSplashPage(new SplashPageNavArgs(SplashPageLogin.NoAutoLogin));
                                }
                                else
                                {
                                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Navigating to splash page so user can sign in again.");
                                    MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        _navigationService.NavigateTo("SplashPage", new SplashPageNavArgs(SplashPageLogin.NoAutoLogin).Serialize());
                                    });
                                }
                            }
                            else
                            {
                                // delay for a couple seconds and try to finish logging in.
                                App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Not on splash page. Calling ServiceLoginAsync.");
                                // On other pages the handler waits 2 seconds and retries the
                                // service login. Failure sends the user to the splash page;
                                // success schedules a sync only when uploads are pending.
                                await Task.Run(async () =>
                                {
                                    await Task.Delay(2000);
                                });

                                var user = await ServiceLoginAsync();
                                if (user == null)
                                {
                                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - ServiceLoginAsync failed to return valid user.");

                                    if (currentPageKey == "SplashPage")
                                    {
                                        App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Showing Login UI.");
                                        OnNavigateToSplashPage(new SplashPageNavArgs(SplashPageLogin.NoAutoLogin));
                                    }

                                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Navigating to splash page so user can sign in again.");
                                    MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                    {
                                        _navigationService.NavigateTo("SplashPage", new SplashPageNavArgs(SplashPageLogin.NoAutoLogin).Serialize());
                                    });
                                }
                                else
                                {
                                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - ServiceLoginAsync successful.");
                                    if (UploadsPending)
                                    {
                                        doSync = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Signed in: on the splash page the app goes to the main page unless a
                        // resume decision is pending; on any other page a sync is scheduled.
                        if (currentPageKey == "SplashPage")
                        {
                            // Do not navigate to main page if we are waiting on user to choose whether to
                            // resume or discard an ongoing autotest.
                            if (App.ResumeAutoTestOnLogin)
                            {
                                App.LogDebugMessage($"MainViewModel.InternalOnlineStatusMessageReceivedAsync - User logged in on splash page. Waiting for user to resume or abort saved test.");
                            }
                            else
                            {
                                App.LogDebugMessage($"MainViewModel.InternalOnlineStatusMessageReceivedAsync - User logged in on splash page. Navigating to MainPage");
                                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                                {
                                    _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                                });
                            }
                        }
                        else
                        {
                            doSync = true;
                        }
                    }
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Was offline, still offline.");
                }
            }
            else
            {
                if (OfflineMode)
                {
                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Was online, went offline.");
                    // Going offline with no user on the root or splash page brings up the splash
                    // page, hides any login form and marks login impossible.
                    if (!_azureService.IsUserLoggedIn && (currentPageKey == "-- ROOT --" || currentPageKey == "SplashPage"))
                    {
                        App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - App appears to be offline and at splash page with no user logged in.");

                        if (currentPageKey == "SplashPage")
                        {
                            App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Showing Login UI.");
                            OnNavigateToSplashPage(new SplashPageNavArgs(SplashPageLogin.NoAutoLogin));
                        }
                        else
                        {
                            App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Navigating to splash page so user can sign in again.");
                            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                _navigationService.NavigateTo("SplashPage", new SplashPageNavArgs(SplashPageLogin.NoAutoLogin).Serialize());
                            });
                        }

                        if (loginVisible)
                        {
                            App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Hiding login UI to show offline message.");

                            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                App.HideLoginUI();
                            });
                        }

                        LoginImpossible = true;
                    }
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.InternalOnlineStatusMessageReceivedAsync - Was online, still online.");
                }
            }

            IsBusyNetwork = false;

            // On the main page the sync runs now, with semaphoreLocked true because this path
            // already holds _netUpdateSemaphore. Elsewhere it is queued for the next main-page
            // visit.
            if (doSync)
            {
                if (currentPageKey == "Main")
                {
                    await InternalSyncUserCloudDataAsync(false, false, true);
                }
                else
                {
                    _onlineChangedPendingSync = true;
                }
            }
            App.LogDebugMessage($"{CLASSNAME}.InternalOnlineStatusMessageReceivedAsync(isOnline:{isOnline}) - Finished.");
        }

        /// <summary>
        /// Gets the current network name.
        /// </summary>
        internal void GetNetworkName()
        {
            App.LogDebugMessage("MainViewModel.GetNetworkName()");
            // An empty SSID shows the not-connected text; otherwise the SSID follows the
            // using-network label.
            string ssid = App.GetNetworkName();
            if (!string.IsNullOrEmpty(ssid))
            {
                NetworkName = VMStrings.UsingNetwork + ": " + ssid;
            }
            else
            {
                NetworkName = VMStrings.NotConnected;
            }
            App.LogDebugMessage($"MainViewModel.GetNetworkName - Finished. NetworkName = '{NetworkName}'");
        }

        /// <summary>
        /// Gets info on whether a mobile hotspot is enabled and if so, what the SSID is.
        /// </summary>
        private void GetHotSpotInfo()
        {
            App.LogDebugMessage("MainViewModel.GetHotSpotInfo()");
            string hotspotIP = string.Empty;

            try
            {
                IsMobileHotspotEnabled = App.IsMobileHotspotEnabled();
                hotspotIP = App.GetHotSpotIPAddress();

                if (!string.IsNullOrEmpty(hotspotIP))
                {
                    App.LogDebugMessage($"MainViewModel.GetHotSpotInfo - hotspotIP = '{hotspotIP}'");
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.GetHotSpotInfo - hotspotIP is null");
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.GetHotSpotInfo - Exception: {e.Message}");
            }

            // The hotspot note is appended once; the Contains check stops repeats when NetworkName
            // was not reset in between.
            if (IsMobileHotspotEnabled && !NetworkName.Contains("Hotspot active"))
            {
                NetworkName += " - Hotspot active. Tap to go to settings.";
            }

            App.LogDebugMessage("MainViewModel.GetHotSpotInfo - Finished");
        }

        internal void GetConnectionInfo(bool doConnectionCheck = false)
        {
            // Order matters: the name is reset, connectivity is optionally rechecked, then the
            // SSID text, the hotspot note and the offline suffix are added in turn. Example: SSID
            // "Lab" while offline gives the using-network label, ": Lab", then " (" and the
            // no-internet text and ")".
            lock (connectionInfoLocker)
            {
                App.LogDebugMessage("MainViewModel.GetConnectionInfo()");
                NetworkName = VMStrings.CheckingNetwork;
                if (doConnectionCheck)
                {
                    App.RecheckConnectivity();
                }
                GetNetworkName();
                GetHotSpotInfo();
                OfflineMode = !App.IsOnline;

                if (OfflineMode && !NetworkName.Contains(VMStrings.NoInternet))
                {
                    NetworkName = NetworkName + " (" + VMStrings.NoInternet + ")";
                }

                // Hotspot detection is a substring test on the display name, so it depends only on
                // the SSID text.
                if (NetworkName.Contains("DM32-"))
                {
                    ConnectedToDm32Hospot = true;
                }
                else
                {
                    ConnectedToDm32Hospot = false;
                }
                App.LogDebugMessage($"{CLASSNAME}.GetConnectionInfo - Finished. OfflineMode = {OfflineMode}");
            }
        }

        /// <summary>
        /// Re-checks the device's internet connectivity if the login UI is visible.
        /// </summary>
        /// <returns>Task</returns>
        internal async Task RetryConnectivityCheckAsync()
        {
            // Reentrancy guard; the flag also shows the checking-network overlay.
            if (IsRetryingConnectivity)
                return;

            bool isConnected = false;

            try
            {
                App.LogDebugMessage("MainViewModel.RetryConnectivityCheckAsync()");
                IsRetryingConnectivity = true;
                // A 100 ms pause comes before the synchronous RecheckConnectivity call.
                await Task.Delay(100);
                isConnected = App.RecheckConnectivity();
                // Only a failure shows a message, and the flag is cleared before the dialog opens;
                // the finally clears it again on every path.
                if (!isConnected)
                {
                    IsRetryingConnectivity = false;
                    await App.ShowMessageAsync(App.AppStrings.Login.CouldntContactRcloud, App.AppStrings.ButtonsAndDialogs.Error);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                IsRetryingConnectivity = false;
            }

            App.LogDebugMessage($"{CLASSNAME}.RetryConnectivityCheckAsync - Finished. isConnected = {isConnected}.");
        }
        #endregion

        #region MAIN PAGE SHORTCUTS
        /// <summary>
        /// Initializes a new test. Called when "New Test" button is tapped.
        /// </summary>
        /// <returns>Task</returns>
        private async Task StartNewTestAsync()
        {
            // A test cannot start until BackgroundSyncEquipmentAsync has completed since the last
            // sync began.
            if (!_equipmentSyncComplete)
            {
                await App.ShowMessageAsync(VMStrings.YourSavedEquipmentStillSyncing, VMStrings.SyncInProgress);
                return;
            }

            await InitNewTestAsync();

            var testLocationVm = App.Locator.TestLocation;
            testLocationVm.TestLocationType = TestLocationViewModel.AutoTestLocationType.NewLocation;

            // The GPS lookup is called without await, so navigation happens while it runs.
            testLocationVm.GPSAutoPopulateAsync();
            NavigateToPage("NewTestTemplateEnclosures");
        }

        /// <summary>
        /// Sets up and initiates a new test at a specified location. Called when a secondary test gesture (swipe) is performed on a test location.
        /// </summary>
        /// <param name="location">Location to use for new test.</param>
        /// <returns>Bool indicates whether or not a test was started.</returns>
        internal async Task<bool> StartNewTestFromLocationAsync(UnitConvertedTestLocation location)
        {
            App.LogDebugMessage("MainViewModel.StartNewTestFromLocationAsync() - Starting");
            bool testStarted = false;

            // Returns false for a null location or an unfinished equipment sync, and true once
            // navigation has been requested.
            if (location == null)
            {
                App.LogDebugMessage("MainViewModel.StartNewTestFromLocationAsync() - location is null. Aborting");
                return testStarted;
            }

            if (!_equipmentSyncComplete)
            {
                App.LogDebugMessage("MainViewModel.StartNewTestFromLocationAsync() - _equipmentSyncComplete is false. Aborting");
                await App.ShowMessageAsync(VMStrings.YourSavedEquipmentStillSyncing, VMStrings.SyncInProgress);
                return testStarted;
            }

            App.LogDebugMessage("MainViewModel.StartNewTestFromLocationAsync() - Initializing new test");
            await InitNewTestAsync();

            var testLocationVm = App.Locator.TestLocation;
            testLocationVm.TestLocationType = TestLocationViewModel.AutoTestLocationType.Preloaded;
            testLocationVm.PreloadedLocation = location;
            // The preloaded location's weather data is awaited before navigating.
            await testLocationVm.GetLocationWeatherDataAsync();

            App.LogDebugMessage("MainViewModel.StartNewTestFromLocationAsync() - Navigating to 'NewTestTemplateEnclosures'");
            testStarted = true;
            NavigateToPage("NewTestTemplateEnclosures");

            App.LogDebugMessage($"{CLASSNAME}.StartNewTestFromLocationAsync - Finished. Returning {testStarted}.");
            return testStarted;
        }

        /// <summary>
        /// Initializes a new test.
        /// </summary>
        /// <returns>Task</returns>
        private async Task InitNewTestAsync()
        {
            App.LogDebugMessage("MainViewModel.InitNewTestAsync() - Starting");
            // Clean out temp directory
            ICrossFolderInfo tempFolder = await UserDataManager.TryGetTempFolderAsync();
            if (tempFolder != null)
            {
                List<ICrossFileInfo> tempFilesCollection = await tempFolder.TryGetFilesAsync();
                List<ICrossFileInfo> tempFiles = tempFilesCollection.ToList();
                // Files are deleted from last to first, each deletion awaited in turn.
                for (int i = tempFiles.Count - 1; i >= 0; i--)
                {
                    await tempFiles[i].DeleteAsync();
                }
            }

            // Every test-related view model is reset and a new test is created from the preset
            // blower-door template; the caller sets the location mode afterwards.
            App.Locator.TestLocation?.Reset();
            App.Locator.AutoTest?.Reset();
            App.Locator.ExhaustFanTest?.Reset();
            App.Locator.EquipmentSetup?.Reset();

            App.Locator.TestSetup?.Reset();
            App.Locator.ComplianceChecklist?.Reset();
            TestDataManager.CreateNewTest(App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest);
            App.LogDebugMessage("MainViewModel.InitNewTestAsync() - Finished");
        }

        /// <summary>
        /// Opens the Google Play app update page.
        /// </summary>
        private void OpenStoreUpdatePage()
        {
            App.OpenStoreUpdatePage();
        }
        #endregion

        #region NAVIGATION

        /// <summary>
        /// Navigates to the desired page.
        /// </summary>
        /// <param name="pageKey">Unique key for the page, defined in App class.</param>
        private void NavigateToPage(string pageKey)
        {
            // All page navigation from this view model is ignored while busy.
            if (IsBusy)
                return;

            _navigationService.NavigateTo(pageKey);
        }

        /// <summary>
        /// Uses an external launcher (i.e. browser) to navigate to a website.
        /// </summary>
        /// <param name="uriString">URL to website.</param>
        private void NavigateToWebAsync(string uriString)
        {
            if (IsBusy)
                return;

            // The visible list is cleared before leaving the main page; returning to it refills
            // the list from the master list.
            FanTestLocationsViewSource.Clear();
            ExternalLauncher.Current.LaunchUri(uriString);
        }

        /// <summary>
        /// Navigates to the associated test location browse view for the tapped location.
        /// </summary>
        internal void GoToTestCategory(object parameter)
        {
            if (IsBusy || parameter == null)
                return;

            // The cast throws for a parameter that is not a category; null was rejected above.
            var category = (FanTestLocationCategory)parameter;
            if (category == null)
                return;

            App.Locator.TestCategoryVM?.LoadTestCategory(category);
            FanTestLocationsViewSource.Clear();
            NavigateToPage("TestLocationBrowseView");
        }

        /// <summary>
        /// Navigates to user profile page.
        /// </summary>
        private void GoToUserProfile()
        {
            // The list is cleared first; NavigateToPage can still refuse to navigate while busy.
            FanTestLocationsViewSource.Clear();
            NavigateToPage("UserProfile");
        }

        /// <summary>
        /// Navigates to offline test page.
        /// </summary>
        private void GoToBrowseOfflineTests()
        {
            if (IsBusy)
                return;

            FanTestLocationsViewSource.Clear();
            NavigateToPage("OfflineTestsBrowse");
        }

        /// <summary>
        /// Called when the main page is navigated to. Attempts to sync data with the server.
        /// </summary>
        /// <param name="doSync">Whether or not to do a general sync with rCloud (does not reload service data).</param>
        /// <param name="syncFromLogin">Whether or not the app has just logged in.</param>
        internal async void OnNavigateToMainPage(bool doSync, bool syncFromLogin)
        {
            // async void, called from page navigation, so exceptions do not reach the caller.
            // OnNavigateToMainPageAsync below repeats the same steps as an awaitable method.
            App.LogDebugMessage($"{CLASSNAME}.OnNavigateToMainPage(doSync:{doSync}, syncFromLogin:{syncFromLogin})");

            // A parked online-status message is replayed first, so the steps below see current
            // connectivity. The parked fields are cleared even if the replay throws.
            if (_pendingOnlineStatusMessageReceived)
            {
                try
                {
                    await OnlineStatusMessageReceivedAsync(_pendingOnlineStatusMessage);
                }
                finally
                {
                    _pendingOnlineStatusMessageReceived = false;
                    _pendingOnlineStatusMessage = null;
                }
            }

            if (_onlineChangedPendingSync)
            {
                App.LogDebugMessage($"MainViewModel.OnNavigateToMainPage - Pending sync in queue, setting doSync to true.");
                doSync = true;
            }

            // Set from the current list before any sync; a sync recomputes it.
            NoTestsFound = _fanTestLocations.Count == 0;
            IsNavigatingToMainPage = true;
            CurrentTechnician = UserDataManager.Instance.CurrentUserTechnician;

            if (doSync)
            {
                if (!OfflineMode)
                    await CheckUpdateAvailableAsync();

                // syncFromLogin decides whether the background test-data sync starts.
                await InternalSyncUserCloudDataAsync(syncFromLogin);
            }
            else
            {
                // Without doSync, an empty list still forces a sync; otherwise the cached list is
                // redisplayed and the pending-upload banner refreshed.
                if (_fanTestLocations.Count == 0)
                {
                    App.LogDebugMessage($"MainViewModel.OnNavigateToMainPage - _fanTestLocations not loaded. Doing sync.");
                    await InternalSyncUserCloudDataAsync(syncFromLogin);
                }
                else
                {
                    await GetAndApplyMainPageViewPreferencesAsync();
                    await CheckUploadsPendingAsync();
                }
            }

            // A finished test that another app requested has its result sent back when the main
            // page is reached.
            if (IncomingAppDataManager.ReturnTestResultToRequester && IncomingAppDataManager.ReadyToReturnResult)
            {
                IncomingAppDataManager.SendDataResult();
            }

            IsNavigatingToMainPage = false;

            // The equipment notice is recomputed on every visit, after the busy flag has been
            // cleared.
            var doorFans = await UserDataManager.GetDoorFansAsync(true, true);
            if (doorFans.Count == 0)
            {
                NoEquipmentFound = true;
                NoEquipmentText = $"{VMStrings.NoEquipmentFoundLine1}{System.Environment.NewLine}{VMStrings.NoEquipmentFoundLine2}";
            }
            else
            {
                NoEquipmentFound = false;
                NoEquipmentText = "";
            }

            App.LogDebugMessage("MainViewModel.OnNavigateToMainPage - Finished.");
        }

        /// <summary>
        /// Called when the main page is navigated to. Attempts to sync data with the server.
        /// </summary>
        /// <param name="doSync">Whether or not to do a general sync with rCloud (does not reload service data).</param>
        /// <param name="syncFromLogin">Whether or not the app has just logged in.</param>
        internal async Task OnNavigateToMainPageAsync(bool doSync, bool syncFromLogin)
        {
            // Awaitable version of OnNavigateToMainPage, with the same steps, for callers that
            // must wait for it to finish.
            App.LogDebugMessage($"{CLASSNAME}.OnNavigateToMainPageAsync(doSync:{doSync}, syncFromLogin:{syncFromLogin})");

            if (_pendingOnlineStatusMessageReceived)
            {
                try
                {
                    await OnlineStatusMessageReceivedAsync(_pendingOnlineStatusMessage);
                }
                finally
                {
                    _pendingOnlineStatusMessageReceived = false;
                    _pendingOnlineStatusMessage = null;
                }
            }

            if (_onlineChangedPendingSync)
            {
                App.LogDebugMessage($"MainViewModel.OnNavigateToMainPageAsync - Pending sync in queue, setting doSync to true.");
                doSync = true;
            }

            NoTestsFound = _fanTestLocations.Count == 0;
            IsNavigatingToMainPage = true;
            CurrentTechnician = UserDataManager.Instance.CurrentUserTechnician;

            if (doSync)
            {
                if (!OfflineMode)
                    await CheckUpdateAvailableAsync();

                await InternalSyncUserCloudDataAsync(syncFromLogin);
            }
            else
            {
                if (_fanTestLocations.Count == 0)
                {
                    App.LogDebugMessage($"MainViewModel.OnNavigateToMainPageAsync - _fanTestLocations not loaded. Doing sync.");
                    await InternalSyncUserCloudDataAsync(syncFromLogin);
                }
                else
                {
                    await GetAndApplyMainPageViewPreferencesAsync();
                    await CheckUploadsPendingAsync();
                }
            }

            if (IncomingAppDataManager.ReturnTestResultToRequester && IncomingAppDataManager.ReadyToReturnResult)
            {
                IncomingAppDataManager.SendDataResult();
            }

            IsNavigatingToMainPage = false;

            var doorFans = await UserDataManager.GetDoorFansAsync(true, true);
            if (doorFans.Count == 0)
            {
                NoEquipmentFound = true;
                NoEquipmentText = $"{VMStrings.NoEquipmentFoundLine1}{System.Environment.NewLine}{VMStrings.NoEquipmentFoundLine2}";
            }
            else
            {
                NoEquipmentFound = false;
                NoEquipmentText = "";
            }

            App.LogDebugMessage("MainViewModel.OnNavigateToMainPageAsync - Finished.");
        }

        internal async void OnNavigateToSplashPage(SplashPageNavArgs navArgs)
        {
            App.LogDebugMessage($"{CLASSNAME}.OnNavigateToSplashPage(navArgs:{navArgs})");
            bool goToMainPageAndSync = false;

            // Online, a signed-in user goes on to the main page. Otherwise auto-login is tried
            // unless the arguments turn it off, in which case the login UI is shown.
            if (App.IsOnline)
            {
                App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - app is online");
                if (_azureService.IsUserLoggedIn)
                {
                    App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - User IS logged in");
                    goToMainPageAndSync = true;
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - User IS NOT logged in");
                    rCloudServiceUser savedUser = null;

                    if (navArgs.LoginArgs == SplashPageLogin.NoAutoLogin)
                    {
                        App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - navArgs contains SplashPageLogin.NoAutoLogin, showing Login UI.");

                        MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            App.ShowLoginUI();
                        });
                        return;
                    }
                    else
                    {
                        // With both flags false, AutoLoginAsync may itself navigate to the main
                        // page or sync.
                        savedUser = await AutoLoginAsync(false, false);
                    }

                    if (savedUser == null)
                    {
                        App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - AutoLogin failed, showing Login UI.");

                        MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            App.ShowLoginUI();
                        });
                        return;
                    }

                    // Even after a user is returned, the service can report no login; on the
                    // splash or root page the login UI is then shown.
                    if (!_azureService.IsUserLoggedIn)
                    {
                        string currentPageKey = "";
                        try
                        {
                            currentPageKey = _navigationService.CurrentPageKey;
                        }
                        catch
                        {
                            currentPageKey = "";
                        }

                        if (currentPageKey == "SplashPage" || currentPageKey == "-- ROOT --")
                        {
                            App.LogDebugMessage($"MainViewModel.OnNavigateToSplashPage - Still on splash page, no user logged in. Showing Login UI.");
                            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                            {
                                App.ShowLoginUI();
                            });
                            return;
                        }
                    }
                }
            }
            else
            {
                App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - app is offline");

                // Offline with a remembered account: the service user, local user, technician and
                // preferences are set from the stored account id. Without one, login is marked
                // impossible.
                if (navArgs.LoginArgs != SplashPageLogin.NoAutoLogin && AppSettings.RememberLogin && !string.IsNullOrEmpty(AppSettings.UserAccountId))
                {
                    await _azureService.SetOfflineServiceUserAsync(AppSettings.UserAccountId);
                    await UserDataManager.SetCurrentUserAsync(AppSettings.UserAccountId);
                    await UserDataManager.SetTechnicianAsync(AppSettings.UserAccountId);

                    await App.Locator.Main.ApplyLanguageAndUnitsUserPreferenceAsync();

                    if (navArgs.ResumeAutoTest || App.ResumeAutoTestOnLogin)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.OnNavigateToSplashPage - navArgs.ResumeAutoTest:{navArgs.ResumeAutoTest}, App.ResumeAutoTestOnLogin:{App.ResumeAutoTestOnLogin}. Calling TryResumeTestStateAsync().");
                        await TryResumeTestStateAsync();
                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.OnNavigateToSplashPage - navArgs.ResumeAutoTest:{navArgs.ResumeAutoTest}, App.ResumeAutoTestOnLogin:{App.ResumeAutoTestOnLogin}. Navigate to main page and sync.");
                        goToMainPageAndSync = true;
                    }
                }
                else
                {
                    LoginImpossible = true;
                }
            }

            // On the splash or root page the app goes to the main page unless a resume decision is
            // pending or a launch page key is set; on any other page it syncs in place.
            if (goToMainPageAndSync)
            {
                if (CurrentPageKey == "SplashPage" || CurrentPageKey == "-- ROOT --")
                {
                    if (App.ResumeAutoTestOnLogin)
                    {
                        App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - Finished.");
                        return;
                    }

                    App.LogDebugMessage("MainViewModel.OnNavigateToSplashPage - Currently on splash page, navigating to main page.");
                    if (string.IsNullOrEmpty(App.LaunchPageKey))
                    {
                        _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                    }
                }
                else
                {
                    App.LogDebugMessage($"MainViewModel.OnNavigateToSplashPage - Not on splash page, syncing data.");
                    await InternalSyncUserCloudDataAsync(true);
                }
            }

            App.LogDebugMessage($"{CLASSNAME}.OnNavigateToSplashPage - Finished.");
        }
        #endregion

        #region ACCOUNT MANAGEMENT
        /// <summary>
        /// Logs into the mobile service (e.g. Azure).
        /// </summary>
        /// <returns>rCloudServiceUser</returns>
        internal async Task<rCloudServiceUser> ServiceLoginAsync()
        {
            // Returns null at once when offline or when a login is already running, so a second
            // login is not started.
            if (!App.IsOnline || LoggingIn)
                return null;

            App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync()");
            LoggingIn = true;

            rCloudServiceUser loggedInUser = null;
            try
            {
                // The login races a 30 second delay. On timeout the login task keeps running, its
                // result is ignored and null is returned.
                int networkTimeout = 30000;
                Task<rCloudServiceUser> loginTask = LoginManager.AutoLoginAsync(false);
                Task timeoutTask = Task.Delay(networkTimeout);

                if (await Task.WhenAny(loginTask, timeoutTask) == loginTask)
                {
                    // Result does not block here because WhenAny returned loginTask; a faulted
                    // login throws and is caught below.
                    loggedInUser = loginTask.Result;
                    if (loggedInUser != null)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync - LoginManager.AutoLoginAsync returned user {loggedInUser.UserId}.");
                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync - LoginManager.AutoLoginAsync returned null.");
                    }
                }
                else
                {
                    App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync - Login failed. Return value set to null.");
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync - Exception caught: {e.Message}");
                App.LogAppException(e);
                loggedInUser = null;
            }
            // LoggingIn is cleared on every path, since the catch does not rethrow.
            LoggingIn = false;

            string returnedUser = loggedInUser != null ? loggedInUser.UserId : "null";
            App.LogDebugMessage($"{CLASSNAME}.ServiceLoginAsync - Finished. Returning {returnedUser}.");
            return loggedInUser;
        }

        /// <summary>
        /// Called when the app has retained login state or upon sucessful login UI submission. Sets up the database and checks for connectivity.
        /// </summary>
        /// <param name="bypassSync">Whether or not to bypass calling <see cref="SyncUserCloudDataAsync"/>.</param>
        /// <param name="bypassNavigateToMainPage">Whether or not to skip navigating to main page.</param>
        /// <returns>rCloudServiceUser for the user that was logged in</returns>
        public async Task<rCloudServiceUser> AutoLoginAsync(bool bypassSync, bool bypassNavigateToMainPage)
        {
            App.LogDebugMessage($"{CLASSNAME}.AutoLoginAsync(bypassSync:{bypassSync}, bypassNavigateToMainPage:{bypassNavigateToMainPage})");
            rCloudServiceUser loggedInUser = null;

            // Offline, or with a login already running, the method returns null without signing
            // out.
            if (App.IsOnline && !LoggingIn)
            {
                LoggingIn = true;
                IsAutoLoggingIn = true;
                int networkTimeout = 30000;

                try
                {
                    Task<rCloudServiceUser> loginTask = LoginManager.AutoLoginAsync(false);
                    Task timeoutTask = Task.Delay(networkTimeout);

                    if (await Task.WhenAny(loginTask, timeoutTask) == loginTask)
                    {
                        if (loginTask.Result != null)
                        {
                            loggedInUser = loginTask.Result;
                            App.LogDebugMessage($"MainViewModel.AutoLoginAsync - Login successful. Return value set to user {loggedInUser.UserId}.");
                        }
                    }
                    else
                    {
                        App.LogDebugMessage("MainViewModel.AutoLoginAsync - Login timed out. Return value set to null.");
                    }
                }
                catch (Exception e)
                {
                    App.LogDebugMessage($"MainViewModel.AutoLoginAsync - loginTask failed - {e.Message}");
                    loggedInUser = null;
                }

                IsAutoLoggingIn = false;

                // A login without a technician counts as failure. LoggingIn is cleared first
                // because SignOutAsync refuses while sign-out is disabled, and a login in progress
                // disables it.
                if (loggedInUser == null || UserDataManager.Instance.CurrentUserTechnician == null)
                {
                    App.LogDebugMessage("MainViewModel.AutoLoginAsync - Auto login failed. Signing out.");
                    BusyMessage = VMStrings.AutoLoginFailed;
                    LoggingIn = false;
                    await SignOutAsync();
                    BusyMessage = string.Empty;
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.AutoLoginAsync - Auto login succeeded.");

                    await App.Locator.Main.ApplyLanguageAndUnitsUserPreferenceAsync();

                    // Without a pending resume: with a launch page key other than Main it goes to
                    // the main page. With no launch page key, it goes to the main page from the
                    // splash or root page, syncs in place on any other page, and goes to the main
                    // page when the current page is unknown. bypassNavigateToMainPage suppresses
                    // each navigation.
                    if (!App.ResumeAutoTestOnLogin)
                    {
                        App.LogDebugMessage("MainViewModel.AutoLoginAsync - App.ResumeAutoTestOnLogin is false.");
                        if (!string.IsNullOrEmpty(App.LaunchPageKey) && App.LaunchPageKey != "Main")
                        {
                            if (!bypassNavigateToMainPage)
                            {
                                _navigationService.NavigateToMainPage(new MainPageSyncArgs(!bypassSync));
                            }
                        }
                        else
                        {
                            if (!bypassNavigateToMainPage && !string.IsNullOrEmpty(CurrentPageKey) && (CurrentPageKey == "SplashPage" || CurrentPageKey == "-- ROOT --"))
                            {
                                _navigationService.NavigateToMainPage(new MainPageSyncArgs(!bypassSync));
                            }
                            else if (!string.IsNullOrEmpty(CurrentPageKey))
                            {
                                if (!bypassSync)
                                {
                                    await InternalSyncUserCloudDataAsync(true);
                                }
                            }
                            else if (!bypassNavigateToMainPage)
                            {
                                _navigationService.NavigateToMainPage(new MainPageSyncArgs(!bypassSync));
                            }
                        }
                    }
                    else
                    {
                        App.LogDebugMessage("MainViewModel.AutoLoginAsync - App.ResumeAutoTestOnLogin is true. Attempting to restore app state.");
                        // LoggingIn is cleared before the resume starts rather than after it.
                        LoggingIn = false;

                        await TryResumeTestStateAsync();
                    }
                }

                LoggingIn = false;
            }

            string returnedUser = loggedInUser != null ? loggedInUser.UserId : "null";
            App.LogDebugMessage($"MainViewModel.AutoLoginAsync - Finished. Returning {returnedUser}.");
            return loggedInUser;
        }

        /// <summary>
        /// Logs the user out of the mobile service.
        /// </summary>
        /// <param name="ignoreSignOutEnabledCheck">Whether or not to ignore the sign out enabled check.</param>
        /// <returns><see cref="EnumTaskStatus"/> indicating whether logout succeeded.</returns>
        internal async Task<EnumTaskStatus> SignOutAsync(bool ignoreSignOutEnabledCheck = false)
        {
            App.LogDebugMessage("MainViewModel.SignOutAsync()");
            EnumTaskStatus status = EnumTaskStatus.Failed;

            // Sign-out is refused while busy or logging in unless the caller overrides it; refusal
            // returns Failed.
            if (!ignoreSignOutEnabledCheck && !SignOutEnabled)
            {
                App.LogDebugMessage($"{CLASSNAME}.SignOutAsync - ignoreSignOutEnabledCheck:{ignoreSignOutEnabledCheck}, SignOutEnabled:{SignOutEnabled}. Aborting. Returning {status}");
                return status;
            }

            // Offline, the user must confirm; choosing Cancel returns Failed.
            if (!App.IsOnline)
            {
                if (await App.ShowMessageAsync(VMStrings.OfflineSignoutWarning1 + System.Environment.NewLine + VMStrings.OfflineSignoutWarning2, VMStrings.OfflineSignout, new DialogCommand(VMStrings.SignOut), new DialogCommand(DialogStrings.Cancel)) == DialogStrings.Cancel)
                {
                    App.LogDebugMessage($"{CLASSNAME}.SignOutAsync - User cancelled. Returning {status}");
                    return status;
                }
            }

            await LoginManager.LogoutAsync();
            CurrentTechnician = null;
            // The resets run on a thread-pool thread; Reset dispatches its own list clears to the
            // UI thread.
            await Task.Run(() =>
            {
                Reset();
                App.Locator.UserProfile.Reset();
                App.Locator.Login.Reset();
            });

            try
            {
                string curPage = _navigationService.CurrentPageKey;
                // The app moves to the splash page with auto-login off unless it is already there
                // or on the root page. A navigation error is logged and the result is still
                // Completed.
                if ((curPage != "SplashPage") && (curPage != _navigationService.RootPageKey))
                {
                    _navigationService.NavigateTo("SplashPage", new SplashPageNavArgs(SplashPageLogin.NoAutoLogin).Serialize());
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.SignOutAsync - Exception: {e.ToString()}");
            }

            status = EnumTaskStatus.Completed;
            App.LogDebugMessage($"{CLASSNAME}.SignOutAsync - Finished. Returning {status}");
            return status;
        }

        /// <summary>
        /// Logs the authenticated user out upon auth errors and logs back in automatically.
        /// </summary>
        public static async Task<rCloudServiceUser> AuthenticationExpired()
        {
            // Static; works on the locator's main instance. Skipped while a login runs; otherwise
            // stored credentials are removed and ServiceLoginAsync tried again. Any exception
            // yields null.
            App.LogDebugMessage("MainViewModel.AuthenticationExpired()");
            rCloudServiceUser user;

            try
            {
                MainViewModel instance = App.Locator.Main;

                if (!instance.LoggingIn)
                {
                    await LoginManager.RemoveAzureServiceCredentialsAsync();
                    user = await instance.ServiceLoginAsync();
                }
                else
                {
                    user = null;
                }
            }
            catch
            {
                user = null;
            }

            string returnedUser = user != null ? user.UserId : "null";
            App.LogDebugMessage($"MainViewModel.AuthenticationExpired - Finished. Returning {returnedUser}");
            return user;
        }

        private async Task<bool> LoginAwaiter()
        {
            // Polls every 500 ms. After 61 waits, about 30 seconds, it clears LoggingIn and
            // returns false. Example: a login that ends after 2 seconds returns true after about 4
            // polls.
            int tryCount = 0;
            while (LoggingIn)
            {
                if (tryCount > 60)
                {
                    LoggingIn = false;
                    return false;
                }

                App.LogDebugMessage($"MainViewModel.LoginAwaiter - waiting for LogginIn to be set to false.");
                // ConfigureAwait(false): the polling continuations do not return to the captured
                // context.
                await Task.Delay(500).ConfigureAwait(false);
                tryCount++;
            }

            return true;
        }

        /// <summary>
        /// Enables or disables the <see cref="SignOutCommand"/> based on application state.
        /// </summary>
        private void ValidateSignOutEnabled()
        {
            // Sign-out is enabled only when the app is neither busy nor logging in.
            if (!IsBusy && !LoggingIn)
            {
                SignOutEnabled = true;
            }
            else
            {
                SignOutEnabled = false;
            }
        }
        #endregion
        #endregion
        #endregion METHODS

        #region DEVICE PROPERTIES/METHODS 

        public void Reset()
        {
            // The lists are cleared on the UI thread; the other fields are reset on the calling
            // thread, each posting its own notification.
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                _fanTestLocations.Clear();
                FanTestLocationsViewSource.Clear();
            });

            CurrentTechnician = null;
            NetworkName = string.Empty;
            NoEquipmentFound = false;
            MainPageTestsHeaderText = string.Empty;
            // The keys go back to address ascending and grid. These are auto-properties, so no
            // change notification is raised.
            SelectedViewSortKey = MAINPAGESORT_ADDRESS_ASC;
            SelectedViewTypeKey = MAINPAGEVIEW_GRID;
        }
        #endregion DEVICE PROPERTIES/METHODS 

        #region IDisposable

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">Whether or not to dispose anything.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Runs once; later calls do nothing. Cleanup errors are swallowed and the object is
            // still marked disposed.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // dispose managed resources
                    try
                    {
                        _cloudServiceCTS?.Dispose();
                        _netUpdateSemaphore?.Dispose();
                        // Set to null so the null checks in InternalSyncUserCloudDataAsync treat
                        // the semaphore as gone.
                        _netUpdateSemaphore = null;
                        // Unregistering from the messenger stops further online-status messages
                        // from reaching this instance.
                        Messenger.Default.Unregister(this);
                    }
                    catch { }
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Cleans up unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion IDisposable
    }
}
