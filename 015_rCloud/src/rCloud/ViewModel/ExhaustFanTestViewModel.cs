/*
 * Runs the passive exhaust-fan test page: it creates a passive automatic test on the active gauge,
 * keeps a list of fan locations, captures an averaged pressure and flow reading into the selected
 * location, and hands the finished locations to TestDataManager when the user accepts. Gauge
 * real-time updates and status messages come in through two event handlers. Those handlers set
 * bindable properties, and the setters raise change notifications on the UI thread. Each
 * location's Index must match both its position in ExhaustFanLocations and the index of a passive
 * pressure result in the automatic test, so adding, copying and removing locations update both
 * lists together. The automatic test can also be serialized, restored and resumed, and restored
 * tests must be restored before they are resumed.
 */
using AutoTest.Droid;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using CommonCalcApp;
using DialogService;
using DM32SDKBase;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Threading;
using MvvmLightAppCompat.Views;
using Newtonsoft.Json;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Displayable;
using rCloud.Model;
using rCloud.Services;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using RalraRio.DTO;
using RalraRio.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using static rCloudMobile.Droid.App;
using Range = DM32SDKBase.Range;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Keeps all page state for the fan test. The automatic test object itself is stored in the
    /// base class field _testBase, which PassiveAutoTest reads and writes.
    /// </summary>
    public class ExhaustFanTestViewModel : TestBaseViewModel
    {
        const string CLASSNAME = "ExhaustFanTestViewModel";

        //Need this extra level of sync because of the multi-threaded OnViewLoadedAsync of the viewmodel
        //Make sure this is only instantiated once when entering the page
        bool _testIsStarting = false;

        //Make sure this is only instantiated once when navigating away from a specific location to a new page
        bool _isRemoving = false;

        /// <summary>
        /// Number formats and unit labels for pascal and cfm are looked up once in the constructor
        /// and reused by every display string, so they stay fixed for the life of this view model.
        /// </summary>
        readonly string _paNumFormat;
        readonly string _cfmNumFormat;
        readonly string _paUnitDisplay;
        readonly string _cfmUnitDisplay;

        /// <summary>
        /// Position i in this collection must hold the location whose Index is i, and that Index is
        /// also used to select the matching passive pressure result in the automatic test.
        /// </summary>
        private ObservableCollection<ExhaustFanLocation> _exhaustFanLocations;

        /// <summary>
        /// Filled by IsCurrentExhaustFanLocationValidated and IsTestReadyToAccept, and shown in the
        /// ExhaustFanLocationErrors popup.
        /// </summary>
        readonly ObservableCollection<string> _validationErrors;

        /// <summary>
        /// Only two comparisons are offered here, greater than and greater than or equal to, each
        /// paired with its localized label.
        /// </summary>
        readonly ObservableCollection<PassFailDeterminerChoice> _passFailDeterminerChoices;

        #region Relay Commands
        /// <summary>
        /// Commands carry the JsonIgnore and XmlIgnore attributes so that serializing the view
        /// model's state leaves out UI-only members.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ChangeRangeCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand<ExhaustFanLocation> CopyLocationCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand<ExhaustFanLocation> DeleteLocationCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand StartCaptureCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand AddNewLocationCommand { get; private set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToTestEquipmentCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand AcceptTestCommand { get; set; }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public RelayCommand RetryCaptureCommand { get; private set; }
        #endregion Relay Commands

        #region Relay Command CanExecute
        /// <summary>
        /// Drives whether the capture button is enabled. IsReadyToCaptureReading and
        /// IsCaptureInProgress both raise a change for this property. For example, a ready reading
        /// with no capture running gives true, and starting a capture turns it back to false.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public bool IsCaptureEnabled
        {
            get
            {
                return !IsCaptureInProgress && IsReadyToCaptureReading;
            }
        }
        #endregion Relay Command CanExecute

        #region AutoTest

        /// <summary>
        /// Returns the shared base test only when it is a passive test, meaning IsAutoTest is
        /// false; otherwise it returns null. Because of this, callers that have just assigned a
        /// test still check for null. Assigning null also clears the shared base field.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public PassiveTestBase PassiveAutoTest
        {
            get
            {
                // A base test with IsAutoTest set to true, or one that is not a PassiveTestBase,
                // reads as null here.
                if (_testBase != null && !_testBase.IsAutoTest)
                    return _testBase as PassiveTestBase;
                return null;
            }
            set
            {
                _testBase = value;
                RaisePropertyChanged(nameof(PassiveAutoTest));
            }
        }
        #endregion AutoTest

        #region Observable Collection Properties
        /// <summary>
        /// Mirrors the selected location's Index, or null when nothing is selected. It is set in
        /// CurrentExhaustFanLocationChanged, and RestoreState uses it to pick the selection again
        /// after state is reloaded.
        /// </summary>
        public int? CurrentExhaustFanLocationIndex { get; set; }
        public ObservableCollection<ExhaustFanLocation> ExhaustFanLocations => _exhaustFanLocations;
        public ObservableCollection<string> ValidationErrors => _validationErrors;
        public ObservableCollection<PassFailDeterminerChoice> PassFailDeterminerChoices => _passFailDeterminerChoices;
        #endregion Observable Collection Properties

        /// <summary>
        /// Lets the view open a popup. OnStartShowPopup raises it with a target, for example to
        /// show the validation errors.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup;

        #region New Property Changed Event handling
        #region CurrentPressureA
        public const string CurrentPressureAPropertyName = "CurrentPressureA";

        double _currentPressureA = 0;
        /// <summary>
        /// The raw pressure A value from real-time updates. Its change also refreshes the formatted
        /// CurrentPressureADisplay string.
        /// </summary>
        public double CurrentPressureA
        {
            get
            {
                return _currentPressureA;
            }

            set
            {
                // Equal values return before notifying, so steady readings do not flood the UI
                // with change events.
                if (_currentPressureA == value)
                    return;
                _currentPressureA = value;
                // Updates arrive from the automatic test's real-time task, so the notifications
                // are sent through the UI dispatcher rather than raised on the calling thread.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentPressureAPropertyName);
                    RaisePropertyChanged(CurrentPressureADisplayPropertyName);
                });
            }
        }
        #endregion CurrentPressureA

        #region CurrentPressureB
        public const string CurrentPressureBPropertyName = "CurrentPressureB";

        double _currentPressureB = 0;
        /// <summary>
        /// The raw pressure B value. Like CurrentPressureA, its change also refreshes its display
        /// string.
        /// </summary>
        public double CurrentPressureB
        {
            get
            {
                return _currentPressureB;
            }

            set
            {
                if (_currentPressureB == value)
                    return;
                _currentPressureB = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentPressureBPropertyName);
                    RaisePropertyChanged(CurrentPressureBDisplayPropertyName);
                });
            }
        }
        #endregion CurrentPressureB

        #region CurrentFlow
        public const string CurrentFlowPropertyName = "CurrentFlow";

        double _currentFlow = 0;
        /// <summary>
        /// The raw flow value. Its change also refreshes CurrentFlowDisplay.
        /// </summary>
        public double CurrentFlow
        {
            get
            {
                return _currentFlow;
            }

            set
            {
                if (_currentFlow == value)
                    return;
                _currentFlow = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentFlowPropertyName);
                    RaisePropertyChanged(CurrentFlowDisplayPropertyName);
                });
            }
        }
        #endregion CurrentFlow
              
        #region IsReadyToCaptureReading
        public const string IsReadyToCaptureReadingPropertyName = "IsReadyToCaptureReading";

        bool _isReadyToCaptureReading = false;
        /// <summary>
        /// True when the pressure is within range and the current location has a positive target
        /// flow. It is set on every real-time update.
        /// </summary>
        public bool IsReadyToCaptureReading
        {
            get
            {
                return _isReadyToCaptureReading;
            }

            set
            {
                // This setter has no equality check, so every assignment raises change events for
                // both this property and IsCaptureEnabled.
                _isReadyToCaptureReading = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsReadyToCaptureReadingPropertyName);
                    RaisePropertyChanged(nameof(IsCaptureEnabled));
                });
            }
        }
        #endregion IsReadyToCaptureReading

        #region CurrentExhaustFanLocation
        public const string CurrentExhaustFanLocationPropertyName = "CurrentExhaustFanLocation";

        ExhaustFanLocation _currentExhaustFanLocation = null;
        /// <summary>
        /// Kept out of serialized state. Only CurrentExhaustFanLocationIndex persists the
        /// selection.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public ExhaustFanLocation CurrentExhaustFanLocation
        {
            get
            {
                return _currentExhaustFanLocation;
            }

            set
            {
                _currentExhaustFanLocation = value;
                // The change handler runs before the property change is raised. It is async void,
                // so it runs synchronously only up to its first await, and the setter returns at
                // that point.
                CurrentExhaustFanLocationChanged(value);
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentExhaustFanLocationPropertyName);
                });
            }
        }

        #endregion CurrentExhaustFanLocation

        #region IsCaptureInProgress
        public const string IsCaptureInProgressPropertyName = "IsCaptureInProgress";
        bool _isCaptureInProgress = false;
        /// <summary>
        /// Set true for the length of a capture. Each assignment raises change events for
        /// IsCaptureEnabled and recomputes IsSaveButtonEnabled on the UI thread.
        /// </summary>
        public bool IsCaptureInProgress
        {
            get
            {
                return _isCaptureInProgress;
            }

            set
            {
                _isCaptureInProgress = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsCaptureInProgressPropertyName);
                    RaisePropertyChanged(nameof(IsCaptureEnabled));
                    CheckSetIsSaveButtonEnabled();
                });
            }
        }
        #endregion IsCaptureInProgress

        #region IsCaptureReadyToSave
        public const string IsCaptureReadyToSavePropertyName = "IsCaptureReadyToSave";
        bool _isCaptureReadyToSave = false;
        /// <summary>
        /// Shows that the current location holds a captured reading that passed and can be saved.
        /// It is set after a capture and mirrored from the location on selection.
        /// </summary>
        public bool IsCaptureReadyToSave
        {
            get
            {
                return _isCaptureReadyToSave;
            }

            set
            {
                if (_isCaptureReadyToSave == value)
                    return;
                _isCaptureReadyToSave = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsCaptureReadyToSavePropertyName);
                });
            }
        }
        #endregion IsCaptureReadyToSave

        #region IsCurrentFanLocationTestComplete
        public const string IsCurrentFanLocationTestCompletePropertyName = "IsCurrentFanLocationTestComplete";
        bool _isCurrentFanLocationTestComplete = false;
        /// <summary>
        /// Mirrors IsLocationTestComplete of the current location for binding.
        /// </summary>
        public bool IsCurrentFanLocationTestComplete
        {
            get
            {
                return _isCurrentFanLocationTestComplete;
            }

            set
            {
                if (_isCurrentFanLocationTestComplete == value)
                    return;
                _isCurrentFanLocationTestComplete = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsCurrentFanLocationTestCompletePropertyName);
                });
            }
        }
        #endregion IsCurrentFanLocationTestComplete

        #region CurrentDeviceName
        public const string CurrentDeviceNamePropertyName = "CurrentDeviceName";

        string _currentDeviceName;
        /// <summary>
        /// The gauge device name shown on the page. It is updated from connection messages and
        /// real-time updates.
        /// </summary>
        public string CurrentDeviceName
        {
            get
            {
                return _currentDeviceName;
            }

            set
            {
                _currentDeviceName = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentDeviceNamePropertyName);
                });
            }
        }
        #endregion CurrentDeviceName

        #region CurrentRangeName
        public const string CurrentRangeNamePropertyName = "CurrentRangeName";

        string _currentRangeName;
        /// <summary>
        /// The gauge range name. It is compared against incoming real-time range names to detect a
        /// range switch.
        /// </summary>
        public string CurrentRangeName
        {
            get
            {
                return _currentRangeName;
            }

            set
            {
                _currentRangeName = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentRangeNamePropertyName);
                });
            }
        }
        #endregion CurrentRangeName

        #region CurrentRange
        public const string CurrentRangePropertyName = "CurrentRange";

        Range _currentRange;
        /// <summary>
        /// The range object that matches CurrentRangeName. The real-time handler looks it up again
        /// only when the names differ.
        /// </summary>
        public Range CurrentRange
        {
            get
            {
                return _currentRange;
            }

            set
            {
                _currentRange = value;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(CurrentRangePropertyName);
                });
            }
        }
        #endregion CurrentRange

        #region IsSaveButtonEnabled
        public const string IsSaveButtonEnabledPropertyName = "IsSaveButtonEnabled";
        bool _isSaveButtonEnabled = false;
        /// <summary>
        /// Written only by CheckSetIsSaveButtonEnabled. The equality guard suppresses repeated
        /// notifications.
        /// </summary>
        public bool IsSaveButtonEnabled
        {
            get
            {
                return _isSaveButtonEnabled;
            }

            set
            {
                if (_isSaveButtonEnabled == value)
                    return;
                _isSaveButtonEnabled = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsSaveButtonEnabledPropertyName);
                });
            }
        }
        #endregion IsSaveButtonEnabled

        #region Current Display Properties
        public const string CurrentPressureADisplayPropertyName = "CurrentPressureADisplay";
        public const string CurrentPressureBDisplayPropertyName = "CurrentPressureBDisplay";
        public const string CurrentFlowDisplayPropertyName = "CurrentFlowDisplay";

        /// <summary>
        /// Formats pressure A with the cached pascal format and the current translation culture's
        /// number format, then appends a space and the pascal unit label.
        /// </summary>
        public string CurrentPressureADisplay
        {
            get
            {
                return CurrentPressureA.ToString(_paNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _paUnitDisplay;
            }
        }

        /// <summary>
        /// Same formatting as pressure A, applied to pressure B.
        /// </summary>
        public string CurrentPressureBDisplay
        {
            get
            {
                return CurrentPressureB.ToString(_paNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _paUnitDisplay;
            }
        }

        /// <summary>
        /// Formats flow with the cached cfm format and culture, then appends the cfm unit label.
        /// </summary>
        public string CurrentFlowDisplay
        {
            get
            {
                return CurrentFlow.ToString(_cfmNumFormat, TranslationManager.CurrentCulture.NumberFormat) + " " + _cfmUnitDisplay;
            }
        }
        #endregion Current Display Properties
        #endregion New Property Changed Event handling

        #region ctor
        /// <summary>
        /// Builds the cached unit formats, the empty collections and the commands, then registers
        /// for range-change messages. Command lambdas that await async methods run fire-and-forget
        /// from the RelayCommand.
        /// </summary>
        public ExhaustFanTestViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService) : base(azureService, navigationService)
        {
            _paNumFormat = UnitInfo.GetNumericStringFormat(Units.Pa, false);
            _cfmNumFormat = UnitInfo.GetNumericStringFormat(Units.cfm, false);
            _paUnitDisplay = UnitInfo.GetDisplayForUnit(Units.Pa);
            _cfmUnitDisplay = UnitInfo.GetDisplayForUnit(Units.cfm);
            _exhaustFanLocations = new ObservableCollection<ExhaustFanLocation>();
            _validationErrors = new ObservableCollection<string>();
            // The pass/fail choices list here belongs to the view model. Each location also has
            // its own PassFailDeterminerChoices, and CreateTestAndLocationsFromIncomingStateAsync
            // searches that per-location list.
            _passFailDeterminerChoices = new ObservableCollection<PassFailDeterminerChoice>
            {
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThan, App.AppStrings.AutoTest.GreaterThan),
                new PassFailDeterminerChoice(PassFailDeterminer.GreaterThanOrEqualTo, App.AppStrings.AutoTest.GreaterThanEqualTo)
            };

            _currentDeviceName = "";
            _currentRangeName = "";

            ChangeRangeCommand = new RelayCommand(async () => await ChangeRangeAsync());
            CopyLocationCommand = new RelayCommand<ExhaustFanLocation>((ExhaustFanLocation location) => CopyExhaustFanLocation(location));
            DeleteLocationCommand = new RelayCommand<ExhaustFanLocation>((ExhaustFanLocation location) => RemoveExhaustFanLocation(location));
            StartCaptureCommand = new RelayCommand(async () => await StartCapturePressureDataAsync());
            RetryCaptureCommand = new RelayCommand(RetryCapturePressureData);
            AddNewLocationCommand = new RelayCommand(AddNewExhaustFanLocation);
            GoToTestEquipmentCommand = new RelayCommand(async () => await GoToEquipmentSetupAsync());
            AcceptTestCommand = new RelayCommand(async () => await AcceptTestAsync());

            // Each SelectedRangeChangedMessage sent through the default messenger resets capture
            // state through SelectedRangeChanged. This view model is registered as the recipient.
            Messenger.Default.Register<SelectedRangeChangedMessage>(this, (handler) => SelectedRangeChanged());
        }

        #endregion ctor
        #region Instance Methods
        /// <summary>
        /// Saving state is only useful once at least one fan location exists. An empty list returns
        /// false.
        /// </summary>
        protected override bool IsReadyToSaveState()
        {
            return !(ExhaustFanLocations.Count == 0);
        }

        #region Test Overrides
        /// <summary>
        /// Runs when the page appears and may run more than once. It checks the gauge, keeps the
        /// display locked during a test, and creates a test only if none exists.
        /// </summary>
        public override async Task OnViewLoadedAsync()
        {
            LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync - Started");
            // check to make sure gauge is connected
            if (CurrentExhaustFanLocation != null)
            {
                // The connection check runs only when a location is already selected, which is the
                // case when the page returns to a test already in progress.
                LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync - Calling CheckGaugeConnectionStatusWithCancellationAsync");
                await CheckGaugeConnectionStatusWithCancellationAsync();
            }

            // While a connected gauge's test is not complete, or no passive test exists at all,
            // the gauge display lock is turned on if it is off. The null-conditional state is then
            // not equal to TestComplete.
            if (ActiveGauge?.IsConnected == true)
            {
                //If we're in the middle of a fan test, make sure this is still locked
                if (PassiveAutoTest?.State != AutoTestState.TestComplete)
                {
                    if (!ActiveGauge.GetDisplayLock())
                        ActiveGauge.SetDisplayLock(true);
                }
            }

            // set up a new test but only if we don't already have a test
            if (PassiveAutoTest == null)
            {
                // Reached on first entry, and again after AutoTestTemplateChangedMessageReceived
                // or Reset has cleared the test.
                LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync - PassiveAutoTest IS null, starting new test");
                await StartNewTestAsync();
            }
            else
            {
                LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync - PassiveAutoTest IS NOT null, test already started");
            }
            LogDebugMessage($"{CLASSNAME}.OnViewLoadedAsync - Finished");
        }

        /// <summary>
        /// Creates the passive test if a gauge is active, and otherwise shows an error dialog. Two
        /// flags make the call return early, so overlapping loaded calls or a running connection
        /// check do not start a second test.
        /// </summary>
        protected override async Task StartNewTestAsync()
        {
            LogDebugMessage($"{CLASSNAME}.StartNewTestAsync()");
            // A connection check that is still running would change ActiveGauge underneath the
            // test being created, so the call returns early.
            if (_isCheckingGaugeConnection)
            {
                LogDebugMessage($"{CLASSNAME}.StartNewTestAsync - _isCheckingGaugeConnection is true. Aborting.");
                return;
            }

            // Set just below and cleared at the end of the method. A second call made while the
            // first is still awaiting is therefore dropped.
            if (_testIsStarting)
            {
                LogDebugMessage($"{CLASSNAME}.StartNewTestAsync - _testIsStarting = true. Aborting.");
                return;
            }
            _testIsStarting = true;

            // create a new pressure automatic test
            if (ActiveGauge != null)
            {
                LogDebugMessage($"{CLASSNAME}.StartNewTestAsync - ActiveGauge is valid. Creating new PassiveAutoTest.");
                // Only the gauge path creates a test. The else path leaves PassiveAutoTest null,
                // so the next OnViewLoadedAsync tries again.
                await CreateSetupPassiveAutoTestAsync();
            }
            else
            {
                LogDebugMessage($"{CLASSNAME}.StartNewTestAsync - ActiveGauge is NULL");

                string message;
                string title;

                // Logic for DM32X
                if (App.IsDM32XAndroid)
                {
                    message = "Waiting for DM32X gauge services. Cannot start test.";
                    title = "DM32X gauge services not running";
                }
                else
                {
                    // Logic for other versions (original functionality)
                    message = VMStrings.LostConnectionCantStartTest;
                    title = VMStrings.DM32ConnectionError;
                }

                // The platform flag chooses between a fixed waiting message and the localized
                // lost-connection strings. Either message is shown in the same dialog.
                await App.ShowMessageAsync(message, title);
            }
            // Cleared whichever path was taken, so a later load can start a test.
            _testIsStarting = false;
        }

        /// <summary>
        /// This will allow the page to setup the autotest, the required inputs and the initial page state.
        /// Called to start a new test and also restart the existing test from scratch.
        /// </summary>
        /// <returns></returns>
        async Task CreateSetupPassiveAutoTestAsync()
        {
            // Order matters here. Saved app state is deleted, display units are applied to the
            // template, the old test is disposed, inputs are compiled, and only then is the new
            // test built and wired to the gauge.
            LogDebugMessage($"{CLASSNAME}.CreateSetupPassiveAutoTest - Starting");

            // Delete TestData from state file
            if (await UserDataManager.GetAppStateFoundAsync())
            {
                try
                {
                    // An error while deleting the state file is logged and does not stop the
                    // setup.
                    await UserDataManager.DeleteAppStateAsync();
                }
                catch (Exception ex)
                {
                    LogDebugMessage($"{CLASSNAME}.CreateSetupPassiveAutoTest - Error deleting state file: " + ex.Message);
                }
            }

            // The template's display units are applied before the test is constructed from that
            // template.
            SetAutoTestTemplateDisplayUnits(AutoTestTemplate);

            // The previous passive test is disposed before it is replaced, so its tasks and events
            // do not outlive it.
            if (PassiveAutoTest != null)
            {
                PassiveAutoTest.Dispose();
                PassiveAutoTest = null;
            }

            // The calculation inputs are recompiled for the new test and stored on the base class.
            AutoTestCalculationInputs = CompileAutoTestCalculationInputs();

            // The new test takes the current activity, the template, the active gauge, the
            // template's minimum and maximum passive pressures in pascals, and the current unit
            // set.
            PassiveAutoTest = new DroidPassiveTest(AppCompatActivityBase.CurrentActivity, AutoTestTemplate, ActiveGauge,
                AutoTestTemplate.MinPassivePressurePa, AutoTestTemplate.MaxPassivePressurePa, UnitsManager.CurrentUnitSet);

            // This check is still needed after construction, because the PassiveAutoTest getter
            // reads null if the new test reports IsAutoTest.
            if (PassiveAutoTest != null)
            {
                // Events are wired before anything can start real-time updates, so the first
                // update already reaches the handlers.
                RegisterTestEvents();
                //Important to only call when ready to start test. Also important that SimulatedGauge is reinitialized first
                App.DisableDeviceSleep();
                CheckSetEquipment();

                //DM32 SDK Gauge Monitor needs to be paused prior to running Auto Test
                App.GaugeManager.Monitor.Stop();

                // For a simulated gauge, a fixed pressure and a depressurization direction are set
                // on it. The cast is cached in ActiveSimulatedGauge, which is used by the
                // simulation dialog.
                if (ActiveGauge?.GetType() == typeof(SimulatedDM32Gauge))
                {
                    if (ActiveSimulatedGauge == null)
                    {
                        ActiveSimulatedGauge = ActiveGauge as SimulatedDM32Gauge; //For dialog
                    }
                    // The value passed to SetPressure is fixed in this code and is not derived
                    // here.
                    ActiveSimulatedGauge.SetPressure(6);
                    ActiveSimulatedGauge.RoomPressureDirection = AutoTestManagement.TestDirection.Depressurization;
                }
            }

        }


        /// <summary>
        /// Accepts the whole test. Validation runs first; on failure the errors popup opens and
        /// nothing else happens. On success the data is backed up locally, real-time updates stop,
        /// results are compiled, and the page navigates on.
        /// </summary>
        internal override async Task AcceptTestAsync()
        {
            // IsTestReadyToAccept fills ValidationErrors as a side effect, and the popup shown
            // next displays those errors.
            if (!IsTestReadyToAccept())
            {
                OnStartShowPopup(PopupEventArgsTarget.ExhaustFanLocationErrors);
                return;
            }
            else
            {
                //Backup Test Data set at time of Tess acceptance
                //Make sure the data captured is saved local storage JSON file before submitting
                await SaveLocalTestDataBackupAsync(TestDataManager.Instance.Test);
            }

            // Real-time updates are stopped before results are compiled, so the readings do not
            // change while the data is being collected.
            PassiveAutoTest?.StopUpdateRealTimePropertiesTask();
            // This returns early when there are no results or no locations, and the navigation
            // below still happens.
            await CompileResultsAndFinalizeDataAsync();

            // Without doing the compliance checklist stuff pre-test, this should go to ComplianceChecklistVM. 
            // Currently none of the presets set this up - however they might in the future. This way it's ready for it.
            if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
            {
                // The compliance checklist comes next only when there are compliance items and the
                // template has DoComplianceRequirementsPreTest explicitly false. A null template
                // skips the checklist, because null == false is false.
                if (AutoTestTemplate?.DoComplianceRequirementsPreTest == false)
                {
                    await GoToComplianceChecklistAsync();
                    return;
                }
            }

            // Reached when no checklist step applies.
            await GoToTestResultsAsync();
        }

        /// <summary>
        /// Builds the submission readiness result. Only the general test data check and the fan
        /// data check are computed here; every other check is passed in as true.
        /// </summary>
        protected override TestSubmissionReadyResult IsTestReadyToSubmit()
        {
            List<String> submissionErrors = new List<string>();

            bool testData = TestDataManager.IsTestDataReadyToSubmit(TestDataManager.Instance.Test);
            // The fan data counts as present only when ExhaustFanTestDataSets is non-null and
            // holds at least one entry. That array is filled by TestManagerSetTestDataAsync.
            bool fanTestLocationData = TestDataManager.Instance.Test.ExhaustFanTestDataSets != null && TestDataManager.Instance.Test.ExhaustFanTestDataSets.Length > 0;

            if (!fanTestLocationData)
            {
                submissionErrors.Add(VMStrings.TestMissingExhaustFanTestData);
            }

            return new TestSubmissionReadyResult(testData, true, true, true, true, true, true, true, true, true, fanTestLocationData, submissionErrors);
        }

        /// <summary>
        /// Writes the locations and results into the shared test data, but only when both the
        /// automatic test's passive pressure results and the location list are non-empty.
        /// </summary>
        internal override async Task CompileResultsAndFinalizeDataAsync()
        {
            LogDebugMessage($"{CLASSNAME}.CompileResultsAndFinalizeDataAsync");

            //If we didn't do any locations, bail
            if (PassiveAutoTest.CurrentTestSet.PassivePressureResults.Count == 0 || ExhaustFanLocations.Count == 0)
                return;

            // We need to update our object with latest data from the DM32
            await TestManagerSetTestDataAsync();

        }

        /// <summary>
        /// Copies the current technician, the test type looked up by template ID, the optional
        /// gauge location and every fan location, together with the passive test, into
        /// TestDataManager. It then notifies SelectedTest so that bound views reread it.
        /// </summary>
        internal override async Task TestManagerSetTestDataAsync()
        {
            LogDebugMessage($"{CLASSNAME}.TestManagerSetTestDataAsync()");

            // Set your tech here so subsequent functions have it.
            Technician tech = rCloud.DataManagement.UserDataManager.Instance.CurrentUserTechnician;

            // Create the TestData and pass it to the TestDataManager
            // Do this for each exhaust fan location recorded
            TestType testType = await UserDataManager.GetTestTypeAsync(AutoTestTemplate.ID.ToString());
            // The gauge location is sent only if one was picked on the setup page. Otherwise
            // TestDataManager keeps whatever it already has.
            if (TestSetupVM.SelectedGaugeLocation != null)
            {
                TestDataManager.SetGaugeLocation(TestSetupVM.SelectedGaugeLocation.EnumGaugeLocation);
            }
            // ToList passes a snapshot of the locations, so later edits to the observable
            // collection do not change the list that was handed over.
            TestDataManager.SetExhaustTestData(PassiveAutoTest, testType, tech, ExhaustFanLocations.ToList());
            RaisePropertyChanged(nameof(SelectedTest));
        }

        /// <summary>
        /// Stops this page's real-time update task before the base class stops the test and
        /// optionally saves app state.
        /// </summary>
        internal override async Task StopTestAsync(bool saveAppState)
        {
            if (PassiveAutoTest?.RealTimeUpdateTaskRunning == true)
                PassiveAutoTest.StopUpdateRealTimePropertiesTask();

            await base.StopTestAsync(saveAppState);
        }

        #endregion Test Overrides

        #region MessageReceiver Overrides
        /// <summary>
        /// After the base class updates the serial number and calibration date, this resolves the
        /// gauge's device and range for display. It then starts or stops the real-time updates to
        /// match the connection.
        /// </summary>
        protected override async Task GaugeConnectionStateChangedMessageReceivedAsync(GaugeConnectionStateChangedMessage msg)
        {
            //Base class does serial number and cal date properties
            await base.GaugeConnectionStateChangedMessageReceivedAsync(msg);

            //Device name and range name
            Device device = null;
            if (msg.Gauge != null)
            {
                // The device model is looked up from the gauge's device index, firmware version
                // and family flag. A null result leaves the device and range names unchanged.
                device = DM32ManagerBase.GetDeviceForFirmware(msg.Gauge.GetDeviceIndex(), msg.Gauge.FirmwareVersion, msg.Gauge.IsDM32X);
                if (device != null)
                {

                    CurrentDeviceName = device.Name;
                }
                // Only a location whose test is not yet complete is restamped. A completed
                // location keeps the device and range it was captured with.
                if (device != null && CurrentExhaustFanLocation?.IsLocationTestComplete == false)
                {
                    CurrentExhaustFanLocation.Device = device.Name;
                }
            }

            if (msg.Gauge != null && device != null)
            {
                // The range is found by the gauge's current range index on the resolved device.
                // The name is mirrored to the page and to any incomplete current location.
                int index = msg.Gauge.GetRangeIndex();
                Range range = device.FindRange(index);
                CurrentRangeName = range.Name;
                CurrentRange = range;
                if (CurrentExhaustFanLocation?.IsLocationTestComplete == false)
                {
                    CurrentExhaustFanLocation.Range = range.Name;
                }
            }

            // Real-time updates run only while a gauge is connected and a location is selected. In
            // every other case they are stopped.
            if (ActiveGauge?.IsConnected == true && CurrentExhaustFanLocation != null)
            {
                //Start the real time update through the auto test
                if (PassiveAutoTest?.RealTimeUpdateTaskRunning == false)
                    PassiveAutoTest?.StartUpdateRealTimePropertiesTask();
            }
            else
            {
                PassiveAutoTest?.StopUpdateRealTimePropertiesTask();
            }

        }

        /// <summary>
        /// Dropping the test after a template change makes the next OnViewLoadedAsync build a new
        /// one from the new template.
        /// </summary>
        protected override void AutoTestTemplateChangedMessageReceived(AutoTestTemplateChangedMessage msg)
        {
            base.AutoTestTemplateChangedMessageReceived(msg);
            PassiveAutoTest = null;
        }
        #endregion Message Receiver Overrides

        #region Event Handlers
        /// <summary>
        /// Receives live readings from the automatic test. It copies the pressures and flow,
        /// follows device and range name changes, and recomputes IsReadyToCaptureReading: true only
        /// when the sending test is within its pressure range and the current location's target
        /// flow is above zero. A missing location gives false.
        /// </summary>
        void PassiveAutoTest_RealTimePropertiesUpdated(object sender, RealtimeUpdateEventArgs e)
        {
            // The sender is used for the range check instead of PassiveAutoTest. A sender that is
            // not a PassiveTestBase gives a null pTest, and readiness becomes false.
            PassiveTestBase pTest = sender as PassiveTestBase;

            CurrentPressureA = e.PrA;
            CurrentPressureB = e.PrB;
            CurrentFlow = e.Flow;

            // The name setters always notify, so they are assigned only when the incoming name
            // differs.
            if (CurrentDeviceName != e.DeviceName)
            {
                CurrentDeviceName = e.DeviceName;
            }

            if (CurrentRangeName != e.RangeName)
            {
                CurrentRangeName = e.RangeName;
            }

            // The range object is looked up again only when its name differs from the incoming
            // one. The lookup uses the latest device definition for the current device name, and a
            // null device leaves CurrentRange unchanged.
            if (CurrentRange?.Name != e.RangeName)
            {
                Device device = DM32ManagerBase.GetLatestDevice(CurrentDeviceName, ActiveGauge.IsDM32X);
                if (device != null)
                {
                    CurrentRange = device.FindRange(e.RangeName);
                }
            }

            //Update UI
            IsReadyToCaptureReading = pTest?.IsWithinPressureRange == true && CurrentExhaustFanLocation?.TargetFlowResult > 0;
        }

        /// <summary>
        /// Chooses the status line. Before a capture, if the location's target flow is not positive
        /// and the pressure is in range, it tells the user the cfm target must be positive. In
        /// every other case it shows the test's own message. When no location is selected, the
        /// lifted comparison null &lt;= 0 is false, so the test's message is shown.
        /// </summary>
        void PassiveAutoTest_StatusUpdated(object sender, StatusMessageEventArgs e)
        {
            //Don't display stuff like "Achieved target pressure...." after we're already pumping fans
            //If we've already started pumping the fans, just display what has been supplied by the autotest status
            if (!IsCaptureInProgress && CurrentExhaustFanLocation?.TargetFlowResult <= 0)
            {
                // A null test counts as out of range through the ?? false, which selects the
                // pass-through message.
                if (PassiveAutoTest?.IsWithinPressureRange ?? false)
                {
                    string cfmStr = UnitInfo.GetDisplayForUnit(Units.cfm);
                    string statusMsg = VMStrings.OneParameter.ResultUnitXMustBePositiveNumber(cfmStr);
                    // The message is built from the localized cfm unit label.
                    TestStatusText = statusMsg;
                }
                else
                {
                    #region Pressure Not Stable Status Message
                    //Pressure is not within min/max so just display what AutoTest is saying
                    TestStatusText = e.StatusMessage;
                    #endregion Pressure Not Stable Status Message
                }
            }
            else
            {
                TestStatusText = e.StatusMessage;
            }
        }
        #endregion Event Handlers
        #region CaptureCommand

        /// <summary>
        /// Captures one averaged reading into the current location. It returns early if there is no
        /// test, the pressure is out of range, a capture is already running, or no location is
        /// selected. Only a Passed result copies values into the location.
        /// </summary>
        public async Task StartCapturePressureDataAsync()
        {
            LogDebugMessage($"{CLASSNAME}.StartCapturePressureData()");

            if (PassiveAutoTest == null)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - PassiveAutoTest is null. Aborting.");
                return;
            }

            //Shouldn't happen, but just in case
            if (!PassiveAutoTest.IsWithinPressureRange)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - Pressure not within acceptable range. Aborting.");
                return;
            }

            // IsCaptureInProgress is also set by Retry, Stop and location changes, so this guard
            // stops a second capture from starting while one is running.
            if (IsCaptureInProgress)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - Capture already in progress. Aborting");
                return;
            }

            //Get rid of existing data - might happen if we are retrying
            if (CurrentExhaustFanLocation == null)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - CurrentExhaustFanLocation is null. Aborting");
                return;
            }
            // Any previous completion is cleared before capturing, so a retried location is not
            // left marked complete if the new capture fails.
            CurrentExhaustFanLocation.IsLocationTestComplete = false;
            IsCurrentFanLocationTestComplete = false;
            // Setting this flag disables capture through IsCaptureEnabled and disables the save
            // button through CheckSetIsSaveButtonEnabled.
            IsCaptureInProgress = true;

            try
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - Starting PassiveAutoTest.CaptureCurrentPassivePressureResult");
                // An exception here is only logged. The code below then checks the result as
                // usual, so an exception counts as a failed capture unless the result already
                // reads Passed.
                await PassiveAutoTest.CaptureCurrentPassivePressureResultAsync(true);
            }
            catch (Exception ex)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - EXCEPTION caught in PassiveAutoTest.CaptureCurrentPassivePressureResult: {ex.ToString()}");
            }

            // Only a Passed result is copied into the location. Any other result, or a null one,
            // leaves IsCaptureReadyToSave false.
            if (PassiveAutoTest?.CurrentPassivePressureResult?.Result == TestTargetCompletionResult.Passed)
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - PassiveAutoTest.CurrentPassivePressureResult captured successfully. Ready to save");

                // The location receives the averaged flow and both averaged pressures, along with
                // the device and range names recorded with the result.
                CurrentExhaustFanLocation.ActualFlowResult = PassiveAutoTest.CurrentPassivePressureResult.AvgFlow;
                CurrentExhaustFanLocation.Device = PassiveAutoTest.CurrentPassivePressureResult.DeviceName;
                CurrentExhaustFanLocation.PressureAResult = PassiveAutoTest.CurrentPassivePressureResult.AvgPrA;
                CurrentExhaustFanLocation.PressureBResult = PassiveAutoTest.CurrentPassivePressureResult.AvgPrB;
                CurrentExhaustFanLocation.Range = PassiveAutoTest.CurrentPassivePressureResult.RangeName;
                // The gauge fields fall back to an empty string, or to DateTime.MinValue for the
                // calibration date, when no gauge is active.
                CurrentExhaustFanLocation.GaugeSerial = ActiveGauge != null ? ActiveGauge.SerialNumber : "";

                string gaugeModel = "";
                if (ActiveGauge != null)
                {
                    // The model text is a fixed prefix, then the gauge family, then the sensor
                    // configuration string with the word "Original" removed and surrounding spaces
                    // trimmed.
                    string gaugeModelStr = ActiveGauge.IsDM32X ? "DM32X" : "DM32";
                    string gaugeSensor = DM32SensorConfigurations.GetDM32Sensor(ActiveGauge.GetSensorIndex()).SensorString;
                    gaugeModel = ActiveGauge != null ? ("Selsato " + gaugeModelStr + " " + gaugeSensor.Replace("Original", "").Trim()) : "";
                }

                CurrentExhaustFanLocation.GaugeModel = gaugeModel;
                CurrentExhaustFanLocation.GaugeFirmwareVersion = ActiveGauge != null ? ActiveGauge.FirmwareVersion : "";
                CurrentExhaustFanLocation.GaugeCalibrationDate = ActiveGauge != null ? ActiveGauge.CalibrationDate : DateTime.MinValue;
                // The location and the page flags are marked complete only after every field has
                // been filled.
                CurrentExhaustFanLocation.IsLocationTestComplete = true;
                IsCurrentFanLocationTestComplete = true;
                IsCaptureReadyToSave = true;
            }
            else
            {
                LogDebugMessage($"{CLASSNAME}.StartCapturePressureData - PassiveAutoTest.CurrentPassivePressureResult failed.");
                IsCaptureReadyToSave = false;
            }

            // Cleared on both paths, which enables capture and saving again.
            IsCaptureInProgress = false;
        }

        /// <summary>
        /// Cancels a running capture on the test, and always clears IsCaptureInProgress when a test
        /// exists. With no test it returns without touching the flag.
        /// </summary>
        public void StopCapturePressureData()
        {
            LogDebugMessage($"{CLASSNAME}.StopCapturePressureData()");
            if (PassiveAutoTest == null)
            {
                LogDebugMessage($"{CLASSNAME}.StopCapturePressureData - PassiveAutoTest is null. Aborting.");
                return;
            }

            if (IsCaptureInProgress)
            {
                LogDebugMessage($"{CLASSNAME}.StopCapturePressureData - Capture in progress, cancelling.");
                // Cancel is sent only while a capture is running, so an idle test is not asked to
                // cancel.
                PassiveAutoTest.CancelCurrentPassivePressureResult();
            }
            IsCaptureInProgress = false;
        }

        #endregion CaptureCommand
        #region Operations that deal with Exhaust Fan Locations
        /// <summary>
        /// Adds a blank location stamped with the gauge's current device and range names, and makes
        /// it current. It does nothing when no passive test exists, so the location and result
        /// lists keep equal counts.
        /// </summary>
        public void AddNewExhaustFanLocation()
        {
            if (PassiveAutoTest == null)
                return;

            string deviceName = "";
            string rangeName = "";
            if (ActiveGauge != null)
            {
                // The names stay empty strings when there is no gauge, no matching device, or no
                // matching range.
                Device device = DM32ManagerBase.GetDeviceForFirmware(ActiveGauge.GetDeviceIndex(), ActiveGauge.FirmwareVersion, ActiveGauge.IsDM32X);
                if (device != null)
                {
                    deviceName = device.Name;
                    int rngIndex = ActiveGauge.GetRangeIndex();
                    Range range = device.FindRange(rngIndex);
                    if (range != null)
                    {
                        rangeName = range.Name;
                    }
                }
            }

            // The new Index equals the current count, which is the position the location takes
            // once added. For example, with two locations the new one gets Index 2.
            ExhaustFanLocation newLocation = new ExhaustFanLocation(ExhaustFanLocations.Count)
            {
                Device = deviceName,
                Range = rangeName,
                IsSaved = false
            };

            // Adds the location to the list, selects it and creates its matching pressure result.
            AddSetCurrentExhaustFanLocation(newLocation);
        }

        /// <summary>
        /// Creates a new, unsaved and incomplete location at the end of the list. It copies the
        /// source's name, pass/fail choice, target flow, device and range but none of its captured
        /// results, then selects it like a new location.
        /// </summary>
        public void CopyExhaustFanLocation(ExhaustFanLocation locationToCopy)
        {
            // locationToCopy is dereferenced directly, so the command must pass a location.
            ExhaustFanLocation newLocation = new ExhaustFanLocation(ExhaustFanLocations.Count)
            {
                LocationName = locationToCopy.LocationName,
                SelectedPassFailDeterminer = locationToCopy.SelectedPassFailDeterminer, //Changes the default -- DM32 App doesn't carry this information with a copy, ours will
                TargetFlowResult = locationToCopy.TargetFlowResult,
                Device = locationToCopy.Device,
                Range = locationToCopy.Range,
                IsLocationTestComplete = false,    //Won't have any data yet, but tell the UI that it's ready to go
                IsSaved = false
            };

            AddSetCurrentExhaustFanLocation(newLocation);
        }

        /// <summary>
        /// Appends the location, makes it current, and adds a matching passive pressure result so
        /// that position and Index line up in both lists.
        /// </summary>
        void AddSetCurrentExhaustFanLocation(ExhaustFanLocation location)
        {
            // The location is added before it is selected, so the list already contains it when
            // the change handler runs.
            ExhaustFanLocations.Add(location);
            // The setter's change handler already calls SetCurrentPassivePressureResult with this
            // Index, before the result below has been added.
            CurrentExhaustFanLocation = location;
            if (PassiveAutoTest == null)
            {
                LogDebugMessage($"{CLASSNAME}.AddSetCurrentExhaustFanLocationAsync - PassiveAutoTest is null");
                return;
            }
            // Only reached when the auto test exists.
            PassiveAutoTest.AddNewPassivePressureResult();
            // The current result index is set again now that the result exists. For example, the
            // third location selects result 2.
            PassiveAutoTest.SetCurrentPassivePressureResult(CurrentExhaustFanLocation.Index);
        }

        /// <summary>
        /// Removes a location under a lock, picks the new current location, renumbers Index to
        /// match positions, and then removes the pressure result at the removed index. Removing
        /// index 1 from locations 0, 1 and 2 leaves Indexes 0 and 1 and removes result 1. A null
        /// argument, or a call made while another removal is running, does nothing.
        /// </summary>
        public void RemoveExhaustFanLocation(ExhaustFanLocation locationToDelete)
        {
            //Make sure we're in a stable spot (Both variable are instantiated on the main thread)
            if (locationToDelete != null && !_isRemoving)
            {
                // Set before any work is done and cleared at the end, so a repeated delete command
                // that arrives mid-removal is ignored.
                _isRemoving = true;

                //Make sure no other thread is doing something with this
                int indexOfRemoved = -1;
                bool removingCurrent = false;
                // The lock is taken on the collection object itself.
                lock (ExhaustFanLocations)
                {
                    if (ExhaustFanLocations.Contains(locationToDelete))
                    {
                        // The index is found by position in the list. It is compared with the
                        // current location's Index to decide whether the selection is being
                        // removed.
                        indexOfRemoved = ExhaustFanLocations.IndexOf(locationToDelete);

                        //The UI listens to updates on this to get selected item!
                        if (CurrentExhaustFanLocation != null && CurrentExhaustFanLocation.Index == indexOfRemoved)
                        {
                            removingCurrent = true;
                        }

                        ExhaustFanLocations.Remove(locationToDelete);
                        // When the last location goes, the real-time update task is stopped,
                        // because nothing is left to show readings for.
                        if (ExhaustFanLocations.Count == 0)
                        {
                            if (PassiveAutoTest?.RealTimeUpdateTaskRunning == true)
                                PassiveAutoTest.StopUpdateRealTimePropertiesTask();
                        }
                    }

                    //Only execute this if we're removing the "Current" ExhaustLocation - Since UI subscribes to this usually adding and switching
                    if (ExhaustFanLocations.Count > 0 & removingCurrent)
                    {
                        CurrentExhaustFanLocation = ExhaustFanLocations[0];
                    }
                    else
                    {
                        CurrentExhaustFanLocation = null;
                    }

                    //Update all indexes to keep everything in sync
                    if (ExhaustFanLocations.Count > 0)
                    {
                        // Renumbering from zero keeps each location's Index equal to its position,
                        // which the pressure results rely on.
                        for (int i = 0; i < ExhaustFanLocations.Count; i++)
                        {
                            ExhaustFanLocations[i].Index = i;
                        }
                    }
                }

                //Buffered to fix synchronization between ExhaustFanLocations and PassivePressureResults (Tends to get numbered rapidly changed)
                PassiveAutoTest?.RemovePassivePressureResult(indexOfRemoved);

                // Update to false to allow other threads to make changes
                _isRemoving = false;
            }
        }

        /// <summary>
        /// Validates the current location. On failure it opens the errors popup and returns false.
        /// On success it marks the location saved, saves app state and returns true.
        /// </summary>
        public async Task<bool> SaveExhaustFanLocationAsync()
        {
            bool ret = false;

            //Validate the data, set the error flag that drives the UI if needed
            if (!IsCurrentExhaustFanLocationValidated())
            {
                OnStartShowPopup(PopupEventArgsTarget.ExhaustFanLocationErrors);
            }
            else
            {
                // IsSaved is what IsTestReadyToAccept and
                // CheckDiscardCurrentExhaustFanLocationAsync check.
                CurrentExhaustFanLocation.IsSaved = true;
                // The save uses the Try method, and its outcome does not change the value returned
                // here.
                await UserDataManager.TrySaveAppStateAsync();
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Clears the current location's results, restamps its device and range names from the
        /// gauge, resets the flags and the test's current result, and then starts a new capture on
        /// a thread-pool task without waiting for it. It expects a current location and an existing
        /// test.
        /// </summary>
        public void RetryCapturePressureData()
        {
            //Clear things out
            CurrentExhaustFanLocation.ActualFlowResult = 0;
            // Both pressures and the flow go back to zero, so the old reading cannot be saved.
            CurrentExhaustFanLocation.PressureAResult = 0;
            CurrentExhaustFanLocation.PressureBResult = 0;

            // When no gauge is active, the location keeps its previous device and range names.
            if (ActiveGauge != null)
            {
                Device device = DM32SDKBase.DM32ManagerBase.GetDeviceForFirmware(ActiveGauge.GetDeviceIndex(), ActiveGauge.FirmwareVersion, ActiveGauge.IsDM32X);
                string deviceName = "";
                string rangeName = "";
                if (device != null)
                {
                    deviceName = device.Name;

                    int rngIndex = ActiveGauge.GetRangeIndex();
                    Range range = device.FindRange(rngIndex);
                    if (range != null)
                    {
                        rangeName = range.Name;
                    }
                }

                CurrentExhaustFanLocation.Device = deviceName;
                CurrentExhaustFanLocation.Range = rangeName; 
            }

            // Completion is cleared before the new capture, because StartCapturePressureDataAsync
            // marks it complete only on a Passed result.
            CurrentExhaustFanLocation.IsLocationTestComplete = false;
            IsCurrentFanLocationTestComplete = false;

            IsReadyToCaptureReading = false;
            IsCaptureInProgress = false;
            IsCaptureReadyToSave = false;

            // The test's current result is reset so the capture starts with no previous samples.
            PassiveAutoTest.CurrentPassivePressureResult?.Reset();

            //Go handle the command to retry
            //Doing it this way will just start it w/o a pause
            Task.Run(async () => await StartCapturePressureDataAsync());
        }
        #endregion Operations that deal with Exhaust Fan Locations
        #region Serialization/Crisis Management

        /// <summary>
        /// Returns the passive test as JSON for crash recovery, or an empty string when there is no
        /// passive test or serialization throws.
        /// </summary>
        public override string SerializeTestData()
        {
            LogDebugMessage($"{CLASSNAME}.SerializeTestData()");
            //Passive Auto Test
            string jsonStr = "";
            PassiveTestBase savedAutoTest = null;
            if (PassiveAutoTest != null)
            {
                savedAutoTest = PassiveAutoTest;
            }
            if (savedAutoTest != null)
            {
                try
                {
                    //Save serial number and connection name in savestate so on recover could check if same
                    if (ActiveGauge != null)
                    {
                        // The gauge's connection name, serial number and port are stored on the
                        // test before serializing, so a later recovery can check that the same
                        // gauge is connected.
                        savedAutoTest.ActiveGaugeConnectionName = ActiveGauge.ConnectionName;
                        savedAutoTest.ActiveGaugeSerialNumber = ActiveGauge.SerialNumber;
                        savedAutoTest.ActiveGaugePort = ActiveGauge.TcpClientPort;
                    }
                    // Newtonsoft serializes the test object as it is at this moment.
                    jsonStr = JsonConvert.SerializeObject(savedAutoTest);
                }
                catch (Exception ex)
                {
                    LogDebugMessage($"{CLASSNAME}.SerializeTestData - Exception: {ex.Message}");
                }
            }
            return jsonStr;
        }

        /// <summary>
        /// Copies the restored locations into this view model's collection on the UI thread, then
        /// selects the saved current index if it is in range. For example, a saved index of 2 with
        /// only two locations leaves the selection unchanged. The work is posted to the dispatcher,
        /// so it may finish after this method returns.
        /// </summary>
        public void RestoreState(ExhaustFanTestViewModel viewModelState)
        {
            //ObservableCollections need to belong to main thread for updates to work properly
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                //Dump all the currently loaded locations (Should be 1 from when the VM was initially created)
                ExhaustFanLocations.Clear();
                // The same location objects are added, not copies, so the restored Index values
                // carry over.
                foreach (ExhaustFanLocation newLoc in viewModelState.ExhaustFanLocations)
                {
                    ExhaustFanLocations.Add(newLoc);
                }

                //This should activate the first fan location
                if (viewModelState.CurrentExhaustFanLocationIndex != null)
                {
                    // Negative or out-of-range indexes are ignored rather than allowed to throw.
                    if (viewModelState.CurrentExhaustFanLocationIndex >= 0)
                    {
                        if (viewModelState.CurrentExhaustFanLocationIndex < ExhaustFanLocations.Count)
                        {
                            CurrentExhaustFanLocation = ExhaustFanLocations[viewModelState.CurrentExhaustFanLocationIndex.Value];
                        }
                    }
                }
            });



        }



        /// <summary>
        /// Installs a saved passive test, points it at the current location's result, and compiles
        /// results if the saved test had already completed. It should run before
        /// ResumeFromSavedTestStateAsync, which requires the test to exist.
        /// </summary>
        public async Task RestorePassiveTestStateAsync(PassiveTestBase savedTestState)
        {
            if (savedTestState != null)
            {
                LogDebugMessage($"{CLASSNAME}.RestoreAutoTestState(savedTestState: " + JsonConvert.SerializeObject(savedTestState) + ")");
            }
            else
            {
                LogDebugMessage($"{CLASSNAME}.RestoreAutoTestState(null)");
            }
            // Goes through the PassiveAutoTest setter, so the test is stored in the shared base
            // field.
            PassiveAutoTest = savedTestState;

            //We need to set the pressure result to what's on the location
            if (CurrentExhaustFanLocation != null)
            {
                //Bumps this back into PassiveAutoTest
                PassiveAutoTest.SetCurrentPassivePressureResult(CurrentExhaustFanLocation.Index);
            }

            //Add the pass/fail results to the PassivePressureResults
            //Can only do this when State = 4 (Test complete)
            if (PassiveAutoTest.State == AutoTestState.TestComplete)
            {
                // Compile and save results
                await CompileResultsAndFinalizeDataAsync();
            }

            LogDebugMessage($"{CLASSNAME}.RestoreAutoTestStateAsync - Finished");
        }

        /// <summary>
        /// Reattaches a restored test to the live gauge, wires its events, pauses the gauge monitor
        /// and restores the pressure unit. It throws when no test has been restored.
        /// </summary>
        public override async Task ResumeFromSavedTestStateAsync()
        {
            LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync()");
            if (PassiveAutoTest == null)
            {
                throw new InvalidOperationException("PassiveAutoTest cannot be null. Call RestorePassiveTestStateAsync first.");
            }

            if (ActiveGauge != null)
            {
                LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - ActiveGauge is valid. Setting AutoTest ActiveGauge.");
                // The test is given the current gauge before its events are wired.
                await SetAutoTestActiveGaugeAsync(ActiveGauge);
            }

            if (PassiveAutoTest != null)
            {
                // Uses the same unsubscribe-then-subscribe wiring as a new test, so resuming twice
                // does not double the handlers.
                RegisterTestEvents();

                //DM32 SDK Gauge Monitor needs to be paused prior to running Auto Test
                if (App.GaugeManager.Monitor != null)
                {
                    LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - Stopping App.GaugeManager.Monitor.");
                    // The gauge monitor is stopped here, as in CreateSetupPassiveAutoTestAsync,
                    // before the test runs.
                    App.GaugeManager.Monitor.Stop();
                }
                else
                {
                    LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - App.GaugeManager.Monitor is null. No need to stop.");
                }

                // Need to set Pressure Unit or could get CommandString error; did with OZC test
                if (UnitsManager.CurrentUnitSet != null)
                {
                    LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - Setting PassiveAutoTest.PressureUnitInfo to: " + UnitsManager.CurrentUnitSet.PressureUnit.Display);
                    // The pressure unit is taken from the current unit set. If there is no unit
                    // set, the test keeps its serialized unit info.
                    PassiveAutoTest.PressureUnitInfo = UnitsManager.CurrentUnitSet.PressureUnit;
                }
                else
                {
                    LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - UnitsManager.CurrentUnitSet is null. Unable to set AutoTest.PressureUnitInfo.");
                }
            }

            LogDebugMessage($"{CLASSNAME}.ResumeFromSavedTestStateAsync - Finished");
        }

        /// <summary>
        /// Builds a new test, then one location per incoming entry with Index i, each matched by a
        /// new pressure result. No location is selected here.
        /// </summary>
        internal async Task CreateTestAndLocationsFromIncomingStateAsync(AppToAppResnet380ExhaustFanTestDTO[] incomingFanLocations)
        {
            
            //autotest
            await CreateSetupPassiveAutoTestAsync();

            if (incomingFanLocations != null)
            {
                for (int i = 0; i < incomingFanLocations.Length; i++)
                {
                    // Only the location name and notes are copied directly. The target flow and
                    // the pass/fail choice are set only when their incoming values are present.
                    ExhaustFanLocation newLocation = new ExhaustFanLocation(i)
                    {
                        LocationName = incomingFanLocations[i].Location,
                        Notes = incomingFanLocations[i].Notes
                    };
                    if (incomingFanLocations[i].PassingValue != null)
                    {
                        newLocation.TargetFlowResult = incomingFanLocations[i].PassingValue.Value;
                    }
                    if (incomingFanLocations[i].PassingResult != null)
                    {
                        // A Pass value maps to greater than or equal to, and any other non-null
                        // value maps to greater than. If the location's choices hold no matching
                        // entry, its default stays.
                        PassFailDeterminer determiner = incomingFanLocations[i].PassingResult == EnumResnet380ExhaustFanTestPassingResult.Pass ? PassFailDeterminer.GreaterThanOrEqualTo : PassFailDeterminer.GreaterThan;
                        PassFailDeterminerChoice choice = newLocation.PassFailDeterminerChoices.FirstOrDefault(p => p.PassFailDeterminer == determiner);
                        if (choice != null)
                        {
                            newLocation.SelectedPassFailDeterminer = choice;
                        }
                    }
                    // Every location added here is paired with a new passive pressure result,
                    // which keeps the two lists the same length.
                    ExhaustFanLocations.Add(newLocation);
                    //autotest
                    PassiveAutoTest.AddNewPassivePressureResult();
                }
            }
        }
        #endregion SerializationCrisisManagement

        #region CheckSet Methods

        /// <summary>
        /// The save button is enabled exactly when no capture is running.
        /// </summary>
        private void CheckSetIsSaveButtonEnabled()
        {
            IsSaveButtonEnabled = !IsCaptureInProgress ? true : false;
        }

        /// <summary>
        /// Sometimes a capture into a location is cancelled or the wrong range is selected. Some fields need to be reset
        /// in the current location to ensure proper capture.
        /// </summary>

        private void ResetCurrentExhaustFanLocationResults()
        {
            // Does the same reset as RetryCapturePressureData but starts no capture, and it does
            // nothing when no location is selected.
            if (CurrentExhaustFanLocation != null)
            {
                CurrentExhaustFanLocation.ActualFlowResult = 0;
                CurrentExhaustFanLocation.PressureAResult = 0;
                CurrentExhaustFanLocation.PressureBResult = 0;

                if (ActiveGauge != null)
                {
                    Device device = DM32SDKBase.DM32ManagerBase.GetDeviceForFirmware(ActiveGauge.GetDeviceIndex(), ActiveGauge.FirmwareVersion, ActiveGauge.IsDM32X);
                    string deviceName = "";
                    string rangeName = "";
                    if (device != null)
                    {
                        deviceName = device.Name;

                        int rngIndex = ActiveGauge.GetRangeIndex();
                        Range range = device.FindRange(rngIndex);
                        if (range != null)
                        {
                            rangeName = range.Name;
                        }
                    }

                    CurrentExhaustFanLocation.Device = deviceName;
                    CurrentExhaustFanLocation.Range = rangeName;
                }

                CurrentExhaustFanLocation.IsLocationTestComplete = false;
                IsCurrentFanLocationTestComplete = false;

                IsReadyToCaptureReading = false;
                IsCaptureInProgress = false;
                IsCaptureReadyToSave = false;

                // Both null checks allow this to run before a test exists.
                PassiveAutoTest?.CurrentPassivePressureResult?.Reset();
            }
        }


        #endregion CheckSet Methods

        #region Check/Discard Method

        /// <summary>
        /// Returns true when there is no current location or the user picks Discard. A saved
        /// location returns false without showing a dialog, and so does any other answer to the
        /// dialog.
        /// </summary>
        internal async Task<bool> CheckDiscardCurrentExhaustFanLocationAsync()
        {
            if (CurrentExhaustFanLocation == null)
                return true;

            bool discard = false;

            if (!CurrentExhaustFanLocation.IsSaved)
            {
                // The dialog's return value is compared with the localized Discard label to tell
                // which button was chosen.
                discard = await App.ShowMessageAsync(VMStrings.FanLocationNotSavedDiscardQ,
                        App.AppStrings.ButtonsAndDialogs.DiscardChangesQ, new DialogCommand(App.AppStrings.ButtonsAndDialogs.Discard),
                        new DialogCommand(App.AppStrings.ButtonsAndDialogs.Cancel), null) == App.AppStrings.ButtonsAndDialogs.Discard;
            }
            return discard;
        }

        #endregion Check/Discard Method

        /// <summary>
        /// Raises StartShowPopup only when the view has subscribed to it.
        /// </summary>
        void OnStartShowPopup(PopupEventArgsTarget target)
        {
            StartShowPopup?.Invoke(this, new PopupEventArgs(target));
        }

        /// <summary>
        /// Checks the current location. The name must have non-blank text after trimming and the
        /// target flow must be above zero. ValidationErrors is cleared first and then gets one
        /// message for each failed rule. For example, the name "  " with a target of 0 yields two
        /// errors and false.
        /// </summary>
        internal bool IsCurrentExhaustFanLocationValidated()
        {
            if (CurrentExhaustFanLocation == null)
                return false;

            bool nameValid = false;
            bool targetValid = false;

            ValidationErrors.Clear();

            if (CurrentExhaustFanLocation.LocationName.Trim().Length > 0)
            {
                nameValid = true;
            }
            else
            {
                ValidationErrors.Add(VMStrings.LocationNameRequired);
                nameValid = false;
            }

            // A target of exactly zero fails, the same as the readiness check in the real-time
            // handler.
            if (CurrentExhaustFanLocation.TargetFlowResult > 0)
            {
                targetValid = true;
            }
            else
            {
                string cfmDisplay = UnitInfo.GetDisplayForUnit(Units.cfm);
                string msg = VMStrings.OneParameter.ResultUnitXMustBePositiveNumber(cfmDisplay);
                ValidationErrors.Add(msg);
                targetValid = false;
            }

            return nameValid && targetValid;
        }

        /// <summary>
        /// Opens equipment setup to change the range. If a capture is running, the user is asked
        /// first; any answer other than No stops the capture and resets the location before
        /// navigating, and No stays on the page.
        /// </summary>
        internal async Task ChangeRangeAsync()
        {
            //This means there was an active capture in progress - Need to status but restart
            bool goToEquipmentSetup = false;

            if (IsCaptureInProgress)
            {
                if (await App.ShowMessageAsync(App.AppStrings.AutoTest.StopCapturingResetPressureDataQ, DialogStrings.Warning, new DialogCommand(DialogStrings.Yes), new DialogCommand(DialogStrings.No), null) != DialogStrings.No)
                {
                    StopCapturePressureData();
                    ResetCurrentExhaustFanLocationResults();
                    goToEquipmentSetup = true;
                }

            }
            else
            {
                goToEquipmentSetup = true;
            }

            if (goToEquipmentSetup)
            {
                // Navigation uses the page key string of the equipment setup page.
                _navigationService.NavigateTo("AutoTestEquipmentSetup");
            }
        }

        /// <summary>
        /// Runs for each range-change message. It resets the current result if it has not Passed,
        /// so a reading taken on the old range cannot be saved, and clears an incomplete location's
        /// data.
        /// </summary>
        private void SelectedRangeChanged()
        {
            // Nothing to reset before a test and its test set exist.
            if (PassiveAutoTest?.CurrentTestSet == null)
                return;

            //Autotest current results are reset to avoid accidental saves - status is "Range not yet selected..."
            if (PassiveAutoTest.CurrentTestSet.CurrentPassivePressureResult != null)
            {
                // A Passed result is kept, so changing the range does not wipe a completed
                // capture.
                if (PassiveAutoTest.CurrentTestSet.CurrentPassivePressureResult.Result != TestTargetCompletionResult.Passed)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        PassiveAutoTest.CurrentTestSet.CurrentPassivePressureResult.Reset();
                    });
                }
            }


            //User performed an incomplete test and is now changing ranges
            if (CurrentExhaustFanLocation?.IsLocationTestComplete == false)
                ResetCurrentExhaustFanLocationResults();
        }

        /// <summary>
        /// Removing each handler before adding it means calling this again, on creation and on
        /// resume, leaves exactly one subscription of each.
        /// </summary>
        void RegisterTestEvents()
        {
            LogDebugMessage($"{CLASSNAME}.RegisterTestEvents()");
            PassiveAutoTest.RealTimePropertiesUpdated -= PassiveAutoTest_RealTimePropertiesUpdated;
            PassiveAutoTest.RealTimePropertiesUpdated += PassiveAutoTest_RealTimePropertiesUpdated;
            PassiveAutoTest.StatusUpdated -= PassiveAutoTest_StatusUpdated;
            PassiveAutoTest.StatusUpdated += PassiveAutoTest_StatusUpdated;
        }

        /// <summary>
        /// Runs on every change of CurrentExhaustFanLocation. It points the test at the new
        /// location's result or at -1 when there is none, resets the capture flags, checks the
        /// gauge connection, mirrors completion, stamps device and range names on an incomplete
        /// location, and saves app state while this page is shown.
        /// </summary>
        async void CurrentExhaustFanLocationChanged(ExhaustFanLocation currentValue)
        {
            LogDebugMessage($"{CLASSNAME}.CurrentExhaustFanLocationChanged - Started");
            if (PassiveAutoTest != null)
            {
                if (currentValue != null)
                {
                    // The location's Index selects the passive pressure result, which is why Index
                    // must match list positions.
                    PassiveAutoTest.SetCurrentPassivePressureResult(currentValue.Index);
                    if (ActiveGauge?.IsConnected == true && !PassiveAutoTest.RealTimeUpdateTaskRunning)
                        PassiveAutoTest.StartUpdateRealTimePropertiesTask();
                }
                else
                {
                    // A selection of -1 tells the test that no result is current.
                    PassiveAutoTest.SetCurrentPassivePressureResult(-1);
                }
            }
            // Switching locations ends any capture state belonging to the previous one.
            IsReadyToCaptureReading = false;
            IsCaptureInProgress = false;

            //Need this for when SaveAppStateAsync actually, but do it early anyway
            CurrentExhaustFanLocationIndex = currentValue?.Index;

            if (currentValue != null)
            {

                //Can get crashes from TabPages being dynamically updated - test quickly in case someone maxes out

                if (PassiveAutoTest != null)
                {
                    // When the gauge is missing or disconnected, a connection check runs, unless
                    // one is already running, and real-time updates start if it reconnects.
                    if (ActiveGauge == null || !ActiveGauge.IsConnected)
                    {
                        if (!_isCheckingGaugeConnection)
                        {
                            LogDebugMessage($"{CLASSNAME}.CurrentExhaustFanLocationChanged - Calling CheckGaugeConnectionStatusWithCancellationAsync");
                            await CheckGaugeConnectionStatusWithCancellationAsync();
                        }

                        if (ActiveGauge?.IsConnected == true && PassiveAutoTest.RealTimeUpdateTaskRunning == false)
                        {
                            PassiveAutoTest.StartUpdateRealTimePropertiesTask();
                        }
                    }

                }

                // Both flags follow the newly selected location, so a completed location can be
                // saved right away and an incomplete one cannot.
                IsCaptureReadyToSave = currentValue.IsLocationTestComplete;
                IsCurrentFanLocationTestComplete = currentValue.IsLocationTestComplete;

                if (currentValue?.IsLocationTestComplete == false)
                {
                    if (ActiveGauge != null)
                    {
                        // Only incomplete locations are restamped. A completed one keeps the names
                        // recorded at capture time.
                        Device device = DM32SDKBase.DM32ManagerBase.GetDeviceForFirmware(ActiveGauge.GetDeviceIndex(), ActiveGauge.FirmwareVersion, ActiveGauge.IsDM32X);
                        string deviceName = "";
                        string rangeName = "";
                        if (device != null)
                        {
                            deviceName = device.Name;

                            int rngIndex = ActiveGauge.GetRangeIndex();
                            Range range = device.FindRange(rngIndex);
                            if (range != null)
                            {
                                rangeName = range.Name;
                            }
                        }

                        currentValue.Device = deviceName;
                        currentValue.Range = rangeName;
                    }
                }
            }
            else
            {
                IsCaptureReadyToSave = false;
                IsCurrentFanLocationTestComplete = false;

                PassiveAutoTest?.StopUpdateRealTimePropertiesTask();
            }

            // If reading the page key throws, the finally block sees null and skips the save, and
            // the exception still propagates.
            string currentPageName = null;
            try
            {
                currentPageName = App.NavService.CurrentPageKey;
            }
            finally
            {
                // Saving happens only while the fan test page is the current page, so selection
                // changes made during restore or on other pages do not trigger a save.
                if (!String.IsNullOrEmpty(currentPageName) && currentPageName == "ExhaustFanTest")
                {
                    // The save is run on a thread-pool task and awaited.
                    await Task.Run(() => UserDataManager.TrySaveAppStateAsync()); //Take it off the main thread
                }
            }
            LogDebugMessage($"{CLASSNAME}.CurrentExhaustFanLocationChanged - Finished");
        }

        /// <summary>
        /// True only when the test set exists, has at least one passive pressure result, and every
        /// result is Passed. A missing set or an empty list gives false.
        /// </summary>
        bool AllPassivePressureResultsCompleted()
        {
            bool completed = true;
            if (PassiveAutoTest?.CurrentTestSet != null)
            {
                if (PassiveAutoTest?.CurrentTestSet.PassivePressureResults.Count > 0)
                {
                    for (int i = 0; i < PassiveAutoTest?.CurrentTestSet.PassivePressureResults.Count; i++)
                    {
                        if (PassiveAutoTest?.CurrentTestSet.PassivePressureResults[i].Result != TestTargetCompletionResult.Passed)
                        {
                            completed = false;
                            break;
                        }
                    }
                }
                else
                {
                    completed = false; //No values
                }
            }
            else
            {
                completed = false; //No values
            }

            return completed;
        }

        /// <summary>
        /// True when every location's target flow is above zero. An empty list is vacuously true.
        /// </summary>
        bool AllPassivePressureResultsValid()
        {
            bool valid = true;
            for (int i = 0; i < ExhaustFanLocations.Count; i++)
            {
                if (ExhaustFanLocations[i].TargetFlowResult <= 0)
                {
                    valid = false;
                    break;
                }
            }
            return valid;
        }

        //Logic to enable DoneCommand
        internal bool IsTestReadyToAccept()
        {
            // Combines three checks: all results Passed, all locations saved, and all targets
            // positive. It then adds one message per failure category to ValidationErrors,
            // replacing any older message that has the same prefix, so a repeated attempt does not
            // stack duplicate errors.
            bool readToAccept;

            //Test must have all fan locations completed
            bool allValid = AllPassivePressureResultsCompleted();

            //All fan locations must be saved
            bool allSaved = ExhaustFanLocations.All(f => f.IsSaved);

            //A target fan value must be supplied that is positive
            bool flowValid = AllPassivePressureResultsValid();

            // Collects quoted location names, skipping duplicates, for the combined
            // incomplete-or-unsaved message.
            List<string> failedValidations = new List<string>();
            if (!allValid)
            {
                //find which ones are not valid
                if (ExhaustFanLocations.Count > 0)
                {
                    foreach (string invalidName in ExhaustFanLocations.Where(f => !f.IsSaved).Select(f => $"'{f.LocationName}'"))
                    {
                        if (!failedValidations.Contains(invalidName))
                            failedValidations.Add(invalidName);
                    }
                }
                else
                {
                    //None have been added
                    string noLocationsErr = "Must add at least one fan location";
                    // Added only once, even when accept is tried again.
                    if (ValidationErrors.FirstOrDefault(v => v == noLocationsErr) == null)
                        ValidationErrors.Add(noLocationsErr);
                }

            }

            if (!allSaved)
            {
                foreach (string invalidName in ExhaustFanLocations.Where(f => !f.IsSaved).Select(f => $"'{f.LocationName}'"))
                {
                    if (!failedValidations.Contains(invalidName))
                        failedValidations.Add(invalidName);
                }
            }

            if (!flowValid)
            {
                // Quotes the name of each location whose target is zero or negative.
                IEnumerable<string> invalidCfmTargets = ExhaustFanLocations.Where(e => e.TargetFlowResult <= 0).Select(f => $"'{f.LocationName}'");
                const string invalidFlow = "The following fan locations have an invalid CFM target: ";
                string cfmInv = ValidationErrors.FirstOrDefault(v => v.StartsWith(invalidFlow));
                if (cfmInv != null)
                    ValidationErrors.Remove(cfmInv);

                // Names are joined with ", ". For example, locations Kitchen and Bath give
                // 'Kitchen', 'Bath'. TrimEnd removes any trailing commas or spaces.
                string invalidNames = String.Join(", ", invalidCfmTargets).TrimEnd(", ".ToArray());
                string validationErr = invalidFlow + invalidNames;
                ValidationErrors.Add(validationErr);
            }

            if (failedValidations.Count > 0)
            {
                const string validationErrBase = "The following fan locations are incomplete or haven't been saved: ";
                // An older message with this prefix is removed before the new one is added, so the
                // list shows the latest names only.
                string badLocVal = ValidationErrors.FirstOrDefault(v => v.StartsWith(validationErrBase));
                if (badLocVal != null)
                    ValidationErrors.Remove(badLocVal);

                string invalidNames = String.Join(", ", failedValidations).TrimEnd(", ".ToArray());
                string validationErr = validationErrBase + invalidNames;
                ValidationErrors.Add(validationErr);
            }

            // The result depends only on the three checks. The messages above affect only what the
            // popup shows.
            readToAccept = allValid && allSaved && flowValid;

            return readToAccept;
        }

        /// <summary>
        /// Clears all page state back to a blank test: locations, selection, readings, names, flags
        /// and inputs. It then disposes and drops the passive test so the next load creates a new
        /// one.
        /// </summary>
        internal override void Reset()
        {
            // The base class is reset first, and this class's state is cleared afterwards.
            base.Reset();
            LogDebugMessage($"{CLASSNAME}.Reset()");

            ExhaustFanLocations.Clear();

            // Clearing the selection runs the change handler while the test still exists, so the
            // handler sets the result index to -1 and stops real-time updates before the test is
            // disposed.
            CurrentExhaustFanLocation = null;
            CurrentPressureA = CurrentPressureB = CurrentFlow = 0;
            CurrentDeviceName = CurrentRangeName = "";
            CurrentRange = null;
            IsCaptureReadyToSave = IsReadyToCaptureReading = IsCaptureInProgress = false;

            AutoTestCalculationInputs = null;
            TestCriteriaVisibile = false;
            TestSaved = false;

            // Disposed before the reference is dropped, so its tasks and event sources are
            // released.
            if (PassiveAutoTest != null)
                PassiveAutoTest.Dispose();
            PassiveAutoTest = null;

        }
        #endregion Instance Methods
    }
}
