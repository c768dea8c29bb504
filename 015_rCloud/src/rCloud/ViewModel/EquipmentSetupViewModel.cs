using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using DialogService;
using DM32SDK.Droid;
using DM32SDKBase;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using IDMGaugeLib;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using PopupEventArgs = rCloud.Common.PopupEventArgs;
using Range = DM32SDKBase.Range;

namespace rCloud.ViewModel
{
    #region Equipment Setup ViewModel
    /// <summary>
    /// Implements IDisposable so that the five semaphores are disposed and the Messenger
    /// registrations made in the constructor are removed; until Dispose runs, this instance keeps
    /// receiving gauge, network and door-fan messages.
    /// </summary>
    public class EquipmentSetupViewModel : ViewModelBase, IDisposable
    {
        #region Class properties
        /// <summary>
        /// Read only for AuthenticatedUserId, which decides whether the selected fan id is written
        /// to user preferences.
        /// </summary>
        private readonly IRcloudMobileServiceClient _azureService;
        /// <summary>
        /// Used for page navigation and for CurrentPageKey, which the network check and
        /// online-status handler read to ignore events while another page is showing.
        /// </summary>
        private readonly IRcloudNavigationService _navigationService;

        /// <summary>
        /// Prefix for the debug log lines written by this view model.
        /// </summary>
        private const string CLASSNAME = nameof(EquipmentSetupViewModel);
        #endregion // Local properties

        #region Event Handlers
        /// <summary>
        /// Raised through OnStartShowPopup with a target naming the popup to show, such as the
        /// validation-error list or the connection-error popup; handlers run synchronously on the
        /// thread that raised it.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup;
        #endregion

        #region Commands
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToTestPageCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GaugeConnectCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GaugeDisconnectCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToProfileViewCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ChangeDeviceWarningCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ChangeRangeWarningCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToPreviousPageCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToProfileMyFansCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand FindGaugesCommand { get; set; }

        /// <summary>
        /// Ignored while IsDeviceSelectionEnabled is false; that flag starts false and
        /// CheckSetDeviceSelectionEnabled keeps it false once a test exists and has left
        /// NotStarted, so the profile page cannot be opened from here mid-test.
        /// </summary>
        internal void GoToProfileView()
        {
            if (!IsDeviceSelectionEnabled) return;
            _navigationService.NavigateTo("UserProfile");
        }

        /// <summary>
        /// Same guard as GoToProfileView; the extra argument is handed to the UserProfile page as
        /// its navigation parameter.
        /// </summary>
        internal void GoToProfileMyFans()
        {
            if (!IsDeviceSelectionEnabled) return;
            _navigationService.NavigateTo("UserProfile", App.AppStrings.UserProfile.MyDoorFans);
        }

        /// <summary>
        /// Back navigation follows the template: when it asks for compliance requirements before
        /// the test, back leads to the compliance checklist; otherwise, including when there is no
        /// template, it leads to the test-location page.
        /// </summary>
        private void GoToPreviousPage()
        {
            if (TestSetupVM.AutoTestTemplate?.DoComplianceRequirementsPreTest ?? false)
            {
                GoToComplianceChecklistPage();
                return;
            }
            GoToTestLocationPage();
        }

        private void GoToComplianceChecklistPage()
        {
            _navigationService.NavigateTo("ComplianceChecklist");
        }

        /// <summary>
        /// Refuses to leave while a connection attempt is running or an auto test has started; the
        /// navigation itself is delegated to the TestLocation view model.
        /// </summary>
        private void GoToTestLocationPage()
        {
            bool autoTestStarted = App.Locator.AutoTest.AutoTestStarted;
            if (ConnectingToGauge || autoTestStarted) return;

            App.Locator.TestLocation.GoToTestLocationPage();
        }

        /// <summary>
        /// Gate for entering the test. For an unfinished test it re-validates, shows the validation
        /// popup if gauge, fan, device or fan type are not acceptable, pushes the equipment into
        /// TestDataManager and proceeds only when AutoTestReady is set. A completed test skips
        /// every check and goes straight to navigation.
        /// </summary>
        private async Task GoToTestPageAsync()
        {
            // Ignored while a gauge connection is in progress, so the page cannot be left
            // half-connected.
            if (ConnectingToGauge) return;

            bool goToTestPage = false;
            if (!AutoTestVM.AutoTestComplete)
            {
                ValidateEquipmentSetup();
                // Order matters: IsSelectedFanValidForTest reads SelectedDevice.ID and is reached
                // only after IsEquipmentSetupComplete has confirmed SelectedDevice is not null,
                // because the || stops at the first true operand.
                if (!IsEquipmentSetupComplete() || !IsSelectedFanValidForTest())
                {
                    OnStartShowPopup(PopupEventArgsTarget.EquipmentValidationErrors);
                    return;
                }

                // Passing false keeps the test-complete guard, which cannot trigger here since
                // this branch runs only for an incomplete test.
                TestManagerSetTestEquipment(false);
                if (TestDataManager.Instance.AutoTestReady)
                {
                    goToTestPage = true;
                }
                else
                {
                    // When TestDataManager reports reasons, each is appended to ValidationErrors
                    // and logged; when it reports none, one generic cannot-start message is added
                    // instead, so the popup never opens with only the validation messages.
                    List<string> notReadyErrors = TestDataManager.AutoTestNotReadyToRunErrors();
                    if (notReadyErrors != null && notReadyErrors.Count > 0)
                    {
                        foreach (string error in notReadyErrors)
                        {
                            ValidationErrors.Add(error);
                            App.LogDebugMessage($"{CLASSNAME}.GoToTestPageAsync(AutoTestNotReadyToRunErrors:{error})");
                        }
                    }
                    else
                    {
                        ValidationErrors.Add(App.AppStrings.EquipmentSetup.AutoTestErrorUnableToStartTest);
                    }
                    OnStartShowPopup(PopupEventArgsTarget.EquipmentValidationErrors);
                }
            }
            else
            {
                goToTestPage = true;
            }

            if (goToTestPage)
            {
                // App state is saved before entering a test that has not started; if the AutoTest
                // view model is null the comparison with false is false, so the save is skipped.
                if (App.Locator.AutoTest?.AutoTestStarted == false)
                {
                    await UserDataManager.TrySaveAppStateAsync();
                }
                // The page key comes from TestDataManager rather than being fixed here, so one
                // command serves each test page.
                string testPageKey = TestDataManager.GetTestPageKey();
                _navigationService.NavigateTo(testPageKey);
            }
        }

        internal void GoToTestPhotos()
        {
            _navigationService.NavigateTo("AutoTestPhotos");
        }
        #endregion

        #region Service Properties
        readonly object _discoverLocker = new object();
        readonly object _gaugeConnectionLocker = new object();
        /// <summary>
        /// Serializes the three public connect entry points (single-gauge discovery, hotspot
        /// connect and found-gauge connect); their finally blocks release only when the count is
        /// below 1, so the count never exceeds its maximum of 1.
        /// </summary>
        readonly SemaphoreSlim _connectSemaphore = new SemaphoreSlim(1, 1);

        readonly object _netLocker = new object();
        /// <summary>
        /// Held by CheckNetworkAsync while InternalCheckNetworkAsync runs; the connect paths
        /// acquire and immediately release it to wait out a network check that is in progress.
        /// </summary>
        readonly SemaphoreSlim _netUpdateSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Monitor lock that keeps UpdateFoundGaugeProperties calls from different threads from
        /// interleaving their flag and status updates.
        /// </summary>
        readonly object _updateFoundGaugePropertyLocker = new object();

        /// <summary>
        /// Lets only one GetGaugeConnectionStateAsync run at a time; it is entered from view
        /// loading and from gauge-connection messages.
        /// </summary>
        readonly SemaphoreSlim _gaugeConnectionCheckSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Applies saved door-fan change messages one at a time, so an update's remove and reinsert
        /// are not mixed with another message's changes.
        /// </summary>
        readonly SemaphoreSlim _updateDoorFansSemaphore = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Serializes AddAndSelectRequiredDeviceAsync, which can poll for up to 20 × 500 ms = 10
        /// seconds for the required fan to appear.
        /// </summary>
        readonly SemaphoreSlim _selectRequiredDeviceSemaphore = new SemaphoreSlim(1, 1);
        #endregion

        #region Observable Properties
        /// <summary>
        /// Ranges offered for the selected device, refilled by SelectedDeviceChanged without ranges
        /// whose names end in D; modified under _rangeCollectionLock.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<Range> RangeCollection { get; } = new ObservableCollection<Range>();
        readonly object _rangeCollectionLock = new object();

        /// <summary>
        /// The saved door fans shown in the list; reconciled with UserDataManager by
        /// PopulateSavedEquipmentAsync, patched per message by InternalSavedDoorFansChangedAsync,
        /// and pruned by ConnectedGaugeChanged when a gauge's device list lacks a fan's id.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public ObservableCollection<DisplayableDoorFan> MyDoorFans { get; } = new ObservableCollection<DisplayableDoorFan>();

        /// <summary>
        /// Messages for the validation popup; rebuilt by ValidateEquipmentSetup on the UI thread
        /// and extended by GoToTestPageAsync with the test's not-ready reasons.
        /// </summary>
        public ObservableCollection<string> ValidationErrors { get; } = new ObservableCollection<string>();

        #region Gauge Info Properties
        public const string ConnectedGaugePropertyName = nameof(ConnectedGauge);
        IDMGauge _connectedGauge = null;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public IDMGauge ConnectedGauge
        {
            get =>
                _connectedGauge;
            set
            {
                // Reference comparison: assigning the same gauge object does nothing, so
                // ConnectedGaugeChanged (fan pruning, calibration fetch, TestEquipmentSelected)
                // runs only when the instance changes.
                if (_connectedGauge == value) return;
                _connectedGauge = value;

                // The change handler runs on the caller's thread before the notification is
                // posted, so bindings are notified after the handler has run, although the fan
                // pruning inside it is itself dispatched.
                ConnectedGaugeChanged(value);

                // CheckBeginInvokeOnUI runs the callback at once on the UI thread and queues it
                // otherwise, which lets these setters be called from Task.Run threads such as the
                // connect calls.
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(ConnectedGaugePropertyName));
            }
        }

