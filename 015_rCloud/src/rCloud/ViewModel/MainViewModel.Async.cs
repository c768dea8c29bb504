/*
 * Restores a paused test after login or restart. TryResumeTestStateAsync loads the saved app
 * state, checks it and asks the user to resume or discard. On resume it rebuilds the setup,
 * checklist, location, equipment and test view models from the stored state, reconnects or
 * simulates the gauge and restores the device and range selection. It then navigates to the saved
 * page and resumes the running test. Every step branches on TestDataType between the auto test and
 * the exhaust fan (passive) test. Unusable state is deleted and the app falls back to the main
 * page. IsResumingTestState and IsStartingTestFromIncomingData turn on the shared busy overlay
 * while their methods run.
 */
namespace rCloud.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;

    using AutoTestManagement;
    using AutoTestManagement.TestClasses;

    using DialogService;
    using DM32SDKBase;
    using ExternalLauncherService.Droid;
    using LocalStorageAccess;
    using rCloud.Common;
    using rCloud.DataManagement;
    using rCloud.Model;
    using rCloud.StringClasses;
    using rCloud.TestClasses;
    using rCloudMobile.Droid;
    using RalraRio.Enums;

    using rCloudServiceClient;
    using rCloudServiceClient.DataModel;

    public partial class MainViewModel : IDisposable
    {
        /// <summary>
        /// Attempts to retrieve saved app state from local storage, and if successful restores state to all viewmodels
        /// and navigates to the saved page.
        /// </summary>
        /// <returns></returns>
        public async Task TryResumeTestStateAsync()
        {
            // Resume last autotest
            if (UserDataManager.Instance.CurrentUserTechnician == null)
                return;

            App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync()");
            // This only reports whether a saved state exists; the state read next may still be
            // null or partial.
            bool isStateFound = await UserDataManager.GetAppStateFoundAsync();
            AppState appState = null;
            bool isValidStateToResume = false;

            if (isStateFound)
            {
                var appStateTask = UserDataManager.TryGetAppStateAsync();
                appState = await appStateTask;
                // The state counts as resumable when either test view model state exists. The
                // remaining parts are checked only after deserialization below.
                if (appState != null && (appState?.VMState?.AutoTest != null || appState?.VMState?.ExhaustFanTest != null))
                {
                    App.LogDebugMessage("MainViewModel.TryResumeTestStateAsync - Saved app state appears valid. Showing resume dialog.");
                    isValidStateToResume = true;
                }
                else
                {
                    // The log entry lists every missing part. For example, when neither test state
                    // was saved it contains both " (AutoTestViewModel is null)" and "
                    // (ExhaustFanTestViewModel is null)", plus any other null parts.
                    string missingData = "";
                    if (appState == null)
                        missingData += " (appState is null)";
                    if (appState?.VMState?.AutoTest == null)
                        missingData += " (AutoTestViewModel is null)";
                    if (appState?.VMState?.ExhaustFanTest == null)
                        missingData += " (ExhaustFanTestViewModel is null)";
                    if (appState?.VMState?.TestSetup == null)
                        missingData += " (TestSetupViewModel is null)";
                    if (appState?.VMState?.ComplianceChecklist == null)
                        missingData += " (ComplianceChecklistViewModel is null)";
                    if (appState?.AutoTestState == null)
                        missingData += " (AutoTestState is null)";
                    if (appState?.PassiveTestState == null)
                        missingData += " (PassiveTestState is null)";

                    string corruptStateMessage = $"MainViewModel.TryResumeTestStateAsync - Saved app state has missing or corrupted auto test data {missingData}. Unable to resume auto test.";
                    App.LogDebugMessage(corruptStateMessage);
                    App.LogAppException(new Exception(corruptStateMessage));
                    isValidStateToResume = false;
                    // Unresumable state is deleted so the next login does not offer it again.
                    await UserDataManager.DeleteAppStateAsync();
                }
            }

            if (isValidStateToResume)
            {
                // The dialog returns the chosen button label; any value other than the Resume
                // label takes the discard branch.
                string result = await App.ShowMessageAsync(VMStrings.YourPreviousTestWasPaused, VMStrings.ResumeAutoTest,
                    new DialogCommand(VMStrings.Resume),
                    new DialogCommand(VMStrings.Discard));

                if (result == VMStrings.Resume)
                {
                    App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Resuming test");
                    App.Locator.Login.LoginStatusText = VMStrings.RetrievingSavedTestData;

                    // IsResumingTestState turns on the busy overlay with the resuming message
                    // through CheckSetIsBusy until it is cleared after the restore.
                    IsResumingTestState = true;
                    TestLocationViewModel testLocationVM = null;
                    AutoTestViewModel autoTestVM = null;
                    ExhaustFanTestViewModel exhaustFanTestVM = null;
                    EquipmentSetupViewModel equipmentSetupVM = null;
                    TestSetupViewModel testSetupVM = null;
                    AutoTestBase savedAutoTest = null;
                    PassiveTestBase passiveTest = null;
                    ComplianceChecklistViewModel complianceChecklistVM = null;
                    List<ComplianceRequirement> checklist = null;

                    if (appState != null)
                    {
                        RcloudTestTemplate template = null;

                        // All deserialization shares one try. The first failure leaves the later
                        // view models null, and the checks below then treat the state as corrupt.
                        try
                        {
                            // The template id comes from whichever test state exists, the auto
                            // test first; a template not found among the presets yields null.
                            template = App.TemplateData.PresetTemplates.AllTemplates.FirstOrDefault(t => t.ID == (appState.VMState.AutoTest != null ? appState.VMState.AutoTest.AutoTestTemplateId : appState.VMState.ExhaustFanTest.AutoTestTemplateId));

                            checklist = new List<ComplianceRequirement>(appState.VMState.ComplianceChecklist.TestComplianceItems);

                            testSetupVM = ViewModelLocator.CreateViewModelFromState<TestSetupViewModel>(appState.VMState.TestSetup);

                            complianceChecklistVM = ViewModelLocator.CreateViewModelFromState<ComplianceChecklistViewModel>(appState.VMState.ComplianceChecklist);

                            testLocationVM = ViewModelLocator.CreateViewModelFromState<TestLocationViewModel>(appState.VMState.TestLocation);

                            equipmentSetupVM = ViewModelLocator.CreateViewModelFromState<EquipmentSetupViewModel>(appState.VMState.EquipmentSetup);

                            autoTestVM = ViewModelLocator.CreateViewModelFromState<AutoTestViewModel>(appState.VMState.AutoTest);

                            exhaustFanTestVM = ViewModelLocator.CreateViewModelFromState<ExhaustFanTestViewModel>(appState.VMState.ExhaustFanTest);

                            savedAutoTest = appState.AutoTestState;
                            passiveTest = appState.PassiveTestState;
                        }
                        catch (Exception deserializeException)
                        {
                            App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Exception: {deserializeException.Message}");
                            App.LogAppException(deserializeException);
                        }

                        // Only the view model of the saved test type must exist; the other type's
                        // may be null.
                        bool corruptTestState = (appState.TestDataType == TestDataType.AutoTest) ? (autoTestVM == null) : (exhaustFanTestVM == null);

                        // Any missing piece deletes the state, tells the user and returns to the
                        // main page with a sync requested.
                        if (template == null || testLocationVM == null || equipmentSetupVM == null || testSetupVM == null || complianceChecklistVM == null || corruptTestState)
                        {
                            App.LogAppException(new InvalidOperationException("Saved state failed to deserialize. Deleting test state."));
                            await UserDataManager.DeleteAppStateAsync();
                            await App.ShowMessageAsync(VMStrings.UnableToRecoverTest, VMStrings.TestResumeError);
                            _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                        }
                        else
                        {
                            // The saved gauge location and pressurization type are captured before
                            // the template and test-manager calls and reapplied after them, so the
                            // saved choices take precedence over whatever those calls set.
                            DisplayGaugeLocation savedGaugeLocation = testSetupVM.SelectedGaugeLocation;
                            DisplayTestPressurizationType savedPressurizationType = testSetupVM.TestPressurizationType;

                            App.LogDebugMessage("MainViewModel.TryResumeTestStateAsync - State deserialized successfully.");

                            // The restored setup pushes the template, fan location, pressurization
                            // type and dimension data to the test manager, in that order.
                            testSetupVM.ResumeTestSetAutoTestTemplate(template);
                            testSetupVM.TestManagerSetFanLocation();
                            testSetupVM.TestManagerSetTestPressurizationType();
                            testSetupVM.SetDimensionData();

                            if (appState.TestDataType == TestDataType.AutoTest)
                            {
                                // The template is assigned only when the test view model's
                                // template id differs; a missing template is compared as id -1.
                                if (template.ID != (autoTestVM.AutoTestTemplate?.ID ?? -1))
                                {
                                    autoTestVM.ResumeTestSetAutoTestTemplate(template);
                                }
                            }
                            else
                            {
                                if (template.ID != (exhaustFanTestVM.AutoTestTemplate?.ID ?? -1))
                                {
                                    exhaustFanTestVM.AutoTestTemplate = template;
                                }
                            }

                            if (savedPressurizationType != null)
                            {
                                testSetupVM.TestPressurizationType = savedPressurizationType;
                                testSetupVM.TestManagerSetTestPressurizationType();
                            }

                            if (savedGaugeLocation != null)
                            {
                                testSetupVM.SelectedGaugeLocation = savedGaugeLocation;
                            }

                            // Despite its name, connectedToGauge is true when there is no active
                            // gauge, when it is not connected or when it is the simulated gauge.
                            // It marks the cases where the gauge is set up again below.
                            bool connectedToGauge = false;
                            if (appState.TestDataType == TestDataType.AutoTest)
                            {
                                connectedToGauge = ((autoTestVM.ActiveGauge == null || !autoTestVM.ActiveGauge.IsConnected) || (autoTestVM.ActiveGauge?.GetType() == typeof(Model.SimulatedDM32Gauge)));
                            }
                            else
                            {
                                connectedToGauge = ((exhaustFanTestVM.ActiveGauge == null || !exhaustFanTestVM.ActiveGauge.IsConnected) || (exhaustFanTestVM.ActiveGauge?.GetType() == typeof(Model.SimulatedDM32Gauge)));
                            }

                            // simulateGauge is true when the saved state for the current test type
                            // exists; it gates both the reconnect and the restore of the running
                            // test.
                            var simulateGauge = appState.TestDataType == TestDataType.AutoTest ? savedAutoTest != null : passiveTest != null;
                            // A passive test never counts as incomplete. The reconnect block
                            // therefore runs only for an unfinished auto test, and every other
                            // case writes the saved equipment values directly.
                            bool testNotComplete = appState.TestDataType == TestDataType.AutoTest ? (savedAutoTest == null || savedAutoTest.State != AutoTestState.Complete) : false;

                            if (connectedToGauge && testNotComplete)
                            {
                                if (simulateGauge)
                                {
                                    bool gaugeConnectionSuccess = false;
                                    App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - ActiveGauge not found or not connected. Attempting to connect to gauge.");

                                    string connectingMessage = App.IsDM32XAndroid ? "Starting DM32X gauge services" : VMStrings.ReconnectingToGauge;
                                    App.Locator.Login.LoginStatusText = connectingMessage;
                                    // The connection name and port come from the saved state of
                                    // the current test type.
                                    string activeGaugeConnectionName = appState.TestDataType == TestDataType.AutoTest ? savedAutoTest.ActiveGaugeConnectionName : passiveTest.ActiveGaugeConnectionName;
                                    int activeGaugePort = appState.TestDataType == TestDataType.AutoTest ? savedAutoTest.ActiveGaugePort : passiveTest.ActiveGaugePort;

                                    if (!string.IsNullOrEmpty(activeGaugeConnectionName))
                                    {
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Attempting connection to gauge at {activeGaugeConnectionName}.");

                                        if (appState.TestDataType == TestDataType.AutoTest)
                                        {
                                            autoTestVM.UpdateStatusTexts(connectingMessage);
                                        }
                                        else
                                        {
                                            exhaustFanTestVM.UpdateStatusTexts(connectingMessage);
                                        }

                                        // The connection runs on a thread-pool thread and is
                                        // followed by a fixed 3 second pause before its result is
                                        // used, giving the gauge time to report its data.
                                        gaugeConnectionSuccess = await Task.Run(async () =>
                                        {
                                            bool connected;
                                            // Port 23 selects the IP connection. Any other port
                                            // uses the port-based connection together with the
                                            // serial number stored in the saved auto test.
                                            if (activeGaugePort == 23)
                                            {
                                                connected = GaugeConnectionManager.ConnectGaugeIp(activeGaugeConnectionName);
                                            }
                                            else
                                            {
                                                string serial = savedAutoTest.ActiveGaugeSerialNumber;
                                                connected = GaugeConnectionManager.ConnectDM32XGauge(activeGaugeConnectionName, activeGaugePort, serial);
                                            }

                                            // Give time for gauge data retrieval.
                                            await Task.Delay(3000).ConfigureAwait(false);
                                            return connected;
                                        });

                                        if (appState.TestDataType == TestDataType.AutoTest)
                                        {
                                            autoTestVM.UpdateStatusTexts("");
                                        }
                                        else
                                        {
                                            exhaustFanTestVM.UpdateStatusTexts("");
                                        }
                                    }
                                    else if (autoTestVM.IsSimulatingGauge)
                                    {
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Starting simulated gauge.");
                                        bool isDM32X = savedAutoTest.ActiveGaugeSerialNumber.StartsWith("4");
                                        await equipmentSetupVM.ToggleGaugeSimulationAsync(true);
                                        gaugeConnectionSuccess = true;
                                    }

                                    // A failed connection only shows a message; the resume carries
                                    // on without a live gauge.
                                    if (!gaugeConnectionSuccess)
                                    {
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Unable to connect to test gauge.");
                                        await App.ShowMessageAsync(VMStrings.CouldntReconnectToGauge, DialogStrings.Error);
                                    }
                                    else
                                    {
                                        string gaugeSerial = App.Locator.EquipmentSetup.ConnectedGauge?.SerialNumber;
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Gauge {gaugeSerial} reconnected.");
                                    }
                                }

                                // The saved device and range are selected again only on a
                                // connected gauge and with a saved device id above zero.
                                if (GaugeConnectionManager.ActiveGauge != null && GaugeConnectionManager.ActiveGauge.IsConnected && appState.SelectedDeviceID > 0)
                                {
                                    App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Gauge connected. Attempting to retrieve fan and range from test data.");

                                    Device device = null;
                                    if (appState.TestDataType == TestDataType.AutoTest)
                                    {
                                        // The device list depends on the gauge's firmware version
                                        // and model, so the saved id is looked up in the list for
                                        // the gauge now connected.
                                        device = DM32ManagerBase.GetDeviceList(autoTestVM.ActiveGauge.FirmwareVersion, autoTestVM.ActiveGauge.IsDM32X).FirstOrDefault(d => d.ID == appState.SelectedDeviceID);
                                    }
                                    else
                                    {
                                        device = DM32ManagerBase.GetDeviceList(exhaustFanTestVM.ActiveGauge.FirmwareVersion, exhaustFanTestVM.ActiveGauge.IsDM32X).FirstOrDefault(d => d.ID == appState.SelectedDeviceID);
                                    }

                                    if (device != null)
                                    {
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Determined fan in use. Setting fan on gauge.");

                                        // The index is written to the gauge only when it differs
                                        // from the gauge's current value; the view model selection
                                        // is set in either case.
                                        if (GaugeConnectionManager.ActiveGauge.GetDeviceIndex() != device.ID)
                                        {
                                            GaugeConnectionManager.ActiveGauge.SetDeviceIndex(device.ID);
                                        }
                                        equipmentSetupVM.SelectedDevice = device;

                                        // The range is looked up within the found device; a
                                        // missing range is only logged and the device selection
                                        // stays.
                                        var range = device.FindRange(appState.SelectedRangeID);
                                        if (range != null)
                                        {
                                            App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Determined range in use. Setting range on gauge.");
                                            if (GaugeConnectionManager.ActiveGauge.GetRangeIndex() != range.ID)
                                            {
                                                GaugeConnectionManager.ActiveGauge.SetRangeIndex(range.ID);
                                            }
                                            equipmentSetupVM.SelectedRange = range;
                                        }
                                        else
                                        {
                                            App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Unable to determine range in use from gauge data.");
                                        }
                                    }
                                    else
                                    {
                                        App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Unable to determine fan in use from gauge data.");
                                    }
                                }

                                equipmentSetupVM.TestManagerSetTestEquipment(bypassTestCompleteCheck: true);
                            }
                            else
                            {
                                // Without a reconnection, the device, gauge, firmware, calibration
                                // and model values recorded in the app state go straight to the
                                // test data.
                                TestDataManager.SetTestEquipment(appState.DeviceModel, appState.DeviceSerial, appState.GaugeSerial, appState.GaugeFirmwareVersion, appState.GaugeModel, appState.GaugeCalibrationDate, appState.IsGaugeCalibrationValid);
                            }

                            // The location is restored and pushed to the test manager, and then
                            // the checklist is restored from the copy made during deserialization.
                            await testLocationVM.RestoreStateAsync(appState.VMState.TestLocation);
                            testLocationVM.TestManagerSetLocation();

                            complianceChecklistVM.SetTestComplianceItems(checklist);

                            // Running-test state is restored only when the saved state exists. The
                            // exhaust fan path restores its view model state before its passive
                            // test state.
                            if (simulateGauge)
                            {
                                if (appState.TestDataType == TestDataType.AutoTest)
                                {
                                    await autoTestVM.RestoreAutoTestStateAsync(savedAutoTest);
                                }
                                else
                                {
                                    exhaustFanTestVM.RestoreState(appState.VMState.ExhaustFanTest);
                                    await exhaustFanTestVM.RestorePassiveTestStateAsync(passiveTest);
                                }
                            }

                            // Test data and results are rebuilt from the restored state before
                            // navigating: compliance items for an auto test, compiled results for
                            // an exhaust fan test.
                            if (appState.TestDataType == TestDataType.AutoTest)
                            {
                                await autoTestVM.TestManagerSetTestDataAsync();
                                autoTestVM.SetupResultsComplianceItems();
                            }
                            else
                            {
                                await exhaustFanTestVM.CompileResultsAndFinalizeDataAsync();
                            }

                            // Navigation to the saved page happens before the test resumes, so the
                            // resumed test runs with its page already shown.
                            if (!string.IsNullOrEmpty(appState.CurrentPageKey))
                            {
                                App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - Saved state CurrentPageKey = {appState.CurrentPageKey}. Navigating to page.");
                                _navigationService.NavigateTo(appState.CurrentPageKey);
                            }
                            else
                            {
                                App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - No CurrentPageKey found in saved app state.");
                            }

                            if (appState.TestDataType == TestDataType.AutoTest)
                            {
                                if (autoTestVM.AutoTest != null)
                                {
                                    await autoTestVM.ResumeFromSavedTestStateAsync();
                                }
                            }
                            else
                            {
                                if (exhaustFanTestVM.PassiveAutoTest != null)
                                {
                                    await exhaustFanTestVM.ResumeFromSavedTestStateAsync();
                                }
                            }
                        }
                        checklist = null;
                    }
                    else
                    {
                        _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                    }

                    // The status text and busy flag are cleared on every resume path, including
                    // the corrupt-state path above.
                    App.Locator.Login.LoginStatusText = "";
                    IsResumingTestState = false;
                    savedAutoTest = null;
                    testLocationVM = null;
                    autoTestVM = null;
                    exhaustFanTestVM = null;
                    equipmentSetupVM = null;
                    passiveTest = null;
                    complianceChecklistVM = null;
                }
                else
                {
                    // Discard deletes the saved state. A deletion error is only logged, and the
                    // app still goes to the main page with a sync.
                    App.LogDebugMessage($"MainViewModel.TryResumeTestStateAsync - User selected 'Discard'. Discarding saved test state. Navigating to main page.");
                    try
                    {
                        await UserDataManager.DeleteAppStateAsync();
                    }
                    catch (Exception e)
                    {
                        App.LogDebugMessage($"MainViewModel.TryResumeAutoTestAsync - Error deleting state file: {e.Message}");
                    }
                    _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                }

                // Any non-empty answer clears ResumeAutoTestOnLogin, so the splash and
                // online-status handlers stop waiting for a resume decision.
                if (!string.IsNullOrEmpty(result))
                {
                    App.ResumeAutoTestOnLogin = false;
                }
                appState = null;
            }
            else
            {
                // Reached when no state was saved or when it was deleted as unresumable above; the
                // app then goes to the main page with a sync.
                App.LogDebugMessage("MainViewModel.TryResumeAutoTestAsync - Test state not found or corrupt.");

                string savedPageKey = UserDataManager.GetSavedPageKey();
                if (isValidStateToResume && !string.IsNullOrEmpty(savedPageKey) && savedPageKey != "Main" && savedPageKey != "-- ROOT --")
                {
                    _navigationService.NavigateTo(savedPageKey);
                }
                else
                {
                    _navigationService.NavigateToMainPage(new MainPageSyncArgs(true));
                }
            }

            App.LogDebugMessage("MainViewModel.TryResumeTestStateAsync - Finished.");
        }

        /// <summary>
        /// Attempts to start a new test from an incoming request from another app.
        /// </summary>
        public async Task TryStartTestFromIncomingDataAsync()
        {
            // While the flag is set, the busy overlay shows the app-to-app setup message and
            // NavigateToPage ignores requests.
            IsStartingTestFromIncomingData = true;
            await IncomingAppDataManager.TryStartTestFromIncomingDataAsync();
            IsStartingTestFromIncomingData = false;
        }
    }
}
