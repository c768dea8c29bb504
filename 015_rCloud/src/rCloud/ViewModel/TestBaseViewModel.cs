/*
 * Shared view-model base for the auto-test screens. It holds the running test in _testBase,
 * chooses between a real and a simulated gauge, and reacts to gauge-connection, simulation and
 * template messages that the constructor registers with the MVVM Light messenger. A connection
 * message goes through CheckGaugeConnectionStatusWithCancellationAsync into
 * CheckGaugeConnectionStatusAsync. That check may pause the test or show the disconnected prompt,
 * which then reconnects or stops, and it ends by handing the current gauge to the test through
 * SetAutoTestActiveGaugeAsync. One semaphore serializes connection checks, with a newer check
 * cancelling an older one, and another serializes pauses. Derived classes supply saving,
 * submission, resume and result handling through the abstract members, and
 * CompileAutoTestCalculationInputs merges setup-screen entries with stored test values into the
 * inputs for the calculations.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using CommonCalcApp;
using CommonServiceLocator;
using DM32SDKBase;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Messaging;
using IDMGaugeLib;
using MvvmLightAppCompat.Threading;
using Newtonsoft.Json;
using RalraRio.Enums;
using rCloud;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Model;
using rCloud.Services;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;

namespace rCloud.ViewModel
{
    public abstract class TestBaseViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Used as the log prefix in some messages; other log lines spell the class name out
        /// literally.
        /// </summary>
        private const string CLASSNAME = "TestBaseViewModel";

        protected readonly IRcloudNavigationService _navigationService;
        protected readonly IRcloudMobileServiceClient _azureService;
        /// <summary>
        /// Allows one connection check inside CheckGaugeConnectionStatusAsync at a time. A
        /// CurrentCount of 0 means a check holds it, and
        /// CheckGaugeConnectionStatusWithCancellationAsync reads that count to decide whether to
        /// cancel the older check.
        /// </summary>
        protected readonly SemaphoreSlim _gaugeCheckSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Lets only one pause run at a time, so callers such as the Reconnecting branch of the
        /// check and the disconnected prompt cannot interleave calls to _testBase.Pause.
        /// </summary>
        private readonly SemaphoreSlim _pauseSemaphore = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Replaced with a fresh source at the start of every check and cancelled by the next check
        /// that finds the semaphore taken.
        /// </summary>
        protected CancellationTokenSource _connectionCheckCts = null;
        /// <summary>
        /// True for the duration of CheckGaugeConnectionStatusWithCancellationAsync, on every exit
        /// path; the code shown here only writes it.
        /// </summary>
        protected bool _isCheckingGaugeConnection = false;
        /// <summary>
        /// Set true at the start of InternalPauseTask and cleared there only when the test reports
        /// Cancelled, Resuming or Paused right after Pause returns; any other state leaves it true.
        /// </summary>
        protected bool _waitingForPauseComplete = false;
        /// <summary>
        /// The running test, null until a derived class assigns one. While it is null, the
        /// connection check and the pause return without acting, SetAutoTestActiveGaugeAsync skips,
        /// and IsAutoTestInProgress reports false.
        /// </summary>
        protected TestBase _testBase = null;
        // === === === Properties === === ===

        [JsonIgnore]
        [XmlIgnore]
        public IDMGauge ActiveGauge
        {
            // Computed on each read and never raises its own change: callers raise
            // ActiveGaugePropertyName after connection changes. While IsSimulatingGauge is true
            // the simulated gauge is returned even when it is null, so a connected real gauge is
            // not seen.
            get
            {
                if (IsSimulatingGauge)
                {
                    return ActiveSimulatedGauge;
                }
                else
                {
                    return GaugeConnectionManager.ActiveGauge;
                }
            }
        }

        /// <summary>
        /// Resolved from the locator on each access, so it always reads the locator's current
        /// equipment setup view model.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        private EquipmentSetupViewModel EquipmentVM => App.Locator.EquipmentSetup;

        [JsonIgnore]
        [XmlIgnore]
        public TestStrings VMStrings => App.AppStrings.AutoTest;

        [JsonIgnore]
        [XmlIgnore]
        public ButtonAndDialogStrings DialogStrings => App.AppStrings.ButtonsAndDialogs;

        [JsonIgnore]
        [XmlIgnore]
        public ErrorStrings ErrorStrings => App.AppStrings.Errors;

        [JsonIgnore]
        [XmlIgnore]
        public TemplateStrings TemplateStrings => App.AppStrings.Template;

        [JsonIgnore]
        [XmlIgnore]
        public TestSetupStrings SetupStrings => App.AppStrings.TestSetup;

        /// <summary>
        /// Copied from the template's ID in AutoTestTemplateChanged; assigning a null template
        /// leaves the previous ID in place.
        /// </summary>
        public int AutoTestTemplateId { get; set; }

        /// <summary>
        /// The test the data manager holds, as the results screen shows it.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public Test SelectedTest => TestDataManager.Instance.Test;

        [JsonIgnore]
        [XmlIgnore]
        internal TestSetupViewModel TestSetupVM => App.Locator.TestSetup;

        [JsonIgnore]
        [XmlIgnore]
        internal ComplianceChecklistViewModel ComplianceChecklistVM => App.Locator.ComplianceChecklist;

        // == ==  Test Setup UI strings == ==


        /// <summary>
        /// The <see cref="ChannelADisplayUnits" /> property's name.
        /// </summary>
        public const string ChannelADisplayUnitsPropertyName = "ChannelADisplayUnits";

        /// <summary>
        /// InitDisplayUnitStrings writes this field directly, without a change event. The setter
        /// raises PropertyChanged on the caller's thread, unlike most properties here, which go
        /// through the dispatcher.
        /// </summary>
        private string _channelADisplayUnits = "";

        /// <summary>
        /// Sets and gets the ChannelADisplayUnits property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ChannelADisplayUnits
        {
            get
            {
                return _channelADisplayUnits;
            }

            set
            {
                if (_channelADisplayUnits == value)
                {
                    return;
                }

                _channelADisplayUnits = value;
                RaisePropertyChanged(ChannelADisplayUnitsPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="ChannelBDisplayUnits" /> property's name.
        /// </summary>
        public const string ChannelBDisplayUnitsPropertyName = "ChannelBDisplayUnits";

        private string _channelBDisplayUnits = "";

        /// <summary>
        /// Sets and gets the ChannelBDisplayUnits property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string ChannelBDisplayUnits
        {
            get
            {
                return _channelBDisplayUnits;
            }

            set
            {
                if (_channelBDisplayUnits == value)
                {
                    return;
                }

                _channelBDisplayUnits = value;
                RaisePropertyChanged(ChannelBDisplayUnitsPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestPassesInputParameter" /> property's name.
        /// </summary>
        public const string TestPassesInputParameterPropertyName = "TestPassesInputParameter";

        private bool _testPassesInputParameter = false;

        /// <summary>
        /// Sets and gets the TestPassesInputParameter property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool TestPassesInputParameter
        {
            get
            {
                return _testPassesInputParameter;
            }

            set
            {
                if (_testPassesInputParameter == value)
                {
                    return;
                }

                _testPassesInputParameter = value;
                // Raised through the dispatcher so bindings are notified on the UI thread even
                // when the value is set from a background pause or connection task; the field
                // itself changes immediately.
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(TestPassesInputParameterPropertyName);
                });
            }
        }


        /// <summary>
        /// The <see cref="TestCriteriaVisibile" /> property's name.
        /// </summary>
        public const string TestCriteriaVisibilePropertyName = "TestCriteriaVisibile";

        private bool _testCriteriaVisibile = false;

        /// <summary>
        /// Sets and gets the TestCriteriaVisibile property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool TestCriteriaVisibile
        {
            get
            {
                return _testCriteriaVisibile;
            }

            set
            {
                if (_testCriteriaVisibile == value)
                {
                    return;
                }

                _testCriteriaVisibile = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(TestCriteriaVisibilePropertyName);
                });
            }
        }


        /// <summary>
        /// The <see cref="ActiveSimulatedGauge" /> property's name.
        /// </summary>
        public const string ActiveSimulatedGaugePropertyName = "ActiveSimulatedGauge";

        /// <summary>
        /// Read by ActiveGauge only while IsSimulatingGauge is true; ToggleSimulatedGaugeAsync sets
        /// it to the message's gauge or clears it to null.
        /// </summary>
        private SimulatedDM32Gauge _activeSimulatedGauge = null;

        /// <summary>
        /// Sets and gets the ActiveSimulatedGauge property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public SimulatedDM32Gauge ActiveSimulatedGauge
        {
            get
            {
                return _activeSimulatedGauge;
            }

            set
            {
                if (_activeSimulatedGauge == value)
                {
                    return;
                }

                _activeSimulatedGauge = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(ActiveSimulatedGaugePropertyName);
                });
            }
        }


        /// <summary>
        /// The <see cref="AutoTestTemplate" /> property's name.
        /// </summary>
        public const string AutoTestTemplatePropertyName = "AutoTestTemplate";

        private RcloudTestTemplate _autoTestTemplate = null;

        /// <summary>
        /// Sets and gets the AutoTestTemplate property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        [JsonIgnore]
        [XmlIgnore]
        public RcloudTestTemplate AutoTestTemplate
        {
            get
            {
                return _autoTestTemplate;
            }

            set
            {
                // This setter has no equality check, so assigning the same template again reruns
                // AutoTestTemplateChanged and raises the change again. The field is stored before
                // the hook runs, so an override reading AutoTestTemplate already sees the new
                // value.
                _autoTestTemplate = value;

                AutoTestTemplateChanged(value);

                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(AutoTestTemplatePropertyName);
                });
            }
        }


        /// <summary>
        /// The <see cref="IsSimulatingGauge" /> property's name.
        /// </summary>
        public const string IsSimulatingGaugePropertyName = "IsSimulatingGauge";

        private bool _isSimulatingGauge = false;

        /// <summary>
        /// Sets and gets the IsSimulatingGauge property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool IsSimulatingGauge
        {
            get
            {
                return _isSimulatingGauge;
            }

            set
            {
                if (_isSimulatingGauge == value)
                {
                    return;
                }

                _isSimulatingGauge = value;

                // The readiness check runs after the field changes, so it sees the new simulation
                // mode. When the change comes from ToggleSimulatedGaugeAsync, it runs before
                // ActiveSimulatedGauge is updated.
                TestDataManager.CheckAutoTestReadyToRun();

                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(IsSimulatingGaugePropertyName);
                });
            }
        }

        #region Test Error Handling UI Properties

        /// <summary>
        /// The <see cref="TestStatusText" /> property's name.
        /// </summary>
        public const string TestStatusTextPropertyName = "TestStatusText";

        /// <summary>
        /// Written through UpdateStatusTexts, which derived classes may override to update more
        /// texts. The connection check also saves and restores this value around a gauge test.
        /// </summary>
        private string _testStatusText = string.Empty;

        /// <summary>
        /// Sets and gets the TestStatusText property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string TestStatusText
        {
            get
            {
                return _testStatusText;
            }

            set
            {
                if (_testStatusText == value)
                {
                    return;
                }

                _testStatusText = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(TestStatusTextPropertyName);
                });
            }
        }

        #endregion

        /// <summary>
        /// The <see cref="AutoTestCalculationInputs" /> property's name.
        /// </summary>
        public const string AutoTestCalculationInputsPropertyName = "AutoTestCalculationInputs";

        private AutoTestCalculationInputs _autoTestCalculationInputs = null;

        /// <summary>
        /// Sets and gets the AutoTestCalculationInputs property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public AutoTestCalculationInputs AutoTestCalculationInputs
        {
            get
            {
                return _autoTestCalculationInputs;
            }

            set
            {
                if (_autoTestCalculationInputs == value)
                {
                    return;
                }

                _autoTestCalculationInputs = value;
                // Raised synchronously on the caller's thread, not through the dispatcher.
                RaisePropertyChanged(AutoTestCalculationInputsPropertyName);
            }
        }

        /// <summary>
        /// The <see cref="TestSaved" /> property's name.
        /// </summary>
        public const string TestSavedPropertyName = "TestSaved";

        /// <summary>
        /// Cleared by Reset when a new test begins.
        /// </summary>
        private bool _testSaved = false;

        /// <summary>
        /// Sets and gets the TestSaved property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public bool TestSaved
        {
            get
            {
                return _testSaved;
            }

            set
            {
                if (_testSaved == value)
                {
                    return;
                }

                _testSaved = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(TestSavedPropertyName);
                });
            }
        }


        #region Template properties

        /// <summary>
        /// The <see cref="AutoTestNotes" /> property's name.
        /// </summary>
        public const string AutoTestNotesPropertyName = "AutoTestNotes";

        private string _autoTestNotes = string.Empty;

        /// <summary>
        /// Sets and gets the AutoTestNotes property.
        /// Changes to that property's value raise the PropertyChanged event.
        /// </summary>
        public string AutoTestNotes
        {
            get
            {
                return _autoTestNotes;
            }

            set
            {
                if (_autoTestNotes == value)
                {
                    return;
                }

                _autoTestNotes = value;
                DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    RaisePropertyChanged(AutoTestNotesPropertyName);
                });
            }
        }

        #endregion

        // === === === Methods === === === 

        public TestBaseViewModel(IRcloudMobileServiceClient azureService, IRcloudNavigationService navigationService)
        {
            // The services are stored before the message handlers are registered, so a handler
            // that runs early already has navigation available.
            _navigationService = navigationService;
            _azureService = azureService;


            // Register a Message with this ViewModel as the Recipient
            Messenger.Default.Register<GaugeConnectionStateChangedMessage>(
                this,
                async (msg) =>
                {
                    // The async lambda becomes an async void Action, so the messenger does not
                    // wait for the check. A second message can therefore start a new check while
                    // one is still running; CheckGaugeConnectionStatusWithCancellationAsync
                    // handles that overlap by cancelling the older one.
                    await GaugeConnectionStateChangedMessageReceivedAsync(msg);
                });

            // Register a Message with this ViewModel as the Recipient
            Messenger.Default.Register<GaugeSimulateStateMessage>(
                this,
                async (msg) => { await ToggleSimulatedGaugeAsync(msg); });


            // Template messages are handled synchronously, and a null message is ignored by the
            // handler.
            Messenger.Default.Register<AutoTestTemplateChangedMessage>(
                this,
                (msg) => { AutoTestTemplateChangedMessageReceived(msg); });

        }

        /// <summary>
        /// Called from the AutoTestTemplate setter on every assignment. The order is: store the ID,
        /// write the current display modes into the template, then pass the template to
        /// TestDataManager, so the data manager receives a template that already carries the unit
        /// modes.
        /// </summary>
        protected virtual void AutoTestTemplateChanged(RcloudTestTemplate selectedTemplate)
        {
            App.LogDebugMessage("TestBaseViewModel.AutoTestTemplateChanged()");

            if (selectedTemplate == null)
            {
                App.LogDebugMessage("TestBaseViewModel.AutoTestTemplateChanged - selectedTemplate parameter is null. Returning.");
                return;
            }

            AutoTestTemplateId = selectedTemplate.ID;
            SetAutoTestTemplateDisplayUnits(selectedTemplate);
            TestDataManager.SetAutoTestTemplate(selectedTemplate);

            App.LogDebugMessage($"TestBaseViewModel.AutoTestTemplateChanged - Finished.");
        }

        /// <summary>
        /// Assigns the backing fields directly, so no PropertyChanged is raised; bindings are not
        /// told about the new strings by this call.
        /// </summary>
        internal virtual void InitDisplayUnitStrings()
        {
            _channelADisplayUnits = UnitsManager.CurrentUnitSet.GetChannelADisplayUnits();
            _channelBDisplayUnits = UnitsManager.CurrentUnitSet.GetChannelBDisplayUnits();
        }


        /// <summary>
        /// A message whose Template is null is still assigned, which clears AutoTestTemplate but,
        /// through the null check in AutoTestTemplateChanged, keeps the old AutoTestTemplateId.
        /// </summary>
        protected virtual void AutoTestTemplateChangedMessageReceived(AutoTestTemplateChangedMessage msg)
        {
            if (msg != null)
            {
                AutoTestTemplate = msg.Template;
            }

        }

        /// <summary>
        /// Passes the backup manager's success flag straight back to the caller.
        /// </summary>
        protected async Task<bool> SaveLocalTestDataBackupAsync(Test test)
        {
            return await TestBackupFileManager.TrySaveTestBackupAsync(test);
        }

        /// <summary>
        /// Clearing the prompt flag lets ShowGaugeDisconnectedPromptAsync show its dialog for the
        /// next test even if the flag was left set earlier.
        /// </summary>
        internal virtual void Reset()
        {
            TestSaved = false;
            _isShowingGaugeDisconnectedPrompt = false;
        }

        /// <summary>
        /// Handles <see cref="GaugeConnectionStateChangedMessage"/>s
        /// </summary>
        /// <param name="msg">The received <see cref="GaugeConnectionStateChangedMessage"/></param>
        protected virtual async Task GaugeConnectionStateChangedMessageReceivedAsync(GaugeConnectionStateChangedMessage msg)
        {
                        
            App.LogDebugMessage($"TestBaseViewModel.GaugeConnectionStateChangedMessageReceived({msg}) - Started");
                             
            // While the app is suspended the message is dropped; this handler does not queue it
            // for later.
            if (App.IsSuspended)
            {
                App.LogDebugMessage($"TestBaseViewModel.GaugeConnectionStateChangedMessageReceived - App is suspended. Returning.");
                return;
            }
            
            App.LogDebugMessage("TestBaseViewModel.GaugeConnectionStateChangedMessageReceived - Calling CheckGaugeConnectionStatusWithCancellationAsync");
            
            
            await CheckGaugeConnectionStatusWithCancellationAsync();
                        
            App.LogDebugMessage("TestBaseViewModel.GaugeConnectionStateChangedMessageReceived - Finished");
        }

        protected async Task CheckGaugeConnectionStatusWithCancellationAsync()
        {                       
            
            App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusWithCancellationAsync - Starting");
            
            _isCheckingGaugeConnection = true;

            // A count of 0 means an earlier check is inside CheckGaugeConnectionStatusAsync. Its
            // token is cancelled and the semaphore is released so this call can enter instead of
            // waiting behind it. The older check then stops at its next token check.
            if (_gaugeCheckSemaphore.CurrentCount < 1)
            {
                App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusWithCancellationAsync - _isCheckingGaugeConnection Semaphore full. Requesting cancellation.");
                _connectionCheckCts?.Cancel(true);
                _gaugeCheckSemaphore.Release();
            }

            // Each check gets its own source, so cancelling an older check never cancels this one.
            _connectionCheckCts = new CancellationTokenSource();
            CancellationToken connectionCheckCancelToken = _connectionCheckCts.Token;

            try
            {
                // Only the cancellation thrown before the semaphore is taken reaches this catch.
                // Cancellations inside the inner try are caught and logged there.
                await CheckGaugeConnectionStatusAsync(connectionCheckCancelToken);
            }
            catch (OperationCanceledException)
            {
                App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusWithCancellationAsync cancelled");
            }
            catch (Exception ex1)
            {
                App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusWithCancellationAsync - EXCEPTION: {ex1.Message}");
            }
            finally
            {
                // Releases only when the count is still 0, because another path may already have
                // released it. SemaphoreSlim(1, 1) throws SemaphoreFullException on a release
                // beyond a count of 1.
                if (_gaugeCheckSemaphore.CurrentCount < 1)
                {
                    _gaugeCheckSemaphore.Release();
                }
            }

            // Reached on every path, because both cancellation and other exceptions are caught
            // above.
            _isCheckingGaugeConnection = false;


            App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusWithCancellationAsync - Finished");
        }

        private async Task CheckGaugeConnectionStatusAsync(CancellationToken token)
        {
            App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - Starting");

            // Without a test there is nothing to pause or protect, so the check returns before
            // touching the semaphore.
            if (_testBase == null)
            {
                var stateString = _testBase == null
                    ? "(null)"
                    : _testBase.State.ToString();

                App.LogDebugMessage($"{CLASSNAME}.CheckGaugeConnectionStatusAsync" +
                    $" - IsSimulatingGauge:{IsSimulatingGauge}, " +
                    $"_testBase state: {stateString}. Returning.");
                return;
            }

            // This check sits outside the try below, so a cancel here propagates to the caller's
            // OperationCanceledException handler without the semaphore being taken.
            token.ThrowIfCancellationRequested();

            if (_gaugeCheckSemaphore.CurrentCount < 1)
            {
                App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - Waiting on _isCheckingGaugeConnection Semaphore...");
            }

            DM32ClientConnectionState connectionState = DM32ClientConnectionState.None;

            // WaitAsync is given no token, so a cancelled check still waits here until the
            // semaphore is free. It notices the cancel only at the next
            // ThrowIfCancellationRequested.
            await _gaugeCheckSemaphore.WaitAsync();
            try
            {
                    App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - Entered _isCheckingGaugeConnection Semaphore area");

                    // A cancel thrown inside this try is caught by the general catch at the end
                    // and logged as an exception; finally then releases the semaphore.
                    token.ThrowIfCancellationRequested();
                                        
                    // Gauge settings may have changed
                    if (ActiveGauge != null && (
                        ActiveGauge.GetGaugeConnectionState() == GaugeConnectionState.Connected ||
                        ActiveGauge.GetGaugeConnectionState() == GaugeConnectionState.Connecting
                        ))
                    {
                        App.LogDebugMessage(
                            $"{CLASSNAME}.CheckGaugeConnectionStatusAsync" +
                            $" - ActiveGauge.ConnectionState = {ActiveGauge.GetGaugeConnectionState()}. Starting connection test.");
                                                
                        // The current status text is saved and restored around the gauge test, so
                        // the checking message shows only while TestGaugeConnection runs on a
                        // thread-pool thread. If that test throws, the restore is skipped and the
                        // catch below logs the exception.
                        var previousStatus = TestStatusText;

                        var statusText = App.IsDM32XAndroid ? "Checking DM32X gauge service status" : VMStrings.CheckingDm32Connection;
                        UpdateStatusTexts(statusText);
                        
                        await Task.Run(() =>
                        {
                            GaugeConnectionManager.Instance.TestGaugeConnection(ActiveGauge);
                        });

                        UpdateStatusTexts(previousStatus);
                        // Only the Connected or Connecting branch reads the state here. Otherwise
                        // connectionState stays None until the incomplete-test branch reads it
                        // again.
                        connectionState = ActiveGauge.GetGaugeConnectionState().ToDM32ClientConnectionState(); // Update connection status in local variable.
                        
                    }
                    else
                    {
                        App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusAsync" +
                                        " - ActiveGauge is null or not connected");
                    }

                token.ThrowIfCancellationRequested();

                
                string currentPageKey = null;
                try
                {
                    // Reading the page key may throw. A failure leaves it null, which counts as
                    // not being on an auto-test page.
                    currentPageKey = _navigationService.CurrentPageKey;

                }
                catch (Exception ex2)
                {
                    App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - Couldn't get CurrentPageKey: {ex2.Message}");
                }
                App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - currentPageKey = {currentPageKey}");
                

                // Only these four page keys count as auto-test pages.
                bool isOnAutoTestPage = currentPageKey == "SinglePointAutoTest" ||
                                        currentPageKey == "MultiPointAutoTest" ||
                                        currentPageKey == "RepeatedSinglePointAutoTest" ||
                                        currentPageKey == "ExhaustFanTest";

                // Read separately from the page check, because an in-progress test is resolved
                // even when another page is showing.
                var autoTestIsIncomplete = IsAutoTestInProgress();

                // Resolution runs on one of those pages while the test is not complete, or on any
                // page while the test reports it is in progress. Example: on "ExhaustFanTest" with
                // AutoTestComplete false it runs; on another page with AutoTestInProgress false it
                // is skipped.
                if ((isOnAutoTestPage && _testBase?.AutoTestComplete == false) || autoTestIsIncomplete)
                {
                    App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusAsync - Test is incomplete. Resolving connection");

                    // Update connection status in local variable.
                    if (ActiveGauge != null)
                    {
                        // The state is read again because the gauge test above may have changed
                        // it, and because a null or disconnected gauge skipped the first read.
                        // With a null ActiveGauge it stays None, which leads to the disconnected
                        // prompt.
                        connectionState = ActiveGauge.GetGaugeConnectionState().ToDM32ClientConnectionState();
                    }

                    // For Reconnecting, an auto test that is not already paused is paused and the
                    // status moves to the reconnecting text; no dialog is shown in this case.
                    if (connectionState == DM32ClientConnectionState.Reconnecting)
                    {
                        App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusAsync - Gauge is in Reconnecting state.");
                                                
                        if (_testBase.IsAutoTest)
                        {
                            // The pausing text is set before PauseTestAsync so it shows while the
                            // pause runs, and the reconnecting text replaces it afterwards.
                            var statusText = App.IsDM32XAndroid ? "DM32X gauge services stopped. Pausing test..." : VMStrings.DM32DisconnectedPausingTest;
                            UpdateStatusTexts(statusText);
                        }
                        if (_testBase.IsAutoTest && _testBase.State != AutoTestState.Paused)
                        {
                            App.LogDebugMessage("TestBaseViewModel.CheckGaugeConnectionStatusAsync - Pausing test");

                            token.ThrowIfCancellationRequested();
                            await PauseTestAsync();
                            token.ThrowIfCancellationRequested();

                        }


                        var statusText2 = App.IsDM32XAndroid ? "DM32X gauge services stopped. Restarting..." : VMStrings.DM32DisconnectedReconnecting;
                        UpdateStatusTexts(statusText2);
                    }
                    else if (connectionState == DM32ClientConnectionState.Disconnected || connectionState == DM32ClientConnectionState.None)
                    {
                        // Disconnected and None both lead to the prompt.
                        // ShowGaugeDisconnectedPromptAsync checks the gauge manager again and
                        // returns without a dialog if the gauge now reports Connected or
                        // Reconnecting.
                        App.LogDebugMessage($"{CLASSNAME}.CheckGaugeConnectionStatusAsync" +
                                            $" - Gauge ConnectionState is {connectionState}. Showing disconnected message.");

                        token.ThrowIfCancellationRequested();
                        await ShowGaugeDisconnectedPromptAsync();
                        token.ThrowIfCancellationRequested();


                    }
                    else
                    {
                        App.LogDebugMessage($"{CLASSNAME}.CheckGaugeConnectionStatusAsync" +
                                            $" - Gauge ConnectionState is {connectionState}. Doing nothing.");
                    }
                }
                else
                {
                    App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - Test is complete. No need to resolve connection.");
                }

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // ActiveGauge raises no change of its own, so bindings are refreshed here
                    // after every check that gets this far.
                    RaisePropertyChanged(ActiveGaugePropertyName);
                });
                
                token.ThrowIfCancellationRequested();

                // The test receives the gauge even when it is disconnected or null;
                // SetAutoTestActiveGaugeAsync itself skips tests that are cancelling or stopped.
                await SetAutoTestActiveGaugeAsync(ActiveGauge);
                
                
                token.ThrowIfCancellationRequested();

                // The hint applies only to auto tests with a connected gauge. A Stopped result
                // asks for Restart; otherwise a Paused state asks for Resume; a running test keeps
                // its current text.
                if (_testBase.IsAutoTest)
                {
                    if (ActiveGauge?.IsConnected == true)
                    {
                        if ((_testBase as AutoTestBase).Result == AutoTestCompletionResult.Stopped)
                        {
                            var statusText = App.IsDM32XAndroid ? "DM32X gauge services running. Tap 'Restart' to restart the test." : VMStrings.DM32ConnectedTapRestart;
                            UpdateStatusTexts(statusText);
                        }
                        else if (_testBase.State == AutoTestState.Paused)
                        {
                            var statusText = App.IsDM32XAndroid ? "DM32X gauge services running. Tap 'Resume' to resume test." : VMStrings.DM32ConnectedTapResume;
                            UpdateStatusTexts(statusText);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches everything, including cancellations thrown inside the try, so none of
                // them reach the caller.
                App.LogDebugMessage($"TestBaseViewModel.CheckGaugeConnectionStatusAsync - EXCEPTION: {ex.Message}");
            }
            finally
            {
                // Releases only while the count is 0, because
                // CheckGaugeConnectionStatusWithCancellationAsync may already have released it for
                // a newer check, and a release at a count of 1 would throw.
                if (_gaugeCheckSemaphore.CurrentCount < 1)
                {
                    _gaugeCheckSemaphore.Release();
                }
            }
            App.LogDebugMessage($"{CLASSNAME}.CheckGaugeConnectionStatusAsync - Finished. Gauge connection state = {connectionState}");
        }

        /// <summary>
        /// Stops a second disconnected dialog while one is open. It is set before the first await,
        /// cleared on the stopped-test exit and after the user answers, and cleared by Reset.
        /// </summary>
        private bool _isShowingGaugeDisconnectedPrompt = false;

        internal async Task ShowGaugeDisconnectedPromptAsync()
        {
            App.LogDebugMessage("TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - Started");

            // Checks the gauge manager's current state, not the caller's connectionState, so a
            // gauge that recovered in the meantime produces no dialog.
            if (GaugeConnectionManager.IsGaugeConnected || GaugeConnectionManager.IsGaugeReconnecting)
            {
                App.LogDebugMessage("TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - Gauge state is Connected or Reconnecting. Aborting.");
                return;
            }

            if (_isShowingGaugeDisconnectedPrompt)
            {
                App.LogDebugMessage("TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - _isShowingGaugeDisconnectedPrompt is true. Aborting.");
                return;
            }

            // Set before PauseTestAsync is awaited, so a message arriving during the pause cannot
            // open a second dialog.
            _isShowingGaugeDisconnectedPrompt = true;

            // An auto test that is still running is paused before the dialog is shown.
            if (_testBase.IsAutoTest && _testBase.State != AutoTestState.Paused)
            {
                App.LogDebugMessage("TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - AutoTest not paused. Pausing test...");

                await PauseTestAsync();
            }


            // A test whose result is already Stopped gets no prompt, and the flag is cleared so
            // later prompts remain possible.
            if (_testBase?.IsAutoTest == true && (_testBase as AutoTestBase)?.Result == AutoTestCompletionResult.Stopped)
            {
                App.LogDebugMessage("TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - Test is already cancelled. Aborting.");

                _isShowingGaugeDisconnectedPrompt = false;
                return;
            }
                           
            
            var statusText = App.IsDM32XAndroid ? "DM32X gauge services not running" : VMStrings.LostConnectionToDM32;
            UpdateStatusTexts(statusText);

            String messageText, dialogTitle, reconnectText;
            if (App.IsDM32XAndroid)
            {
                messageText = "Waiting for DM32X gauge services";
                dialogTitle = "DM32X gauge services not running";
                reconnectText = "Start DM32X";
            }
            else
            {
                messageText = VMStrings.LostConnectionTapReconnectOrCancel;
                dialogTitle = VMStrings.DM32ConnectionError;
                reconnectText = VMStrings.Reconnect;
            }
            // Shows two buttons, the reconnect label and Cancel. The reply is compared with
            // reconnectText, so any other reply, including Cancel, stops the test.
            var response = await App.ShowMessageAsync(messageText,
                      dialogTitle,
                      new DialogService.DialogCommand(reconnectText),
                      new DialogService.DialogCommand(DialogStrings.Cancel),
                      null);

            App.LogDebugMessage($"TestBaseViewModel.ShowGaugeDisconnectedPromptAsync - User selected: {response}");

            if (response == reconnectText)
            {
                await ReconnectGaugeAsync();
            }
            else
            {
                // Stopping saves app state first. Navigation to equipment setup is then queued on
                // the UI thread without being awaited, so the flag below is cleared before the
                // navigation finishes.
                await StopTestAsync(saveAppState: true);//Stop the test.

                if (_navigationService != null) DispatcherHelper.CheckBeginInvokeOnUI(async () => await GoToEquipmentSetupAsync());
            }

            _isShowingGaugeDisconnectedPrompt = false;
        }

        private async Task ReconnectGaugeAsync()
        {
            // Tries to restore the gauge the test was started with, using the test's stored
            // connection name and serial number, then reports the outcome in a dialog.
            App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Starting");
            
            // A reconnect already in progress is left alone, with no dialog and no pause.
            if (GaugeConnectionManager.IsGaugeReconnecting)
            {
                App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Gauge si already reconnecting. Aborting.");
                return;
            }

            // Without a test, both the connection name and the serial are empty strings.
            var testGaugeIPAddress = _testBase != null ? _testBase.ActiveGaugeConnectionName : string.Empty;
            var testGaugeSerialNumber = _testBase != null ? _testBase.ActiveGaugeSerialNumber : string.Empty;

            var connectedNetworkName = App.GetNetworkName();

            // On a gauge hotspot whose name does not contain the test gauge's serial, the user is
            // told the network changed and sent to equipment setup. Example: network "DM32-A1"
            // with serial "B2" leaves here. An empty serial always passes, because
            // string.Contains("") is true.
            if (connectedNetworkName.Contains("DM32-"))
            {
                App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Connected to DM32 hotspot");
                if (!connectedNetworkName.Contains(testGaugeSerialNumber))
                {
                    App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Test gauge doesn't match current DM32 hotspot. Impossible to re-connect. Navigating to EquipmentSetup.");
                    await App.ShowMessageAsync(VMStrings.ConnectedNetworkChanged, VMStrings.DM32Connection);

                    DispatcherHelper.CheckBeginInvokeOnUI(async () => await GoToEquipmentSetupAsync());

                    return;
                }
            }

            bool connected;

            // A gauge that is already connected counts as success without any reconnect attempt.
            if (!GaugeConnectionManager.IsGaugeConnected)
            {
                App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - No gauge connected");

                if (_testBase.IsAutoTest && _testBase.State != AutoTestState.Paused)
                {
                    App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Test not paused. Pausing test...");

                    await PauseTestAsync();
                }

                // With a stored connection name, AutoConnectGaugeAsync is tried, and success is
                // judged afterwards from the gauge manager. Without a name, a serial containing
                // the simulated marker switches simulation on. Otherwise connected stays false.
                if (!string.IsNullOrEmpty(testGaugeIPAddress))
                {
                    App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Test gauge IP: " + testGaugeIPAddress);

                    var statusText = App.IsDM32XAndroid ? "DM32X gauge services stopped. Restarting..." : VMStrings.DM32DisconnectedReconnecting;
                    UpdateStatusTexts(statusText);

                    // Try to reconnect the gauge using the test IP address
                    await EquipmentVM.AutoConnectGaugeAsync(testGaugeIPAddress, testGaugeSerialNumber);
                    connected = GaugeConnectionManager.IsGaugeConnected;
                }
                else if (testGaugeSerialNumber.Contains(App.AppStrings.EquipmentSetup.SIMULATED))
                {
                    await EquipmentVM.ToggleGaugeSimulationAsync(true);
                    connected = GaugeConnectionManager.IsGaugeConnected;
                }
                else
                {
                    connected = false;
                }
            }
            else
            {
                connected = true;
            }

            App.LogDebugMessage($"{CLASSNAME}.ReconnectGaugeAsync - Gauge connected: {connected}");
            
            // As in the connection check, bindings are told ActiveGauge may have changed, and the
            // test is handed the current gauge whether or not the reconnect worked.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                RaisePropertyChanged(ActiveGaugePropertyName);
            });
            

                        
            await SetAutoTestActiveGaugeAsync( ActiveGauge );
            
            
            // Both connected outcomes show the same dialog; only a paused auto test also gets the
            // Resume status text first.
            if (connected)
            {
                var dialogTitle = App.IsDM32XAndroid ? "DM32X status" : VMStrings.DM32Connection;
                var messageText = App.IsDM32XAndroid ? "DM32X gauge services running. Test is now ready to resume." : VMStrings.ReconnectedReadyToResume;

                if (_testBase.IsAutoTest && _testBase.State == AutoTestState.Paused)
                {
                    App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Gauge IS connected, showing resume test dialog");

                    var statusText = App.IsDM32XAndroid ? "DM32X gauge services running. Tap 'Resume' to resume test." : VMStrings.ReconnectedTapResume;
                    UpdateStatusTexts(statusText);


                    await App.ShowMessageAsync(messageText, dialogTitle);


                }
                else
                {                  
                    await App.ShowMessageAsync(messageText, dialogTitle);
                }
            }
            else
            {
                // On failure, the message is shown and then navigation to equipment setup is
                // queued on the UI thread. The test is not stopped here.
                App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Gauge NOT connected, showing unable to reconnect dialog");
                var dialogTitle = App.IsDM32XAndroid ? "DM32X status" : VMStrings.DM32Connection;
                var messageText = App.IsDM32XAndroid ? "Error starting DM32X gauge services. Returning to Equipment setup. Your test can be resumed when you've restarted DM32X gauge services." : VMStrings.UnableToAutomaticallyReconnect;
                await App.ShowMessageAsync(
                    messageText,
                    dialogTitle);


                DispatcherHelper.CheckBeginInvokeOnUI(async () => await GoToEquipmentSetupAsync());

            }

            


            App.LogDebugMessage("TestBaseViewModel.ReconnectGaugeAsync - Finished");
        }

        protected async Task SetAutoTestActiveGaugeAsync(IDMGauge gauge)
        {
            // Logs the gauge's serial, or "null" when no gauge is given.
            string gaugeInfo = gauge != null ? gauge.SerialNumber : "null";

            App.LogDebugMessage($"TestBaseViewModel.SetAutoTestActiveGaugeAsync({gaugeInfo})");

            if (_testBase == null)
            {
                App.LogDebugMessage("TestBaseViewModel.SetAutoTestActiveGaugeAsync - AutoTest is null. Aborting.");
                return;
            }

            // Tests that are cancelling or stopped are not given a gauge.
            if (_testBase.State != AutoTestState.Cancelling && _testBase.State != AutoTestState.Stopped)
            {
                try
                {
                    // The gauge display is locked only on a connected gauge and not while the test
                    // is Resuming. The lock runs on a thread-pool thread, and a failure is logged
                    // without blocking the handover below.
                    if (gauge?.IsConnected == true && _testBase.State != AutoTestState.Resuming)
                    {
                        await Task.Run(() => gauge.SetDisplayLock(true));
                    }
                }
                catch (Exception e)
                {
                    App.LogDebugMessage("AutoTestViewModel.SetAutoTestActiveGauge - Setting display lock CAUGHT EXCEPTION " + e.Message);
                }

                // The test is given the gauge even when it is null or disconnected.
                await _testBase.SetActiveGaugeAsync(gauge);

            }
            App.LogDebugMessage($"TestBaseViewModel.SetAutoTestActiveGaugeAsync - Finished");
        }

        /// <summary>
        /// Handles <see cref="GaugeSimulateStateMessage"/>s
        /// </summary>
        /// <param name="msg">The received <see cref="GaugeSimulateStateMessage"/></param>
        private async Task ToggleSimulatedGaugeAsync(GaugeSimulateStateMessage msg)
        {
            // The order matters: the simulation flag changes first and the simulated gauge is set
            // or cleared next, so the ActiveGauge read on the last line already follows the new
            // choice. Turning simulation off clears the simulated gauge, and ActiveGauge falls
            // back to the connection manager's gauge.
            IsSimulatingGauge = msg.Simulating;

            if (msg.Simulating)
            {
                ActiveSimulatedGauge = msg.Gauge;
            }
            else
            {
                ActiveSimulatedGauge = null;
            }

            await SetAutoTestActiveGaugeAsync(ActiveGauge);
        }

        /// <summary>
        /// Single entry point for status changes in this class, so an override sees every status
        /// update the base class makes.
        /// </summary>
        internal virtual void UpdateStatusTexts(string text)
        {
            TestStatusText = text;
        }

        

        /// <summary>
        /// The public pause always saves app state afterwards.
        /// </summary>
        public async Task PauseTestAsync()
        {
            App.LogDebugMessage("TestBaseViewModel.PauseTestAsync()");
            await PauseTestInternalAsync(true);

        }


        /// <summary>
        /// Pauses wait on one semaphore, so overlapping calls run one after another. The work runs
        /// on a thread-pool thread, and exceptions are logged and swallowed so callers continue.
        /// The semaphore is always released in finally.
        /// </summary>
        internal async Task PauseTestInternalAsync(bool saveAppState)
        {
            await _pauseSemaphore.WaitAsync();
            try
            {
                await Task.Run(async () => {
                    await InternalPauseTask(saveAppState);
                });
            }
            catch (Exception e)
            {
                App.LogDebugMessage("TestBaseViewModel.PauseTestInternalAsync - EXCEPTION: " + e.Message);
            }
            finally
            {
                _pauseSemaphore.Release();
            }
        }        

        private async Task InternalPauseTask(bool saveAppState)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalPauseTask(saveAppState:{saveAppState}) - Started");

            if (_testBase != null)
            {
                _waitingForPauseComplete = true;

                //Set any points that are in progress to Pausing.
                App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - Calling AutoTest.PauseAsync(true)");
                // Pause returns before its state is read, so the check right below sees the state
                // the test reports at that moment.
                _testBase.Pause(true);



                if (_testBase.State == AutoTestState.Cancelled ||
                    _testBase.State == AutoTestState.Resuming ||
                    _testBase.State == AutoTestState.Paused)
                {
                    _waitingForPauseComplete = false;
                }

                App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - Enabling DM32Manager.GaugeMonitor");
                // While paused, the gauge monitor is started and the device may sleep.
                // Null-conditional access skips a missing manager or monitor.
                App.GaugeManager?.Monitor?.Start();


                App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - Enabling device sleep");
                App.EnableDeviceSleep();


                // Saving comes last, so the stored app state includes the paused test.
                if (saveAppState)
                {
                    App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - Param saveAppState is true. Saving app state...");
                    await UserDataManager.TrySaveAppStateAsync();
                }
            }
            else
            {
                App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - _testBase is null. Returning.");
            }

            App.LogDebugMessage("TestBaseViewModel.InternalPauseTask - Finished");
        }

        /// <summary>
        /// Cancels the test, restarts the monitor and lets the device sleep again. Unlike the pause
        /// path, the Monitor access throws if the manager or monitor is null.
        /// </summary>
        internal virtual async Task StopTestAsync(bool saveAppState)
        {
            App.LogDebugMessage("TestBaseViewModel.StopTest()");

            if (_testBase != null)
            {
                // Only Cancel depends on a test. The monitor restart, device sleep and optional
                // save run even when _testBase is null.
                _testBase.Cancel();
            }

            
            App.GaugeManager.Monitor.Start();
            App.EnableDeviceSleep();

            if (saveAppState)
            {
                await UserDataManager.TrySaveAppStateAsync();
            }
        }
        
        internal async Task CancelAutoTestAsync()
        {
            App.LogDebugMessage("TestBaseViewModel.CancelAutoTestAsync()");

            // Cancels through TestDataManager; this method does not touch _testBase directly.
            await TestDataManager.CancelAutoTestAsync();
        }

        internal async Task GoToEquipmentSetupAsync()
        {
            // App state is saved only when the derived class reports it is ready to save;
            // navigation happens either way.
            if(IsReadyToSaveState()) {
                await UserDataManager.TrySaveAppStateAsync();
            }
            
            _navigationService.NavigateTo("AutoTestEquipmentSetup");

        }

        internal async Task GoToComplianceChecklistAsync()
        {
            // Ready: the results screen's submitted flag is cleared, app state is saved, and the
            // compliance checklist opens. Not ready: the result's Errors text is shown in a dialog
            // and no navigation happens.
            var readyResult = IsTestReadyToSubmit();
            if (readyResult.ReadyToSubmit)
            {
                App.Locator.TestResults.TestSubmittedSuccessfully = false;


                await UserDataManager.TrySaveAppStateAsync();
                _navigationService.NavigateTo("ComplianceChecklist");
            }
            else
            {
                
                await App.ShowMessageAsync($"{readyResult.Errors}",
                    VMStrings.TestDataError);
            }
        }

        protected async Task GoToTestResultsAsync()
        {
            // The same readiness check as for the compliance checklist, but this path does not
            // save app state before navigating.
            var readyResult = IsTestReadyToSubmit();
            if (readyResult.ReadyToSubmit)
            {
                App.Locator.TestResults.TestSubmittedSuccessfully = false;

                _navigationService.NavigateTo("AutoTestResults");
            }
            else
            {
                await App.ShowMessageAsync($"{readyResult.Errors}",
                    VMStrings.TestDataError);
            }
        }

        /// <summary>
        /// Check TestBase is busy
        /// </summary>
        /// <returns>TestBase busy</returns>
        public bool IsAutoTestInProgress()
        {
            // A null test counts as not in progress.
            return _testBase?.AutoTestInProgress ?? false;
        }

        /// <summary>
        /// Passed to RaisePropertyChanged by the connection code, because ActiveGauge has no setter
        /// to raise it.
        /// </summary>
        public const string ActiveGaugePropertyName = "ActiveGauge";

        /// <summary>
        /// Contract for derived classes. IsReadyToSaveState gates the save in
        /// GoToEquipmentSetupAsync, and IsTestReadyToSubmit gates both result navigations.
        /// </summary>
        protected abstract bool IsReadyToSaveState();
        public abstract Task OnViewLoadedAsync();
        protected abstract Task StartNewTestAsync();
        internal abstract Task AcceptTestAsync();
        protected abstract TestSubmissionReadyResult IsTestReadyToSubmit();
        internal abstract Task TestManagerSetTestDataAsync();
        internal abstract Task CompileResultsAndFinalizeDataAsync();
        public abstract string SerializeTestData();
        public abstract Task ResumeFromSavedTestStateAsync();

        /// <summary>
        /// Checks that selections on AutoTestSetup page match selections on EquipmentSetup.
        /// </summary>
        protected void CheckSetEquipment()
        {
            if (ActiveGauge == null) return;

            // Looks up the device that matches the gauge's device index, firmware and model; if
            // none is found, nothing is changed.
            var firmwareDevice = DM32ManagerBase.GetDeviceForFirmware(ActiveGauge.GetDeviceIndex(),
                ActiveGauge.FirmwareVersion, ActiveGauge.IsDM32X);

            if (firmwareDevice != null)
            {
                var activeGaugeRangeIndex = ActiveGauge.GetRangeIndex();
                var firmwareRange = firmwareDevice.FindRange(activeGaugeRangeIndex);

                // When a device is selected on the equipment screen and it differs from the
                // firmware device, the gauge is switched to the selected device's ID. A null
                // selection leaves the gauge unchanged.
                if (EquipmentVM.SelectedDevice != null && firmwareDevice != null &&
                    firmwareDevice != EquipmentVM.SelectedDevice)
                {
                    ActiveGauge.SetDeviceIndex(EquipmentVM.SelectedDevice.ID);
                }

                // The range is handled the same way. firmwareRange comes from the gauge's current
                // range index, and the gauge takes the selected range's ID when the two differ.
                if (EquipmentVM.SelectedRange != null && firmwareRange != null &&
                    firmwareRange != EquipmentVM.SelectedRange)
                {
                    ActiveGauge.SetRangeIndex(EquipmentVM.SelectedRange.ID);
                }
            }
        }

        /// <summary>
        /// Requires AutoTestTemplate, TestSetupVM and the data manager's Test with its TestLocation
        /// to be present; a null template throws NullReferenceException. Text entries are parsed
        /// with the current culture's number format and converted to square or cubic feet before
        /// the values are rounded to whole numbers.
        /// </summary>
        protected AutoTestCalculationInputs CompileAutoTestCalculationInputs()
        {

            double testedFloorArea = 0;

            /// Test area - This is the conditioned floor area.
            if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.ConditionedFloorArea, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out testedFloorArea))
            {
                if (UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum != Units.Square_Feet)
                {
                    testedFloorArea = Convert.ToInt32(
                            Conversion.UnitConvert(testedFloorArea,
                                UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum,
                                Units.Square_Feet));
                }
            }

            // EnclosureArea takes the stored location's SquareFootage, rounded by Convert.ToInt32
            // with ties going to the even number (1499.5 → 1500, 2500.5 → 2500). A value outside
            // the int range throws OverflowException.
            testedFloorArea = Convert.ToInt32(TestDataManager.Instance.Test.TestLocation.SquareFootage);


            // Test volume
            double testVolume = 0;
            if (AutoTestTemplate.EnclosureType == EnclosureType.House
                && DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestedAreaVolume, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out testVolume))
            {
                if (UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum != Units.Cubic_Feet)
                {
                    testVolume = Convert.ToInt32(
                            Conversion.UnitConvert(testVolume,
                                UnitsManager.CurrentUnitSet.CubicUnit.UnitEnum,
                                Units.Cubic_Feet));
                }
            }

            // EnclosureVolume takes the stored location's Volume, rounded the same way.
            testVolume = Convert.ToInt32(TestDataManager.Instance.Test.TestLocation.Volume);

            //Enclosure Envelope Area
            double testedEnvelopeArea = 0;
            // The envelope area is parsed from the setup screen and converted from the square
            // input unit to square feet.
            if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.TestedEnvelopeArea, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out testedEnvelopeArea))
            {
                if (UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum != Units.Square_Feet)
                {
                    testedEnvelopeArea = Convert.ToInt32(
                            Conversion.UnitConvert(testedEnvelopeArea,
                                UnitsManager.CurrentUnitSet.SquareInputUnit.UnitEnum,
                                Units.Square_Feet));
                }
            }

            //Load also from envelope Area Calculated variable
            if (testedEnvelopeArea <= 0)
            {
                // If the parsed area ends at 0 or below, the stored EnvelopeArea is used when
                // present. Example: parsed 0 and stored 3200.4 gives 3200; with no stored value it
                // stays 0.
                if (TestDataManager.Instance.Test.TestLocation.EnvelopeArea.HasValue)
                {
                    testedEnvelopeArea = Convert.ToInt32(TestDataManager.Instance.Test.TestLocation.EnvelopeArea.Value);
                }
            }


            /// Atmospheric pressure
            double atmoshphericPressure = 101.325;
            // The default of 101.325 is kept unless the test stores a value of at least 85.
            // Example: stored 84.9 keeps 101.325, and stored 97.2 uses 97.2.
            if (TestDataManager.Instance.Test.AtmosphericPressure.HasValue)
            {
                if (TestDataManager.Instance.Test.AtmosphericPressure.Value >= 85)
                {
                    atmoshphericPressure = TestDataManager.Instance.Test.AtmosphericPressure.Value;
                }
            }


            /// Building area accuracy - ATTMA template only
            double buildingAreaMeasurementAccuracy = 0;
            // Each accuracy value stays 0 and the story count stays 1 unless the matching template
            // branch below sets it.
            double buildingVolumeMeasurementAccuracy = 0;
            double buildingFloorAreaMeasurementAccuracy = 0;
            double buildinAreaVariableAccuracy = 0;
            int numberOfStories = 1;

            // The template checks run in order and the first match wins. ATTMA copies its single
            // overall entry into both the area and volume errors and leaves the floor-area error
            // at 0. ISO 9972 reads three separate entries. The RESNET 380 variants set only the
            // story count.
            if (AutoTestTemplate.IsATTMATemplate())
            {
                if (DoubleHelper.TryParseIfNotEmpty(TestSetupVM.OverallBuildingMeasurementAccuracy, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out buildingAreaMeasurementAccuracy))
                {
                    buildinAreaVariableAccuracy = buildingAreaMeasurementAccuracy;
                    buildingVolumeMeasurementAccuracy = buildingAreaMeasurementAccuracy;
                }
            }
            /// Building volume accuracy & Floor area accuracy - ISO 9972:2015 template only
            else if (AutoTestTemplate.IsISO9972Template())
            {
                DoubleHelper.TryParseIfNotEmpty(TestSetupVM.BuildingEnvelopeAreaAccuracy, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out buildinAreaVariableAccuracy);


                DoubleHelper.TryParseIfNotEmpty(TestSetupVM.BuildingFloorAreaAccuracy, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out buildingFloorAreaMeasurementAccuracy);


                DoubleHelper.TryParseIfNotEmpty(TestSetupVM.BuildingVolumeAccuracy, NumberStyles.Number, TranslationManager.CurrentCulture.NumberFormat, out buildingVolumeMeasurementAccuracy);
            }
            else if (AutoTestTemplate.IsRESNET380Template() || AutoTestTemplate.IsRESNET3802019Template())
            {
                if (TestSetupVM.NumberOfStories.HasValue)
                {
                    numberOfStories = TestSetupVM.NumberOfStories.Value;
                }
            }

            // Gauge Location
            GaugeLocation gaugeLocation;
            // A selected location maps Upstream to Upstream and any other value to Downstream.
            // With nothing selected, duct tests default to Upstream and all others to Downstream.
            if (TestSetupVM.SelectedGaugeLocation != null)
            {
                if (TestSetupVM.SelectedGaugeLocation.EnumGaugeLocation == EnumGaugeLocation.Upstream)
                {
                    gaugeLocation = GaugeLocation.Upstream;
                }
                else
                {
                    gaugeLocation = GaugeLocation.Downstream;
                }

            }
            else
            {
                if (AutoTestTemplate.IsDuctTest)
                {
                    gaugeLocation = GaugeLocation.Upstream;
                }
                else
                {
                    gaugeLocation = GaugeLocation.Downstream;
                }
            }

            //Inside temperature - use post test values if available
            int insideTempF;
            // The post-test reading is preferred and the pre-test reading is the fallback; the
            // outside temperature below follows the same rule.
            if (TestDataManager.Instance.Test.PostTestInsideTempF.HasValue)
            {
                insideTempF = TestDataManager.Instance.Test.PostTestInsideTempF.Value;
            }
            else
            {
                insideTempF = TestDataManager.Instance.Test.InsideTempF;
            }

            //Outside temperature - use post test values if available
            int outsideTempF;
            if (TestDataManager.Instance.Test.PostTestOutsideTempF.HasValue)
            {
                outsideTempF = TestDataManager.Instance.Test.PostTestOutsideTempF.Value;
            }
            else
            {
                outsideTempF = TestDataManager.Instance.Test.OutsideTempF;
            }

            #region Populate the calculation inputs

            // IndoorTemperature and OutdoorTemperature always carry the pre-test readings, while
            // the post-test fields carry the chosen values, so without post-test readings both
            // pairs are equal. Elevation, gauge serial and firmware come from the stored test, and
            // the fan flow parameters from the data manager.
            AutoTestCalculationInputs calculationInputs = new AutoTestCalculationInputs
            {
                AtmosphericPressure = atmoshphericPressure,
                BuildingAreaMeasurementError = buildinAreaVariableAccuracy,
                BuildingVolumeMeasurementError = buildingVolumeMeasurementAccuracy,
                BuildingFloorAreaMeasurementError = buildingFloorAreaMeasurementAccuracy,
                Elevation = TestDataManager.Instance.Test.Elevation,
                EnclosureArea = Convert.ToInt32(testedFloorArea),
                EnclosureEnvelopeArea = Convert.ToInt32(testedEnvelopeArea),
                EnclosureVolume = Convert.ToInt32(testVolume),
                GaugeLocation = gaugeLocation,
                GaugeSerial = TestDataManager.Instance.Test.GaugeSerial,
                IndoorTemperature = TestDataManager.Instance.Test.InsideTempF,
                OutdoorTemperature = TestDataManager.Instance.Test.OutsideTempF,
                // if the post test value exists use it otherwise use the pre test value.
                PostTestIndoorTemperature = insideTempF,
                PostTestOutdoorTemperature = outsideTempF,
                FanFlowEquationParameters = TestDataManager.Instance.FanFlowEquationParms,
                GaugeFirmwareVersion = TestDataManager.Instance.Test.GaugeFirmwareVersion,
                NumberOfStoreys = numberOfStories
            };
            #endregion

            return calculationInputs;

        }

        protected void SetAutoTestTemplateDisplayUnits(RcloudTestTemplate template, PressureAMode channelAMode = null, DM32DisplayMode channelBMode = null)
        {
            // Fills any mode that was not supplied from the current unit set and writes both modes
            // into the template itself, changing the caller's object. A null template is left
            // untouched.
            App.LogDebugMessage($"TestBaseViewModel.SetAutoTestTemplateDisplayUnits()");

            if (template != null)
            {
                if (channelAMode == null)
                {
                    channelAMode = UnitsManager.CurrentUnitSet.GetGaugeDisplayAMode();
                }

                if (channelBMode == null)
                {
                    channelBMode = UnitsManager.CurrentUnitSet.GetGaugeDisplayBMode();
                }

                template.ChannelAUnits = channelAMode;
                template.DefaultMode = channelBMode;
            }

            App.LogDebugMessage($"TestBaseViewModel.SetAutoTestTemplateDisplayUnits - Finished.");
        }

        #region IDisposable Support
        /// <summary>
        /// Makes a repeated Dispose call do nothing.
        /// </summary>
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Disposes both semaphores and unregisters all three message handlers, so no check
                // or pause can start from a message afterwards. A check or pause already waiting
                // on a semaphore is not awaited here.
                if (disposing)
                {
                    _gaugeCheckSemaphore.Dispose();
                    _pauseSemaphore.Dispose();
                    GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister(this);
                }

                disposedValue = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }
        #endregion
    }


}