        public const string SelectedDevicePropertyName = nameof(SelectedDevice);
        Device _selectedDevice = null;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Device SelectedDevice
        {
            get =>
                _selectedDevice;
            set
            {
                #region If trying to set value to the same device, return
                // Equality is by Device.ID, not reference: a different Device object with the same
                // ID is ignored, so the gauge is not re-indexed, and null to null also returns
                // because both sides read as null.
                if (_selectedDevice?.ID == value?.ID) return;
                #endregion

                _selectedDevice = value;

                #region Call SelectedDeviceChanged on selected Device object
                // SelectedDeviceChanged refreshes RangeCollection and can write the device index
                // to the gauge and pick SelectedRange, so assigning this property changes the
                // hardware configuration.
                SelectedDeviceChanged(value);
                #endregion

                #region Raise property
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(SelectedDevicePropertyName));
                #endregion
            }
        }

        public const string SelectedRangePropertyName = nameof(SelectedRange);
        Range _selectedRange = null;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public Range SelectedRange
        {
            get =>
                _selectedRange;
            set
            {
                #region If trying to set value to the value already set return
                // Reference comparison; a different Range object with the same ID still triggers
                // SelectedRangeChange, which then skips the gauge write because the indices match.
                if (_selectedRange == value) return;
                #endregion

                _selectedRange = value;

                // SelectedRangeChange writes the range index to the connected gauge when it
                // differs, re-validates and broadcasts SelectedRangeChangedMessage; a null range
                // is only logged.
                SelectedRangeChange(value);

                #region Raise property
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(SelectedRangePropertyName));
                #endregion
            }
        }

        public const string ConnectingToGaugePropertyName = nameof(ConnectingToGauge);
        private bool _connectingToGauge = false;

        [JsonIgnore]
        public bool ConnectingToGauge
        {
            get =>
                _connectingToGauge;
            set
            {
                #region If trying to set value to the value already set return
                if (_connectingToGauge == value)
                    return;
                #endregion

                _connectingToGauge = value;

                #region Raise property and command execution
                // Each busy-flag setter calls CheckSetIsBusy so IsBusy and BusyMessage are
                // recomputed from all five flags together.
                CheckSetIsBusy();
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(ConnectingToGaugePropertyName));
                #endregion
            }
        }

        public const string SelectedSavedDoorFanPropertyName = nameof(SelectedSavedDoorFan);
        DisplayableDoorFan _selectedSavedDoorFan = null;

        public DisplayableDoorFan SelectedSavedDoorFan
        {
            get =>
                _selectedSavedDoorFan;
            set
            {
                #region If trying to set value to the same fan, return
                if (_selectedSavedDoorFan == value)
                    return;
                #endregion

                _selectedSavedDoorFan = value;

                // SelectedSavedDoorFanChanged maps the fan to a gauge Device, re-validates and, in
                // the background, saves the fan id to preferences, so programmatic selections are
                // persisted as well as user ones.
                SelectedSavedDoorFanChanged(value);

                #region Raise property
                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(SelectedSavedDoorFanPropertyName));
                #endregion
            }
        }

        public const string TestEquipmentSelectedPropertyName = nameof(TestEquipmentSelected);
        bool _testEquipmentSelected = false;

        /// <summary>
        /// True when a device and a connected gauge are both set; recomputed by
        /// SelectedDeviceChanged and ConnectedGaugeChanged, not derived by this property.
        /// </summary>
        public bool TestEquipmentSelected
        {
            get => _testEquipmentSelected;
            set
            {
                if (_testEquipmentSelected == value) return;

                _testEquipmentSelected = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(TestEquipmentSelectedPropertyName));
            }
        }

        public const string IsRangeSelectionEnabledPropertyName = nameof(IsRangeSelectionEnabled);
        /// <summary>
        /// Starts true, so ranges can be picked before the first CheckSetRangeSelectionEnabled
        /// call.
        /// </summary>
        bool _isRangeSelectionEnabled = true;

        public bool IsRangeSelectionEnabled
        {
            get => _isRangeSelectionEnabled;
            set
            {
                if (_isRangeSelectionEnabled == value) return;

                _isRangeSelectionEnabled = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(IsRangeSelectionEnabledPropertyName));
            }
        }

        public const string IsDeviceSelectionEnabledPropertyName = nameof(IsDeviceSelectionEnabled);
        /// <summary>
        /// Starts false, which also makes the profile commands do nothing until
        /// CheckSetDeviceSelectionEnabled first runs.
        /// </summary>
        bool _isDeviceSelectionEnabled = false;

        public bool IsDeviceSelectionEnabled
        {
            get => _isDeviceSelectionEnabled;
            set
            {
                if (_isDeviceSelectionEnabled == value) return;

                _isDeviceSelectionEnabled = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(IsDeviceSelectionEnabledPropertyName));
            }
        }

        public const string IsViewLoadingPropertyName = nameof(IsViewLoading);
        bool _viewLoading = false;
        [JsonIgnore]
        public bool IsViewLoading
        {
            get =>
                _viewLoading;
            set
            {
                if (_viewLoading == value) return;

                _viewLoading = value;

                CheckSetIsBusy();

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(IsViewLoadingPropertyName));
            }
        }

        public const string NetworkStatusTextPropertyName = nameof(NetworkStatusText);
        /// <summary>
        /// Placeholder shown until the constructor's first UpdateNetworkStatusText call posts the
        /// real status.
        /// </summary>
        string _networkStatusText = "Network status: unknown";

        public string NetworkStatusText
        {
            get =>
                _networkStatusText;
            set
            {
                if (_networkStatusText == value) return;

                _networkStatusText = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(NetworkStatusTextPropertyName));
            }
        }

        public const string IsCheckingNetworkPropertyName = nameof(IsCheckingNetwork);
        bool _isCheckingNetwork = false;
        [JsonIgnore]
        public bool IsCheckingNetwork
        {
            get =>
                _isCheckingNetwork;
            set
            {
                if (_isCheckingNetwork == value) return;

                _isCheckingNetwork = value;

                CheckSetIsBusy();

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsCheckingNetworkPropertyName);
                });
            }
        }

        public const string DiscoveringGaugesPropertyName = nameof(DiscoveringGauges);
        bool _discoveringGauges = false;
        [JsonIgnore]
        public bool DiscoveringGauges
        {
            get => _discoveringGauges;
            set
            {
                if (_discoveringGauges == value)
                    return;

                _discoveringGauges = value;

                CheckSetIsBusy();

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(DiscoveringGaugesPropertyName));
            }
        }

        public const string IsSimulateCheckedPropertyName = nameof(IsSimulateChecked);

        /// <summary>
        /// No backing field: the getter reports AutoTestVM.IsSimulatingGauge, and the setter does
        /// not store the value but starts ToggleGaugeSimulationAsync and raises PropertyChanged
        /// only after it finishes.
        /// </summary>
        public bool IsSimulateChecked
        {
            get => AutoTestVM?.IsSimulatingGauge ?? false;
            set
            {
                // A null AutoTestVM makes the comparison false for either value, so the toggle
                // still runs.
                if (AutoTestVM?.IsSimulatingGauge == value) return;

                // The async lambda is not awaited by the setter, so callers that set this to false
                // continue while the simulated gauge is still being disconnected.
                DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                {
                    await ToggleGaugeSimulationAsync(value);
                    RaisePropertyChanged(IsSimulateCheckedPropertyName);
                });
            }
        }

        public const string SelectedFoundGaugePropertyName = nameof(SelectedFoundGauge);
        /// <summary>
        /// Gauge picked from the discovered list for ConnectFoundGaugeAsync; preselected to the
        /// first managed gauge when several gauges are found and cleared when a connect fails.
        /// </summary>
        DM32Gauge _selectedFoundGauge;
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public DM32Gauge SelectedFoundGauge
        {
            get => _selectedFoundGauge;
            set
            {
                if (_selectedFoundGauge == value) return;

                _selectedFoundGauge = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(SelectedFoundGaugePropertyName));
            }
        }

        public const string FoundGaugeConnectionStatusTextPropertyName = nameof(FoundGaugeConnectionStatusText);
        /// <summary>
        /// Status line for the gauge search; empty while a gauge is connected or several are
        /// listed, otherwise one of the not-connected, no-gauge-on-network or connect-failed
        /// messages.
        /// </summary>
        string _foundGaugeConnectionStatusText = string.Empty;
        public string FoundGaugeConnectionStatusText
        {
            get =>
                _foundGaugeConnectionStatusText;
            set
            {
                if (_foundGaugeConnectionStatusText == value) return;

                _foundGaugeConnectionStatusText = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(FoundGaugeConnectionStatusTextPropertyName);
                });
            }
        }

        public const string NoGaugesFoundPropertyName = nameof(NoGaugesFound);
        /// <summary>
        /// Set true by UpdateFoundGaugeProperties also when one gauge was found but failed to
        /// connect, not only when none was found.
        /// </summary>
        bool _noGaugesFound = false;
        public bool NoGaugesFound
        {
            get =>
                _noGaugesFound;
            set
            {
                if (_noGaugesFound == value) return;

                _noGaugesFound = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(NoGaugesFoundPropertyName);
                });
            }
        }

        public const string MultipleGaugesFoundPropertyName = nameof(MultipleGaugesFound);
        bool _multipleGaugesFound = false;
        public bool MultipleGaugesFound
        {
            get =>
                _multipleGaugesFound;
            set
            {
                if (_multipleGaugesFound == value) return;

                _multipleGaugesFound = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(MultipleGaugesFoundPropertyName));
            }
        }

        public const string BusyMessagePropertyName = nameof(BusyMessage);
        string _busyMessage = string.Empty;

        public string BusyMessage
        {
            get => _busyMessage;
            set
            {
                if (_busyMessage == value) return;

                _busyMessage = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(BusyMessagePropertyName));
            }
        }

        /// <summary>
        /// Normally derived by CheckSetIsBusy, but OnlineStatusChangedMessageReceivedAsync sets it
        /// true directly before its delay; the next busy-flag change recomputes it.
        /// </summary>
        public const string IsBusyPropertyName = nameof(IsBusy);
        bool _isBusy = false;
        [JsonIgnore]
        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                if (_isBusy == value) return;

                _isBusy = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() => RaisePropertyChanged(IsBusyPropertyName));
            }
        }

        public const string IsAddingRequiredDevicePropertyName = nameof(IsAddingRequiredDevice);
        bool _isAddingRequiredDevice = false;
        [JsonIgnore]
        public bool IsAddingRequiredDevice
        {
            get => _isAddingRequiredDevice;
            set
            {
                if (_isAddingRequiredDevice == value)
                    return;

                _isAddingRequiredDevice = value;

                CheckSetIsBusy();

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsAddingRequiredDevicePropertyName);
                });
            }
        }

        public const string IsMobileHotspotEnabledPropertyName = nameof(IsMobileHotspotEnabled);
        bool _isMobileHotspotEnabled = false;

        public bool IsMobileHotspotEnabled
        {
            get =>
                _isMobileHotspotEnabled;

            set
            {
                if (_isMobileHotspotEnabled == value)
                    return;

                _isMobileHotspotEnabled = value;

                // Raised without dispatching; its one writer, UpdateNetworkStatusText, already
                // assigns it inside a UI-thread callback.
                RaisePropertyChanged(IsMobileHotspotEnabledPropertyName);
            }
        }
        #endregion // Observable Properties

        #endregion // Service Properties

        #region Other Properties
        private Regex ipRegex = new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b");
        private string _currentNetworkName = string.Empty;
        /// <summary>
        /// Network name from the previous check, compared in InternalCheckNetworkAsync to detect a
        /// network change; the setter logs each actual change.
        /// </summary>
        private string CurrentNetworkName
        {
            get => _currentNetworkName;
            set
            {
                if (_currentNetworkName == value)
                    return;

                _currentNetworkName = value;
                App.LogDebugMessage($"{CLASSNAME}.CurrentNetworkName_Setter - Set to {value}");
            }
        }

        private string _currentIPAddress = string.Empty;
        /// <summary>
        /// Wi-Fi (or hotspot) IP address from the previous check; a difference from the current
        /// address counts as a network change even when the name is unchanged.
        /// </summary>
        private string CurrentIPAddress
        {
            get => _currentIPAddress;
            set
            {
                if (_currentIPAddress == value)
                    return;

                _currentIPAddress = value;
                App.LogDebugMessage($"{CLASSNAME}.CurrentIPAddress_Setter - Set to {value}");
            }
        }

        /// <summary>
        /// Six characters taken after the first dash of a gauge-hotspot network name; compared with
        /// the running test's gauge serial before a hotspot connect.
        /// </summary>
        private string GaugeHotSpotSerialNumber { get; set; }
        /// <summary>
        /// Set by InternalCheckNetworkAsync when the network name starts with DM32-4; makes
        /// InternalAutoConnectGaugeAsync use the fixed-IP hotspot connect instead of discovery.
        /// </summary>
        private bool IsConnectedToGaugeWifi { get; set; }

        /// <summary>
        /// Cache for TestManagerSetTestEquipment: the gauge model string and calibration result are
        /// recomputed only when the connected gauge's serial differs from this one.
        /// </summary>
        private string _prevGaugeSerial;
        private string _prevGaugeModel;
        private bool _prevGaugeCalibrationValid;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public DM32Manager GaugeManager => App.GaugeManager;

        /// <summary>
        /// Read from the locator on each access rather than cached.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        private AutoTestViewModel AutoTestVM => App.Locator.AutoTest;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public EquipmentSetupStrings VMStrings => App.AppStrings.EquipmentSetup;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public DataManagerStrings DataManagerStrings => App.AppStrings.DataManagers;

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        private TestSetupViewModel TestSetupVM => App.Locator.TestSetup;
        #endregion // Other properties

        /// <summary>
        /// Wires the commands, registers the three message handlers, seeds the network name and IP,
        /// and, except on DM32X Android, starts a background network check.
        /// </summary>
        public EquipmentSetupViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService)
        {
            _azureService = azureService;
            _navigationService = navigationService;

            #region Setup Commands
            // The false argument is keepTargetAlive, so each RelayCommand keeps only a weak
            // reference to its lambda's target.
            GaugeConnectCommand = new RelayCommand(async () => await ConnectFoundGaugeAsync(), false);
            GaugeDisconnectCommand = new RelayCommand(async () => await DisconnectConnectedGaugeAsync(), false);
            GoToTestPageCommand = new RelayCommand(async () => await GoToTestPageAsync(), false);
            GoToProfileViewCommand = new RelayCommand(GoToProfileView, false);
            ChangeDeviceWarningCommand = new RelayCommand(async () => await ChangeDeviceDuringTestAsync(), false);
            ChangeRangeWarningCommand = new RelayCommand(async () => await ChangeRangeDuringTestAsync(), false);
            GoToPreviousPageCommand = new RelayCommand(GoToPreviousPage, false);
            GoToProfileMyFansCommand = new RelayCommand(GoToProfileMyFans, false);
            FindGaugesCommand = new RelayCommand(async () => await AutoConnectGaugeAsync(), false);
            #endregion

            #region Register for messages
            // SUBSCRIBE - Gauge connection state changes (connected/disconnected)
            Messenger.Default.Register<GaugeConnectionStateChangedMessage>(this, async msg => await GaugeConnectionChangedAsync());
            // SUBSCRIBE - Network status changes (online/offline)
            Messenger.Default.Register<OnlineStatusMessage>(this, async msg => await OnlineStatusChangedMessageReceivedAsync());
            // SUBSCRIBE - Receive equipment changed messages
            Messenger.Default.Register<SavedDoorFansChangedMessage>(this, async msg => await SavedDoorFansChangedAsync(msg));
            #endregion

            #region Run initial network check and set IP address
            // Update network status text
            CurrentNetworkName = UpdateNetworkStatusText();
            // Update current IP address
            CurrentIPAddress = App.GetWiFiIPAddress();

            #region If the app isn't DM32X, start sdk local gauge detection
            // Because CurrentNetworkName and CurrentIPAddress were just seeded, this first check
            // reports no change unless the network moves meanwhile; on a listed page it still
            // refreshes the hotspot state. It is not awaited, and CheckNetworkAsync logs its
            // exceptions.
            if (!App.IsDM32XAndroid)
            {
                // Run an initial network check
                Task.Run(async () => await CheckNetworkAsync());
            }
            #endregion
            #endregion
        }

        #region PopulateEquipment
        /// <summary>
        /// Adds equipment that was saved locally if not already present.
        /// </summary>
        internal async Task PopulateSavedEquipmentAsync()
        {
            // Reconciles MyDoorFans with UserDataManager by id: adds missing fans after loading
            // their flow equation, removes fans no longer stored, then makes sure something is
            // selected. Fans already present are left as they are, so edits to a stored fan are
            // not picked up here.
            App.LogDebugMessage($"{CLASSNAME}.PopulateSavedEquipmentAsync() - Starting");

            #region Get online status
            bool onlyLoadSavedLocalData = !App.IsOnline;
            if (AutoTestVM.IsAutoTestInProgress())
            {
                onlyLoadSavedLocalData = true;
            }

            // If we're connected to a gauge wifi hotspot
            // we don't need to check for online
            if (!onlyLoadSavedLocalData && UpdateNetworkStatusText().StartsWith("DM32-4"))
            {
                onlyLoadSavedLocalData = true;
            }
            #endregion

            #region Get list of doorfans from DataManager
            #region If app is DM32X, remove DM32X item
            // Get doorfans from DataManager
            List<DisplayableDoorFan> storedFans = await UserDataManager.GetDoorFansAsync(true, false);
            // On DM32X Android, stored fans with Model "200" are dropped first, so any such fan
            // already in MyDoorFans is removed by the removal pass below.
            if (App.IsDM32XAndroid)
            {
                storedFans.RemoveAll(f => f.Model == "200");
            }
            #endregion
            #endregion
            // Both id lists are snapshots taken before either loop, so fans added by the first
            // loop are not visited by the second.
            List<string> storedFanIds = storedFans.Select(f => f.Id).ToList();
            List<string> myDoorFanIds = MyDoorFans.Select(f => f.Id).ToList();

            #region If DataManager returns nothing, clear MyDoorFans
            // With nothing stored the list is cleared at once; the removal loop would reach the
            // same result one fan at a time.
            if (storedFanIds.Count == 0)
            {
                MyDoorFans.Clear();
            }
            #endregion

            #region Add new doorfans if needed
            // Example: stored {A, B} and shown {B, C} adds A, removes C and leaves B untouched.
            foreach (string id in storedFanIds)
            {
                if (myDoorFanIds.Contains(id))
                    continue;

                var idFan = storedFans.FirstOrDefault(g => g.Id == id);
                if (idFan != null)
                {
                    // Only get the current flow equation for door fans in doorFans list
                    await LoadCurrentFlowEPFanAsync(idFan);
                    MyDoorFans.Add(idFan);
                }
            }
            #endregion

            #region Remove locally saved doorfans if needed
            foreach (string id in myDoorFanIds)
            {
                if (storedFanIds.Contains(id))
                    continue;

                var g = MyDoorFans.FirstOrDefault(g => g.Id == id);
                if (g != null)
                {
                    MyDoorFans.Remove(g);
                }
            }
            #endregion

            #region Check and reset SelectedSavedDoorFan if needed
            // The current selection is kept if it is still in the list; otherwise the fan saved in
            // preferences is chosen, falling back to the first fan. With an empty list the
            // previous selection is left alone, and each assignment runs
            // SelectedSavedDoorFanChanged.
            if (MyDoorFans.Count > 0)
            {
                bool selectedStillExists = MyDoorFans.Contains(SelectedSavedDoorFan);

                if (SelectedSavedDoorFan == null || (SelectedSavedDoorFan != null && !selectedStillExists))
                {
                    SelectedSavedDoorFan = await GetSavedSelectedDoorFanAsync();
                    if (SelectedSavedDoorFan == null)
                    {
                        SelectedSavedDoorFan = MyDoorFans[0];
                    }
                }
            }

            #endregion
            App.LogDebugMessage($"{CLASSNAME}.PopulateSavedEquipmentAsync() - Finished");
        }
        #endregion

        #region Connect to one gauge, or auto-connect selected gauge
        /// <summary>
        /// Triggers gauge detection, connects to a single found gauge (if one is found), and sets SelectedDevice and SelectedRange.
        /// </summary>
        internal async Task FindConnectSingleGaugeAsync(string preferredIPAddress = null, string preferredGaugeSerial = null)
        {
            try
            {
                // Only one connect entry point runs at a time; a second caller waits here until
                // the first has finished its whole discovery and connect.
                await _connectSemaphore.WaitAsync();
                await InternalFindConnectSingleGaugeAsync(preferredIPAddress, preferredGaugeSerial);
            }
            finally
            {
                if (_connectSemaphore.CurrentCount < 1)
                    _connectSemaphore.Release();
            }
        }

        /// <summary>
        /// Runs discovery, then acts on the number of managed gauges: exactly one is connected
        /// automatically; with several, the gauge matching both the preferred IP (as
        /// ConnectionName) and serial is connected; with none nothing is attempted.
        /// UpdateFoundGaugeProperties then turns the outcome into ConnectedGauge and the status
        /// flags.
        /// </summary>
        private async Task InternalFindConnectSingleGaugeAsync(string preferredIPAddress = null, string preferredGaugeSerial = null)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync()");
            #region If already discovering, return
            // Returns without changing state when a connection or discovery is already running;
            // ConnectingToGauge can also be set by the simulation toggle, which does not take
            // _connectSemaphore.
            if (ConnectingToGauge || DiscoveringGauges)
            {
                if (ConnectingToGauge)
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Connection in progress. Aborting.");
                }
                if (DiscoveringGauges)
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Already discovering gauges. Aborting.");
                }
                return;
            }
            #endregion

            #region If checking network, wait for semephore release or fallback
            // Acquiring and releasing at once blocks until CheckNetworkAsync has let go of the
            // semaphore without holding it during discovery.
            if (IsCheckingNetwork)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Currently checking network. Waiting for _netUpdateSemaphore to release.");
                await _netUpdateSemaphore.WaitAsync();
                if (_netUpdateSemaphore.CurrentCount < 1)
                    _netUpdateSemaphore.Release();
            }
            #endregion

            App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Discovering gauges. Setting DiscoveringGauges to true.");
            // Simulation is switched off before discovery; the setter only starts the toggle, so
            // it may still be running when discovery begins.
            if (IsSimulateChecked) {
                IsSimulateChecked = false;
            }
            // Keeps IsBusy on with the finding-gauge message for the duration of
            // DiscoverGaugesAsync.
            DiscoveringGauges = true;

            #region Run ConnectGaugeAsync        	
            App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Discovering gauges.");
            await GaugeConnectionManager.DiscoverGaugesAsync();
            
            App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - GaugeConnectionManager.DiscoverGaugesAsync finished. Setting DiscoveringGauges to false.");
            DiscoveringGauges = false;
            #endregion

            bool gaugeConnected = false;
            DM32Gauge singleGauge = null;

            // Change DM32X gauge serial number 
            // before checking for new gauges
            var gauges = GaugeManager.ManagedGauges.Where(x => x.IsDM32X).ToList();
            // DM32X gauges still carrying the default serial are asked to update it before the
            // gauges are counted and compared by serial.
            foreach (var g in gauges)
            {
                var x = g as DM32XGauge;
                if (x != null && x.SerialNumber == DM32GaugeBase.DM32XDefaultSerialNumber)
                {
                    x.UpdateDM32XSerialNumber();
                }
            }

            // If the only managed gauge is not a DM32Gauge the cast yields null, and none of the
            // branches below connects anything.
            if (GaugeManager.ManagedGauges.Count == 1)
            {
                singleGauge = GaugeManager.ManagedGauges.SingleOrDefault() as DM32Gauge;
            }

            #region Handle single gauge found
            if (singleGauge != null)
            {
                // Test state is read before connecting so the serial comparison below uses the
                // gauge the test was started with.
                var autoTestInProgress = AutoTestVM.IsAutoTestInProgress();
                var autoTestGaugeSerial = AutoTestVM.AutoTest?.ActiveGaugeSerialNumber;

                #region Ensure connection
                // The blocking connect runs on a thread-pool thread, and ConnectingToGauge keeps
                // the connecting message on screen meanwhile.
                if (!singleGauge.IsConnected)
                {
                    ConnectingToGauge = true;
                    // Run connect in thread
                    gaugeConnected = await Task.Run(() => GaugeConnectionManager.ConnectGauge(singleGauge));
                }
                #endregion

                #region Cancel test if test already started with another gauge (set ConnectingToGauge to false)
                var serial = singleGauge.GetSerialNumber();
                App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Found single gauge {singleGauge.SerialNumber}.");

                // A test running with a different gauge serial needs the user's choice:
                // ConnectAnyway stops the test and re-evaluates the selection flags; any other
                // answer clears the found-gauge state and returns. ConnectingToGauge stays true
                // while the dialog is open.
                if (autoTestInProgress && autoTestGaugeSerial != null && autoTestGaugeSerial != serial)
                {
                    string result = await ShowDifferentGaugeWarningDialogAsync();

                    if (result == VMStrings.ConnectAnyway)
                    {
                        await AutoTestVM.StopTestAsync(true);
                        CheckSetDeviceSelectionEnabled();
                        CheckSetRangeSelectionEnabled();
                    }
                    else
                    {
                        ConnectingToGauge = false;
                        UpdateFoundGaugeProperties(false, false);
                        return;
                    }
                }
                #endregion

                ConnectingToGauge = false;
            }
            #endregion

            #region If no gauges found
            else if (GaugeManager.ManagedGauges.Count == 0)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - No gauges found.");
            }
            #endregion

            #region If multiple gauges found
            else if (GaugeManager.ManagedGauges.Count > 1)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Multiple gauges found.");
                #region If both IP address and serial number are not null, try to connect to the gauge
                // Both preferences must be non-empty; without them several found gauges are left
                // for the user, with UpdateFoundGaugeProperties preselecting the first one.
                if (!string.IsNullOrEmpty(preferredIPAddress) && !string.IsNullOrEmpty(preferredGaugeSerial))
                {
                    // try to find gauge
                    singleGauge = GaugeManager.ManagedGauges.FirstOrDefault(g => g.ConnectionName == preferredIPAddress && g.SerialNumber == preferredGaugeSerial) as DM32Gauge;
                    if (singleGauge != null)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Attempting to connect to gauge {preferredGaugeSerial} at {preferredIPAddress}.");

                        // connect
                        ConnectingToGauge = true;
                        // Run connect in thread
                        gaugeConnected = await Task.Run(() => GaugeConnectionManager.ConnectGauge(singleGauge));
                        ConnectingToGauge = false;
                    }
                }
                #endregion
            }
            #endregion

            App.LogDebugMessage($"{CLASSNAME}.InternalFindConnectSingleGaugeAsync - Gauge connected: {gaugeConnected}");
            // Flags and selection rules are re-evaluated on each path that reaches here;
            // fromDiscovery true makes a failure read as no gauge found on the current network, or
            // as a found gauge that failed to connect.
            ConnectingToGauge = false;
            CheckSetDeviceSelectionEnabled();
            CheckSetRangeSelectionEnabled();

            UpdateFoundGaugeProperties(true, gaugeConnected, singleGauge);
        }

        /// <summary>
        /// Connects to a DM32 gauge running its own wifi hotspot
        /// </summary>
        internal async Task ConnectToDm32HotspotGaugeAsync()
        {
            try
            {
                // Shares _connectSemaphore with the other connect entry points, so a hotspot
                // connect never overlaps discovery.
                await _connectSemaphore.WaitAsync();
                await InternalConnectToDm32HotspotGaugeAsync();
            }
            finally
            {
                if (_connectSemaphore.CurrentCount < 1)
                    _connectSemaphore.Release();
            }
        }

        /// <summary>
        /// Connects directly to the fixed hotspot address VMStrings.DM32HotspotIpAddress without
        /// discovery; the running test's gauge serial is compared with the serial parsed from the
        /// hotspot network name, not with the gauge itself.
        /// </summary>
        private async Task InternalConnectToDm32HotspotGaugeAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync()");
            #region If already discovering, return            
            if (ConnectingToGauge)
            {
                if (ConnectingToGauge)
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync - Connection in progress. Aborting.");
                }
                return;
            }
            #endregion

            #region If checking network, wait for semephore release or fallback
            if (IsCheckingNetwork)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync - Currently checking network. Waiting for _netUpdateSemaphore to release.");
                await _netUpdateSemaphore.WaitAsync();
                if (_netUpdateSemaphore.CurrentCount < 1)
                    _netUpdateSemaphore.Release();
            }
            #endregion

            var autoTestInProgress = AutoTestVM.IsAutoTestInProgress();
            var autoTestGaugeSerial = AutoTestVM.AutoTest?.ActiveGaugeSerialNumber;
            if (autoTestInProgress && autoTestGaugeSerial != null && autoTestGaugeSerial != this.GaugeHotSpotSerialNumber)
            {
                string result = await ShowDifferentGaugeWarningDialogAsync();
                if (result == VMStrings.ConnectAnyway)
                {
                    await AutoTestVM.StopTestAsync(true);
                }
                else
                {
                    // Declining here leaves ConnectingToGauge unchanged because this path has not
                    // set it yet.
                    UpdateFoundGaugeProperties(false, false);
                    return;
                }
            }

            App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync - Connecting to gauge. Setting ConnectingToGauge to true.");
            ConnectingToGauge = true;
            if (IsSimulateChecked) {
                IsSimulateChecked = false;
            }

            bool gaugeConnected = false;
            #region Run ConnectGaugeIP        	
            try
            {
                // Exceptions from the IP connect are logged and treated as a failed connection,
                // which then shows the connection-error popup.
                gaugeConnected = await Task.Run(()  => GaugeConnectionManager.ConnectGaugeIp(VMStrings.DM32HotspotIpAddress));
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync - EXCEPTION: {ex}");
                gaugeConnected = false;
            }

            App.LogDebugMessage($"{CLASSNAME}.InternalConnectToDm32HotspotGaugeAsync - Gauge connection complete. Setting ConnectingToGauge to false.");
            ConnectingToGauge = false;

            if (!gaugeConnected)
            {
                // Only a failure shows a popup; success updates state through
                // UpdateFoundGaugeProperties.
                OnStartShowPopup(PopupEventArgsTarget.ConnectionErrorPopup);
            }

            CheckSetDeviceSelectionEnabled();
            CheckSetRangeSelectionEnabled();
            #endregion

            // On success the manager's ActiveGauge becomes ConnectedGauge; on failure
            // UpdateFoundGaugeProperties ignores the gauge argument and reports from the
            // live-gauge count.
            UpdateFoundGaugeProperties(true, gaugeConnected, GaugeConnectionManager.ActiveGauge);
        }
        #endregion

        /// <summary>
        /// Returns the label of the chosen button; callers compare it with VMStrings.ConnectAnyway,
        /// so any other result counts as declining.
        /// </summary>
        private async Task<string> ShowDifferentGaugeWarningDialogAsync()
        {
            return await App.ShowMessageAsync(VMStrings.TestWasStartedWithDiferentGauge, DialogStrings.Warning, new DialogCommand(VMStrings.ConnectAnyway), new DialogCommand(VMStrings.DontConnect), null);
        }

        #region Connect to a gauge we're simulating
        /// <summary>
        /// Turning simulation on disposes every real gauge, connects a SimulatedDM32Gauge whose
        /// serial is the SIMULATED string (with X appended on DM32X Android) and announces the new
        /// state; turning it off looks up that serial, disconnects and disposes it. Either way the
        /// message is then applied locally by SetGaugeSimulationState.
        /// </summary>
        internal async Task ToggleGaugeSimulationAsync(bool isActive)
        {
            App.LogDebugMessage($"{CLASSNAME}.ToggleGaugeSimulation(isActive:{isActive}).");
            GaugeSimulateStateMessage msg = null;
            var simSerialNumber = App.IsDM32XAndroid ? App.AppStrings.EquipmentSetup.SIMULATED + "X" : App.AppStrings.EquipmentSetup.SIMULATED;
            if (isActive)
            {
                App.LogDebugMessage($"{CLASSNAME}.ToggleGaugeSimulation - Simulated gauge activated. Disposing existing gauges.");

                GaugeConnectionManager.DisposeAllGauges();
                SelectedFoundGauge = null;

                var simulatedGauge = new SimulatedDM32Gauge(simSerialNumber);
                ConnectingToGauge = true;

                // Run connect in task thread
                await Task.Run(() => GaugeConnectionManager.ConnectGauge(simulatedGauge));

                ConnectingToGauge = false;

                msg = new GaugeSimulateStateMessage(true, simulatedGauge);
            }
            else
            {
                // find the simulated gauge
                var g = GaugeManager.FindGaugeBySerialNumber(simSerialNumber, false);
                if (g != null)
                {
                    GaugeManager.DisconnectGauge(g);
                    g.Dispose();
                }
                msg = new GaugeSimulateStateMessage(false, null);
            }

            if (msg != null)
            {
                // MvvmLight's Messenger delivers synchronously, so other recipients have handled
                // the message before SetGaugeSimulationState runs here.
                MessengerInstance.Send(msg);
                SetGaugeSimulationState(msg);
            }
        }

        /// <summary>
        /// Mirrors the simulation state into the selection. On start the simulated gauge becomes
        /// ConnectedGauge and a device is chosen: from the selected saved fan's id when that fan
        /// has a Model, otherwise from a temporary fan (serial SIMULATED, Model 200) with device id
        /// 1. The gauge is then set to that device and its reported range is selected.
        /// </summary>
        private void SetGaugeSimulationState(GaugeSimulateStateMessage msg)
        {
            var tempFan = new DisplayableDoorFan
            {
                SerialNumber = VMStrings.SIMULATED,
                Model = "200"
            };

            if (msg.Simulating)
            {
                if (msg.Gauge != null)
                {
                    ConnectedGauge = msg.Gauge;
                    ConnectedGauge.GetDeviceIndex();

                    int savedFanId = 0;
                    Device device = null;
                    // If TryGetSelsatoFanId fails, device stays null, so a selected fan with a
                    // Model but no readable id selects no device and no range.
                    if (SelectedSavedDoorFan != null && SelectedSavedDoorFan.TryGetSelsatoFanId(out savedFanId))
                    {
                        device = DM32ManagerBase.GetDeviceForFirmware(savedFanId, ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                    }

                    if (SelectedSavedDoorFan != null && !string.IsNullOrEmpty(SelectedSavedDoorFan.Model))
                    {
                        if (device != null)
                        {
                            SelectedDevice = device;
                        }
                    }
                    else
                    {
                        // The temporary fan is added on the UI thread and selected immediately,
                        // which runs SelectedSavedDoorFanChanged before the device is assigned on
                        // the next lines.
                        DispatcherHelper.CheckBeginInvokeOnUI(() => MyDoorFans.Add(tempFan));
                        SelectedSavedDoorFan = tempFan;
                        device = DM32ManagerBase.GetDeviceForFirmware(1, ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                        SelectedDevice = device;
                    }

                    if (device != null)
                    {
                        ConnectedGauge.SetDeviceIndex(device.ID);
                        int rangeIndex = ConnectedGauge.GetRangeIndex();
                        Range foundRange = device.FindRange(rangeIndex);
                        SelectedRange = foundRange;
                    }
                }
            }
            else
            {
                if (MyDoorFans.Contains(tempFan))
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => MyDoorFans.Remove(tempFan));
                }

                // On stop only a simulated ConnectedGauge is cleared; a real gauge connected
                // meanwhile is kept.
                if (ConnectedGauge != null && ConnectedGauge.GetType() == typeof(SimulatedDM32Gauge))
                {
                    ConnectedGauge = null;
                }
            }

            CheckSetDeviceSelectionEnabled();
            CheckSetRangeSelectionEnabled();

            // The simulated gauge is reported as connected; if AutoTestVM.ActiveSimulatedGauge is
            // still null at this point, UpdateFoundGaugeProperties takes its not-connected branch
            // and clears ConnectedGauge, device and range.
            if (msg.Simulating)
            {
                UpdateFoundGaugeProperties(false, true, AutoTestVM.ActiveSimulatedGauge);
                return;
            }
            // Stopping reports not connected, which also clears SelectedDevice and SelectedRange.
            UpdateFoundGaugeProperties(false, false);
        }
        #endregion

        #region Connect to DM32
        /// <summary>
        /// Clears gauge collection and finds connected gauge, and starts gauge communications
        /// </summary>
        internal async Task<bool> ConnectFoundGaugeAsync()
        {
            // Serializes the found-gauge connect with the other connect paths and hands back its
            // result.
            bool gaugeConnected = false;
            try
            {
                await _connectSemaphore.WaitAsync();
                gaugeConnected = await InternalConnectFoundGaugeAsync();
            }
            finally
            {
                if (_connectSemaphore.CurrentCount < 1)
                    _connectSemaphore.Release();
            }
            return gaugeConnected;
        }

        /// <summary>
        /// Connects the gauge picked in SelectedFoundGauge. Only a ConnectionName that matches
        /// ipRegex leads to a connect attempt; any other returns false without changing state. A
        /// failed connect clears the pick, shows the connection-error popup and clears
        /// ConnectedGauge, SelectedDevice and SelectedRange.
        /// </summary>
        internal async Task<bool> InternalConnectFoundGaugeAsync()
        {
            var sn = SelectedFoundGauge != null ? SelectedFoundGauge.SerialNumber : "null";
            App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync(gauge:{sn})");

            #region If no SelectedFoundGauge or still connecting, return
            if (SelectedFoundGauge == null || ConnectingToGauge)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync - SelectedFoundGauge is null or ConnectingToGauge is true. Exiting.");
                return false;
            }
            #endregion

            #region If already connected, set ConnectedGauge and return
            // An already connected pick is adopted without the test-serial check and without
            // setting the display lock.
            if (SelectedFoundGauge.IsConnected)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync - gauge already connected");
                ConnectedGauge = SelectedFoundGauge;
                return SelectedFoundGauge.IsConnected;
            }
            #endregion

            #region Handle normal IP address for non-hotspot connected gauge
            if (ipRegex.Match(SelectedFoundGauge.ConnectionName).Success)
            {
                var autoTestInProgress = AutoTestVM.IsAutoTestInProgress();
                var autoTestGaugeSerial = AutoTestVM.AutoTest?.ActiveGaugeSerialNumber;
                if (autoTestInProgress && autoTestGaugeSerial != null && autoTestGaugeSerial != SelectedFoundGauge.SerialNumber)
                {
                    string result = await ShowDifferentGaugeWarningDialogAsync();
                    if (result == VMStrings.ConnectAnyway)
                    {
                        await AutoTestVM.StopTestAsync(true);
                        CheckSetDeviceSelectionEnabled();
                        CheckSetRangeSelectionEnabled();
                    }
                    else
                    {
                        return false;
                    }
                }

                App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync - Connecting to gauge. Setting ConnectingToGauge to true.");
                ConnectingToGauge = true;
                if (IsSimulateChecked)
				{
                    IsSimulateChecked = false;
				}

                // Re-read here rather than reused from the check above; a gauge connected by this
                // point skips the connect call.
                bool gaugeConnected = SelectedFoundGauge.IsConnected;
                if (!gaugeConnected)
                {
                    #region Run ConnectGauge
                    try
                    {
                        gaugeConnected = await Task.Run(() => GaugeConnectionManager.ConnectGauge(SelectedFoundGauge));
                    }
                    catch (Exception ex)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync - EXCEPTION: {ex}");
                        gaugeConnected = false;
                    }
                    #endregion
                }

                App.LogDebugMessage($"{CLASSNAME}.InternalConnectFoundGaugeAsync - Gauge connection complete. Setting ConnectingToGauge to false.");
                ConnectingToGauge = false;

                CheckSetDeviceSelectionEnabled();
                CheckSetRangeSelectionEnabled();

                if (gaugeConnected)
                {
                    // ConnectedGauge takes the manager's ActiveGauge rather than
                    // SelectedFoundGauge, so it reflects whichever gauge GaugeConnectionManager
                    // reports as active after the connect.
                    ConnectedGauge = GaugeConnectionManager.ActiveGauge;
                    NoGaugesFound = false;
                    MultipleGaugesFound = false;
                    FoundGaugeConnectionStatusText = "";

                    // On this path DM32X gauges do not get the display lock; other gauges get it
                    // unless the current test is Canceled, and a null test also counts as not
                    // canceled.
                    if (!ConnectedGauge.IsDM32X)
                    {
                        #region Set display lock to true if we didn't cancel test before starting 
                        if (AutoTestVM.AutoTest?.State != AutoTestState.Canceled)
                        {
                            ConnectedGauge.SetDisplayLock(true);
                        }
                        #endregion
                    }
                    return true;
                }
                else
                {
                    SelectedFoundGauge = null;
                    string status = "";
                    if (App.IsDM32XAndroid)
                    {
                        status = VMStrings.NotConnectedDM32X;
                    }
                    else
                    {
                        status = VMStrings.NotConnectedSearchAgain;
                    }
                    FoundGaugeConnectionStatusText = status;

                    OnStartShowPopup(PopupEventArgsTarget.ConnectionErrorPopup);

                    // Clearing ConnectedGauge posts PopulateSavedEquipmentAsync, and clearing
                    // SelectedDevice already clears SelectedRange through SelectedDeviceChanged,
                    // so the last assignment finds nothing to change.
                    ConnectedGauge = null;
                    SelectedDevice = null;
                    SelectedRange = null;
                    return false;
                }
            }
            #endregion

            // ConnectionNames that are not IP addresses end here with no message and no state
            // change.
            return false;
        }
        #endregion // Connect to DM32

        #region Auto connect gauge
        internal async Task AutoConnectGaugeAsync()
        {
            // No preferences: discovery will then connect automatically only when exactly one
            // gauge is found.
            await InternalAutoConnectGaugeAsync(null, null);
        }

        private void ConnectDM32XLocalHost()
        {
        }

        /// <summary>
        /// Requires both preferences; empty strings are rejected as well as null, with
        /// ArgumentNullException in both cases.
        /// </summary>
        internal async Task AutoConnectGaugeAsync(string preferredIPAddress, string preferredGaugeSerial)
        {
            if (string.IsNullOrEmpty(preferredIPAddress))
                throw new ArgumentNullException(nameof(preferredIPAddress));

            if (string.IsNullOrEmpty(preferredGaugeSerial))
                throw new ArgumentNullException(nameof(preferredGaugeSerial));

            await InternalAutoConnectGaugeAsync(preferredIPAddress, preferredGaugeSerial);
        }

        /// <summary>
        /// Chooses the connect path: DM32X Android returns after ConnectDM32XLocalHost, a
        /// gauge-hotspot network uses the fixed-IP hotspot connect, and otherwise discovery runs
        /// with the preferences only when both are non-null. Nothing happens while discovery is
        /// running or while the manager reports a gauge connected or reconnecting.
        /// </summary>
        private async Task InternalAutoConnectGaugeAsync(string preferredIPAddress = null, string preferredGaugeSerial = null)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalAutoConnectGaugeAsync(preferredIPAddress:{preferredIPAddress}, preferredGaugeSerial:{preferredGaugeSerial})");
            if (App.IsDM32XAndroid)
            {
                ConnectDM32XLocalHost();
                return;
            }

            if (DiscoveringGauges)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalAutoConnectGaugeAsync - DiscoveringGauges is true. Aborting.");
                return;
            }

            if (GaugeConnectionManager.IsGaugeConnected || GaugeConnectionManager.IsGaugeReconnecting)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalAutoConnectGaugeAsync - Gauge already connected. Aborting.");
                return;
            }

            // Status flags are cleared before the attempt; the chosen path sets them again through
            // UpdateFoundGaugeProperties when it finishes.
            NoGaugesFound = false;
            MultipleGaugesFound = false;
            FoundGaugeConnectionStatusText = string.Empty;

            if (IsConnectedToGaugeWifi)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalAutoConnectGaugeAsync - Connected to DM32 Wifi hotspot. Calling ConnectToDm32HotspotGaugeAsync().");
                await ConnectToDm32HotspotGaugeAsync();
            }
            else if (preferredIPAddress != null && preferredGaugeSerial != null)
            {
                await FindConnectSingleGaugeAsync(preferredIPAddress, preferredGaugeSerial);
            }
            else
            {
                await FindConnectSingleGaugeAsync();
            }
        }
        #endregion

        #region Check network
        /// <summary>
        /// Runs InternalCheckNetworkAsync while holding _netUpdateSemaphore, releases it before any
        /// auto-connect, and clears IsCheckingNetwork in the finally block. Exceptions are logged
        /// and not rethrown, which matters because the constructor starts this without awaiting it.
        /// </summary>
        private async Task CheckNetworkAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.CheckNetworkAsync - Starting");
            try
            {
                await _netUpdateSemaphore.WaitAsync();

                bool doGaugeConnect = await InternalCheckNetworkAsync();
                // Released before auto-connecting because the connect paths wait on this semaphore
                // when IsCheckingNetwork is set; holding it across the call would make them wait
                // for this method itself.
                if (_netUpdateSemaphore.CurrentCount < 1)
                    _netUpdateSemaphore.Release();

                if (doGaugeConnect)
                {
                    await AutoConnectGaugeAsync();
                }
            }
            catch (SemaphoreFullException)
            {
                // This exception means that the sempaphore was at max for some reason.
                App.LogDebugMessage($"{CLASSNAME}.CheckNetworkAsync - Semaphore is full.");
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.CheckNetworkAsync - EXCEPTION CAUGHT: {ex}");
            }
            finally
            {
                // The count check keeps the semaphore from being released a second time after the
                // early release above.
                if (_netUpdateSemaphore.CurrentCount < 1)
                    _netUpdateSemaphore.Release();

                IsCheckingNetwork = false;
            }
            App.LogDebugMessage($"{CLASSNAME}.CheckNetworkAsync - Finished");
        }

        /// <summary>
        /// Returns whether the caller should auto-connect. On DM32X Android the result is always
        /// true. Off the listed pages it returns at once; otherwise it reads the network name and
        /// IP, derives the hotspot state, and on a change pauses a running test, may dispose all
        /// gauges, stores the new values and may request discovery.
        /// </summary>
        private async Task<bool> InternalCheckNetworkAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Starting");

            string currentPageKey = string.Empty;
            bool doGaugeConnect = false;

            #region If running on DM32X, connect to the local gauge
            // On DM32X the stored network values are refreshed up front, and both change-handling
            // blocks below skip their work through their own DM32X checks.
            if (App.IsDM32XAndroid)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Running on DM32X, setting doGaugeConnect to true.");
                doGaugeConnect = true;
                IsConnectedToGaugeWifi = false;
                GaugeHotSpotSerialNumber = "";
                CurrentNetworkName = UpdateNetworkStatusText();
                CurrentIPAddress = App.GetWiFiIPAddress();
                MultipleGaugesFound = false;
                IsCheckingNetwork = false;
            }
            #endregion

            // Get current page key
            if (_navigationService != null)
            {
                try
                {
                    // A failure to read the key leaves it empty, which fails the page check below
                    // and ends the method.
                    currentPageKey = _navigationService.CurrentPageKey;
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Couldn't get _navigationService.CurrentPageKey property: {ex.Message}");
                }
            }
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - _navigationService is null. Can't get currentPageKey.");
            }

            #region If not on equipment setup page or test page, return			
            // Network changes are acted on only on the equipment-setup, test and results pages;
            // example: on the UserProfile page the method returns doGaugeConnect unchanged, false
            // or, on DM32X, true.
            if (currentPageKey != "AutoTestEquipmentSetup"
                && currentPageKey != "SinglePointAutoTest"
                && currentPageKey != "RepeatedSinglePointAutoTest"
                && currentPageKey != "MultiPointAutoTest"
                && currentPageKey != "AutoTestResults")
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - currentPageKey: '{currentPageKey}'. Not in AutoTestEquipmentSetup or test page. Aborting.");
                return doGaugeConnect;
            }
            #endregion

            // Captured before any disposal below, so the auto-connect decision reflects the
            // connection from before this check.
            bool wasGaugeConnected = GaugeConnectionManager.IsGaugeConnected;
            // Raises IsBusy with the checking-network message for the rest of the check, including
            // the 2-second delay.
            IsCheckingNetwork = true;
            string networkName = UpdateNetworkStatusText();
            App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - networkName = {networkName}");

            string ipAddress = App.GetWiFiIPAddress();
            App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - ipAddress = '{ipAddress}'.");

            // Check DM32 hotspot wifi
            if (networkName.StartsWith("DM32-4"))
            {
                IsConnectedToGaugeWifi = true;
                var networkNameClean = networkName.Trim('"');
                // Takes the six characters after the first dash of the name with quotes trimmed;
                // example: "DM32-412345" gives "412345". Fewer than six characters after the dash
                // make Substring throw, which CheckNetworkAsync catches and logs.
                GaugeHotSpotSerialNumber = networkNameClean.Substring(networkNameClean.IndexOf("-") + 1, 6);
            }
            else
            {
                IsConnectedToGaugeWifi = false;
                GaugeHotSpotSerialNumber = "";
            }

            #region If network name or IP address changed, update NetworkStatusText, CurrentNetworkName, CurrentIPAddress
            // Compared with the values from the previous check or the constructor, so the first
            // check after start-up usually finds no change.
            bool networkChanged = (networkName != CurrentNetworkName);
            bool ipAddressChanged = (ipAddress != CurrentIPAddress);
            if (networkChanged || ipAddressChanged)
            {
                if (networkChanged)
                    App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Detected network change. REASON: Network name Changed.");

                if (ipAddressChanged)
                    App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Detected network change. REASON: IP address changed.");

                // A running test is paused before any gauges are disposed below.
                if (AutoTestVM.IsAutoTestInProgress())
                {
                    await AutoTestVM.PauseTestAsync();
                }

                #region Gauge disconnect
                if (!App.IsDM32XAndroid)
                {
                    // Only clear the gauge collection if we're not connected to a DM32 Wifi hotspot,  or if there's been a complete network change.
                    // Only change out the gauges if we've completely removed them 
                    // from their hosting IP address range, not just a DHCP IP change.
                    bool clearCollection = true;
                    // On a gauge hotspot the gauges are kept when the previous name starts with
                    // the first 11 characters of the new one; example: "DM32-412345" before and
                    // after, with only the IP changed, keeps the connection. A name shorter than
                    // 11 characters makes Substring throw.
                    if (IsConnectedToGaugeWifi)
                    {
                        // were on a dm32 wifi hotspot
                        var networkNameSub = networkName.Substring(0, 11);

                        // make sure we were connected to the same dm32 wireless hotspot
                        if (CurrentNetworkName.StartsWith(networkNameSub))
                        {
                            App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Network name changed, but on same DM32 wifi hotspot. Not clearing gauge connection.");
                            clearCollection = false;
                        }
                    }
                    if (clearCollection)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Clearing gauge collection.");
                        // Disposing every gauge also sets NoGaugesFound, so the view shows the
                        // no-gauge state until discovery runs again.
                        GaugeConnectionManager.DisposeAllGauges();
                        SelectedFoundGauge = null;
                        NoGaugesFound = true;
                        MultipleGaugesFound = false;
                    }
                }
                #endregion

                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - _currentNetworkName was '{CurrentNetworkName}'.");
                // Stored only after the hotspot comparison above, which needs the previous name.
                CurrentNetworkName = networkName;
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - _currentNetworkName changed to '{networkName}'.");

                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - _currentWifiIPAddress was: '{CurrentIPAddress}'.");
                CurrentIPAddress = ipAddress;
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - _currentWifiIPAddress changed to: '{CurrentIPAddress}'.");

                #region Gauge Discovery If required
                if (!App.IsDM32XAndroid)
                {
                    // Example: a network change during a paused test stores the new values but
                    // returns false, because the test has left NotStarted.
                    bool testNotStarted = AutoTestVM.AutoTest == null || AutoTestVM.AutoTest.State == AutoTestState.NotStarted;
                    bool networkChangeOk = !string.IsNullOrEmpty(networkName) && networkName != VMStrings.NoInternet;
                    bool wifiIPAddressOk = !string.IsNullOrEmpty(ipAddress);

                    if (testNotStarted && !wasGaugeConnected && networkChangeOk && wifiIPAddressOk)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - testNotStarted:{testNotStarted}, wasConnected:{wasGaugeConnected}, networkNameValid:{networkChangeOk}, wifiIPAddressValid:{wifiIPAddressOk}. Finding gauge.");
                        // IsCheckingNetwork stays true, and the busy message keeps reading
                        // checking network, during this 2-second wait before the caller starts
                        // discovery.
                        await Task.Delay(2000);

                        doGaugeConnect = true;
                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - testNotStarted:{testNotStarted}, wasConnected:{wasGaugeConnected}, networkNameValid:{networkChangeOk}, wifiIPAddressValid:{wifiIPAddressOk}. Not finding gauge.");
                    }
                }
                #endregion
            }
            #endregion
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - No network change detected.");
            }

            IsCheckingNetwork = false;

            App.LogDebugMessage($"{CLASSNAME}.InternalCheckNetworkAsync - Returning {doGaugeConnect}");
            return doGaugeConnect;
        }

        /// <summary>
        /// Updates network status text with status of current network connection, internet, and dm32 mobile hotspot (android only)
        /// </summary>
        /// <returns>The network name.</returns>
        internal string UpdateNetworkStatusText()
        {
            // Builds the status text from the network name, the online flag and the mobile-hotspot
            // flag, posts it and the hotspot flag to the UI thread, and returns the raw network
            // name, possibly null or empty, for callers to compare. Example: name "Office" while
            // offline gives the using-network label, then "Office", then the no-internet label in
            // parentheses.
            string networkStatus;
            App.LogDebugMessage($"{CLASSNAME}.UpdateNetworkStatusText()");
            string networkName = App.GetNetworkName();
            var isMobileHotspotEnabled = App.IsMobileHotspotEnabled();

            #region Determine network string

            #region Ask if app is online or not
            bool appIsOnline = App.IsOnline;
            #endregion

            if (!string.IsNullOrEmpty(networkName))
            {
                networkStatus = appIsOnline
                    ? $"{VMStrings.UsingNetwork}: {networkName}"
                    : $"{VMStrings.UsingNetwork}: {networkName} ({VMStrings.NoInternet})";

                if (isMobileHotspotEnabled)
                {
                    // The hotspot note is appended unless the name already contains "Hotspot
                    // active".
                    if (isMobileHotspotEnabled && !networkName.Contains("Hotspot active"))
                    {
                        networkStatus += " - Hotspot active. Tap to go to settings.";
                    }
                }
            }
            else
            {
                // With no network name the not-connected text replaces the whole status, and the
                // hotspot note is not added.
                networkStatus = VMStrings.NotConnected;
            }
            #endregion

            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                IsMobileHotspotEnabled = isMobileHotspotEnabled;
                NetworkStatusText = networkStatus;
            });
            // The logged NetworkStatusText can still be the old value, because the assignment
            // above may be queued on the UI thread.
            App.LogDebugMessage($"{CLASSNAME}.UpdateNetworkStatusText - NetworkStatusText set to: '{NetworkStatusText}', returning networkName: '{networkName}'");
            return networkName;
        }

        private async Task OnlineStatusChangedMessageReceivedAsync()
        {
            // Handler for OnlineStatusMessage; uses the same page filter as the network check,
            // then shows the checking text, sets IsBusy, waits 2.5 seconds and runs
            // CheckNetworkAsync.
            App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChangedMessageReceivedAsync() - Starting");

            string currentPageKey = string.Empty;
            if (_navigationService != null)
            {
                try
                {
                    currentPageKey = _navigationService.CurrentPageKey;
                }
                catch (Exception ex)
                {
                    App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChangedMessageReceivedAsync - Couldn't get CurrentPageKey property: {ex.Message}");
                }
            }
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChangedMessageReceivedAsync - _navigationService is null. Can't get currentPageKey.");
            }

            #region If not on equipment setup page or test page, return			
            if (currentPageKey != "AutoTestEquipmentSetup"
                && currentPageKey != "SinglePointAutoTest"
                && currentPageKey != "RepeatedSinglePointAutoTest"
                && currentPageKey != "MultiPointAutoTest"
                && currentPageKey != "AutoTestResults")
            {
                App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChangedMessageReceivedAsync - currentPageKey: '{currentPageKey}'. Not in AutoTestEquipmentSetup or test page. Aborting.");
                return;
            }
            #endregion

            #region Update the network status and set busy to true
            // Set directly; CheckSetIsBusy overwrites IsBusy and BusyMessage the next time any
            // busy flag changes, and CheckNetworkAsync clears IsCheckingNetwork when it ends.
            NetworkStatusText = VMStrings.CheckingNetwork;
            IsBusy = true;
            #endregion

            // Wait for 2.5 seconds to allow network to connect or disconnect, then update network status
            await Task.Delay(2500).ConfigureAwait(false);

            // ConfigureAwait(false) above means this continues on a thread-pool thread; the
            // property setters it reaches post their notifications to the UI thread.
            await CheckNetworkAsync();

            App.LogDebugMessage($"{CLASSNAME}.OnlineStatusChangedMessageReceivedAsync - Finished");
        }
        #endregion

        #region OnViewLoaded Methods

        internal async Task OnViewLoadedAsync(bool skipAutoConnect = false)
        {
            App.LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Started");
            // Reentrancy guard: a second call while loading returns at once, and the finally
            // clears the flag even when the inner work throws; those exceptions are logged and
            // swallowed.
            if (this.IsViewLoading)
            {
                App.LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - IsViewLoading is true. Aborting.");
                return;
            }

            this.IsViewLoading = true;

            try
            {
                await InternalOnViewLoadedAsync(skipAutoConnect);
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - EXCEPTION CAUGHT in InternalOnViewLoadedAsync: {ex}");
            }
            finally
            {
                IsViewLoading = false;
            }
            App.LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Finished");
        }

        /// <summary>
        /// Order matters: fans are populated before the connection state is read, so
        /// SetSelectedEquipmentAsync can match the gauge's device index to a saved fan; validation
        /// follows, then a network check, and last, unless skipAutoConnect is true, the
        /// auto-connect.
        /// </summary>
        private async Task InternalOnViewLoadedAsync(bool skipAutoConnect = false)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalOnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Started");
            #region Populate saved door fans
            await PopulateSavedEquipmentAsync();
            #endregion

            #region Update gauge connection state
            await GetGaugeConnectionStateAsync();
            #endregion

            ValidateEquipmentSetup();
            CheckSetDeviceSelectionEnabled();
            CheckSetRangeSelectionEnabled();

            // Skipped while a network check is already running; that check clears
            // IsCheckingNetwork when it finishes.
            if (!IsCheckingNetwork)
            {
                await CheckNetworkAsync();
            }

            #region Find connect single gauge if needed
            if (!skipAutoConnect)
            {
                // The IP is read again here; the hotspot address is used when Wi-Fi has none, and
                // with neither, with a test started or with several gauges already listed, no
                // gauge is connected.
                bool testNotStarted = AutoTestVM.AutoTest == null || AutoTestVM.AutoTest.State == AutoTestState.NotStarted;

                CurrentIPAddress = App.GetWiFiIPAddress();
                if (string.IsNullOrEmpty(CurrentIPAddress))
                {
                    var hotspotAddr = App.GetHotSpotIPAddress();
                    if (!string.IsNullOrEmpty(hotspotAddr))
                    {
                        CurrentIPAddress = hotspotAddr;
                    }
                }
               
                App.LogDebugMessage($"{CLASSNAME}.InternalOnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - _currentWifiIPAddress set to: {CurrentIPAddress}");
                if (testNotStarted && !MultipleGaugesFound && !string.IsNullOrEmpty(CurrentIPAddress))
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalOnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Test not started, multiple gauges not found, and wifi address is ok. Auto-connecting to gauge.");
                    await AutoConnectGaugeAsync();
                }
                else
                {
                    App.LogDebugMessage($"{CLASSNAME}.InternalOnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Not connecting to gauge.");
                }
            }
            #endregion

            App.LogDebugMessage($"{CLASSNAME}.InternalOnViewLoadedAsync(skipAutoConnect:{skipAutoConnect}) - Finished");
        }
        #endregion

        #region Gauge connection status changed
        /// <summary>
        /// Updates Gauge status popup messages & properties if needed based on gauge connection state change
        /// </summary>
        internal async Task GaugeConnectionChangedAsync()
        {
            // Handler for GaugeConnectionStateChangedMessage; ignored while the app is suspended
            // or the auto test waits for a pause to complete, otherwise it re-reads the connection
            // state.
            App.LogDebugMessage($"{CLASSNAME}.GaugeConnectionChanged - Started");
            #region Check to make sure app isn't suspended and AutoTest thinks it's ready to pause
            if (App.IsSuspended || AutoTestVM.WaitingForPauseComplete)
            {
                if (App.IsSuspended)
                {
                    App.LogDebugMessage($"{CLASSNAME}.GaugeConnectionChanged - App is suspended. Returning.");
                }
                else
                {
                    App.LogDebugMessage($"{CLASSNAME}.GaugeConnectionChanged - AutoTest is waiting for pause to complete. Returning.");
                }
                return;
            }
            #endregion

            await GetGaugeConnectionStateAsync();

            App.LogDebugMessage($"{CLASSNAME}.GaugeConnectionChanged - Finished");
        }
        #endregion

        #region Saved door fans changed message received
        private async Task SavedDoorFansChangedAsync(SavedDoorFansChangedMessage msg)
        {
            try
            {
                // Door-fan change messages are applied one at a time; the release in finally is
                // unconditional because this wait is always entered first.
                await _updateDoorFansSemaphore.WaitAsync();
                await InternalSavedDoorFansChangedAsync(msg);
            }
            finally
            { 
                _updateDoorFansSemaphore.Release();
            }
        }

        /// <summary>
        /// Rejects a null gauge, a negative device id, and device id 24 on a gauge whose
        /// IsDM32WifiRevG is set; everything else passes, e.g. id 24 on any other gauge.
        /// </summary>
        private bool IsGaugeCompatibleWithDevice(IDMGauge gauge, int deviceID)
        {
            if (gauge == null || deviceID < 0)
                return false;

            if (gauge.IsDM32WifiRevG && deviceID == 24)
                return false;

            return true;
        }

        /// <summary>
        /// Applies one add, delete or update to MyDoorFans, then restores the previous selection by
        /// id or picks a fallback.
        /// </summary>
        private async Task InternalSavedDoorFansChangedAsync(SavedDoorFansChangedMessage msg)
        {
            App.LogDebugMessage($"{CLASSNAME}.SavedDoorFansChanged()");

            // store the currently selected fan before crud ops 
            string selectedSavedDoorFanId = SelectedSavedDoorFan?.Id;

            switch (msg.ChangeType)
            {
                case SavedDataChangeType.Add:                    
                    // The flow equation is loaded before the fan is added, so the list entry
                    // already carries it.
                    await LoadCurrentFlowEPFanAsync(msg.DoorFan);
                    // Changes are posted to the UI thread and made under a lock on MyDoorFans, the
                    // same lock taken for the selection lookup below; when this runs off the UI
                    // thread the change may still be queued when that lookup runs.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => { lock (MyDoorFans) MyDoorFans.Add(msg.DoorFan); });                    
                    break;
                case SavedDataChangeType.Delete:
                    var delete = MyDoorFans.FirstOrDefault(d => d.Id == msg.DoorFan.Id);
                    if (delete != null)
                    {
                        DispatcherHelper.CheckBeginInvokeOnUI(() => { lock (MyDoorFans) MyDoorFans.Remove(delete); });
                    }
                    break;
                case SavedDataChangeType.Update:
                    #region Update MyDoorFans
                    var update = MyDoorFans.FirstOrDefault(d => d.Id == msg.DoorFan.Id);
                    if (update != null)
                    {
                        // The index is read before removal so the updated fan is reinserted at the
                        // same position; example: updating the third fan removes index 2 and
                        // inserts the new object at index 2.
                        var updateIndex = MyDoorFans.IndexOf(update);
                        DispatcherHelper.CheckBeginInvokeOnUI(() => { lock (MyDoorFans) MyDoorFans.Remove(update); });
                        await LoadCurrentFlowEPFanAsync(msg.DoorFan);
                        DispatcherHelper.CheckBeginInvokeOnUI(() => { lock (MyDoorFans) MyDoorFans.Insert(updateIndex, msg.DoorFan); });
                    }
                    #endregion
                    break;
                default:
                    break;
            }

            #region Reset the selected equipment if needed
            // reselect the currently selected fan if it still exists
            if (!String.IsNullOrEmpty(selectedSavedDoorFanId))
            {
                DisplayableDoorFan fan = null;
                lock (MyDoorFans)
                {
                    fan = MyDoorFans.FirstOrDefault(f => f.Id == selectedSavedDoorFanId);
                }

                if (fan != null)
                {
                    this.SelectedSavedDoorFan = fan;
                }
            }

            // if not set, set it here
            if (SelectedSavedDoorFan == null)
            {
                SelectedSavedDoorFan = await GetSavedSelectedDoorFanAsync();

                if (SelectedSavedDoorFan == null)
                {
                    if (MyDoorFans.Count > 0)
                    {
                        SelectedSavedDoorFan = MyDoorFans[0];
                    }
                    else
                    {
                        SelectedSavedDoorFan = null;
                    }
                }
            }
            #endregion
        }

        private async Task<DisplayableDoorFan> GetSavedSelectedDoorFanAsync()
        {
            // Looks the preferred fan id up in MyDoorFans; returns null when preferences are
            // missing, hold no id, or name a fan that is not in the list.
            App.LogDebugMessage($"{CLASSNAME}.GetSavedSelectedDoorFanAsync()");
            DisplayableDoorFan savedFan = null;

            #region Get saved preferences and select door fan
            var prefs = await UserDataManager.GetUserPreferencesAsync();
            if (prefs?.SelectedFanId != null)
            {
                savedFan = MyDoorFans.FirstOrDefault(d => d.Id == prefs.SelectedFanId);
            }
            #endregion
            return savedFan;
        }

        private async Task<(DisplayableDoorFan doorfan, int doorFanId)> FindSavedSelectedDoorFanAsync(int doorFanId)
        {
            // Finds the first saved fan whose TryGetSelsatoFanId value equals the given gauge
            // device index, populating MyDoorFans first when it is empty. With no match it returns
            // (null, 0), so callers test the fan, not the id.
            App.LogDebugMessage($"{CLASSNAME}.FindSavedSelectedDoorFanAsync()");
            DisplayableDoorFan savedFan = null;
            var retrotecFanId = 0;

            if (this.MyDoorFans.Count == 0)
            {
                await this.PopulateSavedEquipmentAsync();
            }

            foreach (var d in this.MyDoorFans)
            {
                int tempFanId;
                if (d.TryGetSelsatoFanId(out tempFanId) && tempFanId == doorFanId)
                {
                    retrotecFanId = tempFanId;
                    savedFan = d;
                    break;
                }
            }

            return (savedFan, retrotecFanId);
        }

        private void SelectedSavedDoorFanChanged(DisplayableDoorFan selectedSavedFan)
        {
            #region If the selected fan is not null, select the corresponding Retrotec DoorFan object                
            // The fan is mapped to a Device only while a connected gauge exists; with no gauge the
            // device is left as it was, and a null fan clears device and range.
            if (ConnectedGauge != null && ConnectedGauge.IsConnected && selectedSavedFan != null)
            {
                int reFanId;
                selectedSavedFan.TryGetSelsatoFanId(out reFanId);

                var device = DM32ManagerBase.GetDeviceForFirmware(reFanId, ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                SelectedDevice = device;
            }
            #endregion
            else if (selectedSavedFan == null)
            {
                SelectedDevice = null;
                SelectedRange = null;
            }

            ValidateEquipmentSetup();

            #region Save the Id of the selected fan
            // Saving runs on the thread pool without being awaited, so its exceptions are not
            // observed here.
            Task.Run(async () =>
            {
                await this.SaveSelectedDoorFanIdAsync(selectedSavedFan);
            });
            #endregion
        }

        private async Task SaveSelectedDoorFanIdAsync(DisplayableDoorFan doorfan)
        {
            // Writes the id only for a signed-in user and only when it differs from the stored
            // one; a null fan is never saved, so clearing the selection keeps the last saved id.
            if (!string.IsNullOrEmpty(_azureService?.AuthenticatedUserId))
            {
                var prefs = await UserDataManager.GetUserPreferencesAsync();
                if (prefs != null && doorfan != null && prefs.SelectedFanId != doorfan.Id)
                {
                    prefs.SelectedFanId = doorfan.Id;
                    await UserDataManager.UpdateUserPreferencesAsync(prefs);
                }
            }
        }
        #endregion

        #region CRUD operations on SelectedDevice and SelectedRange
        /// <summary>
        /// Method that is called when a new Device is selected from the Devices collection in DM32Gauge.
        /// </summary>
        /// <param name="device">Device.</param>
        private void SelectedDeviceChanged(Device device)
        {
            // A null device clears the range and returns early, leaving RangeCollection and
            // TestEquipmentSelected as they were.
            if (device == null)
            {
                SelectedRange = null;
                return;
            }

            string deviceName = device.Name;
            App.LogDebugMessage($"{CLASSNAME}.SelectedDeviceChange(device: {deviceName})");

            #region Update RangeCollection with ranges received from gauge if change is valid 
            if (device.Ranges != null)
            {
                // A device with an empty Ranges list throws from inside the SelectedDevice setter,
                // so the exception reaches whoever assigned the property.
                if (device.Ranges.Count == 0)
                {
                    App.LogDebugMessage($"{CLASSNAME}.SelectedDeviceChange - EXCEPTION: Device conatins no Ranges");
                    throw new InvalidOperationException("Device conatins no Ranges");
                }

                // Ranges ending in D are left out of the picker list; SelectedRange below is taken
                // from device.Ranges or FindRange, not from RangeCollection.
                var applicableRanges = device.Ranges.Where(r => !r.Name.EndsWith("D")).ToList();
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    lock (_rangeCollectionLock)
                    {
                        RangeCollection.Clear();
                        foreach (var applicableRange in applicableRanges)
                        {
                            RangeCollection.Add(applicableRange);
                        }
                    }
                });

                if (ConnectedGauge != null)
                {
                    #region Update the gauge's Device index to match
                    // If the gauge is on another device it is switched and the first range is
                    // chosen; if it already matches, the gauge's current range is kept. Example:
                    // gauge on device 3 and device 5 picked gives SetDeviceIndex(5) and Ranges[0].
                    if (ConnectedGauge.GetDeviceIndex() != device.ID)
                    {
                        ConnectedGauge.SetDeviceIndex(device.ID);
                        SelectedRange = device.Ranges[0];
                    }
                    else
                    {
                        int gaugeRangeId = ConnectedGauge.GetRangeIndex(); // Get index of Range within device
                        Range foundRange = device.FindRange(gaugeRangeId);
                        SelectedRange = foundRange;
                    }
                    #endregion
                }
            }
            #endregion
            #region Empty RangeCollection
            else
            {
                // This clear runs on the calling thread under the lock, unlike the refill above,
                // which is posted to the UI thread.
                lock (_rangeCollectionLock)
                {
                    RangeCollection.Clear();
                }
            }
            #endregion

            // Reads the backing field; at this point device is known to be non-null, so only the
            // gauge decides the flag.
            if (device != null && _connectedGauge != null)
            {
                TestEquipmentSelected = true;
            }
            else
            {
                TestEquipmentSelected = false;
            }
        }

        /// <summary>
        /// Method which runs when the user selects a new Range from the Ranges collection.
        /// </summary>
        /// <param name="range">Range.</param>
        private void SelectedRangeChange(Range range)
        {
            // Writes the range index to the gauge only when it differs, re-validates and
            // broadcasts SelectedRangeChangedMessage; a null range is logged and nothing else
            // happens.
            string rangeName = range != null ? range.Name : "null";
            App.LogDebugMessage($"{CLASSNAME}.SelectedRangeChange(range: {rangeName})");

            #region If the selected range isn't null, update ActiveGauge with the proper unit changes and configurations
            if (range != null)
            {
                if (ConnectedGauge != null && ConnectedGauge.GetRangeIndex() != range.ID)
                {
                    ConnectedGauge.SetRangeIndex(range.ID);
                }

                ValidateEquipmentSetup();
                Messenger.Default.Send(new SelectedRangeChangedMessage());
            }
            #endregion
        }
        #endregion

        #region Method(s) to get device collection and verify deserialized resource paths
        private List<Device> GetDeviceCollectionFromGauge(IDMGauge gauge)
        {
            // Returns the device list for the gauge's firmware and DM32X flag, or an empty list
            // for a null gauge; it also clears device and range when there is no gauge or no saved
            // fan selected.
            string gaugeSerialNo = gauge != null ? gauge.SerialNumber : "null";
            App.LogDebugMessage($"{CLASSNAME}.GetDeviceCollectionFromGauge(gauge:{gaugeSerialNo})");

            var doorFans = new List<Device>();
            if (gauge == null)
            {
                SelectedDevice = null;
                SelectedRange = null;
            }
            else
            {
                #region Get device and range collection from gauge
                doorFans = DM32ManagerBase.GetDeviceList(gauge.FirmwareVersion, gauge.IsDM32X);
                #endregion

                #region If we have no stored doorfan, clear the equipment on test

                if (SelectedSavedDoorFan == null)
                {
                    SelectedDevice = null;
                    SelectedRange = null;
                } 
                #endregion
            }
            return doorFans;
        }
        #endregion

        #region Enable/disable selection of gauging device and selection of range (Device, Range)
        private bool RangeSelectionEnabled()
        {
            // Range changes are allowed whenever device changes are, with no test or a NotStarted
            // test, and during an in-progress or paused test only for a multi-point template;
            // example: a paused single-point test returns false, as do any other states.
            App.LogDebugMessage($"{CLASSNAME}.RangeSelectionEnabled()");
            if (IsDeviceSelectionEnabled) return true;

            if (AutoTestVM?.AutoTest != null)
            {
                if (AutoTestVM.AutoTest.State == AutoTestState.NotStarted) return true;

                if (AutoTestVM.AutoTest.State == AutoTestState.InProgressOrPaused)
                {
                    var template = AutoTestVM.AutoTestTemplate;
                    if (template == null) return false;
                    
                    return template.TestPointsType == TestPoints.MultiPoint;
                }
                return false;
            }
            return true;
        }

        private bool DeviceSelectionEnabled()
        {
            // Device changes are allowed with no test or a NotStarted test; every other test state
            // returns false.
            App.LogDebugMessage($"{CLASSNAME}.DeviceSelectionEnabled()");
            if (AutoTestVM?.AutoTest != null)
            {
                if (AutoTestVM.AutoTest.State == AutoTestState.NotStarted) return true;

                return false;
            }
            return true;
        }

        internal void CheckSetDeviceSelectionEnabled()
        {
            // RangeSelectionEnabled reads IsDeviceSelectionEnabled, so callers run this before
            // CheckSetRangeSelectionEnabled.
            IsDeviceSelectionEnabled = DeviceSelectionEnabled();
            App.LogDebugMessage($"{CLASSNAME}.CheckSetDeviceSelectionEnabled - IsDeviceSelectionEnabled set to {IsDeviceSelectionEnabled}");
        }

        internal void CheckSetRangeSelectionEnabled()
        {
            IsRangeSelectionEnabled = RangeSelectionEnabled();
            App.LogDebugMessage($"{CLASSNAME}.CheckSetRangeSelectionEnabled - IsRangeSelectionEnabled set to {IsRangeSelectionEnabled}");
        }
        #endregion

        #region Change device or range during test
        internal async Task<bool> ChangeDeviceDuringTestAsync()
        {
            // Asks before changing the device when a test is in progress or complete; OK stops and
            // resets the test and re-enables selection. Returns true only then; with no test or
            // after Cancel it returns false.
            var stopResetTest = false;
            // ask user if they're sure they want to reset the test
            if (this.AutoTestVM?.IsAutoTestInProgress() ?? false)
            {
                var selectedOption = await App.ShowMessageAsync(VMStrings.CannotChangeDeviceTestInProgress + Environment.NewLine + VMStrings.TapOkToClearDataChangeDevice,
                            VMStrings.TestInProgress,
                            new DialogCommand(DialogStrings.OK), new DialogCommand(DialogStrings.Cancel), null);
                if (selectedOption == DialogStrings.OK)
                {
                    stopResetTest = true;
                }
            }
            else if (this.AutoTestVM?.AutoTestComplete ?? false)
            {
                var selectedOption = await App.ShowMessageAsync(VMStrings.ChangingDeviceWillInvalidateTest + Environment.NewLine + VMStrings.TapOkToClearDataChangeDevice,
                            VMStrings.TestInProgress,
                            new DialogCommand(DialogStrings.OK), new DialogCommand(DialogStrings.Cancel), null);
                if (selectedOption == DialogStrings.OK)
                {
                    stopResetTest = true;
                }
            }

            if (stopResetTest)
            {
                // The test is stopped before Reset, and IsDeviceSelectionEnabled is set directly
                // rather than through CheckSetDeviceSelectionEnabled.
                await this.AutoTestVM.StopTestAsync(true);
                this.AutoTestVM.AutoTest.Reset(false, false);
                this.IsDeviceSelectionEnabled = true;
                this.CheckSetRangeSelectionEnabled();
            }
            return stopResetTest;
        }

        internal async Task<bool> ChangeRangeDuringTestAsync()
        {
            // When the test forbids range changes, OK stops and resets it; otherwise the test is
            // only paused. Returns true when range selection was enabled, and false when the user
            // cancels, leaving the test untouched.
            var changeRange = false;
            if (this.AutoTestVM?.IsRangeChangeDuringTestAllowed == false)
            {
                var selectedOption = await App.ShowMessageAsync(VMStrings.ThisTestRequiresSameConfiguration + Environment.NewLine + VMStrings.TapOkToClearDataChangeConfiguration,
                            DialogStrings.Warning,
                            new DialogCommand(DialogStrings.OK), new DialogCommand(DialogStrings.Cancel), null);
                if (selectedOption == DialogStrings.OK)
                {
                    await this.AutoTestVM.StopTestAsync(true);
                    this.AutoTestVM.AutoTest.Reset(false, false);
                    this.IsRangeSelectionEnabled = true;
                    changeRange = true;
                }
            }
            else
            {
                await this.AutoTestVM.PauseTestAsync();
                this.IsRangeSelectionEnabled = true;
                changeRange = true;
            }
            return changeRange;
        }
        #endregion

        #region Set the currently selected and validated selected equipment and fan
        private async Task SetSelectedEquipmentAsync()
        {
            // Rebuilds the selection from the gauge: finds the saved fan whose id matches the
            // gauge's device index, or falls back to the preferred fan, then sets the device from
            // that fan's id and the range from the gauge's range index. Exceptions are logged and
            // can leave the selection partly set.
            App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment()");

            if (ConnectedGauge != null)
            {
                try
                {
                    // Both indices are read before the fan is selected, because selecting it sets
                    // SelectedDevice, which can switch the gauge's device and reset its range to
                    // the first one.
                    int connectedGaugeDeviceId = ConnectedGauge.GetDeviceIndex();
                    int connectedRangeIndex = ConnectedGauge.GetRangeIndex();

                    App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Got device ID: {connectedGaugeDeviceId}");
                    App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Got range ID: {connectedRangeIndex}");

                    var (savedDoorFan, doorFanId) = await this.FindSavedSelectedDoorFanAsync(connectedGaugeDeviceId);
                    #region Retrieve the previously used SelectedSavedDoorFan
                    if (savedDoorFan != null)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Found {savedDoorFan.Model}, ID: {doorFanId}. Setting SelectedSavedDoorFan to this.");
                        SelectedSavedDoorFan = savedDoorFan;
                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Didn't find saved doorfan matching ID: {connectedGaugeDeviceId}, falling back to last used doorfan.");
                        SelectedSavedDoorFan = await GetSavedSelectedDoorFanAsync();
                    }
                    #endregion

                    #region select the proper devices and ranges                    
                    if (this.SelectedSavedDoorFan != null && this.ConnectedGauge != null)
                    {
                        // doorFanId is re-read from the selected fan because the fallback fan may
                        // differ from the one matched by device index.
                        this.SelectedSavedDoorFan.TryGetSelsatoFanId(out doorFanId);
                        App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Got back ID: {doorFanId} for SelectedSavedDoorFan.Setting SelectedSavedDevice based on that.");

                        SelectedDevice = DM32ManagerBase.GetDeviceForFirmware(doorFanId, ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                        // Restores the range the gauge reported at the start, overriding any
                        // first-range choice SelectedDeviceChanged made.
                        Range selectedRange = SelectedDevice.FindRange(connectedRangeIndex);
                        SelectedRange = selectedRange;
                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - SelectedSavedDoorFan is null, setting SelectedDevice & SelectedRange to null");
                        SelectedDevice = null;
                        SelectedRange = null;
                    }
                    #endregion
                }
                catch (Exception ex)
                {
                    App.LogAppException(ex, false);
                }
            }
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - ConnectedGauge is null, setting SelectedDevice & SelectedRange to null");
                SelectedDevice = null;
                SelectedRange = null;
            }
            var devName = SelectedDevice != null ? SelectedDevice.Name : "(null)";
            var rangeName = SelectedRange != null ? SelectedRange.Name : "(null)";
            App.LogDebugMessage($"{CLASSNAME}.SetSelectedEquipment - Completed. SelectedDevice: {devName}, SelectedRange: {rangeName}.");
        }

        /// <summary>
        /// Adds the flow EP fan and reloads the flow unit resource
        /// </summary>
        private async Task LoadCurrentFlowEPFanAsync(DisplayableDoorFan doorFan)
        {
            // Loads and unit-converts a fan's flow equation once; a fan that already has FlowEPFan
            // is skipped. If the current unit set or its flow unit is missing, that is logged and
            // the fan stays without a flow equation.
            if (doorFan.FlowEPFan == null)
            {
                var fan = await UserDataManager.GetCurrentFlowEPFanAsync(doorFan, true);
                if (UnitsManager.CurrentUnitSet?.FlowUnit == null)
                {
                    App.LogAppException(new Exception("UnitsManager.CurrentUnitSet?.FlowUnit is null: " + (UnitsManager.CurrentUnitSet == null).ToString() + " " + (UnitsManager.CurrentUnitSet?.FlowUnit == null).ToString()), false);
                    return;
                }
                if (fan != null)
                {
                    doorFan.FlowEPFan = new UnitConvertedFlowEPFan(fan, UnitsManager.CurrentUnitSet.FlowUnit);
                }
            }
        }
        #endregion

        #region Auto select required device
        private async Task AddAndSelectRequiredDeviceAsync()
        {
            // Exceptions from the required-device work are logged and not rethrown, so callers
            // continue with whatever selection resulted.
            try
            {
                await _selectRequiredDeviceSemaphore.WaitAsync();
                await InternalAddAndSelectRequiredDeviceAsync();
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{CLASSNAME}.AddAndSelectRequiredDeviceAsync - EXCEPTION: {ex}");
            }
            finally
            {
                _selectRequiredDeviceSemaphore.Release();
            }
        }

        private async Task InternalAddAndSelectRequiredDeviceAsync()
        {
            // For templates that require a device: resolves it for the connected gauge's firmware,
            // creates a saved fan for it if the user has none (serial NA, not editable), waits for
            // that fan to appear in MyDoorFans, selects it, and sets the gauge to the required
            // device with its current range.
            App.LogDebugMessage($"{CLASSNAME}.AddAndSelectRequiredDeviceAsync()");
            Device requiredDevice = null;
            if (ConnectedGauge != null)
            {
                requiredDevice = DM32ManagerBase.GetDeviceForFirmware(TestDataManager.Instance.Template.RequiredDeviceId, ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
            }
            if (requiredDevice != null)
            {
                // see if required door fan exists
                if (!await UserDataManager.DoorFanExists(requiredDevice.Name))
                {
                    // add required door fan
                    var df = new DisplayableDoorFan
                    {
                        Model = requiredDevice.Name,
                        SerialNumber = "NA",
                        Name = TestDataManager.Instance.Template.RequiredDeviceName,
                        IsEditAllowed = false
                    };
                    df.UpdateFlowParametersSourceText();

                    #region Set IsAddingRequiredDevice to true prior to adding door fan
                    // Turns on the busy overlay with the adding-required-device message while the
                    // fan is created.
                    IsAddingRequiredDevice = true;
                    #endregion

                    await App.Locator.UserProfile.AddUserDoorFanAsync(df.SerialNumber, df.Model, TestDataManager.Instance.Template.RequiredDeviceName);

                    #region Set IsAddingRequiredDevice to false after adding door fan
                    this.IsAddingRequiredDevice = false;
                    #endregion
                }

                // wait for the collection to change
                int whileCount = 0;
                // MyDoorFans is updated elsewhere, so the list is polled every 500 ms for up to 20
                // tries; if the fan never appears, the selection below finds nothing and sets
                // SelectedSavedDoorFan to null.
                while (!MyDoorFans.Any(d => d.Model == requiredDevice.Name) && whileCount < 20)
                {
                    await Task.Delay(500);
                    whileCount++;
                }

                #region Select door fan
                // select the required door fan
                if (SelectedSavedDoorFan?.Model != requiredDevice.Name)
                {
                    SelectedSavedDoorFan = MyDoorFans.FirstOrDefault(d => d.Model == requiredDevice.Name);
                }
                #endregion

                #region Select device and range
                if (ConnectedGauge != null)
                {
                    // The gauge's current device is compared by ID and switched only when
                    // different; it is then re-read from the gauge so SelectedDevice reflects what
                    // the gauge reports.
                    var dev = DM32ManagerBase.GetDeviceForFirmware(ConnectedGauge.GetDeviceIndex(), ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                    if (dev?.ID != requiredDevice.ID && ConnectedGauge != null)
                    {
                        ConnectedGauge.SetDeviceIndex(requiredDevice.ID);
                    }

                    dev = DM32ManagerBase.GetDeviceForFirmware(ConnectedGauge.GetDeviceIndex(), ConnectedGauge.FirmwareVersion, ConnectedGauge.IsDM32X);
                    if (dev != null)
                    {
                        SelectedDevice = dev;
                        // The range comes from the gauge and is left unchanged when FindRange
                        // finds none.
                        int rangeId = ConnectedGauge.GetRangeIndex(); // Get index of Range within device
                        Range foundRange = dev.FindRange(rangeId);
                        if (foundRange != null)
                        {
                            SelectedRange = foundRange;
                        }
                    }
                }
                #endregion
            }
            App.LogDebugMessage($"{CLASSNAME}.AddAndSelectRequiredDeviceAsync - Completed");
        }
        #endregion

        #region Handle connect to gauge button tap
        #region Get gauge connection state
        internal async Task GetGaugeConnectionStateAsync()
        {
            try
            {
                // One connection check at a time; the release is unconditional because the wait
                // always precedes it.
                await _gaugeConnectionCheckSemaphore.WaitAsync();
                await InternalGetGaugeConnectionStateAsync();
            }
            finally
            {
                _gaugeConnectionCheckSemaphore.Release();
            }
        }

        /// <summary>
        /// Aligns ConnectedGauge and the found-gauge flags with GaugeConnectionManager: an active
        /// gauge is adopted, a simulated gauge is used in simulation mode, and otherwise the count
        /// of live real gauges decides between the no-gauge and multiple-gauge states. With a gauge
        /// present it then sets the display lock and selects the required or saved equipment.
        /// </summary>
        private async Task InternalGetGaugeConnectionStateAsync()
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalGetGaugeConnectionStateAsync - Started");
            #region Update gauge connection state
            #region If the gauge connection manager has a connected gauge, set the ActiveGauge or disconnect
            if (GaugeConnectionManager.IsGaugeConnected)
            {
                #region Validate gauge is still connected
                var gauge = GaugeConnectionManager.ActiveGauge;
                if (gauge != null)
                {
                    // Replaced only when the connection name differs, so a different object for
                    // the same gauge address does not re-run ConnectedGaugeChanged.
                    if (ConnectedGauge?.ConnectionName != gauge.ConnectionName)
                    {
                        ConnectedGauge = gauge;
                    }
                    NoGaugesFound = false;
                    MultipleGaugesFound = false;
                    FoundGaugeConnectionStatusText = "";
                }
                else
                {
                    ConnectedGauge = null;
                }
                #endregion
            }
            #region IF app is in simulate mode show simulated gauge 
            else if (AutoTestVM.IsSimulatingGauge)
            {
                ConnectedGauge = AutoTestVM.ActiveSimulatedGauge;
                NoGaugesFound = false;
                MultipleGaugesFound = false;
                FoundGaugeConnectionStatusText = "";
            }
            #endregion
            else
            {
                ConnectedGauge = null; // disconnect(s) all gauges
                // Live means not simulated, with a client whose connection state is not Faulted.
                int noOfGaugesNotSimulated = GaugeManager.ManagedGauges.Where(g => g.GetType() != typeof(SimulatedDM32Gauge) && g.GaugeClient != null && g.GaugeClient.ConnectionState != DM32ClientConnectionState.Faulted).Count();

                // Zero and one live gauge both count as no gauge found; example: one discovered
                // but unconnected gauge shows the not-connected text rather than the
                // multiple-gauge picker.
                if (noOfGaugesNotSimulated <= 1)
                {
                    NoGaugesFound = true;
                    MultipleGaugesFound = false;
                    string status = "";
                    if (App.IsDM32XAndroid)
                    {
                        status = VMStrings.NotConnectedDM32X;
                    }
                    else
                    {
                        status = VMStrings.NotConnectedSearchAgain;
                    }
                    FoundGaugeConnectionStatusText = status;
                }

                else if (noOfGaugesNotSimulated > 1)
                {
                    // Preselects the first managed gauge; this pick does not apply the live filter
                    // used in the count above.
                    if (GaugeManager.ManagedGauges[0] != null && GaugeManager.ManagedGauges[0].GaugeClient != null)
                    {
                        SelectedFoundGauge = GaugeManager.ManagedGauges[0] as DM32Gauge;
                    }

                    NoGaugesFound = false;
                    MultipleGaugesFound = true;
                    FoundGaugeConnectionStatusText = "";
                }
            }
            #endregion

            #region If connected gauge is valid, Check & Set state of Gauge Display Lock || Auto select required device
            if (this.ConnectedGauge != null)
            {
                AutoTestBase autoTest = AutoTestVM.AutoTest;
                if (autoTest?.State != AutoTestState.Canceled && !ConnectedGauge.IsDM32X)
                {
                    ConnectedGauge.SetDisplayLock(true);
                }

                // A template RequiredDeviceId of 0 or more takes the required-device path; a null
                // template or negative id compares false and uses the saved selection.
                if (TestDataManager.Instance.Template?.RequiredDeviceId >= 0)
                {
                    await this.AddAndSelectRequiredDeviceAsync();
                }
                else
                {
                    await this.SetSelectedEquipmentAsync();
                }
            }
            #endregion
            #endregion
            App.LogDebugMessage($"{CLASSNAME}.InternalGetGaugeConnectionStateAsync - Finished");
        }
        #endregion

        #region Disconnect Gauge
        internal async Task DisconnectConnectedGaugeAsync()
        {
            // Does nothing after the test completes or with no connected gauge; during a running
            // test the user must confirm, which stops the test. With several managed gauges only
            // the connected DM32Gauge is disconnected, otherwise all gauges are, and then
            // ConnectedGauge, the selection flags and the found-gauge state are reset.
            App.LogDebugMessage($"{CLASSNAME}.DisconnectGaugesAsync()");

            #region If test is complete or connected gauge is null, return
            if (AutoTestVM.AutoTestComplete || ConnectedGauge == null)
            {
                if (AutoTestVM.AutoTestComplete)
                {
                    App.LogDebugMessage($"{CLASSNAME}.DisconnectGaugesAsync - AutoTest is complete. Aborting.");
                }

                if (ConnectedGauge == null)
                {
                    App.LogDebugMessage($"{CLASSNAME}.DisconnectGaugesAsync - ConnectedGauge is null. Aborting.");
                }
                return;
            }
            #endregion

            #region If AutoTest is in progress, confirm that the user wants to cancel the test

            if (this.AutoTestVM.IsAutoTestInProgress())
            {
                string result = await App.ShowMessageAsync(VMStrings.DisconnectingGaugeWillCancelTest,
                                                   VMStrings.AreYouSure,
                                                   new DialogCommand(VMStrings.Disconnect), new DialogCommand(VMStrings.Nevermind), null);
                // Only the Nevermind label cancels; any other result stops the test and continues
                // disconnecting.
                if (result == VMStrings.Nevermind)
                {
                    return;
                }
                else
                {
                    await this.AutoTestVM.StopTestAsync(true);
                }
            }
            #endregion

            // Simulation is turned off before disconnecting; the setter only starts that toggle.
            if (IsSimulateChecked)
            {
                IsSimulateChecked = false;
            } 

            #region Disconnect gauge(s) here (new SDK v2.0 way)           
            if (this.GaugeManager.ManagedGauges.Count > 1)
            {
                DM32Gauge gauge = this.ConnectedGauge as DM32Gauge;
                if (gauge != null)
                {
                    App.LogDebugMessage($"{CLASSNAME}.DisconnectGaugesAsync() - Disconnecting gauge '{gauge.SerialNumber}'");
                    GaugeConnectionManager.DisconnectGauge(gauge);
                }
            }
            else
            {
                App.LogDebugMessage($"{CLASSNAME}.DisconnectGaugesAsync() - Disposing gauge '{ConnectedGauge?.SerialNumber}'");
                GaugeConnectionManager.DisconnectAllGauges();
            }

            // Clearing ConnectedGauge posts PopulateSavedEquipmentAsync through
            // ConnectedGaugeChanged, restoring fans that an earlier gauge pruned.
            this.ConnectedGauge = null;
            CheckSetDeviceSelectionEnabled();
            CheckSetRangeSelectionEnabled();

            UpdateFoundGaugeProperties(false, false);
            #endregion
        }
        #endregion

        #region Connected gauge is changing
        /// <summary>
        /// For a new gauge, prunes MyDoorFans on the UI thread: fans rejected by
        /// IsGaugeCompatibleWithDevice are removed, and fans whose id is missing from the gauge's
        /// device list are removed after the selection moves off them. A null gauge instead re-runs
        /// PopulateSavedEquipmentAsync. Then it validates, fetches the calibration date if it is
        /// still the default, and updates TestEquipmentSelected.
        /// </summary>
        private void ConnectedGaugeChanged(IDMGauge gauge)
        {
            string serialNo = gauge != null ? gauge.SerialNumber : "null";
            App.LogDebugMessage($"{CLASSNAME}.ConnectedGaugeChanged(gauge:{serialNo})");
            #region If new gauge is connected, ensure we have a fan for every gauge device/range pair
            if (gauge != null)
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    #region Ensure we have a saved door fan for each device
                    // GetDeviceCollectionFromGauge also clears SelectedDevice and SelectedRange
                    // when no saved fan is selected.
                    var devices = GetDeviceCollectionFromGauge(gauge).Select(d => d.ID).ToList();

                    // Iterates backwards so removals do not shift indices still to be visited; a
                    // fan failing both checks is removed twice, and the second Remove finds
                    // nothing and returns false.
                    for (int i = this.MyDoorFans.Count - 1; i >= 0; i--)
                    {
                        var fan = this.MyDoorFans[i];
                        int fanId;
                        // Fans whose id cannot be read are kept.
                        if (fan.TryGetSelsatoFanId(out fanId))
                        {
                            if (!this.IsGaugeCompatibleWithDevice(gauge, fanId))
                            {
                                this.MyDoorFans.Remove(fan);
                            }

                            if (!devices.Contains(fanId))
                            {
                                #region Select another door fan if this one's selected
                                if (fan?.Id == SelectedSavedDoorFan?.Id)
                                {
                                    // The selection moves to the first fan before the selected one
                                    // is removed. With no fans left it is cleared, and it can pick the
                                    // fan being removed when that fan is first.
                                    this.SelectedSavedDoorFan = this.MyDoorFans.FirstOrDefault();
                                }

                                MyDoorFans.Remove(fan);
                                #endregion
                            }
                        }
                    }
                    #endregion
                });
            }
            #endregion
            #region Otherwise, call PopulteSavedEquipment to ensure we don't have any dupes
            else
            {
                MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(async () =>
                {
                    await PopulateSavedEquipmentAsync();
                });
            }
            #endregion

            ValidateEquipmentSetup();
            #region Ensure we have gauge calibration date, if this is a DM32 and its calibration date is not set, get it
            // Requested only while the gauge still carries DefaultCalibrationDate; the call's
            // result is not used here.
            if (gauge != null && gauge.CalibrationDate == DM32GaugeBase.DefaultCalibrationDate)
            {
                // get the calibration date of the gauge
                gauge.GetCalibrationDate();
            }
            #endregion

            // Reads the backing field, so the flag reflects the device before any change made by
            // the dispatched pruning above once it runs.
            if (gauge != null && _selectedDevice != null)
            {
                TestEquipmentSelected = true;
            }
            else
            {
                TestEquipmentSelected = false;
            }
        }
        #endregion

        #region Checks the test date for the last gauge calibration record. Returns true if gauge has been calibrated in the last 5 years (for DM32)
        private static bool CheckGaugeCalibrationIsValid(string gaugeModel, DateTime gaugeCalibrationDate, DateTime testDate)
        {
            // Any model other than exactly "DM32" counts as valid; for "DM32" the calibration must
            // be less than 1825 days before the test date, e.g. 1000 days passes and 2000 days
            // fails.
            App.LogDebugMessage($"{CLASSNAME}.CheckGaugeCalibrationIsValid()");
            return gaugeModel != "DM32" || (testDate - gaugeCalibrationDate) < TimeSpan.FromDays(1825);
        }
        #endregion

        #endregion
      

        #region Update found gauge properties
        private void UpdateFoundGaugeProperties(bool fromDiscovery, bool gaugeConnected, IDMGauge connectedGauge = null)
        {
            // Turns a connect outcome into state under a lock. A connected gauge is adopted, the
            // found-gauge flags are cleared and its display is locked unless the test is canceled.
            // Otherwise ConnectedGauge is cleared, live real gauges are counted to pick a status
            // (none, one that failed, several with the first preselected) worded for discovery or
            // for a plain disconnect, and device and range are cleared.
            lock (_updateFoundGaugePropertyLocker)
            {
                string serialNo = connectedGauge != null ? connectedGauge.SerialNumber : "null";
                App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties(fromDiscovery:{fromDiscovery}, gaugeConnected:{gaugeConnected}, connectedGauge:{serialNo})");

                if (gaugeConnected && connectedGauge != null)
                {
                    App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties - Gauge is connected and not null");

                    ConnectedGauge = connectedGauge;
                    NoGaugesFound = false;
                    MultipleGaugesFound = false;
                    FoundGaugeConnectionStatusText = "";

                    #region Set gauge display lock if not complete or canceled
                    if (AutoTestVM.AutoTest?.State != AutoTestState.Canceled)
                    {
                        this.ConnectedGauge?.SetDisplayLock(true);
                    }
                    #endregion
                }
                else
                {
                    App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties - Gauge is not connected");

                    ConnectedGauge = null;
                    // Same live-gauge filter as in InternalGetGaugeConnectionStateAsync: not
                    // simulated, with a client that is not Faulted.
                    int noOfGaugesNotSimulated = this.GaugeManager.ManagedGauges.Where(g => g.GetType() != typeof(SimulatedDM32Gauge) && g.GaugeClient != null && g.GaugeClient.ConnectionState != DM32ClientConnectionState.Faulted).Count();

                    // Example: after discovery with no live gauge on network "Office", the text
                    // names "Office" through NoGaugesFoundOnNetworkX; the same outcome without
                    // discovery shows the not-connected search-again text.
                    if (noOfGaugesNotSimulated == 0)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties - No gauges found");

                        NoGaugesFound = true;
                        MultipleGaugesFound = false;
                        SelectedFoundGauge = null;

                        if (fromDiscovery)
                        {
                            string status = "";
                            if (App.IsDM32XAndroid)
                            {
                                status = "Error starting DM32X gauge services. Tap 'Start DM32X' to try again.";
                            }
                            else {
                                var wifiNetworkName = App.GetNetworkName();
                                status = VMStrings.OneParameter.NoGaugesFoundOnNetworkX(wifiNetworkName);
                            }
                            FoundGaugeConnectionStatusText = status;
                        }
                        else
                        {
                            string status = "";
                            if (App.IsDM32XAndroid)
                            {
                                status = VMStrings.NotConnectedDM32X;
                            }
                            else
                            {
                                status = VMStrings.NotConnectedSearchAgain;
                            }
                            FoundGaugeConnectionStatusText = status;
                        }

                    }
                    else if (noOfGaugesNotSimulated == 1)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties - One gauge found but connection failed");

                        // One live gauge that did not connect is still reported as NoGaugesFound,
                        // with SelectedFoundGauge cleared.
                        NoGaugesFound = true;
                        MultipleGaugesFound = false;
                        SelectedFoundGauge = null;

                        if (fromDiscovery)
                        {
                            FoundGaugeConnectionStatusText = VMStrings.GaugeFoundConnectFailed;
                        }
                        else
                        {
                            string status = "";
                            if (App.IsDM32XAndroid)
                            {
                                status = VMStrings.NotConnectedDM32X;
                            } else {
                                status = VMStrings.NotConnectedSearchAgain;
                            }
                            FoundGaugeConnectionStatusText = status;
                        }
                    }

                    else if (noOfGaugesNotSimulated > 1)
                    {
                        App.LogDebugMessage($"{CLASSNAME}.UpdateFoundGaugeProperties - Multiple gauges found");

                        NoGaugesFound = false;
                        MultipleGaugesFound = true;
                        // An existing pick is kept; the first managed gauge is preselected only
                        // when nothing is selected.
                        if (GaugeManager.ManagedGauges[0] != null && GaugeManager.ManagedGauges[0].GaugeClient != null && SelectedFoundGauge == null)
                        {
                            SelectedFoundGauge = GaugeManager.ManagedGauges[0] as DM32Gauge;
                        }
                        FoundGaugeConnectionStatusText = "";
                    }

                    #region Reset device & range select
                    // Clearing SelectedDevice already clears SelectedRange through
                    // SelectedDeviceChanged, so the second assignment finds nothing to change.
                    SelectedDevice = null;
                    SelectedRange = null;
                    #endregion
                }
            }
        }
        #endregion

        #region Check network status
        private void CheckSetIsBusy()
        {
            // IsBusy is the OR of the five busy flags, evaluated when the posted callback runs, so
            // it uses the flags' values at that moment rather than at the call.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                IsBusy = IsCheckingNetwork || ConnectingToGauge || DiscoveringGauges || IsAddingRequiredDevice || IsViewLoading;
                this.SetBusyMessage();
            });
        }

        private void SetBusyMessage()
        {
            // Later checks overwrite earlier ones, so the message priority is ConnectingToGauge,
            // then DiscoveringGauges, then IsCheckingNetwork, then IsAddingRequiredDevice; when
            // only IsViewLoading is set, the last message set stays on screen.
            if (IsBusy)
            {
                if (IsAddingRequiredDevice)
                {
                    BusyMessage = VMStrings.AddingRequiredDevice;
                }
                
                if (IsCheckingNetwork)
                {
                    BusyMessage = VMStrings.CheckingNetwork;
                }

                if (DiscoveringGauges)
                {
                    BusyMessage = App.IsDM32XAndroid ? "Preparing DM32X gauge services" : VMStrings.FindingGauge;
                }

                if (ConnectingToGauge)
                {
                    BusyMessage = App.IsDM32XAndroid ? "Starting DM32X gauge services" : VMStrings.ConnectingToGauge;
                }
            }
            else
            {
                BusyMessage = string.Empty;
            }
        }
        #endregion

        #region Validate SelectedDevice and SelectedFan

        public bool IsEquipmentSetupComplete()
        {
            // Requires a connected gauge, a device, and a selected fan with a non-empty serial;
            // the range is not checked.
            return ConnectedGauge != null && ConnectedGauge.IsConnected && SelectedDevice != null && SelectedSavedDoorFan != null && !string.IsNullOrEmpty(SelectedSavedDoorFan.SerialNumber);
        }

        private void OnStartShowPopup(PopupEventArgsTarget target)
        {
            StartShowPopup?.Invoke(this, new PopupEventArgs(target));
        }

        internal void ValidateEquipmentSetup()
        {
            // The error list is rebuilt on the UI thread, but TestManagerSetTestEquipment runs
            // immediately on the calling thread, possibly before that rebuild. The fan-type check
            // runs only with a device selected because IsSelectedFanValidForTest reads
            // SelectedDevice.ID.
            App.LogDebugMessage($"{CLASSNAME}.ValidateEquipmentSetup()");
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                ValidationErrors.Clear();
                if (ConnectedGauge == null || !ConnectedGauge.IsConnected)
                {
                    ValidationErrors.Add(VMStrings.YouMustConnectGauge);
                }
                if (SelectedSavedDoorFan == null || String.IsNullOrEmpty(SelectedSavedDoorFan.SerialNumber))
                {
                    ValidationErrors.Add(VMStrings.YouMustSelectFan);
                }
                if (SelectedDevice != null && !IsSelectedFanValidForTest())
                {
                    ValidationErrors.Add(VMStrings.SelectedFanInvalidForTest);
                }
            });

            TestManagerSetTestEquipment(false);
        }

        internal void TestManagerSetTestEquipment(bool bypassTestCompleteCheck)
        {
            // Pushes the current device, fan serial, gauge, gauge model string and calibration
            // result into TestDataManager, plus the fan's flow equation when loaded. It is skipped
            // for a completed test unless bypassTestCompleteCheck is true.
            App.LogDebugMessage($"{CLASSNAME}.TestManagerSetTestEquipment()");
            if (AutoTestVM.AutoTestComplete && !bypassTestCompleteCheck)
            {
                App.LogDebugMessage($"{CLASSNAME}.TestManagerSetTestEquipment - AutoTestVM.AutoTestComplete = true and bypassTestCompleteCheck = false, aborting");
                return;
            }

            string gaugeModel = "";

            var calibrationValid = false;

            var gaugeChanged = false;

            // Example: the same gauge serial as last time reuses the cached model and calibration;
            // a different serial, a first call or no gauge recomputes. With no gauge the cached
            // serial becomes null, so the next call with a gauge recomputes too.
            if (!string.IsNullOrEmpty(this._prevGaugeSerial) && ConnectedGauge != null)
            {
                if (ConnectedGauge.SerialNumber == this._prevGaugeSerial)
                {
                    App.LogDebugMessage($"{CLASSNAME}.TestManagerSetTestEquipment - Using previously set gauge data");
                    gaugeModel = _prevGaugeModel;
                    calibrationValid = _prevGaugeCalibrationValid;
                }
                else
                {
                    gaugeChanged = true;
                }
            }
            else
            {
                gaugeChanged = true;
            }

            if (gaugeChanged)
            {
                App.LogDebugMessage($"{CLASSNAME}.TestManagerSetTestEquipment - Previously set gauge has changed. Updating data.");
                if (ConnectedGauge != null)
                {
                    if (ConnectedGauge.GetType() == typeof(SimulatedDM32Gauge))
                    {
                        gaugeModel = "SIMULATED DM32";
                    }
                    else
                    {
                        // The model string joins DM32X or DM32 with the sensor name for the
                        // gauge's sensor index, with the word Original removed; a null sensor
                        // index leaves the model empty.
                        var sensorIndex = this.ConnectedGauge?.GetSensorIndex();
                        if (sensorIndex != null)
                        {
                            var sensor = DM32SensorConfigurations.GetDM32Sensor(sensorIndex.Value);

                            var gaugeMajorVer = (this.ConnectedGauge?.IsDM32X ?? false) ? "DM32X" : "DM32";
                            gaugeModel = $"Retrotec {gaugeMajorVer} {sensor.SensorString.Replace("Original", "").Trim()}";
                        }
                    }
                }
                else
                {
                    gaugeModel = "";
                }
                // With no gauge the calibration is simply false; otherwise it is checked against
                // today's date.
                calibrationValid = ConnectedGauge != null ? CheckGaugeCalibrationIsValid(gaugeModel, this.ConnectedGauge.CalibrationDate, DateTime.Today) : false;

                this._prevGaugeSerial = ConnectedGauge?.SerialNumber;
                this._prevGaugeModel = gaugeModel;
                this._prevGaugeCalibrationValid = calibrationValid;
            }

            var doorFanSerial = SelectedSavedDoorFan != null ? SelectedSavedDoorFan.SerialNumber : "";
            // A null fan passes an empty serial; a null device or gauge is passed through
            // unchanged.
            TestDataManager.SetTestEquipment(SelectedDevice, doorFanSerial, ConnectedGauge, gaugeModel, calibrationValid);

            if (SelectedSavedDoorFan?.FlowEPFan != null)
            {
                TestDataManager.SetFanFlowEquationParameters(SelectedSavedDoorFan.FlowEPFan);
            }
        }
        #endregion

        internal void Reset()
        {
            // Clearing the fan first also clears device and range through
            // SelectedSavedDoorFanChanged, and no fan id is saved for a null fan; clearing
            // ConnectedGauge then posts PopulateSavedEquipmentAsync, which can select a saved fan
            // again when MyDoorFans is not empty.
            SelectedSavedDoorFan = null;
            SelectedDevice = null;
            ConnectedGauge = null;
            SelectedRange = null;
            ValidationErrors.Clear();
        }

        private bool IsSelectedFanValidForTest()
        {
            // Needs a selected device. For a template whose IsPassive is false, device ids 10, 11
            // and 13 are rejected; otherwise, including with no template, only ids 10 and 23 pass.
            // Example: id 23 on a non-passive test passes, while id 11 on a passive test fails.
            bool validFanSelected = true;
            int fanId = SelectedDevice.ID;

            if (TestSetupVM.AutoTestTemplate?.IsPassive == false)
            {
                if (fanId == 10 ||
                    fanId == 11 ||
                    fanId == 13)
                {
                    validFanSelected = false;
                }
            }
            else
            {
                switch (fanId)
                {
                    case 10:
                    case 23:
                        // valid                    
                        break;
                    default:
                        validFanSelected = false;
                        break;
                }
            }
            return validFanSelected;
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose idempotent.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        /// <summary>
        /// Only the disposing path releases the semaphores and Messenger registrations; after this,
        /// WaitAsync or Release on those semaphores throws ObjectDisposedException.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _connectSemaphore.Dispose();
                    _netUpdateSemaphore.Dispose();
                    _gaugeConnectionCheckSemaphore.Dispose();
                    _updateDoorFansSemaphore.Dispose();
                    _selectRequiredDeviceSemaphore.Dispose();
                    // Unregistering stops the three message subscriptions from reaching the
                    // disposed instance.
                    Messenger.Default.Unregister(this);
                }
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        } 
        #endregion

        private bool SelectFoundDM32XGauge()
        {
            return GaugeConnectionManager.ConnectGauge(SelectedFoundGauge);
        }
    }
    #endregion // Equipment Setup ViewModel
}
