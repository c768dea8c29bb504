/*
 * Runs the automated pressure test screen. It builds a DroidAutoTest from the selected template
 * and the active gauge, and it starts, pauses, resumes, restarts and stops that test. It turns the
 * test's events into bindable flags, status text, chart refresh events and view-state changes.
 * When the test reaches Complete, it can collect post-test temperatures, then calculates results
 * for the template's standard family, derives pass/fail and compliance items, and writes the
 * standard-specific record into TestDataManager. Test state can be serialized to JSON and later
 * restored as paused and resumed. Per-operation flags block a second start, restart or resume
 * while one is still running.
 */
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using CommonCalcApp;
using CommonResourcesLib;
using DM32SDKBase;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using IDMGaugeLib;
using MvvmLightAppCompat.Threading;
using MvvmLightAppCompat.Views;
using Newtonsoft.Json;
using ZennoLia;
using RalraRio.Enums;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.TestClasses;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using WelvaRo;
using PeldaRel;
using rCloud.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace rCloud.ViewModel
{
    /// <summary>
    /// Extends TestBaseViewModel with the auto-test life cycle. The started, in-progress and
    /// complete flags are recomputed from the test's state in AutoTestChanged and
    /// Test_TestStateChanged. Bindings therefore follow the underlying test rather than the
    /// commands that were pressed. Most flows call into TestDataManager, UserDataManager and other
    /// view models reached through the app locator, so their order relative to each other matters
    /// and is noted on each method.
    /// </summary>
    public class AutoTestViewModel : TestBaseViewModel, IDisposable
    {
        private const string CLASSNAME = "AutoTestViewModel";
        private readonly object _updateLocker = new object();
        /// <summary>
        /// Weather lookup service. Only GetLocationWeatherDataAsync uses it, to prefill the
        /// post-test outdoor temperature.
        /// </summary>
        private readonly ISelsatoGeoCodingAndWeatherService _locationService;
        /// <summary>
        /// Re-entrancy flags. Each one is set while its StartNewTestAsync, RestartTestAsync or
        /// ResumeTestAsync call awaits its task and is cleared in that call's finally block. A
        /// second tap during the await is therefore ignored. Reset also clears all three.
        /// </summary>
        private bool _testIsStarting = false;
        private bool _testIsRestarting = false;
        private bool _testIsResuming = false;
        /// <summary>
        /// Last state handed to OnViewStateChanged. The Paused branch of Test_TestStateChanged
        /// reuses it, so a paused test keeps showing its baseline or induced-pressure view instead
        /// of switching screens.
        /// </summary>
        private AutoTestViewState _currentTestViewState;
        /// <summary>
        /// Created on first read of AutoTestData. ResumeFromSavedTestStateAsync replaces it
        /// outright when it restores a completed test.
        /// </summary>
        private AutoTestDataViewModel _autoTestData = null;
        #region Properties
        /*** Read/Write Properties ***/
        public AutoTestViewState CurrentTestViewState
        {
            get { return _currentTestViewState; }
            set
            {
                // Assigning here raises no ViewStateChanged event and no property notification.
                // Only OnViewStateChanged tells listeners about a new state.
                _currentTestViewState = value;
            }
        }

        /*** Commands ***/

        #region Commands - General
        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand StopTestCommand { get; set; }

        /// <summary>
        /// Every command carries JsonIgnore and XmlIgnore, so serializing this view model never
        /// tries to write the command delegates.
        /// </summary>
        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand RestartTestCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand AcceptTestCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToTestEquipmentCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GoToTestResultsCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ResumeTestCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand PauseTestCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand RestartTestWithBaselineCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ChangeEquipmentCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand CancelTestCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand ConfirmCancelTestCommand { get; set; }
        #endregion
        #region Commands - Data Collection
        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand CompileResultsCommand { get; set; }

        [JsonIgnore] [System.Xml.Serialization.XmlIgnore]
        public RelayCommand GetWeatherCommand { get; set; }
        #endregion

        /// <summary>
        /// True only when the test has exactly one test set and that set has a pre-test baseline
        /// that passed. For example, a two-set test returns false even if both baselines passed. A
        /// single set whose baseline is missing or failed also returns false.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public bool IsBaselineBeforeValid
        {
            get
            {
                return AutoTest != null &&
                    AutoTest.TestSets.Count == 1 &&
                    AutoTest.TestSets[0].BaselineBefore != null &&
                    AutoTest.TestSets[0].BaselineBefore.Result == TestTargetCompletionResult.Passed;
            }
        }
        #region References to other ViewModels
        /// <summary>
        /// Read from the app locator on every access rather than injected. Test_TestStateChanged
        /// uses it to re-enable or lock device and range selection after each state change.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        private EquipmentSetupViewModel EquipmentVM
        {
            get { return rCloudMobile.Droid.App.Locator.EquipmentSetup; }
        }

        /// <summary>
        /// Range changes during a running test are allowed only for multipoint templates. A null
        /// test or template yields false, which ChangeEquipmentSetupAsync treats like single point:
        /// it stops and resets the test rather than pausing it.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public bool IsRangeChangeDuringTestAllowed
        {
            get
            {
                return AutoTest?.Template?.TestPointsType == TestPoints.MultiPoint;
            }
        }
     
        #endregion References to other ViewModels

        /// <summary>
        /// True after a pause has been requested and before the Paused state arrives. In that
        /// window GaugeConnectionStateChangedMessageReceivedAsync ignores connection changes. The
        /// Paused branch of Test_TestStateChanged clears it, and so does StopTestAsync.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        internal bool WaitingForPauseComplete
        {
            get { return _waitingForPauseComplete; }
        }

        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public AutoTestDataViewModel AutoTestData
        {
            get
            {
                // Lazy creation means the first reader, from any thread, creates the data view
                // model. ResumeFromSavedTestStateAsync can later swap in a new instance.
                if (_autoTestData == null)
                {
                    _autoTestData = new AutoTestDataViewModel();
                }
                return _autoTestData;
            }
        }

        /// <summary>
        /// Typed view of the shared _testBase. It returns null when the stored test is not an auto
        /// test, so code here treats any other test kind as no test.
        /// </summary>
        [JsonIgnore]
        [System.Xml.Serialization.XmlIgnore]
        public AutoTestBase AutoTest
        {
            get { return (_testBase?.IsAutoTest ?? false) ? _testBase as AutoTestBase : null; }
            set
            {
                // The setter stores any value, including null or a non-auto test, into the shared
                // field. It then notifies bindings and recomputes the three state flags and the
                // converted test sets through AutoTestChanged.
                _testBase = value;
                RaisePropertyChanged(nameof(AutoTest));
                AutoTestChanged(value);
            }
        }
        #endregion

        #region Observable Properties
        /**** AutoTestViewModel Observable Properties ****/
        public const string AutoTestProgressTextPropertyName = "AutoTestProgressText";
        private string _autoTestProgressText = "";
        /// <summary>
        /// Pattern shared by the status properties below. An equal value returns early so no event
        /// fires. Otherwise the field is written on the calling thread and only the PropertyChanged
        /// notification goes through DispatcherHelper to the UI thread. Test events can therefore
        /// set these from background threads.
        /// </summary>
        public string AutoTestProgressText
        {
            get { return _autoTestProgressText; }
            set
            {
                if (_autoTestProgressText == value)
                {
                    return;
                }
                _autoTestProgressText = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestProgressTextPropertyName);
                });
            }
        }

        public const string BaselineStatusTextPropertyName = "BaselineStatusText";
        private string _baselineStatusText = "";
        /// <summary>
        /// Baseline and progress texts are both set from every status message in UpdateStatusTexts,
        /// so they always hold the same string.
        /// </summary>
        public string BaselineStatusText
        {
            get { return _baselineStatusText; }
            set
            {
                if (_baselineStatusText == value)
                {
                    return;
                }
                _baselineStatusText = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(BaselineStatusTextPropertyName);
                });
            }
        }

        public const string TestPausedPropertyName = "TestPaused";
        private bool _testPaused = false;
        /// <summary>
        /// Set false by every non-paused state in Test_TestStateChanged and by StopTestAsync. It
        /// becomes true only when the test reports Paused.
        /// </summary>
        public bool TestPaused
        {
            get { return _testPaused; }
            set
            {
                if (_testPaused == value)
                {
                    return;
                }
                _testPaused = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(TestPausedPropertyName);
                });
            }
        }

        public const string AutoTestReadyToStartPropertyName = "AutoTestReadyToStart";
        private bool _autoTestReadyToStart;
        /// <summary>
        /// Set only from AutoTestReadyMessage in the constructor's Messenger registration; this
        /// class never decides readiness itself.
        /// </summary>
        public bool AutoTestReadyToStart
        {
            get { return _autoTestReadyToStart; }
            set
            {
                if (_autoTestReadyToStart == value)
                {
                    return;
                }
                _autoTestReadyToStart = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestReadyToStartPropertyName);
                });
            }
        }

        public const string AutoTestStartedPropertyName = "AutoTestStarted";
        private bool _autoTestStarted = false;
        /// <summary>
        /// Started means any state other than NotStarted, so it stays true through Paused and
        /// Complete until the test is replaced or reset.
        /// </summary>
        public bool AutoTestStarted
        {
            get { return _autoTestStarted; }
            set
            {
                if (_autoTestStarted == value)
                {
                    return;
                }
                _autoTestStarted = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestStartedPropertyName);
                });
            }
        }

        public const string AutoTestInProgressPropertyName = "AutoTestInProgress";
        private bool _autoTestInProgress = false;
        /// <summary>
        /// In progress covers every state between NotStarted and Complete, including Paused; the
        /// flag is false for a test that is finished or not yet begun.
        /// </summary>
        public bool AutoTestInProgress
        {
            get { return _autoTestInProgress; }
            set
            {
                if (_autoTestInProgress == value)
                {
                    return;
                }
                _autoTestInProgress = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestInProgressPropertyName);
                });
            }
        }

        public const string AutoTestCompletePropertyName = "AutoTestComplete";
        private bool _autoTestComplete = false;
        public bool AutoTestComplete
        {
            get { return _autoTestComplete; }
            set
            {
                if (_autoTestComplete == value)
                {
                    return;
                }
                _autoTestComplete = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(AutoTestCompletePropertyName);
                });
            }
        }

        private readonly ObservableCollection<string> _validationErrors = new ObservableCollection<string>();
        /// <summary>
        /// Read-only collection; ValidatePostTestData appends each failed temperature message to it
        /// on the UI thread.
        /// </summary>
        public ObservableCollection<string> ValidationErrors
        {
            get { return _validationErrors; }
        }
        #endregion

        #region Observable Properties - Data Collection
        /**** Post Test Data Observable Properties ****/

        public const string PostTestIndoorTemperaturePropertyName = "PostTestIndoorTemperature";
        private string _postTestIndoorTemperature = "";
        /// <summary>
        /// Unlike the status properties, the post-test temperature setters notify synchronously and
        /// then rerun ValidatePostTestData. Every edit therefore refreshes IsPostTestDataValidated
        /// and the validation text at once.
        /// </summary>
        public string PostTestIndoorTemperature
        {
            get { return _postTestIndoorTemperature; }
            set
            {
                if (_postTestIndoorTemperature == value)
                {
                    return;
                }
                _postTestIndoorTemperature = value;
                RaisePropertyChanged(PostTestIndoorTemperaturePropertyName);
                ValidatePostTestData();
            }
        }

        public const string PostTestOutdoorTemperaturePropertyName = "PostTestOutdoorTemperature";
        private string _postTestOutdoorTemperature = "";
        public string PostTestOutdoorTemperature
        {
            get { return _postTestOutdoorTemperature; }
            set
            {
                if (_postTestOutdoorTemperature == value)
                {
                    return;
                }
                _postTestOutdoorTemperature = value;
                RaisePropertyChanged(PostTestOutdoorTemperaturePropertyName);
                ValidatePostTestData();
            }
        }

        public const string PostTestOutsideTemperatureHeaderPropertyName = "PostTestOutsideTemperatureHeader";
        private string _postTestOutsideTemperatureHeader = "";
        /// <summary>
        /// Header text that shows the current temperature unit. InitDisplayUnitStrings writes the
        /// field directly during construction, and SelectedUnitsChanged goes through this setter so
        /// the view is notified.
        /// </summary>
        public string PostTestOutsideTemperatureHeader
        {
            get { return _postTestOutsideTemperatureHeader; }
            set
            {
                if (_postTestOutsideTemperatureHeader == value)
                {
                    return;
                }
                _postTestOutsideTemperatureHeader = value;
                RaisePropertyChanged(PostTestOutsideTemperatureHeaderPropertyName);
            }
        }

        public const string PostTestInsideTemperatureHeaderPropertyName = "PostTestInsideTemperatureHeader";
        private string _postTestInsideTemperatureHeader = "";
        public string PostTestInsideTemperatureHeader
        {
            get { return _postTestInsideTemperatureHeader; }
            set
            {
                if (_postTestInsideTemperatureHeader == value)
                {
                    return;
                }
                _postTestInsideTemperatureHeader = value;
                RaisePropertyChanged(PostTestInsideTemperatureHeaderPropertyName);
            }
        }

        public const string PostTestWeatherLookupInProgressPropertyName = "PostTestWeatherLookupInProgress";
        private bool _postTestWeatherLookupInProgress = false;
        /// <summary>
        /// Guards GetLocationWeatherDataAsync against overlapping lookups. It is true from just
        /// before the service call until the call returns; this setter notifies on the calling
        /// thread.
        /// </summary>
        public bool PostTestWeatherLookupInProgress
        {
            get { return _postTestWeatherLookupInProgress; }
            set
            {
                if (_postTestWeatherLookupInProgress == value)
                {
                    return;
                }
                _postTestWeatherLookupInProgress = value;
                RaisePropertyChanged(PostTestWeatherLookupInProgressPropertyName);
            }
        }
        public const string PostTestWeatherDataLoadedPropertyName = "PostTestWeatherDataLoaded";
        private bool _postTestWeatherDataLoaded = false;
        /// <summary>
        /// Cleared at the start of each weather lookup and set true only when the lookup returned
        /// conditions.
        /// </summary>
        public bool PostTestWeatherDataLoaded
        {
            get { return _postTestWeatherDataLoaded; }
            set
            {
                if (_postTestWeatherDataLoaded == value)
                {
                    return;
                }
                _postTestWeatherDataLoaded = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(PostTestWeatherDataLoadedPropertyName);
                });
            }
        }

        public const string IsPostTestDataValidatedPropertyName = "IsPostTestDataValidated";
        private bool _isPostTestDataValidated = false;
        /// <summary>
        /// Written synchronously by ValidatePostTestData, so AcceptTestAsync can read it
        /// immediately after validating.
        /// </summary>
        public bool IsPostTestDataValidated
        {
            get { return _isPostTestDataValidated; }
            set
            {
                if (_isPostTestDataValidated == value)
                {
                    return;
                }
                _isPostTestDataValidated = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(IsPostTestDataValidatedPropertyName);
                    // When the data becomes valid, the old error text is cleared on the UI thread
                    // after the notification. When it becomes invalid, the text is left for
                    // ValidatePostTestData to fill.
                    if (value)
                    {
                        PostTestDataValidationText = string.Empty;
                    }
                });
            }
        }

        public const string PostTestDataValidationTextPropertyName = "PostTestDataValidationText";
        private string _postTestDataValidationText = "";
        /// <summary>
        /// Built by ValidatePostTestData from one message per failing temperature. AcceptTestAsync
        /// shows it as a dialog when acceptance is blocked.
        /// </summary>
        public string PostTestDataValidationText
        {
            get { return _postTestDataValidationText; }
            set
            {
                if (_postTestDataValidationText == value)
                {
                    return;
                }
                _postTestDataValidationText = value;
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    RaisePropertyChanged(PostTestDataValidationTextPropertyName);
                });
            }
        }
        #endregion Observable Properties - Data Collection

        #region Auto Test Results

        public const string AutoTestResultsPropertyName = "AutoTestResults";
        private rCloud.TestClasses.AutoTestResults _autoTestResults;
        /// <summary>
        /// Replacing the results object rebuilds the unit-converted test sets through
        /// AutoTestResultsChanged. CalculateAutoTestResultsAsync assigns a fresh empty object
        /// before it awaits the calculation, so that rebuild runs with an unfilled object.
        /// </summary>
        public rCloud.TestClasses.AutoTestResults AutoTestResults
        {
            get
            {
                return _autoTestResults;
            }

            set
            {
                if (_autoTestResults == value)
                {
                    return;
                }
                _autoTestResults = value;
                RaisePropertyChanged(AutoTestResultsPropertyName);
                AutoTestResultsChanged(value);
            }
        }
        #endregion

        /// <summary>
        /// The events use explicit backing delegates so the On... raisers can copy the delegate and
        /// test it for null before invoking.
        /// </summary>
        private EventHandler<TestTargetUpdateEventArgs> _autoTestChartRefresh;

        /// <summary>
        /// Raised after each induced-pressure target update, after a unit change and whenever the
        /// view loads, so the induced-pressure chart redraws.
        /// </summary>
        public event EventHandler<TestTargetUpdateEventArgs> AutoTestChartRefresh
        {
            add { _autoTestChartRefresh += value; }
            remove { _autoTestChartRefresh -= value; }
        }

        private EventHandler<TestTargetUpdateEventArgs> _baselineChartRefresh;

        /// <summary>
        /// Raised after each baseline target update, after a unit change and on view load, so the
        /// baseline chart redraws.
        /// </summary>
        public event EventHandler<TestTargetUpdateEventArgs> BaselineChartRefresh
        {
            add { _baselineChartRefresh += value; }
            remove { _baselineChartRefresh -= value; }
        }

        private EventHandler<AutoTestViewStateEventArgs> _viewStateChanged;

        /// <summary>
        /// Raised by OnViewStateChanged with the new state before CurrentTestViewState is
        /// overwritten.
        /// </summary>
        public event EventHandler<AutoTestViewStateEventArgs> ViewStateChanged
        {
            add { _viewStateChanged += value; }
            remove { _viewStateChanged -= value; }
        }

        private EventHandler<PopupEventArgs> _startShowPopup;

        /// <summary>
        /// Asks the view to show a popup. This class uses it only for the post-test temperature
        /// popup.
        /// </summary>
        public event EventHandler<PopupEventArgs> StartShowPopup
        {
            add { _startShowPopup += value; }
            remove { _startShowPopup -= value; }
        }

        private EventHandler<TestSetDirectionChangeEventArgs> _autoTestSetDirectionChanged;

        /// <summary>
        /// Forwarded only after the converted copy of the test set has had its direction and title
        /// changed on the UI thread.
        /// </summary>
        public event EventHandler<TestSetDirectionChangeEventArgs> AutoTestSetDirectionChanged
        {
            add { _autoTestSetDirectionChanged += value; }
            remove { _autoTestSetDirectionChanged -= value; }
        }

        /// <summary>
        /// Wires each command to its async method and subscribes to two app-wide messages. It also
        /// fills the temperature headers before any binding reads them. The navigation and data
        /// service clients go to the base class; only the weather service is kept here.
        /// </summary>
        public AutoTestViewModel(
            IRcloudMobileServiceClient azureService,
            IRcloudNavigationService navigationService,
            ISelsatoGeoCodingAndWeatherService locationService
            ) :
            base(azureService, navigationService)
        {
            _locationService = locationService;

            // Each command starts its async method from an async lambda and returns to
            // RelayCommand without waiting. StopTestCommand also saves app state, and the two
            // restart commands differ only in the keepBaseline flag passed to RestartTestAsync.
            StopTestCommand = new RelayCommand(async () => await StopTestAsync(true));
            RestartTestCommand = new RelayCommand(async () => await RestartTestAsync(false));
            AcceptTestCommand = new RelayCommand(async () => await AcceptTestAsync());
            GoToTestEquipmentCommand = new RelayCommand(async () => await GoToEquipmentSetupAsync());
            GoToTestResultsCommand = new RelayCommand(async () => await GoToTestResultsAsync());
            ResumeTestCommand = new RelayCommand(async () => await ResumeTestAsync());
            PauseTestCommand = new RelayCommand(async () => await PauseTestAsync());
            RestartTestWithBaselineCommand = new RelayCommand(async () => await RestartTestAsync(true));
            CancelTestCommand = new RelayCommand(async () => await CancelAutoTestAsync());
            ChangeEquipmentCommand = new RelayCommand(async () => await ChangeEquipmentSetupAsync());
            ConfirmCancelTestCommand = new RelayCommand(async () => await ShowConfirmCancelTestDialogAsync());
            CompileResultsCommand = new RelayCommand(async () => await CompileResultsAndFinalizeDataAsync());
            GetWeatherCommand = new RelayCommand(async () => await GetLocationWeatherDataAsync());

            // Another part of the app decides readiness; the message value is copied into
            // AutoTestReadyToStart as-is.
            Messenger.Default.Register<AutoTestReadyMessage>(
                this,
                (msg) =>
                {
                    // Update AutoTestReadyToStart
                    AutoTestReadyToStart = msg.IsReady;
                });

            Messenger.Default.Register<SelectedRangeChangedMessage>(
                this,
                (msg) =>
                {
                    // A range change during a test resets the target currently being measured, so
                    // that target is measured again with the new range.
                    SelectedRangeChanged();
                });

            InitDisplayUnitStrings();
        }

        /// <summary>
        /// Writes the header fields directly, with no notification, because this runs from the
        /// constructor before any binding exists. Later unit changes use the property setters in
        /// SelectedUnitsChanged instead.
        /// </summary>
        internal override void InitDisplayUnitStrings()
        {
            base.InitDisplayUnitStrings();

            _postTestOutsideTemperatureHeader = 
                VMStrings.OneParameter.OutsideTempUnits(UnitsManager.CurrentUnitSet.TemperatureUnit.Display);
            _postTestInsideTemperatureHeader = 
                VMStrings.OneParameter.InsideTempUnits(UnitsManager.CurrentUnitSet.TemperatureUnit.Display);
        }

        /// <summary>
        /// Applies a new unit set to all displayed data: channel units, template display modes,
        /// converted test sets, the running test's pressure unit and the temperature headers.
        /// originalUnits is used only by AutoTestData.UpdateUnits, which receives both the old and
        /// the new set.
        /// </summary>
        internal void SelectedUnitsChanged(UnitSet originalUnits, UnitSet targetUnits)
        {
            ChannelADisplayUnits = targetUnits.GetChannelADisplayUnits();
            ChannelBDisplayUnits = targetUnits.GetChannelBDisplayUnits();

            // Template display modes are updated only when a template is loaded; channel units are
            // updated regardless.
            if (AutoTestTemplate != null)
            {
                PressureAMode gaugeDisplayAMode = targetUnits.GetGaugeDisplayAMode();
                DM32DisplayMode gaugeDisplayBMode = targetUnits.GetGaugeDisplayBMode();
                SetAutoTestTemplateDisplayUnits(AutoTestTemplate, gaugeDisplayAMode, gaugeDisplayBMode);
            }

            AutoTestData.UpdateUnits(originalUnits, targetUnits);
            if (AutoTest != null)
            {
                AutoTest.PressureUnitInfo = targetUnits.PressureUnit;
                // Calling both target-updated handlers with empty event args rebuilds the
                // converted test sets and raises both chart refresh events, so both charts redraw
                // in the new pressure unit.
                Test_BaselineTargetUpdated(this, new TestTargetUpdateEventArgs());
                Test_AutoTestTargetUpdated(this, new TestTargetUpdateEventArgs());
            }

            PostTestOutsideTemperatureHeader = VMStrings.OneParameter.OutsideTempUnits(targetUnits.TemperatureUnit.Display);
            PostTestInsideTemperatureHeader = VMStrings.OneParameter.InsideTempUnits(targetUnits.TemperatureUnit.Display);
        }

        /// <summary>
        /// Counts only the two measuring states. Paused, Complete, NotStarted and a null test all
        /// return false, which differs from the in-progress flag.
        /// </summary>
        public bool IsAutoTestRunning()
        {
            return (AutoTest != null &&
                   (AutoTest.State == AutoTestState.ActiveBaseline ||
                    AutoTest.State == AutoTestState.ActiveInducedPressure));
        }

        protected override void AutoTestTemplateChangedMessageReceived(AutoTestTemplateChangedMessage msg)
        {
            base.AutoTestTemplateChangedMessageReceived(msg);

            // A template change drops the current test. The AutoTest setter then sets the started,
            // in-progress and complete flags to false and rebuilds the converted sets from null.
            AutoTest = null;
        }

        /// <summary>
        /// Resets only the target being measured right now, and only if it has not already passed.
        /// The Count check protects the index: with three targets and CurrentInducedPressureIndex
        /// 3, nothing is reset.
        /// </summary>
        private void SelectedRangeChanged()
        {
            if (IsAutoTestInProgress() &&
               AutoTest.CurrentTestSet != null &&
               AutoTest.CurrentTestSet.InducedPressureTargets.Count > AutoTest.CurrentTestSet.CurrentInducedPressureIndex)
            {
                InducedPressureResult currentinducedPressureTarget = AutoTest.CurrentTestSet.InducedPressureTargets[AutoTest.CurrentTestSet.CurrentInducedPressureIndex];
                if (currentinducedPressureTarget.Result != TestTargetCompletionResult.Passed)
                {
                    // The reset is sent to the UI thread, as are the other changes to bound test
                    // objects in this class.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        currentinducedPressureTarget.Reset();
                    });
                }
            }
        }

        /// <summary>
        /// Listeners are notified first and CurrentTestViewState is stored afterwards. A handler
        /// that reads CurrentTestViewState during the event still sees the previous state.
        /// </summary>
        private void OnViewStateChanged(AutoTestViewState state)
        {
            var handler = _viewStateChanged;
            if (handler != null)
            {
                _viewStateChanged(this, new AutoTestViewStateEventArgs(state));
            }
            CurrentTestViewState = state;
        }

        /// <summary>
        /// Raises the induced-pressure chart event when someone is subscribed; it does nothing
        /// otherwise.
        /// </summary>
        private void OnAutoTestChartRefresh(TestTargetUpdateEventArgs e)
        {
            var handler = _autoTestChartRefresh;
            if (handler != null)
            {
                _autoTestChartRefresh(this, e);
            }
        }

        /// <summary>
        /// Baseline counterpart of OnAutoTestChartRefresh; same null check and same sender.
        /// </summary>
        private void OnBaselineChartRefresh(TestTargetUpdateEventArgs e)
        {
            var handler = _baselineChartRefresh;
            if (handler != null)
            {
                _baselineChartRefresh(this, e);
            }
        }

        private void OnAutoTestSetDirectionChanged(TestSetDirectionChangeEventArgs e)
        {
            var handler = _autoTestSetDirectionChanged;
            if (handler != null)
            {
                _autoTestSetDirectionChanged(this, e);
            }
        }

        #region General Methods        
        /// <summary>
        /// Runs only for a complete test. It backs up the local test data, settles the Title 24
        /// duct smoke-machine question, and requires valid post-test temperatures. It then routes
        /// to the compliance checklist or straight to the results. When post-test validation fails
        /// it shows the message, reopens the popup and returns, so acceptance waits for corrected
        /// values.
        /// </summary>
        internal override async Task AcceptTestAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage(string.Format("{0}.AcceptTestAsync()", CLASSNAME));
            // If the AutoTest is complete we can accept it.
            if (AutoTest?.AutoTestComplete == true)
            {
                // The backup result is only logged; a failed backup does not stop acceptance.
                var backupSaved = await SaveLocalTestDataBackupAsync(TestDataManager.Instance.Test);
                rCloudMobile.Droid.App.LogDebugMessage(string.Format("{0}.AcceptTestAsync - Backup saved: {1}", CLASSNAME, backupSaved));

                // Check to see if this is a Title24 Duct template, and if so, then ask the user about the smoke machine.
                if (AutoTestTemplate.IsTitle24Template() && AutoTestTemplate.EnclosureType == EnclosureType.Duct && !TestPassesInputParameter)
                {
                    // The smoke-machine question is asked only for a Title 24 duct test that
                    // failed its limit and whose category is one of the four alteration or
                    // replacement variants.
                    if (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.Alteration
                            || TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.Replacement
                            || TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.AlterationUsingSmokeTest
                            || TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.ReplacementUsingSmokeTest)
                    {
                        var useSmokeMachine = await rCloudMobile.Droid.App.ShowMessageAsync(
                            VMStrings.Title24.SmokeMachineUsedQuestion + System.Environment.NewLine + VMStrings.Title24.SmokeMachineUsedExplanation,
                            VMStrings.DuctTestFailed, new DialogService.DialogCommand(DialogStrings.Yes), new DialogService.DialogCommand(DialogStrings.No));

                        // Yes adds a smoke-machine compliance item and moves Alteration to
                        // AlterationUsingSmokeTest or Replacement to ReplacementUsingSmokeTest. A
                        // category that already uses the smoke test keeps its value.
                        if (useSmokeMachine == DialogStrings.Yes)
                        {
                            var smokeMachineComplianceItem = new ComplianceRequirement(VMStrings.Title24.SmokeMachineComplianceRequirement, false);
                            ComplianceChecklistVM.TestComplianceItems.Add(smokeMachineComplianceItem);

                            if (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.Alteration)
                            {
                                TestSetupVM.DuctTestComplianceCategory = VMStrings.Title24.AlterationUsingSmokeTest;
                            }
                            else if (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.Replacement)
                            {
                                TestSetupVM.DuctTestComplianceCategory = VMStrings.Title24.ReplacementUsingSmokeTest;
                            }
                        }
                        else
                        {
                            // Remove the smoke machine compliance item if it exists.
                            foreach (var smokeItem in ComplianceChecklistVM.TestComplianceItems.Where(c => c.Description == VMStrings.Title24.SmokeMachineComplianceRequirement).ToList())
                            {
                                // The ToList above copies the matching items, so removing them
                                // from TestComplianceItems does not disturb the enumeration.
                                ComplianceChecklistVM.TestComplianceItems.Remove(smokeItem);
                            }

                            // No reverts a smoke-test category to its plain form, so the answer
                            // toggles the category both ways across repeated accepts.
                            if (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.AlterationUsingSmokeTest)
                            {
                                TestSetupVM.DuctTestComplianceCategory = VMStrings.Title24.Alteration;
                            }
                            else if (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.ReplacementUsingSmokeTest)
                            {
                                TestSetupVM.DuctTestComplianceCategory = VMStrings.Title24.Replacement;
                            }
                        }
                    }
                }
                
                // Check if post test data collection is required. If it is then don't go to the test results.
                if (AutoTestTemplate.RequiresPostTestDataCollection)
                {
                    // Rerunning validation builds the error text shown next, including for fields
                    // that were never edited and so never triggered a setter.
                    ValidatePostTestData();
                    if (!IsPostTestDataValidated)
                    {
                        await rCloudMobile.Droid.App.ShowMessageAsync(PostTestDataValidationText, VMStrings.PostTestConditions);
                        ShowPostTestDataCollectionView();
                        return;
                    }
                }
                
                // Check if the template has any compliance requirements that have to be completed before moving on to the Test Results.
                if (ComplianceChecklistVM.TestComplianceItems.Count > 0 && AutoTestTemplate?.DoComplianceRequirementsPreTest == false)
                {
                    await GoToComplianceChecklistAsync();
                }
                else
                {
                    await GoToTestResultsAsync();
                }
            }
            else
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.AcceptTestAsync - AutoTest?.AutoTestComplete is null or false. Returning.");
            }
        }

        internal void ResumeTestSetAutoTestTemplate(RcloudTestTemplate template)
        {
            AutoTestTemplate = template;
        }

        /// <summary>
        /// Runs each time the view appears. It replays the current view state to listeners, checks
        /// the gauge connection and locks the gauge display for an incomplete test. It then either
        /// refreshes the charts for an existing test or starts a new one. The gauge check and lock
        /// come before the _viewLoading guard, so they run even on a reentrant call.
        /// </summary>
        public override async Task OnViewLoadedAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - Started");
            OnViewStateChanged(CurrentTestViewState);

            // Check the gauge connection status before we do anything else
            // - This function will check and stop the fan if gauge is connected and test isn't completer
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - Calling CheckGaugeConnectionStatusWithCancellationAsync");
            await CheckGaugeConnectionStatusWithCancellationAsync();

            // Lock the gauge display if we're still connected and AutoTest is incomplete
            if (ActiveGauge?.IsConnected ?? false)
            {
                if (AutoTest?.State != AutoTestState.Complete)
                {
                    // A complete test leaves the gauge display unlocked, and a disconnected gauge
                    // is left untouched.
                    ActiveGauge.SetDisplayLock(true);
                }
            }

            // Prevent re-entrancy
            if (_viewLoading)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - _viewLoading is true. Aborting.");
                return;
            }
            _viewLoading = true;

            // An aborted test is refreshed rather than replaced, even when its view state is
            // NotStarted, so its data stays on screen.
            if (AutoTest != null && (CurrentTestViewState != AutoTestViewState.NotStarted || AutoTest.Result == AutoTestCompletionResult.Aborted))
            {
                // If AutoTest is not null and the test is running or has completed (CurrentTestViewState != AutoTestViewState.NotStarted),
                //  then let's refresh and update the UI
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - Autotest started");
                this.OnBaselineChartRefresh(new TestTargetUpdateEventArgs());
                this.OnAutoTestChartRefresh(new TestTargetUpdateEventArgs());
            }
            else
            {
                // Othwewise, we need to start a new Autotest.
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - Autotest not started");
                this.OnBaselineChartRefresh(new TestTargetUpdateEventArgs());
                this.OnAutoTestChartRefresh(new TestTargetUpdateEventArgs());

                // StartNewTestAsync has its own guards, so a canceled test or a gauge check in
                // progress turns this into a no-op.
                await StartNewTestAsync();
            }

            _viewLoading = false;
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.OnTestViewLoadedAsync - Finished");
        }

        /// <summary>
        /// Returns the view model to its pre-test state: notes, results, calculation inputs, flags,
        /// texts and the re-entrancy flags are cleared. Clearing non-empty post-test temperatures
        /// goes through their setters and so reruns validation. AutoTest itself is not cleared
        /// here.
        /// </summary>
        internal override void Reset()
        {
            base.Reset();

            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.Reset()");
            AutoTestNotes = string.Empty;
            AutoTestResults = null;
            AutoTestCalculationInputs = null;

            TestCriteriaVisibile = false;

            TestPaused = false;
            // Assigned directly, so no ViewStateChanged event is raised by the reset.
            CurrentTestViewState = AutoTestViewState.NotStarted;
            AutoTestStarted = false;
            AutoTestComplete = false;
            AutoTestInProgress = false;
            BaselineStatusText = string.Empty;
            AutoTestProgressText = string.Empty;
            PostTestDataValidationText = string.Empty;
            PostTestIndoorTemperature = string.Empty;
            PostTestOutdoorTemperature = string.Empty;

            _testIsStarting = false;
            _testIsResuming = false;
            _testIsRestarting = false;
            _viewLoading = false;
            // Clear out the test results in the UI
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Cleared on the UI thread, where the other changes to this collection are also
                // made.
                AutoTestData.UnitConvertedTestSets.Clear();
            });
        }

        /// <summary>
        /// Checks each submission prerequisite, records a flag for it and appends a
        /// newline-terminated message for every failure, so the user sees all problems at once. Fan
        /// model and location each get one repair attempt through another view model before
        /// counting as missing. Checks for a standard family the template does not use are set to
        /// true.
        /// </summary>
        protected override TestSubmissionReadyResult IsTestReadyToSubmit()
        {
            bool hasFanModel = false;
            bool hasLocation = false;
            bool hasTechnician = false;
            bool hasCompanyInfo = false;
            bool hasAllTestData = false;
            bool hasCompleteTest = false;
            bool hasTitle24Test = false;
            bool hasAttmaTest = false;
            bool hasIso9972Test = false;
            var errorReasons = new List<string>();

            // TestDataManager checks the raw test data; a false result is recorded but the
            // remaining checks still run.
            var result = TestDataManager.IsTestDataReadyToSubmit(TestDataManager.Instance.Test);
            if (!result)
            {
                errorReasons.Add($"Test results contains bad data and cannot be submitted. Check your equipment setup and restart the test.{System.Environment.NewLine}");
            }

            // check to see if the fan model has been populated
            if (String.IsNullOrWhiteSpace(TestDataManager.Instance.Test.FanModel))
            {
                rCloudMobile.Droid.App.LogAppException(new InvalidOperationException("AutoTestViewModel.IsTestReadyToSubmit - FanModel is empty or null."));
                rCloudMobile.Droid.App.Locator.EquipmentSetup.ValidateEquipmentSetup();

                // Re-read after ValidateEquipmentSetup; only a still-empty fan model is reported.
                hasFanModel = !String.IsNullOrWhiteSpace(TestDataManager.Instance.Test.FanModel);
                if (!hasFanModel)
                {
                    errorReasons.Add(VMStrings.CouldntGetFanModelInfo + System.Environment.NewLine);
                }
            }
            else
            {
                hasFanModel = true;
            }

            // check that TestLocation cannot be null
            if (TestDataManager.Instance.Test.TestLocation == null && String.IsNullOrEmpty(TestDataManager.Instance.Test.TestLocationId))
            {
                rCloudMobile.Droid.App.LogAppException(new InvalidOperationException("AutoTestViewModel.IsTestReadyToSubmit - TestLocation is null and TestLocationId is empty."));
                rCloudMobile.Droid.App.Locator.TestLocation.TestManagerSetLocation();

                // Either a location object or a location id is enough for this check.
                hasLocation = ((TestDataManager.Instance.Test.TestLocation != null) || !String.IsNullOrEmpty(TestDataManager.Instance.Test.TestLocationId));
                if (!hasLocation)
                {
                    errorReasons.Add(VMStrings.CouldntGetTestLocationInfo + System.Environment.NewLine);
                }
            }
            else
            {
                hasLocation = true;
            }

            // check that the user role is a technician. If so, make sure there is a technician for the test.
            Technician technician = UserDataManager.Instance.CurrentUserTechnician;
            if (technician == null)
            {
                rCloudMobile.Droid.App.LogAppException(new InvalidOperationException("AutoTestViewModel.IsTestReadyToSubmit - Technician is null."));
            }

            hasTechnician = technician != null;
            if (!hasTechnician)
            {
                errorReasons.Add(VMStrings.CouldntGetTechnicianInfo + System.Environment.NewLine);
            }

            // Company info comes from the technician, so a missing technician produces both the
            // technician message and the company message.
            hasCompanyInfo = ((technician != null) && !String.IsNullOrEmpty(technician.SelsatoCompanyId));
            if (!hasCompanyInfo)
            {
                errorReasons.Add(VMStrings.CouldntGetCompanyInfo + System.Environment.NewLine);
            }

            // Data completeness and the completed result are checked separately; a test with every
            // set complete but a result other than Completed fails only the second check.
            hasAllTestData = AutoTest.AllTestSetsComplete();
            if (!hasAllTestData)
            {
                errorReasons.Add(VMStrings.CouldntGetAllTestData + System.Environment.NewLine);
            }

            hasCompleteTest = AutoTest.Result == AutoTestCompletionResult.Completed;
            if (!hasCompleteTest)
            {
                errorReasons.Add(VMStrings.TestAppearsIncomplete + System.Environment.NewLine);
            }

            // Title 24 data is required only for duct tests and for single-point house tests.
            // Other Title 24 layouts pass this check without data.
            if (AutoTestTemplate.IsTitle24Template())
            {
                if (AutoTestTemplate.EnclosureType == EnclosureType.Duct)
                {
                    hasTitle24Test = TestDataManager.Instance.Test.Title24DuctTest != null;
                }
                else if (AutoTestTemplate.EnclosureType == EnclosureType.House && AutoTestTemplate.TestPointsType == TestPoints.SinglePoint)
                {
                    hasTitle24Test = TestDataManager.Instance.Test.Title24BlowerDoorTest != null;
                }
                else
                {
                    hasTitle24Test = true;
                }

                if (!hasTitle24Test)
                {
                    errorReasons.Add(VMStrings.Title24.TestMissingTitle24Data + System.Environment.NewLine);
                }
            }
            else
            {
                hasTitle24Test = true;
            }

            // ATTMA needs both the stored ATTMA record and a calculated ATTMA result. A missing
            // record and a missing result produce different messages.
            if (AutoTestTemplate.IsATTMATemplate())
            {
                var hasAttmaTestData = TestDataManager.Instance.Test.ATTMABlowerDoorTest != null;
                
                string attmaErrors = "";
                if (hasAttmaTestData)
                {
                    hasAttmaTest = AutoTestResults.AttmaResult != null;
                    if (!hasAttmaTest)
                    {
                        attmaErrors = VMStrings.OneParameter.InvalidTestData("ATTMA");
                    }
                }
                else
                {
                    hasAttmaTest = false;
                    attmaErrors = VMStrings.Attma.TestMissingATTMAData;
                }

                if (!hasAttmaTest)
                {
                    errorReasons.Add(attmaErrors + System.Environment.NewLine);
                }
            }
            else
            {
                hasAttmaTest = true;
            }

            // Same two-step check as ATTMA, applied to the ISO 9972 record and result.
            if (AutoTestTemplate.IsISO9972Template())
            {
                var hasTestData = TestDataManager.Instance.Test.ISO9972BlowerDoorTest != null;
                
                string iso9972Errors = "";
                if (hasTestData)
                {
                    hasIso9972Test = AutoTestResults.ISO9972Result != null;
                    if (!hasIso9972Test)
                    {
                        iso9972Errors = VMStrings.OneParameter.InvalidTestData("ISO9972");
                    }
                }
                else
                {
                    hasIso9972Test = false;
                    iso9972Errors = VMStrings.TestMissingISO9972Data;
                }

                if (!hasIso9972Test)
                {
                    errorReasons.Add(iso9972Errors + System.Environment.NewLine);
                }
            }
            else
            {
                hasIso9972Test = true;
            }

            return new TestSubmissionReadyResult(
                result, hasFanModel, hasLocation, hasTechnician, hasCompanyInfo,
                hasAllTestData, hasCompleteTest, hasTitle24Test, hasAttmaTest, hasIso9972Test, true, errorReasons);
        }

        /// <summary>
        /// Leaves for equipment setup. A running single-point test must be stopped and reset, after
        /// the user confirms, because its range cannot change. A running multipoint test is only
        /// paused. Cancel returns without navigating. For a running test the fan is then stopped,
        /// and navigation happens even when no test is running.
        /// </summary>
        internal async System.Threading.Tasks.Task ChangeEquipmentSetupAsync()
        {
            if (IsAutoTestInProgress())
            {
                // The range can't change during a single point test, so the test has to be stopped
                if (!IsRangeChangeDuringTestAllowed)
                {
                    if (await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.TestRequiresSameConfigurationLine1 + Environment.NewLine +
                        VMStrings.TestRequiresSameConfigurationLine2,
                        DialogStrings.Warning, new DialogService.DialogCommand(DialogStrings.OK),
                        new DialogService.DialogCommand(DialogStrings.Cancel)) == DialogStrings.Cancel)
                    {
                        return;
                    }

                    await StopTestAsync(true);
                    // The first argument is the keepBaseline flag that RestartTestTask also
                    // passes, so false discards the baseline together with the measured data.
                    AutoTest.Reset(false, false);
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ChangeEquipmentSetupAsync - Pausing test");
                    await PauseTestAsync();
                }

                if (ActiveGauge?.IsConnected ?? false)
                {
                    // The fan is stopped only when the gauge reports a connection.
                    ActiveGauge.StopFan();
                }
            }

            _navigationService.NavigateTo(rCloudConstants.AutoTestEquipmentSetup);
        }

        internal Task ShowConfirmCancelTestDialogAsync()
        {
            // TestDataManager owns the cancel confirmation; this method only returns its task.
            return TestDataManager.ShowCancelAutoTestDialogAsync();
        }
        #endregion General Methods

        #region Property Changed Handlers
        /// <summary>
        /// Derives the three bound flags from the test state. Paused gives started true, in
        /// progress true and complete false; a null test gives all three false. The converted test
        /// sets are then rebuilt with the current results.
        /// </summary>
        private void AutoTestChanged(AutoTestBase value)
        {
            AutoTestStarted = (value != null) ? value.State != AutoTestState.NotStarted : false;
            AutoTestInProgress = (value != null) ? (value.State != AutoTestState.NotStarted && value.State != AutoTestState.Complete) : false;
            AutoTestComplete = (value != null) ? value.State == AutoTestState.Complete : false;

            AutoTestData.UpdateUnitConvertedTestSets(value, AutoTestResults, new TestTargetUpdateEventArgs());
        }

        private void AutoTestResultsChanged(rCloud.TestClasses.AutoTestResults value)
        {
            // Pairs the new results with the current test when rebuilding the converted sets, so
            // results and test data stay matched.
            AutoTestData.UpdateUnitConvertedTestSets(AutoTest, value, new TestTargetUpdateEventArgs());
        }

        private void OnStartShowPopup(PopupEventArgsTarget target)
        {
            // Same null-checked raise pattern as the other events, wrapping the target in new
            // PopupEventArgs.
            var handler = _startShowPopup;
            if (handler != null)
            {
                _startShowPopup(this, new PopupEventArgs(target));
            }
        }
        #endregion Property Changed Handlers

        #region AsyncTestMethods

        protected override bool IsReadyToSaveState()
        {
            // Saving state through the base class is allowed only before a test starts. Once
            // AutoTestStarted is true this returns false.
            return !AutoTestStarted;
        }

        #region Submit Test
        /// <summary>
        /// Builds the Title 24 duct record from the test setup strings. It returns null unless both
        /// the allowed leakage and the leakage factor parse; the other numbers are parsed without
        /// checking. Each enum field is the option's index in its list, so the lists must stay in
        /// the enum's order. A value missing from its list becomes -1.
        /// </summary>
        private Title24DuctTest CompileTitle24DuctTestData()
        {
            Title24DuctTest title24DuctTest = null;
            double testPassMaxAmount = 0;

            if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestPassMaxAmount,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out testPassMaxAmount))
            {
                double ductLeakageFactor = 0;
                double conditionedFloorArea = 0;
                double condenserCoolingCapacity = 0;
                double heatingCapacity = 0;
                double measuredAhuAirFlow = 0;

                // Measured airflow is recorded only for the measured-airflow method; any other
                // method stores the NA text.
                var measuredAirflow = TestSetupVM.DuctTestAirflowMethod == VMStrings.Title24.MeasuredAirflowMethod ? 
                    TestSetupVM.MeasuredAhuAirFlow : VMStrings.NAWithSlash;

                if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.DuctLeakageFactor,
                    System.Globalization.NumberStyles.Number,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out ductLeakageFactor))
                {
                    DoubleHelper.TryParseIfNotEmpty(TestSetupVM.ConditionedFloorArea,
                        System.Globalization.NumberStyles.Number,
                        rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out conditionedFloorArea);

                    DoubleHelper.TryParseIfNotEmpty(TestSetupVM.CondenserCoolingCapacity,
                        System.Globalization.NumberStyles.Number,
                        rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out condenserCoolingCapacity);

                    DoubleHelper.TryParseIfNotEmpty(TestSetupVM.HeatingCapacity,
                    System.Globalization.NumberStyles.Number,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out heatingCapacity);

                    DoubleHelper.TryParseIfNotEmpty(TestSetupVM.MeasuredAhuAirFlow,
                    System.Globalization.NumberStyles.Number,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out measuredAhuAirFlow);

                    // The area starts as entered and is converted to native units only when the
                    // current area unit differs.
                    double conditionedFloorAreaDouble = conditionedFloorArea;
                    // Setting the value in square meters was resulting in a precision error, this is an unavoidable necessity. 
                    if (UnitsManager.CurrentUnitSet.SquareInputUnit != UnitsManager.RCloudNativeUnits.SquareInputUnit)
                    {
                        conditionedFloorAreaDouble = Conversion.UnitConvert(conditionedFloorArea, UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum, UnitsManager.RCloudNativeUnits.SquareInputUnit.UnitEnum);
                    }

                    // Convert.ToInt32 rounds to the nearest integer with ties going to the even
                    // number. For example, 1500.5 becomes 1500 and 1501.5 becomes 1502.
                    title24DuctTest = new Title24DuctTest
                    {
                        AirflowMethod = (EnumDuctTestAirFlowMethod)TestSetupVM.DuctTestAirFlowMethodList.IndexOf(TestSetupVM.DuctTestAirflowMethod),
                        BuildingType = (EnumDuctTestBuildingType)TestSetupVM.Title24BuildingTypes.IndexOf(TestSetupVM.Title24BuildingType),
                        ComplianceCategory = (EnumDuctTestComplianceCategory)TestSetupVM.DuctTestComplianceCategoryList.IndexOf(TestSetupVM.DuctTestComplianceCategory),
                        ConditionedFloorArea = Convert.ToInt32(conditionedFloorAreaDouble),
                        CoolingCapacity = condenserCoolingCapacity,
                        HeatingCapacity = heatingCapacity,
                        LeakageAllowed = testPassMaxAmount,
                        LeakageFactor = ductLeakageFactor,
                        MeasuredAirflow = measuredAirflow,
                        TestCondition = (EnumDuctTestCondition)TestSetupVM.DuctTestConditionList.IndexOf(TestSetupVM.DuctTestCondition),
                        TestMethod = (EnumDuctTestMethod)TestSetupVM.DuctTestMethodList.IndexOf(TestSetupVM.DuctTestMethod)
                    };
                }
            }

            return title24DuctTest;
        }

        /// <summary>
        /// Returns a record holding only the leakage target, and only for house enclosures with a
        /// target that parses. Otherwise it returns null.
        /// </summary>
        private Title24BlowerDoorTest CompileTitle24BlowerDoorData()
        {
            Title24BlowerDoorTest title24TestBlowerDoorTest = null;
            double testPassMaxAmount = 0;

            if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestPassMaxAmount,
            System.Globalization.NumberStyles.Number,
            rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out testPassMaxAmount))
            {
                if (AutoTestTemplate.EnclosureType == EnclosureType.House)
                {
                    title24TestBlowerDoorTest = new Title24BlowerDoorTest
                    {
                        LeakageTarget = testPassMaxAmount
                    };
                }
            }
            return title24TestBlowerDoorTest;
        }

        /// <summary>
        /// Builds the ATTMA record when the target parses and both the test method and the building
        /// use are chosen; otherwise it returns null. The target is converted into CFM per square
        /// foot when the current flow-per-area unit differs.
        /// </summary>
        private ATTMABlowerDoorTest CompileAttmaBlowerDoorTestData(rCloud.TestClasses.AutoTestResults testResults)
        {
            ATTMABlowerDoorTest attmaBlowerDoorData = null;
            double airPermeabilityTarget = 0;

            if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestPassMaxAmount,
                    System.Globalization.NumberStyles.Number,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out airPermeabilityTarget))
            {
                if (TestSetupVM.AttmaTestMethod != null && TestSetupVM.AttmaBuildingUse != null)
                {
                    var airPermTargetInCfmPerSqFt = airPermeabilityTarget;
                    // Convert from current target units to the units stored with the test data
                    if (UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum != Units.CubicFootPerMinutePerFeetSquared)
                    {
                        airPermTargetInCfmPerSqFt = Conversion.UnitConvert(airPermeabilityTarget,
                            UnitsManager.CurrentUnitSet.FlowPerAreaUnit.UnitEnum,
                            Units.CubicFootPerMinutePerFeetSquared);
                    }

                    attmaBlowerDoorData = new ATTMABlowerDoorTest
                    {
                        AirPermeabilityTarget = airPermTargetInCfmPerSqFt,
                        ATTMATestMethod = TestSetupVM.AttmaTestMethod.EnumATTMATestMethod,
                        BuildingUse = TestSetupVM.AttmaBuildingUse.EnumBuildingUse,
                        LegalPlot = TestSetupVM.AttmaLegalPlotNumber,
                        UniquePropertyId = TestSetupVM.AttmaUniquePropertyId       
                    };

                    // Uncertainty fractions become percentages with one decimal, e.g. 0.0734
                    // becomes 7.3. Without a calculated ATTMA result these fields keep their
                    // defaults.
                    if (testResults?.AttmaResult != null)
                    {
                        attmaBlowerDoorData.AirChangesUncertainty = Math.Round(testResults.AttmaResult.OverallACHUncertainty * 100, 1);
                        attmaBlowerDoorData.AirFlowUncertainty = Math.Round(testResults.AttmaResult.OverallFlowUncertainty * 100, 1);
                        attmaBlowerDoorData.AirPermeabilityUncertainty = Math.Round(testResults.AttmaResult.OverallFlowPerEnvelopeAreaUncertainty * 100, 1);
                        attmaBlowerDoorData.EquivalentLeakageAreaUncertainty = Math.Round(testResults.AttmaResult.OverallEQLAUncertainty * 100, 1);
                    }
                }
            }

            return attmaBlowerDoorData;
        }

        /// <summary>
        /// Always returns an object; without an ISO 9972 result its fields stay at their defaults.
        /// Values come from a copy of the result expressed in native units and are rounded to
        /// AppSettings.ResultsDecimalPrecision. Uncertainties become one-decimal percentages, e.g.
        /// 0.0512 becomes 5.1.
        /// </summary>
        private ISO9972BlowerDoorTest CompileISO9972BlowerDoorTestData(rCloud.TestClasses.AutoTestResults testResults)
        {
            ISO9972BlowerDoorTest iso9972BlowerDoorData = new ISO9972BlowerDoorTest();
            if (testResults?.ISO9972Result != null)
            {
                 var displayResults = testResults.ISO9972Result;
                 var nativeUnits = UnitsManager.RCloudNativeUnits;
                 var convertedResults =  displayResults.ReturnSummaryResultsInDisplayUnits(nativeUnits);
                
                // Air changes are read from the result object itself; the remaining values use the
                // native-unit copy.
                iso9972BlowerDoorData.AirChanges = Math.Round(displayResults.OverallACHResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirChangesUncert = Math.Round(convertedResults.OverallACHUncertainty * 100, 1);
                iso9972BlowerDoorData.AirChangesLowConf = Math.Round(convertedResults.OverallACHLowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirChangesUpConf = Math.Round(convertedResults.OverallACHUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.AirFlow2 = Math.Round(convertedResults.OverallFlowResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirFlow2Uncert = Math.Round(convertedResults.OverallFlowUncertainty * 100, 1);
                // The confidence bounds for this flow come from the converted set, like its
                // result and uncertainty.
                iso9972BlowerDoorData.AirFlow2LowConf = Math.Round(convertedResults.OverallFlowLowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirFlow2UpConf = Math.Round(convertedResults.OverallFlowUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.AirFlow = Math.Round(convertedResults.OverallFlowAtACHRefResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirFlowUncert = Math.Round(convertedResults.OverallFlowAtACHRefUncertainty * 100, 1);
                iso9972BlowerDoorData.AirFlowLowConf = Math.Round(convertedResults.OverallFlowAtACHRefLowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.AirFlowUpConf = Math.Round(convertedResults.OverallFlowAtACHRefUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.EffectiveLeakageArea = Math.Round(convertedResults.OverallEFLAResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.EffectiveLeakageAreaUncert = Math.Round(convertedResults.OverallEFLAUncertainty * 100, 1);
                iso9972BlowerDoorData.EffectiveLeakageAreaLowConf = Math.Round(convertedResults.OverallEFLALowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.EffectiveLeakageAreaUpConf = Math.Round(convertedResults.OverallEFLAUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.EquivalentLeakageArea = Math.Round(convertedResults.OverallEQLAResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.EquivalentLeakageAreaUncert = Math.Round(convertedResults.OverallEQLAUncertainty * 100, 1);
                iso9972BlowerDoorData.EquivalentLeakageAreaLowConf = Math.Round(convertedResults.OverallEQLALowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.EquivalentLeakageAreaUpConf = Math.Round(convertedResults.OverallEQLAUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.FlowPerEnvelopeArea = Math.Round(convertedResults.OverallFlowPerEnvelopeAreaResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.FlowPerEnvelopeAreaUncert = Math.Round(convertedResults.OverallFlowPerEnvelopeAreaUncertainty * 100, 1);
                iso9972BlowerDoorData.FlowPerEnvelopeAreaLowConf = Math.Round(convertedResults.OverallFlowPerEnvelopeAreaLowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.FlowPerEnvelopeAreaUpConf = Math.Round(convertedResults.OverallFlowPerEnvelopeAreaUpperConfidence, AppSettings.ResultsDecimalPrecision);

                iso9972BlowerDoorData.FlowPerFloorArea = Math.Round(convertedResults.OverallFlowPerFloorAreaResult, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.FlowPerFloorAreaUncert = Math.Round(convertedResults.OverallFlowPerFloorAreaUncertainty * 100, 1);
                iso9972BlowerDoorData.FlowPerFloorAreaLowConf = Math.Round(convertedResults.OverallFlowPerFloorAreaLowerConfidence, AppSettings.ResultsDecimalPrecision);
                iso9972BlowerDoorData.FlowPerFloorAreaUpConf = Math.Round(convertedResults.OverallFlowPerFloorAreaUpperConfidence, AppSettings.ResultsDecimalPrecision);

                // The specific leakage areas keep two decimals beyond the usual precision, because
                // their values are small, e.g. 0.000412 survives at precision plus two where it
                // would round to zero.
                iso9972BlowerDoorData.SpecificLeakageAreaEnvelope = Math.Round(convertedResults.OverallEFLAPerEnvelopeAreaResult, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places
                iso9972BlowerDoorData.SpecificLeakageAreaEnvelopeUncert = Math.Round(convertedResults.OverallEFLAPerEnvelopeAreaUncertainty * 100, 1);
                iso9972BlowerDoorData.SpecificLeakageAreaEnvelopeLowConf = Math.Round(convertedResults.OverallEFLAPerEnvelopeAreaLowerConfidence, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places
                iso9972BlowerDoorData.SpecificLeakageAreaEnvelopeUpConf = Math.Round(convertedResults.OverallEFLAPerEnvelopeAreaUpperConfidence, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places

                iso9972BlowerDoorData.SpecificLeakageAreaFloor = Math.Round(convertedResults.OverallEFLAPerFloorAreaResult, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places
                iso9972BlowerDoorData.SpecificLeakageAreaFloorUncert = Math.Round(convertedResults.OverallEFLAPerFloorAreaUncertainty * 100, 1);
                iso9972BlowerDoorData.SpecificLeakageAreaFloorLowConf = Math.Round(convertedResults.OverallEFLAPerFloorAreaLowerConfidence, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places
                iso9972BlowerDoorData.SpecificLeakageAreaFloorUpConf = Math.Round(convertedResults.OverallEFLAPerFloorAreaUpperConfidence, AppSettings.ResultsDecimalPrecision + 2); // Extra decimal places

                // Whole-building is the default when no ISO test method was chosen.
                iso9972BlowerDoorData.ISOTestMethod = TestSetupVM.ISOTestMethod != null ? TestSetupVM.ISOTestMethod.EnumISOTestMethod : EnumISOTestMethod.WholeBuilding;
            }
            return iso9972BlowerDoorData;
        }

        /// <summary>
        /// Fills the RESNET 380 blower door record from the compliance checklist. Each item is
        /// matched by its exact localized description, so an item whose text differs from the app
        /// strings is skipped and its field keeps the default. results must be non-null;
        /// TestManagerSetTestDataAsync checks this before calling.
        /// </summary>
        private Resnet380BlowerDoorTest CompileResnet380BlowerDoorTestData(rCloud.TestClasses.AutoTestResults results)
        {
            var blowerDoorData = new Resnet380BlowerDoorTest();

            blowerDoorData.IsMultiPointTest = this.AutoTestTemplate?.TestPointsType == TestPoints.MultiPoint;

            if (results.ICCRESNET380Result != null)
            {
                // The story count is rounded to a whole number, e.g. 1.6 becomes 2.
                blowerDoorData.NumberOfStories = Convert.ToInt32(Math.Round(results.ICCRESNET380Result.NumberOfStoreys));
            }

            if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
            {
                // The leakage test purpose item applies only to single-point tests. Choice index 2
                // maps to true and any other choice to false.
                if (!blowerDoorData.IsMultiPointTest)
                {
                    var leakageTestPurposeCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor351);
                    if (leakageTestPurposeCheckItem != null) { blowerDoorData.LeakageTestPurpose351 = (leakageTestPurposeCheckItem.SelectedChoiceIndex == 2); }
                }

                var singleFamilyAttachedGarageCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor322);
                if (singleFamilyAttachedGarageCheckItem != null) { blowerDoorData.AttachedGarages322 = singleFamilyAttachedGarageCheckItem.IsInCompliance; }

                var atticDoorsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor324);
                // Choice indexes are cast straight to EnumDoorStatus, so the checklist choices
                // must stay in the enum's order; the same holds for EnumVentStatus below.
                if (atticDoorsPositionCheckItem != null) { blowerDoorData.AtticDoors324 = (EnumDoorStatus)atticDoorsPositionCheckItem.SelectedChoiceIndex; }

                var basementDoorsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor325);
                if (basementDoorsPositionCheckItem != null) { blowerDoorData.BasementDoors325 = (EnumDoorStatus)basementDoorsPositionCheckItem.SelectedChoiceIndex; }

                var chimneyDampersPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor327);
                if (chimneyDampersPositionCheckItem != null) { blowerDoorData.ChimneyDampers327 = chimneyDampersPositionCheckItem.IsInCompliance; }

                var crawlspacesPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor323);
                if (crawlspacesPositionCheckItem != null) { blowerDoorData.Crawlspaces323 = (EnumVentStatus)crawlspacesPositionCheckItem.SelectedChoiceIndex; }

                var dampersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3210Acknowledge);
                if (dampersUseRequiredCheckItem != null) { blowerDoorData.Dampers3210 = dampersUseRequiredCheckItem.IsInCompliance; }

                var evapCoolersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3213);
                if (evapCoolersUseRequiredCheckItem != null) { blowerDoorData.EvaporativeCoolers3213 = evapCoolersUseRequiredCheckItem.IsInCompliance; }

                var fanLoveragesUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3212);
                if (fanLoveragesUseRequiredCheckItem != null) { blowerDoorData.FanLouvers3212 = fanLoveragesUseRequiredCheckItem.IsInCompliance; }

                var ventsUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3214);
                if (ventsUseRequiredCheckItem != null) { blowerDoorData.Vents3214 = ventsUseRequiredCheckItem.IsInCompliance; }

                var fansTestingCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor329);
                if (fansTestingCheckItem != null) { blowerDoorData.Fans329 = fansTestingCheckItem.IsInCompliance; }

                var fenestrationCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor321);
                if (fenestrationCheckItem != null) { blowerDoorData.Fenstration321 = fenestrationCheckItem.IsInCompliance; }

                var gasVentsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor328);
                if (gasVentsPositionCheckItem != null) { blowerDoorData.GasVents328 = gasVentsPositionCheckItem.IsInCompliance; }

                var interiorDoorsOpenCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor326);
                if (interiorDoorsOpenCheckItem != null) { blowerDoorData.InteriorDoors326 = interiorDoorsOpenCheckItem.IsInCompliance; }

                var nonDamperedOpeningCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3211Acknowledge);
                if (nonDamperedOpeningCheckItem != null)
                {
                    blowerDoorData.NonDamperedOpenings3211 = nonDamperedOpeningCheckItem.IsInCompliance;
                }

                var registersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3215);
                if (registersUseRequiredCheckItem != null) { blowerDoorData.Registers3215 = registersUseRequiredCheckItem.IsInCompliance; }

                var plumbingDrainsCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3216);
                if (plumbingDrainsCheckItem != null) { blowerDoorData.PlumbingDrains3216 = plumbingDrainsCheckItem.IsInCompliance; }

                var combustionAppliancesCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380BlowerDoor3217);
                if (combustionAppliancesCheckItem != null) { blowerDoorData.CombustionAppliances3217 = combustionAppliancesCheckItem.IsInCompliance; }
            }

            return blowerDoorData;
        }

        /// <summary>
        /// Copies the duct checklist answers, including two free-text location entries, into a new
        /// record. An empty checklist returns the empty record.
        /// </summary>
        private Resnet380DuctTest CompileResnet380DuctTestData()
        {
            var ductData = new Resnet380DuctTest();
            if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
            {
                var airHandlerIdentificationCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380Duct422);
                if (airHandlerIdentificationCheckItem != null) { ductData.AirHandler422 = airHandlerIdentificationCheckItem.IsInCompliance; }

                var ventsCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380Duct4411);
                if (ventsCheckItem != null)
                {
                    ductData.Vents4411 = ventsCheckItem.IsInCompliance;
                }

                var probeLocationsCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380Duct434ProbeLocation);
                if (probeLocationsCheckItem != null) { ductData.ProbeLocations434 = probeLocationsCheckItem.UserEnteredString; }

                var testerLocationCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet380Duct434TesterLocation);
                if (testerLocationCheckItem != null) { ductData.TesterLocation434 = testerLocationCheckItem.UserEnteredString; }
            }
            return ductData;
        }

        /// <summary>
        /// Same approach as the older RESNET 380 record, using the 2019 item texts and field
        /// numbers. The multipoint flag and story count are filled the same way.
        /// </summary>
        private Resnet380_2019BlowerDoorTest CompileResnet380_2019BlowerDoorTestData(rCloud.TestClasses.AutoTestResults results)
        {
            var blowerDoorData = new Resnet380_2019BlowerDoorTest();

            blowerDoorData.IsMultiPointTest = this.AutoTestTemplate?.TestPointsType == TestPoints.MultiPoint;

            if (results.ICCRESNET380Result != null)
            {
                blowerDoorData.NumberOfStories = Convert.ToInt32(Math.Round(results.ICCRESNET380Result.NumberOfStoreys));
            }

            if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
            {
                if (!blowerDoorData.IsMultiPointTest)
                {
                    // As in the older record, choice index 2 means true, and the item is consulted
                    // only for single-point tests.
                    var leakageTestPurposeCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor451);
                    if (leakageTestPurposeCheckItem != null) { blowerDoorData.LeakageTestPurpose451 = (leakageTestPurposeCheckItem.SelectedChoiceIndex == 2); }
                }

                var fenestrationCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor421);
                if (fenestrationCheckItem != null) { blowerDoorData.Fenstration421 = fenestrationCheckItem.IsInCompliance; }

                var singleFamilyAttachedGarageCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor422);
                if (singleFamilyAttachedGarageCheckItem != null) { blowerDoorData.AttachedGarages422 = singleFamilyAttachedGarageCheckItem.IsInCompliance; }

                var crawlspacesPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor423);
                if (crawlspacesPositionCheckItem != null) { blowerDoorData.Crawlspaces423 = (EnumVentStatus)crawlspacesPositionCheckItem.SelectedChoiceIndex; }

                var atticDoorsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor424);
                if (atticDoorsPositionCheckItem != null) { blowerDoorData.AtticDoors424 = (EnumDoorStatus)atticDoorsPositionCheckItem.SelectedChoiceIndex; }

                var basementDoorsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor425);
                if (basementDoorsPositionCheckItem != null) { blowerDoorData.BasementDoors425 = (EnumDoorStatus)basementDoorsPositionCheckItem.SelectedChoiceIndex; }

                var interiorDoorsOpenCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor426);
                if (interiorDoorsOpenCheckItem != null) { blowerDoorData.InteriorDoors426 = interiorDoorsOpenCheckItem.IsInCompliance; }

                var chimneyDampersPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor427);
                if (chimneyDampersPositionCheckItem != null) { blowerDoorData.ChimneyDampers427 = chimneyDampersPositionCheckItem.IsInCompliance; }

                var gasVentsPositionCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor428);
                if (gasVentsPositionCheckItem != null) { blowerDoorData.GasVents428 = gasVentsPositionCheckItem.IsInCompliance; }

                var fansTestingCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor429);
                if (fansTestingCheckItem != null) { blowerDoorData.Fans429 = fansTestingCheckItem.IsInCompliance; }

                var dampersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4210Acknowledge);
                if (dampersUseRequiredCheckItem != null) { blowerDoorData.Dampers4210 = dampersUseRequiredCheckItem.IsInCompliance; }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42101) != null)
                {
                    blowerDoorData.Dampers42101 = dampersUseRequiredCheckItem.IsInCompliance;
                }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42102) != null)
                {
                    blowerDoorData.Dampers42102 = dampersUseRequiredCheckItem.IsInCompliance;
                }

                var nonDamperedOpeningCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4211Acknowledge);
                if (nonDamperedOpeningCheckItem != null)
                {
                    blowerDoorData.NonDamperedOpenings4211 = nonDamperedOpeningCheckItem.IsInCompliance;
                }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4211Acknowledge) != null)
                {
                    blowerDoorData.NonDamperedOpenings42111 = nonDamperedOpeningCheckItem.IsInCompliance;
                }
                if(ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42112) != null)
                {
                    blowerDoorData.NonDamperedOpenings42112 = nonDamperedOpeningCheckItem.IsInCompliance;
                }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42113) != null)
                {
                    blowerDoorData.NonDamperedOpenings42113 = nonDamperedOpeningCheckItem.IsInCompliance;
                }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42114) != null)
                {
                    blowerDoorData.NonDamperedOpenings42114 = nonDamperedOpeningCheckItem.IsInCompliance;
                }
                if (ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor42115) != null)
                {
                    blowerDoorData.NonDamperedOpenings42115 = nonDamperedOpeningCheckItem.IsInCompliance;
                }


                var fanLoveragesUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4212);
                if (fanLoveragesUseRequiredCheckItem != null) { blowerDoorData.FanLouvers4212 = fanLoveragesUseRequiredCheckItem.IsInCompliance; }

                var evapCoolersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4213);
                if (evapCoolersUseRequiredCheckItem != null) { blowerDoorData.EvaporativeCoolers4213 = evapCoolersUseRequiredCheckItem.IsInCompliance; }

                var ventsUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4214);
                if (ventsUseRequiredCheckItem != null) { blowerDoorData.Vents4214 = ventsUseRequiredCheckItem.IsInCompliance; }

                var registersUseRequiredCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4215);
                if (registersUseRequiredCheckItem != null) { blowerDoorData.Registers4215 = registersUseRequiredCheckItem.IsInCompliance; }

                var plumbingDrainsCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4216);
                if (plumbingDrainsCheckItem != null) { blowerDoorData.PlumbingDrains4216 = plumbingDrainsCheckItem.IsInCompliance; }

                var combustionAppliancesCheckItem = ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4217);
                if (combustionAppliancesCheckItem != null) { blowerDoorData.CombustionAppliances4217 = combustionAppliancesCheckItem.IsInCompliance; }

                var requiredAirBypassCheckItem= ComplianceChecklistVM.TestComplianceItems.FirstOrDefault(c => c.Description == rCloudMobile.Droid.App.AppStrings.Template.Resnet3802019BlowerDoor4218);
                if (requiredAirBypassCheckItem != null) { blowerDoorData.RequiredAirBypass4218 = requiredAirBypassCheckItem.IsInCompliance; }
            }

            return blowerDoorData;
        }
        #endregion Submit Test

        /// <summary>
        /// Connection changes are ignored while the app is suspended or a pause is pending.
        /// Otherwise the shared gauge connection check runs and is awaited.
        /// </summary>
        protected override async Task GaugeConnectionStateChangedMessageReceivedAsync(GaugeConnectionStateChangedMessage msg)
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.GaugeConnectionStateChangedMessageReceived(" + msg.ToString() + ") - Started");
            if (rCloudMobile.Droid.App.IsSuspended || WaitingForPauseComplete)
            {
                if (rCloudMobile.Droid.App.IsSuspended)
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.GaugeConnectionStateChangedMessageReceived - App is suspended. Returning.");
                else
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.GaugeConnectionStateChangedMessageReceived - AutoTest is waiting for pause to complete. Returning.");

                return;
            }

            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.GaugeConnectionStateChangedMessageReceived - Calling CheckGaugeConnectionStatusWithCancellationAsync");
            await CheckGaugeConnectionStatusWithCancellationAsync();

            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.GaugeConnectionStateChangedMessageReceived - Finished");
        }
  
        /// <summary>
        /// Removing each handler before adding it leaves exactly one subscription per event, even
        /// when this is called again for the same test, as on resume. Removing a handler that is
        /// not attached does nothing.
        /// </summary>
        private void RegisterTestEvents(AutoTestBase test)
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.RegisterTestEvents - Starting");
            if (test != null)
            {
                test.StatusUpdated -= Test_StatusUpdated;
                test.TestStateChanged -= Test_TestStateChanged;
                test.AutoTestTargetUpdated -= Test_AutoTestTargetUpdated;
                test.BaselineTargetUpdated -= Test_BaselineTargetUpdated;
                test.TestSetDirectionChanged -= Test_TestSetDirectionChanged;

                test.StatusUpdated += Test_StatusUpdated;
                test.TestStateChanged += Test_TestStateChanged;
                test.AutoTestTargetUpdated += Test_AutoTestTargetUpdated;
                test.BaselineTargetUpdated += Test_BaselineTargetUpdated;
                test.TestSetDirectionChanged += Test_TestSetDirectionChanged;
            }
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.RegisterTestEvents - Finished");

        }

        /// <summary>
        /// Updates the converted copy of the set whose direction changed and gives it a matching
        /// title. An index with no converted set does nothing. A set without a known direction gets
        /// a numbered title, so index 0 shows as set 1.
        /// </summary>
        private void Test_TestSetDirectionChanged(object sender, TestSetDirectionChangeEventArgs e)
        {
            var updatedSet = AutoTestData.UnitConvertedTestSets.ElementAtOrDefault(e.TestSetIndex);
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (updatedSet != null)
                {
                    updatedSet.TestDirection = e.NewTestDirection;

                    // Needed to change the title when the test direction changes
                    if (e.NewTestDirection == TestDirection.Pressurization)
                    {
                        updatedSet.TestSetTitle = rCloudMobile.Droid.App.AppStrings.AutoTest.PressurizeTestSet;
                    }
                    else if (e.NewTestDirection == TestDirection.Depressurization)
                    {
                        updatedSet.TestSetTitle = rCloudMobile.Droid.App.AppStrings.AutoTest.DepressurizeTestSet;
                    }
                    else
                    {
                        updatedSet.TestSetTitle = rCloudMobile.Droid.App.AppStrings.AutoTest.OneParameter.TestSetN((e.TestSetIndex + 1).ToString());
                    }

                    OnAutoTestSetDirectionChanged(e);
                }
            });
        }

        // Occurs when CES is beginning or current target completes and moving to next target
        private void Test_BaselineTargetUpdated(object sender, TestTargetUpdateEventArgs e)
        {
            try
            {
                // The rebuild is sent to the UI thread and the catch covers only that call. If the
                // rebuild is queued, the baseline chart event below can fire before it runs.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    AutoTestData.UpdateUnitConvertedTestSets(AutoTest, AutoTestResults, e);
                });
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage(ex.ToString());
            }
            
            OnBaselineChartRefresh(e);
        }

        // Occurs when CES is beginning or current induced pressure target completes and moving to next target
        private void Test_AutoTestTargetUpdated(object sender, TestTargetUpdateEventArgs e)
        {
            try
            {
                // Same pattern as the baseline handler, ending with the induced-pressure chart
                // event.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    AutoTestData.UpdateUnitConvertedTestSets(AutoTest, AutoTestResults, e);
                });
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage(ex.ToString());
            }
            OnAutoTestChartRefresh(e);
        }

        /// <summary>
        /// Maps each test state to a view state, the paused flag and device sleep. It then
        /// recomputes the bound flags, rechecks the equipment selection locks and raises
        /// ViewStateChanged. For Complete, finalization or the post-test popup is awaited before
        /// the Results view is announced.
        /// </summary>
        private async void Test_TestStateChanged(object sender, TestStateEventArgs e)
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.Test_TestStateChanged(TestStateEventArgs.State:"
                + e.State.ToString() + ")");

            if (e != null)
            {
                AutoTestViewState state;

                switch (e.State)
                {
                    case AutoTestState.ActiveInducedPressure:
                        // The simulated gauge follows the current set's direction during induced
                        // pressure and is set to Unknown during baseline. A real gauge skips both.
                        if (ActiveGauge?.GetType() == typeof(SimulatedDM32Gauge))
                        {
                            ActiveSimulatedGauge.RoomPressureDirection = AutoTest.CurrentTestSet.TestDirection;
                        }
                        state = AutoTestViewState.InducedPressure;
                        TestPaused = false;
                        rCloudMobile.Droid.App.DisableDeviceSleep();
                        break;

                    case AutoTestState.Complete:
                        await OnTestCompletedAsync();
                        state = AutoTestViewState.Results;
                        TestPaused = false;
                        break;

                    case AutoTestState.ActiveBaseline:
                        if (ActiveGauge?.GetType() == typeof(SimulatedDM32Gauge))
                        {
                            ActiveSimulatedGauge.RoomPressureDirection = TestDirection.Unknown;
                        }
                        state = AutoTestViewState.Baseline;
                        TestPaused = false;
                        rCloudMobile.Droid.App.DisableDeviceSleep();
                        break;

                    case AutoTestState.Paused:
                        // Paused keeps the view state already shown and ends the wait started by a
                        // pause request.
                        state = _currentTestViewState;
                        TestPaused = true;
                        _waitingForPauseComplete = false;
                        break;

                    default:
                        // Any other state, such as NotStarted or Canceled, returns the view to
                        // NotStarted.
                        state = AutoTestViewState.NotStarted;
                        TestPaused = false;
                        break;
                }

                // These mirror AutoTestChanged but use the state carried by the event.
                AutoTestComplete = e.State == AutoTestState.Complete;
                AutoTestStarted = e.State != AutoTestState.NotStarted;
                AutoTestInProgress = (e.State != AutoTestState.NotStarted && e.State != AutoTestState.Complete);

                // Device and range selection are rechecked after every state change, because what
                // may be edited depends on whether a test is running.
                EquipmentVM.CheckSetDeviceSelectionEnabled();
                EquipmentVM.CheckSetRangeSelectionEnabled();

                OnViewStateChanged(state);
            }
        }

        private void Test_StatusUpdated(object sender, StatusMessageEventArgs e)
        {
            if (e != null)
            {
                UpdateStatusTexts(e.StatusMessage);
            }
        }

        /// <summary>
        /// When post-test data is required, only the popup is shown. Finalization then waits for a
        /// later call to CompileResultsAndFinalizeDataAsync, for example through
        /// CompileResultsCommand.
        /// </summary>
        private async System.Threading.Tasks.Task OnTestCompletedAsync()
        {
            // Collect the post test conditions first if required, otherwise finalize the results now
            if (AutoTestTemplate?.RequiresPostTestDataCollection ?? false)
            {
                ShowPostTestDataCollectionView();
            }
            else
            {
                await CompileResultsAndFinalizeDataAsync();
            }
        }

        /// <summary>
        /// Does nothing unless the test is complete. Post-test conditions are stored and
        /// calculation inputs rebuilt before results are calculated. CheckPassFailResult sets
        /// TestPassesInputParameter, which both SetupResultsComplianceItems and
        /// TestManagerSetTestDataAsync then read. Afterwards an error dialog is shown for each
        /// standard whose overall summary could not be calculated.
        /// </summary>
        internal override async Task CompileResultsAndFinalizeDataAsync()
        {
            // This can be called after the test has been canceled.
            if (AutoTest?.State == AutoTestState.Complete)
            {
                // Set the post test conditions if required
                if (AutoTestTemplate?.RequiresPostTestDataCollection ?? false)
                {
                    TestManagerSetPostTestConditions();
                    // Inputs are compiled again after the conditions are stored, replacing the set
                    // built when the test started.
                    AutoTestCalculationInputs = CompileAutoTestCalculationInputs();
                }

                await CalculateAutoTestResultsAsync();
                CheckPassFailResult();
                SetupResultsComplianceItems();
                await TestManagerSetTestDataAsync();
                AutoTestData.UpdateResultProperties(AutoTestResults);
                OnViewStateChanged(AutoTestViewState.Results);

                // Checks to see if the summary results were calculated. If not, it will show a dialog.
                if (AutoTestTemplate.IsATTMATemplate() && AutoTestResults?.AttmaResult != null
                    && !AutoTestResults.AttmaResult.OverallSummaryCalculated)
                {
                    await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.OneParameter.InvalidTestData("ATTMA"),
                        rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Error);
                }

                if (AutoTestTemplate.IsISO9972Template() && AutoTestResults?.ISO9972Result != null
                    && !AutoTestResults.ISO9972Result.OverallSummaryCalculated)
                {
                    await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.OneParameter.InvalidTestData("ISO9972"),
                        rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Error);
                }

                if ((AutoTestTemplate.IsRESNET380Template() || AutoTestTemplate.IsRESNET3802019Template()) && 
                    AutoTestResults?.ICCRESNET380Result != null && 
                    !AutoTestResults.ICCRESNET380Result.OverallSummaryCalculated)
                {
                    await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.OneParameter.InvalidTestData("ICCRESNET 380"),
                        rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Error);
                }

                if (AutoTestTemplate.IsASTMTemplate() && AutoTestResults?.ASTME779Result != null
                    && !AutoTestResults.ASTME779Result.OverallSummaryCalculated)
                {
                    await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.OneParameter.InvalidTestData("ASTM"),
                        rCloudMobile.Droid.App.AppStrings.ButtonsAndDialogs.Error);
                }
            }
        }

        /// <summary>
        /// Re-entrancy flag for OnViewLoadedAsync; Reset also clears it.
        /// </summary>
        private bool _viewLoading = false;
        /// <summary>
        /// Picks the result for the chosen pass/fail unit, writes it as text to TestPassCheckAmount
        /// and compares it with the parsed limit. LessThanOrEqualTo passes on equality and every
        /// other determiner requires strictly less. With result 3.00 and limit 3.00, the first
        /// passes and the second fails. Without a limit, unit and determiner the criteria are
        /// hidden and TestPassesInputParameter is left unchanged.
        /// </summary>
        private void CheckPassFailResult()
        {
            if ((AutoTestResults != null) &&
                (!String.IsNullOrEmpty(TestSetupVM.TestPassMaxAmount)) &&
                (TestSetupVM.SelectedPassFailResultUnit != null) &&
                (TestSetupVM.SelectedPassFailDeterminer != null))
            {
                TestCriteriaVisibile = true;
                // ACH keeps this two-decimal format; the other units replace it with their own
                // format.
                string formatString = "F2";
                double resultsPassMaxValue = 0; ;
                double passMaxValue = 0;
                DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestPassMaxAmount,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out passMaxValue);

                string selectedUnitDisplayName = TestSetupVM.SelectedPassFailResultUnit.DisplayString;
                if (selectedUnitDisplayName == PassFailResultUnitNames.ACH)
                {
                    resultsPassMaxValue = AutoTestResults.AchResult;
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.CFM)
                {
                    resultsPassMaxValue = AutoTestResults.AdjustedFlowResult;
                    formatString = UnitInfo.GetNumericStringFormat(Units.CubicFootPerMinute, false, false);
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.CFM100)
                {
                    double conditionedFloorArea = 0;
                    if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.ConditionedFloorArea,
                        System.Globalization.NumberStyles.Number,
                        rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out conditionedFloorArea))
                    {
                        // Flow per 100 units of floor area, e.g. 1200 CFM over an area of 1500
                        // gives 1200 × 100 / 1500 = 80. An area that does not parse leaves the
                        // value at 0.
                        resultsPassMaxValue = AutoTestResults.AdjustedFlowResult * (100 / conditionedFloorArea);
                        formatString = UnitInfo.GetNumericStringFormat(Units.CubicFootPerMinutePer100Feet, false, false);
                    }
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.CFMFT2)
                {
                    if (AutoTestResults.AirPermeabilityResult != null)
                    {
                        resultsPassMaxValue = (double)AutoTestResults.AirPermeabilityResult;
                        formatString = UnitInfo.GetNumericStringFormat(Units.CubicFootPerMinutePerFeetSquared, false, false);
                    }
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.ELA)
                {
                    if (AutoTestResults.EflaResult != null)
                    {
                        resultsPassMaxValue = (double)AutoTestResults.EflaResult;
                        formatString = UnitInfo.GetNumericStringFormat(Units.Feet2, false, false);
                    }
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.M3HM2)
                {
                    if (AutoTestResults.AirPermeabilityResult != null)
                    {
                        // Air permeability is held in CFM per square foot and converted here for
                        // the metric unit.
                        resultsPassMaxValue = Conversion.UnitConvert((double)AutoTestResults.AirPermeabilityResult,
                            Units.CubicFootPerMinutePerFeetSquared,
                            Units.CubicMeterPerHourMeterSquared);
                        formatString = UnitInfo.GetNumericStringFormat(Units.CubicMeterPerHourMeterSquared, false, false);
                    }
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.NLA)
                {
                    if (AutoTestResults.NlaFloorAreaResult != null)
                    {
                        resultsPassMaxValue = (double)AutoTestResults.NlaFloorAreaResult;
                        // NLA and SLA are shown with up to six decimals and no trailing zeros.
                        formatString = "0.######";
                    }
                }
                else if (selectedUnitDisplayName == PassFailResultUnitNames.SLA)
                {
                    if (AutoTestResults.SlaFloorAreaResult != null)
                    {
                        resultsPassMaxValue = (double)AutoTestResults.SlaFloorAreaResult;
                        formatString = "0.######";
                    }
                }

                // If no unit matched, or the needed result was null, the compared value is still 0
                // and is shown and compared as 0.
                TestSetupVM.TestPassCheckAmount = resultsPassMaxValue.ToString(formatString,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat);
                if (TestSetupVM.SelectedPassFailDeterminer.PassFailDeterminer == PassFailDeterminer.LessThanOrEqualTo)
                {
                    if (resultsPassMaxValue <= passMaxValue)
                    {
                        TestPassesInputParameter = true;
                    }
                    else
                    {
                        TestPassesInputParameter = false;
                    }
                }
                else
                {
                    if (resultsPassMaxValue < passMaxValue)
                    {
                        TestPassesInputParameter = true;
                    }
                    else
                    {
                        TestPassesInputParameter = false;
                    }
                }
            }
            else
            {
                TestCriteriaVisibile = false;
            }
        }

        /// <summary>
        /// Rebuilds the results screen's compliance list in a fixed order: at most one pass/fail
        /// item, then a calibration item for Title 24 house tests, then every checklist item.
        /// </summary>
        internal void SetupResultsComplianceItems()
        {
            TestResultsViewModel resultsVM = rCloudMobile.Droid.App.Locator.TestResults;
            resultsVM.ComplianceResultItems.Clear();
            var passFailResultItem = new ComplianceRequirement();
            var isTitle24DuctTest = AutoTestTemplate.IsTitle24Template() && AutoTestTemplate.EnclosureType == EnclosureType.Duct;
            if (isTitle24DuctTest &&
                (TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.AlterationUsingSmokeTest ||
                TestSetupVM.DuctTestComplianceCategory == VMStrings.Title24.ReplacementUsingSmokeTest))
            {
                //First item is always the pass fail result. If smoke machine is being used, there is only one pass fail result.
                bool passesSmokeTest = ComplianceChecklistVM.TestComplianceItems.All(t => t.IsInCompliance);
                // All returns true on an empty checklist, so a smoke test with no checklist items
                // counts as passing.
                passFailResultItem.Description = VMStrings.Title24.SystemPassesUsingSmokeTest;
                passFailResultItem.IsInCompliance = passesSmokeTest;
                resultsVM.ComplianceResultItems.Add(passFailResultItem);
            }
            else if (!String.IsNullOrEmpty(TestSetupVM.TestPassMaxAmount) && isTitle24DuctTest)
            {
                // A Title 24 duct test without the smoke test reports its pass/fail result against
                // the allowable rate.
                passFailResultItem.Description = VMStrings.Title24.SystemCompliesWithAllowableRate;
                passFailResultItem.IsInCompliance = TestPassesInputParameter;
                resultsVM.ComplianceResultItems.Add(passFailResultItem);
            }
            else if (!String.IsNullOrEmpty(TestSetupVM.TestPassMaxAmount) && TestSetupVM.SelectedPassFailDeterminer != null)
            {
                // Other templates describe the pass/fail item from the determiner text, the limit
                // as entered and the unit name.
                passFailResultItem.Description = TestSetupVM.SelectedPassFailDeterminer.DisplayString +
                        " " + TestSetupVM.TestPassMaxAmount + " " + TestSetupVM.SelectedPassFailResultUnit.ResultUnit.Name;
                passFailResultItem.IsInCompliance = TestPassesInputParameter;
                resultsVM.ComplianceResultItems.Add(passFailResultItem);
            }

            if (AutoTestTemplate.IsTitle24Template() && AutoTestTemplate.EnclosureType == EnclosureType.House)
            {
                // Created non-compliant and then set from the calibration date using a fixed
                // 365-day year. A calibration 200 days ago is compliant; one 400 days ago is not.
                var calibrationComplianceItem = new ComplianceRequirement(VMStrings.WasCalibrationWithin12Months, false);
                // Calibration is within 12 months, so send true in compliance
                calibrationComplianceItem.IsInCompliance = (DateTimeOffset.Now - TestDataManager.Instance.Test.GaugeCalibrationDate) < TimeSpan.FromDays(365);
                resultsVM.ComplianceResultItems.Add(calibrationComplianceItem);
            }

            if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
            {
                resultsVM.ComplianceResultItems.AddRange(ComplianceChecklistVM.TestComplianceItems);
            }
        }

        /// <summary>
        /// Writes everything the result record needs into TestDataManager: one standard-specific
        /// record chosen by template family, the gauge location, compliance data derived from the
        /// pass/fail limit, and finally the overall auto-test data with results, test type,
        /// technician and notes. Where results are missing or the checklist is empty, null is
        /// stored for the standard records that need them.
        /// </summary>
        internal override async Task TestManagerSetTestDataAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.TestManagerSetTestDataAsync()");
            Technician technician = rCloud.DataManagement.UserDataManager.Instance.CurrentUserTechnician;
            // The test type is looked up by the template id.
            TestType testType = await rCloud.DataManagement.UserDataManager.GetTestTypeAsync(AutoTestTemplate.ID.ToString());

            if (AutoTestTemplate.IsTitle24Template())
            {
                if (AutoTestTemplate.EnclosureType == EnclosureType.Duct)
                {
                    TestDataManager.SetTestTitle24DuctTest(CompileTitle24DuctTestData());
                }
                else if (AutoTestTemplate.EnclosureType == EnclosureType.House)
                {
                    TestDataManager.SetTestTitle24BlowerDoorData(CompileTitle24BlowerDoorData());
                }
            }
            else if (AutoTestTemplate.IsATTMATemplate())
            {
                if (AutoTestResults != null)
                {
                    TestDataManager.SetAttmaBlowerDoorData(CompileAttmaBlowerDoorTestData(AutoTestResults));
                }
                else
                {
                    TestDataManager.SetAttmaBlowerDoorData(null);
                }
            }
            else if (AutoTestTemplate.IsISO9972Template())
            {
                if (AutoTestResults != null)
                {
                    TestDataManager.SetISO9972BlowerDoorData(CompileISO9972BlowerDoorTestData(AutoTestResults));
                }
                else
                {
                    TestDataManager.SetISO9972BlowerDoorData(null);
                }
            }
            else if (AutoTestTemplate.IsRESNET380Template())
            {
                // RESNET 380 house tests store a blower door record; any other enclosure stores
                // the duct checklist record.
                if (AutoTestTemplate.EnclosureType == EnclosureType.House)
                {
                    if (AutoTestResults != null && ComplianceChecklistVM.TestComplianceItems.Count > 0)
                    {
                        TestDataManager.SetResnet380BlowerDoorData(CompileResnet380BlowerDoorTestData(AutoTestResults));
                    }
                    else
                    {
                        TestDataManager.SetResnet380BlowerDoorData(null);
                    }
                }
                else
                {
                    if (ComplianceChecklistVM.TestComplianceItems.Count > 0)
                    {
                        TestDataManager.SetResnet380DuctTestData(CompileResnet380DuctTestData());
                    }
                    else
                    {
                        TestDataManager.SetResnet380DuctTestData(null);
                    }
                }
            }
            else if (AutoTestTemplate.IsRESNET3802019Template())
            {
                if (AutoTestResults != null && ComplianceChecklistVM.TestComplianceItems.Count > 0)
                {
                    TestDataManager.SetResnet380_2019BlowerDoorData(CompileResnet380_2019BlowerDoorTestData(AutoTestResults));
                }
                else
                {
                    TestDataManager.SetResnet380_2019BlowerDoorData(null);
                }
            }

            if (TestSetupVM.SelectedGaugeLocation != null)
            {
                TestDataManager.SetGaugeLocation(TestSetupVM.SelectedGaugeLocation.EnumGaugeLocation);
            }
            TestComplianceData testComplianceData;
            if (!String.IsNullOrEmpty(TestSetupVM.TestPassMaxAmount))
            {
                double resultComplianceMax = 0;
                DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestPassMaxAmount,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out resultComplianceMax);

                // LessThan maps to LessThan; any other determiner, including none, is stored as
                // LessThanOrEqual.
                EnumTestTargetComparison compareType = TestSetupVM.SelectedPassFailDeterminer?.PassFailDeterminer == PassFailDeterminer.LessThan ?
                            EnumTestTargetComparison.LessThan : EnumTestTargetComparison.LessThanOrEqual;
                EnumTestResultCompliant compliant = TestPassesInputParameter ?
                            EnumTestResultCompliant.Yes : EnumTestResultCompliant.No;
                testComplianceData = new TestComplianceData(resultComplianceMax, compareType, compliant);
            }
            else
            {
                // Without a limit an empty compliance record is stored.
                testComplianceData = new TestComplianceData();
            }

            TestDataManager.SetAutoTestData(AutoTest, AutoTestResults, testType, testComplianceData, technician, AutoTestNotes);
            // SelectedTest is notified because the stored test data has just changed.
            RaisePropertyChanged(nameof(SelectedTest));
        }

        private void ShowPostTestDataCollectionView()
        {
            // Popup requests go through StartShowPopup; the view decides how to display it.
            OnStartShowPopup(rCloud.Common.PopupEventArgsTarget.PostTestDataPopup);
        }

        /// <summary>
        /// Stores the entered temperatures in native units, rounded to whole degrees. For example,
        /// if native is °F and 21.4 °C is entered, it becomes 70.52 °F and is stored as 71. When
        /// the units already match, the parsed values are kept as they are.
        /// </summary>
        private void TestManagerSetPostTestConditions()
        {
            double indoorTemp;
            DoubleHelper.TryParseIfNotEmpty(PostTestIndoorTemperature,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out indoorTemp);

            double outdoorTemp;
            DoubleHelper.TryParseIfNotEmpty(PostTestOutdoorTemperature,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out outdoorTemp);

            // Only the two temperatures are set; the other two conditions are passed as null.
            LocationConditions locationConditions = new LocationConditions(indoorTemp, outdoorTemp, null, null);
            if (UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum != UnitsManager.RCloudNativeUnits.TemperatureUnit.UnitEnum)
            {
                locationConditions.IndoorTemp = (int)Math.Round(Conversion.UnitConvert(locationConditions.IndoorTemp,
                    UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum,
                    UnitsManager.RCloudNativeUnits.TemperatureUnit.UnitEnum));
                locationConditions.OutdoorTemp = (int)Math.Round(Conversion.UnitConvert(locationConditions.OutdoorTemp,
                    UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum,
                    UnitsManager.RCloudNativeUnits.TemperatureUnit.UnitEnum));
            }

            TestDataManager.SetPostTestConditions(locationConditions);
        }

        /// <summary>
        /// Prefills the outdoor temperature from the weather service. Location priority is
        /// GPS-verified coordinates, then the test location's coordinates, then its zip code. With
        /// none of these no request is made and PostTestWeatherDataLoaded stays false.
        /// </summary>
        internal async Task GetLocationWeatherDataAsync()
        {
            // Offline, the lookup is skipped without touching the flags.
            if (!rCloudMobile.Droid.App.IsOnline)
            {
                return;
            }

            // A lookup already running makes this call a no-op.
            if (PostTestWeatherLookupInProgress)
            {
                return;
            }
            PostTestWeatherDataLoaded = false;
            PostTestWeatherLookupInProgress = true;

            // Test whether we should use GPS to get the conditions
            IEnvironmentalConditions conditions = null;
            IGeoPosition geoPosition = null;
            bool hasGpsLocation = TestDataManager.Instance.Test.GpsVerified;
            bool hasTestLocation = TestDataManager.Instance.Test.TestLocation.HasCoordinates;

            if (hasGpsLocation)
            {
                geoPosition = new GeoPositionBase()
                {
                    Latitude = TestDataManager.Instance.Test.GpsLat,
                    Longitude = TestDataManager.Instance.Test.GpsLon
                };
            }
            else if (hasTestLocation)
            {
                geoPosition = new GeoPositionBase()
                {
                    Latitude = TestDataManager.Instance.Test.TestLocation.Lat,
                    Longitude = TestDataManager.Instance.Test.TestLocation.Long
                };
            }

            if (geoPosition != null)
            {
                conditions = await _locationService.GetCurrentWeatherConditionsForLocationAsync(geoPosition);
            }
            else if (!string.IsNullOrEmpty(TestDataManager.Instance.Test.TestLocation.Zip))
            {
                conditions = await _locationService.GetCurrentWeatherConditionsForZipcodeAsync(TestDataManager.Instance.Test.TestLocation.Zip);
            }

            // Test for whether this call succeeded
            if (conditions != null)
            {
                // The temperature is passed to SetPostTestOutdoorTemp tagged with the native unit.
                // Its property setter then revalidates the post-test data.
                PostTestWeatherDataLoaded = true;

                // Set the post test weather condition values
                SetPostTestOutdoorTemp(conditions.OutdoorTempF, UnitsManager.RCloudNativeUnits.TemperatureUnit.UnitEnum);
            }
            else
            {
                PostTestWeatherDataLoaded = false;
            }

            PostTestWeatherLookupInProgress = false;
        }

        /// <summary>
        /// Shows a temperature given in temperatureUnit in the user's current unit. For example, 68
        /// °F shown in °C becomes 20 and is formatted with the unit's numeric format. When the
        /// units already match, the value is written with a plain ToString.
        /// </summary>
        internal void SetPostTestOutdoorTemp(double outdoorTemp, Units temperatureUnit)
        {
            if (UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum != temperatureUnit)
            {
                double outdoorTempInSelectedUnits = Conversion.UnitConvert(outdoorTemp, temperatureUnit,
                        UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum);
                string numberFormat = UnitsManager.CurrentUnitSet.TemperatureUnit.GetNumericStringFormat();
                PostTestOutdoorTemperature = outdoorTempInSelectedUnits.ToString(numberFormat,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat);
            }
            else
            {
                PostTestOutdoorTemperature = outdoorTemp.ToString();
            }
        }

        /// <summary>
        /// Both temperatures must parse and lie between -200 °C and 200 °C, expressed in the
        /// current unit; in °F that is -328 to 392. Each failing field appends its message to the
        /// validation text and to ValidationErrors on the UI thread. IsPostTestDataValidated
        /// becomes true only when both fields pass.
        /// </summary>
        internal void ValidatePostTestData()
        {
            PostTestDataValidationText = string.Empty;
            string selectedFormat = UnitsManager.CurrentUnitSet.TemperatureUnit.GetNumericStringFormat();
            //inside temp is valid
            bool isTempValueIn = false;
            //outside temp is valid
            bool isTempValueOut = false;
            // Bounds are converted from Celsius, so the comparison and the message both use the
            // user's unit.
            double minInsideTempInCSelectedUnits = Conversion.UnitConvert(-200d,
                Units.DegreeCelcius, UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum);
            double maxInsideTempInCSelectedUnits = Conversion.UnitConvert(200d,
                Units.DegreeCelcius, UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum);

            double parsedDoubleVar = 0;
            if ((!string.IsNullOrWhiteSpace(PostTestIndoorTemperature)) && (DoubleHelper.TryParseIfNotEmpty(PostTestIndoorTemperature,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out parsedDoubleVar)))
            {
                isTempValueIn = parsedDoubleVar >= minInsideTempInCSelectedUnits && parsedDoubleVar <= maxInsideTempInCSelectedUnits;
            }
            // Empty or unparsable text counts as invalid, so fresh empty fields fail validation.
            if (!isTempValueIn)
            {
                var insideTempError = ErrorStrings.TwoParameter.InsideTempRangeError(minInsideTempInCSelectedUnits.ToString(selectedFormat,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat),
                    maxInsideTempInCSelectedUnits.ToString(selectedFormat,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat));
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // The inside message ends with a newline so an outside message appended later
                    // starts on its own line.
                    PostTestDataValidationText = PostTestDataValidationText + insideTempError + System.Environment.NewLine;
                    ValidationErrors.Add(insideTempError);
                });

                IsPostTestDataValidated = false;
            }

            //validate outside temp
            double minOutsideTempInCSelectedUnits = Conversion.UnitConvert(-200d,
                Units.DegreeCelcius, UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum);
            double maxOutsideTempInCSelectedUnits = Conversion.UnitConvert(200d,
                Units.DegreeCelcius, UnitsManager.CurrentUnitSet.TemperatureUnit.UnitEnum);

            if ((!string.IsNullOrWhiteSpace(PostTestOutdoorTemperature)) && (DoubleHelper.TryParseIfNotEmpty(PostTestOutdoorTemperature,
                System.Globalization.NumberStyles.Number,
                rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat, out parsedDoubleVar)))
            {
                isTempValueOut = parsedDoubleVar >= minOutsideTempInCSelectedUnits && parsedDoubleVar <= maxOutsideTempInCSelectedUnits;
            }
            if (!isTempValueOut)
            {
                var outsideTempError = ErrorStrings.TwoParameter.OutsideTempRangeError(minOutsideTempInCSelectedUnits.ToString(selectedFormat,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat),
                    maxOutsideTempInCSelectedUnits.ToString(selectedFormat,
                    rCloud.DataManagement.TranslationManager.CurrentCulture.NumberFormat));
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    PostTestDataValidationText += outsideTempError;
                    ValidationErrors.Add(outsideTempError);
                });

                IsPostTestDataValidated = false;
            }

            if (isTempValueIn && isTempValueOut)
            {
                IsPostTestDataValidated = true;
            }
        }

        #endregion AsyncTestMethods

        /// <summary>
        /// Replaces AutoTestResults with a new object and fills it using the calculation for the
        /// template's standard. The order checked is ATTMA, ISO 9972, either RESNET 380 edition,
        /// generic with or without pass/fail, ASTM or weatherization, and otherwise the RESNET
        /// chapter 8 engine. It needs both a test and calculation inputs; if either is missing it
        /// only logs, and AutoTestResults keeps its old value.
        /// </summary>
        internal async Task CalculateAutoTestResultsAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - Started");
            if (AutoTest != null && AutoTestCalculationInputs != null)
            {
                AutoTestResults = new rCloud.TestClasses.AutoTestResults();

                if (AutoTestTemplate.IsATTMATemplate())
                {
                    await AutoTestResults.CalculateAttmaResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                }
                else if (AutoTestTemplate.IsISO9972Template())
                {
                    await AutoTestResults.CalculateISO9972ResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                }
                else if (AutoTestTemplate.IsRESNET380Template() || AutoTestTemplate.IsRESNET3802019Template())
                {
                    await AutoTestResults.CalculateICCRESNET380ResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                }
                else if (AutoTestTemplate.IsGenericStandard)
                {
                    if (AutoTestTemplate.HasPassFailCriteria)
                    {
                        await AutoTestResults.CalculateGenericResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                    }
                    else
                    {
                        await AutoTestResults.CalculateGenericNoPassFailResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                    }
                }
                else if (AutoTestTemplate.IsASTMTemplate() || AutoTestTemplate.IsWeatherizationTemplate())
                {
                    await AutoTestResults.CalculateASTME779ResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - AutoTestResults.CalculateASTME779ResultsAsync Finished");
                }
                else
                {
                    await AutoTestResults.CalculateRESNET_CH8viaEngineResultsAsync(AutoTestTemplate, AutoTest.TestSets.ToList(), AutoTestCalculationInputs);
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - AutoTestResults.CalculateRESNET_CH8viaEngineResultsAsync Finished");
                }
            }
            else
            {
                if (AutoTest == null)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - AutoTest is null. Cannot calculate results.");
                }
                if (AutoTestCalculationInputs == null)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - AutoTestCalculationInputs is null. Cannot calculate results.");
                }
            }
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.CalculateAutoTestResultsAsync - Finished");
        }

        /// <summary>
        /// Guarded entry point for starting a test. It is ignored during a gauge connection check,
        /// while another start is running, or for a canceled test. Exceptions from StartNewTestTask
        /// are logged by message and not rethrown, and the starting flag is always cleared.
        /// </summary>
        protected override async Task StartNewTestAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync()");
            // Prevent re-entrancy
            if (_isCheckingGaugeConnection)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - _isCheckingGaugeConnection is true. Aborting.");
                return;
            }

            if (_testIsStarting)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - _testIsStarting = true. Aborting.");
                return;
            }

            // Abort if we know the test is already canceled
            if (AutoTest?.State == AutoTestState.Canceled)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - Test was canceled. Aborting.");
                return;
            }

            _testIsStarting = true;
            try
            {
                await StartNewTestTask();
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - EXCEPTION caught in StartNewTestTask: " + ex.Message);
            }
            finally
            {
                _testIsStarting = false;
            }
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - Finished");
        }

        /// <summary>
        /// Deletes any saved app state, prepares dialog texts, disposes any previous test and
        /// builds a new DroidAutoTest from the template and the active gauge. It then saves state,
        /// keeps the device awake, sends the equipment configuration, stops the gauge monitor and
        /// starts the test. Without an active gauge it only shows a connection message.
        /// </summary>
        private async Task StartNewTestTask()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestTask() - Starting");

            // Clean up state file, if it exists
            if (await UserDataManager.GetAppStateFoundAsync())
            {
                try
                {
                    await UserDataManager.DeleteAppStateAsync();
                }
                catch (Exception ex)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestTask - Error deleting state file: " + ex.Message);
                }
            }

            var autoTestStrings = new AutoTestManagement.CustomAutoTestDialogStrings();
            // The dialog texts depend on whether the template begins with a baseline. A
            // baseline-first template sets only the pre-test baseline text.
            if (AutoTestTemplate.BaselineBefore)
            {
                autoTestStrings.PreTestBaselineStartDialogText = VMStrings.PreTestBaselineAboutToStart + System.Environment.NewLine
                        + VMStrings.TestStartLocationWarning;
            }
            else
            {
                autoTestStrings.InducedTestNoBaselineStartDialogText = VMStrings.TapStartInducedPressureTest + System.Environment.NewLine
                        + VMStrings.TestStartLocationWarning;
                autoTestStrings.InducedTestWithBaselineStartDialogText = VMStrings.UncoverFanBeforeProceeding + System.Environment.NewLine
                        + VMStrings.TestStartLocationWarning;
            }

            SetAutoTestTemplateDisplayUnits(AutoTestTemplate);

            if (ActiveGauge != null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestTask - ActiveGauge is valid. Creating new Autotest.");
                if (AutoTest != null)
                {
                    // The old test is disposed before it is replaced, and the AutoTest setter
                    // clears the bound flags.
                    AutoTest.Dispose();
                    AutoTest = null;
                }

                // Inputs compiled here are rebuilt in CompileResultsAndFinalizeDataAsync when
                // post-test conditions are collected.
                AutoTestCalculationInputs = CompileAutoTestCalculationInputs();

                // For single-direction house or duct templates, every suggested set direction is
                // overwritten with the test's pressurization type. For example, two sets with
                // Depressurization chosen both become Depressurization. Dual-direction multipoint
                // templates keep their suggestions, and any other pressurization type changes
                // nothing.
                if (!AutoTestTemplate.IsDualDirectionMultiPoint)
                {
                    if (AutoTestTemplate.EnclosureType == EnclosureType.Duct || AutoTestTemplate.EnclosureType == EnclosureType.House)
                    {
                        if (TestDataManager.Instance.Test.PressurizationType == EnumTestPressurizationType.Depressurization)
                        {
                            for (int i = 0; i < AutoTestTemplate.SuggestedTestDirectionSets.Count; i++)
                            {
                                AutoTestTemplate.SuggestedTestDirectionSets[i] = TestDirection.Depressurization;
                            }
                        }
                        if (TestDataManager.Instance.Test.PressurizationType == EnumTestPressurizationType.Pressurization)
                        {
                            for (int i = 0; i < AutoTestTemplate.SuggestedTestDirectionSets.Count; i++)
                            {
                                AutoTestTemplate.SuggestedTestDirectionSets[i] = TestDirection.Pressurization;
                            }
                        }
                    }
                }

                // The preferred-gauge prompt is enabled for a gauge inside, and the multiple-fan
                // prompt for house enclosures.
                bool? isShowPreferredGauge = TestSetupVM.SelectedGaugeLocation.EnumGaugeLocation == EnumGaugeLocation.Inside;
                bool? isShowMultipleFanPrompt = AutoTestTemplate.EnclosureType == EnclosureType.House;
                AutoTest = new AutoTest.Droid.DroidAutoTest(
                    AppCompatActivityBase.CurrentActivity, AutoTestTemplate, ActiveGauge, 5d, autoTestStrings,
                    UnitsManager.CurrentUnitSet, isShowPreferredGauge, isShowMultipleFanPrompt);

                if (AutoTest != null)
                {
                    RegisterTestEvents(AutoTest);

                    // Raised explicitly because the flag value itself may not have changed yet
                    // when the new test is created.
                    this.RaisePropertyChanged(AutoTestStartedPropertyName);

                    // Save the app state
                    await UserDataManager.TrySaveAppStateAsync();
                    rCloudMobile.Droid.App.DisableDeviceSleep();
                    //Send the the current equipment configurations.
                    CheckSetEquipment();

                    // The gauge monitor is stopped before the test takes over the gauge;
                    // StopTestAsync starts it again.
                    rCloudMobile.Droid.App.GaugeManager.Monitor.Stop();
                    await AutoTest.StartAsync();
                }
            }
            else
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestTask - ActiveGauge is NULL");
                string message;
                string title;
                if (rCloudMobile.Droid.App.IsDM32XAndroid)
                {
                    message = "Waiting for DM32X gauge services. Cannot start test.";
                    title = "DM32X gauge services not running";
                }
                else
                {
                    message = VMStrings.LostConnectionCantStartTest;
                    title = VMStrings.DM32ConnectionError;
                }
                await rCloudMobile.Droid.App.ShowMessageAsync(message, title);
            }
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestTask - Finished");
        }

        /// <summary>
        /// Cancels the test, hands the gauge back to the monitor, lets the device sleep again and
        /// clears pause, status texts and view state. CurrentTestViewState is assigned directly, so
        /// this method raises no ViewStateChanged event. saveAppState controls whether the cleared
        /// state is persisted.
        /// </summary>
        internal override async Task StopTestAsync(bool saveAppState)
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StopTestAsync()");
            AutoTest?.Cancel();

            rCloudMobile.Droid.App.GaugeManager.Monitor.Start();
            rCloudMobile.Droid.App.EnableDeviceSleep();
            TestPaused = false;
            BaselineStatusText = "";
            AutoTestProgressText = "";
            CurrentTestViewState = AutoTestViewState.NotStarted;
            _waitingForPauseComplete = false;

            if (saveAppState)
            {
                await UserDataManager.TrySaveAppStateAsync();
            }
        }

        /// <summary>
        /// Same guard pattern as StartNewTestAsync, with its own flag. keepBaseline chooses whether
        /// the baseline measurement is reused.
        /// </summary>
        internal async Task RestartTestAsync(bool keepBaseline)
        {
            rCloudMobile.Droid.App.LogDebugMessage(string.Format("{0}.RestartTestAsync(keepBaseline:{1})", CLASSNAME, keepBaseline));
            // Prevent re-entrancy
            if (_isCheckingGaugeConnection)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestAsync - _isCheckingGaugeConnection is true. Aborting.");
                return;
            }

            if (_testIsRestarting)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestAsync - _testIsRestarting = true. Aborting.");
                return;
            }

            _testIsRestarting = true;
            try
            {
                await RestartTestTask(keepBaseline);
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - EXCEPTION caught in RestartTestTask: " + ex.Message);
            }
            finally
            {
                _testIsRestarting = false;
            }
        }

        /// <summary>
        /// The test is reset before the gauge is checked, so even with no gauge the reset happens
        /// and the user is sent to equipment setup.
        /// </summary>
        private async Task RestartTestTask(bool keepBaseline)
        {
            AutoTest?.Reset(keepBaseline, false);

            if (ActiveGauge == null)
            {
                string message;
                string title;
                if (rCloudMobile.Droid.App.IsDM32XAndroid)
                {
                    message = "DM32X gauge services not running. Start DM32X gauge services and resume test.";
                    title = "DM32X gauge services not running";
                }
                else
                {
                    message = VMStrings.LostConnectionReconnectAndResume;
                    title = VMStrings.DM32ConnectionError;
                }
                await rCloudMobile.Droid.App.ShowMessageAsync(message, title);
                _navigationService.NavigateTo(rCloudConstants.AutoTestEquipmentSetup);
            }
            else if (AutoTest != null)
            {
                rCloudMobile.Droid.App.DisableDeviceSleep();
                //Send the the current equipment configurations.
                CheckSetEquipment();

                rCloudMobile.Droid.App.GaugeManager.Monitor.Stop();
                // Restart runs only when a test exists; with a gauge but no test nothing further
                // happens.
                await AutoTest.RestartAsync(keepBaseline);
            }
        }

        /// <summary>
        /// Same guard pattern again, with the resuming flag.
        /// </summary>
        internal async Task ResumeTestAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestAsync()");

            // Prevent re-entrancy
            if (_isCheckingGaugeConnection)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestAsync - _isCheckingGaugeConnection is true. Aborting.");
                return;
            }

            if (_testIsResuming)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestAsync - _testIsResuming = true. Aborting.");
                return;
            }

            _testIsResuming = true;
            try
            {
                await ResumeTestTask();
            }
            catch (Exception ex)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.StartNewTestAsync - EXCEPTION caught in ResumeTestTask: " + ex.Message);
            }
            finally
            {
                _testIsResuming = false;
            }
        }

        /// <summary>
        /// With no gauge, shows a reconnect message and goes to equipment setup. With a
        /// reconnecting gauge, does nothing. Otherwise prepares the device and the gauge as for a
        /// start and resumes the test.
        /// </summary>
        private async Task ResumeTestTask()
        {
            if (ActiveGauge == null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestTask - ActiveGauge is null. Showing reconnect dialog.");
                string message;
                string title;
                if (rCloudMobile.Droid.App.IsDM32XAndroid)
                {
                    message = "DM32X gauge services not running. Start DM32X gauge services and resume test.";
                    title = "DM32X gauge services not running";
                }
                else
                {
                    message = VMStrings.LostConnectionReconnectAndResume;
                    title = VMStrings.DM32ConnectionError;
                }
                await rCloudMobile.Droid.App.ShowMessageAsync(message, title);
                _navigationService.NavigateTo(rCloudConstants.AutoTestEquipmentSetup);
            }
            else if (ActiveGauge?.GetGaugeConnectionState() == GaugeConnectionState.Reconnecting)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeTestTask - ActiveGauge is reconnecting. Aborting.");
            }
            else if (AutoTest != null)
            {
                rCloudMobile.Droid.App.DisableDeviceSleep();
                //Send the the current equipment configurations.
                CheckSetEquipment();

                rCloudMobile.Droid.App.GaugeManager.Monitor.Stop();
                await AutoTest.ResumeAsync();
            }
        }

        /// <summary>
        /// Asks before stopping; only Yes stops the test and saves app state.
        /// </summary>
        internal async Task ShowStopTestWarningAsync()
        {
            var stopTest = await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.StopTestWarningLine1 + System.Environment.NewLine
                    + VMStrings.StopTestWarningLine2, DialogStrings.Warning, new DialogService.DialogCommand(DialogStrings.Yes), new DialogService.DialogCommand(DialogStrings.No));

            if (stopTest == DialogStrings.Yes)
            {
                await StopTestAsync(true);
            }
        }

        /// <summary>
        /// Both status strings receive the same text, and their setters skip the notification when
        /// the text is unchanged.
        /// </summary>
        internal override void UpdateStatusTexts(string text)
        {
            base.UpdateStatusTexts(text);

            AutoTestProgressText = text;
            BaselineStatusText = text;
        }

        /// <summary>
        /// Returns the label of the chosen button, for the caller to compare with the Yes and No
        /// strings.
        /// </summary>
        internal async Task<string> ShowRestartingTestKeepBaselineDialog()
        {
            return await rCloudMobile.Droid.App.ShowMessageAsync(VMStrings.DoYouWantToKeepBaseline, VMStrings.RestartingTest,
                new DialogService.DialogCommand(DialogStrings.Yes), new DialogService.DialogCommand(DialogStrings.No));
        }

        /// <summary>
        /// Stamps the active gauge's connection name, serial number and port onto the test, then
        /// serializes the test. It returns an empty string when there is no test or serialization
        /// throws.
        /// </summary>
        public override string SerializeTestData()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.SerializeTestData()");
            // Convert AutoTest instance to JSON
            var stateJson = "";

            AutoTestBase test = null;
            if (AutoTest != null)
            {
                test = AutoTest;
            }

            if (test != null)
            {
                try
                {
                    // Get the active gauge info now to be stored with the AutoTest instance in order to
                    //  add support for test recovery after app gets terminated.
                    if (ActiveGauge != null)
                    {
                        test.ActiveGaugeConnectionName = ActiveGauge.ConnectionName;
                        test.ActiveGaugeSerialNumber = ActiveGauge.SerialNumber;
                        test.ActiveGaugePort = ActiveGauge.TcpClientPort;
                    }
                    stateJson = JsonConvert.SerializeObject(test);
                }
                catch (Exception ex)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.SerializeTestData - Exception: " + ex.Message);
                }
            }
            return stateJson;
        }

        /// <summary>
        /// Installs a deserialized test; passing null clears AutoTest through the setter. A
        /// complete test has its results recalculated. A test saved while measuring is set to
        /// Paused, and ResumeFromSavedTestStateAsync continues from there.
        /// </summary>
        public async Task RestoreAutoTestStateAsync(AutoTestBase savedTestState)
        {
            if (savedTestState != null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.RestoreAutoTestState(savedTestState: " 
                                                + Newtonsoft.Json.JsonConvert.SerializeObject(savedTestState) + ")");
            }
            else
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.RestoreAutoTestState(null)");
            }

            // Restore AutoTest from state json
            AutoTest = savedTestState;
            
            // if the autotest is complete and we are restoring this state, then we need to update the calculations
            //  with the new data in the test.
            if (AutoTest?.State == AutoTestState.Complete)
            {
                await CalculateAutoTestResultsAsync();
            }

            // If the autotest state was active, pause it since we're now in resume mode
            if (AutoTest?.State == AutoTestState.ActiveBaseline ||
                AutoTest?.State == AutoTestState.ActiveInducedPressure)
            {
                if (AutoTest != null)
                {
                    AutoTest.State = AutoTestState.Paused;
                }
            }

            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.RestoreAutoTestStateAsync - Finished");
        }

        /// <summary>
        /// Must follow RestoreAutoTestStateAsync; it throws if no test was restored. It reattaches
        /// the gauge, returns to the test page for an unfinished test and re-registers events. It
        /// then stops the monitor and reapplies the pressure unit, and for a complete test rebuilds
        /// the converted data, before ResumeFromStateAsync.
        /// </summary>
        public override async Task ResumeFromSavedTestStateAsync()
        {
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync()");

            // If autotest was restored, we need to re-initialize it
            if (AutoTest == null)
            {
                throw new InvalidOperationException("AutoTest cannot be null. Call RestoreAutoTestState first.");
            }

            // Also check if autotest was started and and set the AutoTest instance ActiveGauge if it was started.
            //  If it wasn't then a new test will start automatically after the call to OnTestViewLoaded
            if (ActiveGauge != null)
            {
                rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - ActiveGauge is valid. Setting AutoTest ActiveGauge.");
                await SetAutoTestActiveGaugeAsync(ActiveGauge);
            }

            // Resume at test page if test is not completed
            if (!AutoTest.AutoTestComplete)
            {
                string currentPage = _navigationService.CurrentPageKey;
                string testPageKey = TestDataManager.GetTestPageKey();
                if (currentPage != testPageKey)
                {
                    // Navigates only when the current page differs, so resuming on the test page
                    // does not push it again.
                    _navigationService.NavigateTo(testPageKey);
                }
            }

            if (AutoTest != null)
            {
                RegisterTestEvents(AutoTest);

                this.RaisePropertyChanged(AutoTestStartedPropertyName); // This causes the UI to update the Test Complete grid row height when running

                //Stop the monitor when the app gets started. If I don't do this, the monitor will start the gauge fan again.
                //  Also gets around a gauge data stream issue.
                if (rCloudMobile.Droid.App.GaugeManager.Monitor != null)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - Stopping App.GaugeManager.Monitor.");
                    rCloudMobile.Droid.App.GaugeManager.Monitor.Stop();
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - App.GaugeManager.Monitor is null. No need to stop.");
                }

                if (UnitsManager.CurrentUnitSet != null)
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - Setting AutoTest.PressureUnitInfo to: " + UnitsManager.CurrentUnitSet.PressureUnit.Display);
                    AutoTest.PressureUnitInfo = UnitsManager.CurrentUnitSet.PressureUnit;
                }
                else
                {
                    rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - UnitsManager.CurrentUnitSet is null. Unable to set AutoTest.PressureUnitInfo.");
                }

                if (AutoTest.AutoTestComplete)
                {
                    // A fresh data view model is built and filled directly, replacing the one the
                    // AutoTest setter just updated.
                    _autoTestData = new AutoTestDataViewModel();
                    _autoTestData.UpdateUnitConvertedTestSets(AutoTest, AutoTestResults, new TestTargetUpdateEventArgs());
                }

                await AutoTest.ResumeFromStateAsync();
            }
 
            rCloudMobile.Droid.App.LogDebugMessage("AutoTestViewModel.ResumeFromSavedTestStateAsync - Finished");
        }

        public override void Cleanup()
        {
            // Adds nothing to the base cleanup.
            base.Cleanup();
        }
    }
}
