/*
 * Keeps the main page's cloud data current. InternalSyncUserCloudDataAsync is the hub: it refuses
 * to overlap with itself, refreshes connection info and can force a full reload. It then runs, in
 * order, the equipment sync, conversion of unsynced local tests, the upload or count of pending
 * tests, the rebuild of location categories, the start of the background test-data sync and the
 * reapplication of language, unit and page preferences. The flags IsSyncingUserCloudData,
 * IsUploadingPendingTest and BackgroundDataSyncInProgress are shared with the rest of the class
 * and act as reentrancy guards. _equipmentSyncComplete decides whether a new test may be started.
 * Bound properties are written from worker threads, and their setters post change notifications to
 * the UI thread; location categories are built in parallel tasks that add to one locked list.
 */
namespace rCloud.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using DialogService;
    using LocalStorageAccess;
    using rCloud.Common;
    using rCloud.DataManagement;
    using rCloud.Displayable;
    using rCloud.Model;
    using rCloud.Services;
    using rCloudMobile.Droid;
    using rCloudServiceClient;
    using rCloudServiceClient.DataModel;

    public partial class MainViewModel
    {
        /// <summary>
        /// Sets up the pending test manual upload notice, if applicable.
        /// </summary>
        private async Task CheckUploadsPendingAsync()
        {
            // The flag is read from local storage. The UploadsPending setter has no equality check
            // and raises its own notification, so the explicit RaisePropertyChanged after it sends
            // a second one.
            UploadsPending = await UserDataManager.GetHasPendingTestUploadsAsync();
            RaisePropertyChanged(UploadsPendingPropertyName);

            // The banner text depends on OfflineMode: offline it asks for a manual upload, online
            // it says tests were not uploaded. With nothing pending the text is cleared to empty.
            if (UploadsPending)
            {
                if (OfflineMode)
                {
                    UploadsPendingText = VMStrings.YouHaveTestsManualUpload;
                }
                else
                {
                    UploadsPendingText = VMStrings.YouHaveTestsNotUploaded;
                }
            }
            else
            {
                UploadsPendingText = "";
            }
        }

        /// <summary>
        /// Syncs any changes to equipment, app version.
        /// </summary>
        private async Task BackgroundSyncEquipmentAsync()
        {
            // The whole equipment check runs on a thread-pool thread and the caller awaits it, so
            // the UI thread is not held while fans are loaded and compared.
            await Task.Run(async () =>
            {
                App.LogDebugMessage("MainViewModel.BackgroundSyncEquipment - Starting");
                // The flag stays false until the update check below returns, including any dialog
                // it shows. StartNewTestAsync and StartNewTestFromLocationAsync refuse to start a
                // test while it is false.
                _equipmentSyncComplete = false;

                // The first flag passed is the inverse of App.IsOnline, whereas
                // OnNavigateToMainPage and CheckForExcaliburUpdatesAsync always pass true; the
                // second flag is always true.
                var doorFans = await UserDataManager.GetDoorFansAsync(!App.IsOnline, true);
                // An empty fan list shows the two-line no-equipment notice; one or more fans clear
                // both the flag and the text.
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

                // Will load updated Excalibur data silently if available.
                await CheckForExcaliburUpdatesAsync(doorFans);

                // The flag is set only after the update check has returned, so a pending Yes/No
                // dialog keeps new tests blocked.
                _equipmentSyncComplete = true;
                App.LogDebugMessage("MainViewModel.BackgroundSyncEquipment - Finished");
            });
        }

        /// <summary>
        /// Calls <see cref="UploadPendingTestsAsync"/> for periodic background tasks.
        /// </summary>
        private void BackgroundUploadPendingTests()
        {
            // Fire-and-forget: the task is discarded, so the caller never sees a failure or the
            // completion of the upload.
            _ = Task.Run(async () => await UploadPendingTestsAsync());
        }

        /// <summary>
        /// Uploads tests that have been saved earlier while offline.
        /// </summary>
        private async Task UploadPendingTestsAsync()
        {
            App.LogDebugMessage("MainViewModel.UploadPendingTestsAsync()");
            // IsUploadingPendingTest is the reentrancy guard. A second call while an upload runs
            // returns at once and leaves the flag and banner unchanged.
            if (IsUploadingPendingTest)
            {
                App.LogDebugMessage("MainViewModel.UploadPendingTestsAsync - Already in progress. Aborting.");
                return;
            }

            bool loggedIn;
            // Online but signed out: the banner is cleared and the method returns. Offline: it
            // falls through with loggedIn false and only re-reads the pending state.
            if (App.IsOnline)
            {
                loggedIn = _azureService.IsUserLoggedIn;
                if (!loggedIn)
                {
                    App.LogDebugMessage("MainViewModel.UploadPendingTestsAsync - User not logged in. Returning.");
                    UploadsPendingText = "";
                    UploadsPending = false;
                    return;
                }
            }
            else
            {
                loggedIn = false;
            }

            if (loggedIn)
            {
                // Setting this flag goes through CheckSetIsBusy, so the busy overlay shows the
                // uploading-offline-tests message until it is cleared below.
                IsUploadingPendingTest = true;
                OfflineTestsViewModel offlineTestsVM = App.Locator.OfflineTests;
                // The upload is skipped when the offline-tests view model is already uploading or
                // one of the two offline-test pages is open, so two paths never upload the same
                // tests together. The pending state is still re-read afterwards.
                bool testUploadInProgress = offlineTestsVM?.TestUploadInProgress ?? false;
                int uploadCount = 0;

                if (!testUploadInProgress && CurrentPageKey != "OfflineTestsBrowse" && CurrentPageKey != "OfflineTestsUpload")
                {
                    var pendingUploadTests = await UserDataManager.GetTestsPendingInsertAsync();
                    // uploadCount stays 0 whenever the upload is skipped or nothing is pending,
                    // and that later suppresses the success message.
                    uploadCount = pendingUploadTests.Count;
                    if (uploadCount > 0)
                    {
                        App.LogDebugMessage("MainViewModel.UploadPendingTestsAsync - Uploading offline tests");
                        await UserDataManager.TryUploadPendingTestsAsync(pendingUploadTests);
                    }
                }

                // The flag is re-read after the attempt, so tests that failed keep it true.
                // Example: 3 pending and all succeed gives false and a message reporting 3
                // uploaded; if one of the 3 fails, the flag is true, the not-uploaded text shows
                // and no message appears.
                UploadsPending = await UserDataManager.GetHasPendingTestUploadsAsync();
                if (UploadsPending)
                {
                    UploadsPendingText = VMStrings.YouHaveTestsNotUploaded;
                }
                else
                {
                    if (uploadCount > 0)
                    {
                        await App.ShowMessageAsync(VMStrings.OneParameter.NTestsUploaded(uploadCount.ToString()), null);
                    }
                    UploadsPendingText = "";
                }
                IsUploadingPendingTest = false;
            }
            else
            {
                // On the offline path only the flag is refreshed from storage; the not-uploaded
                // text is assigned without looking at the flag.
                UploadsPending = await UserDataManager.GetHasPendingTestUploadsAsync();
                UploadsPendingText = VMStrings.YouHaveTestsNotUploaded;
            }
            App.LogDebugMessage("MainViewModel.UploadPendingTestsAsync - Finished");
        }

        /// <summary>
        /// Syncs user data with the database (e.g. rCloud).
        /// <para>Optionally caller can set whether or not to force new data to be retrieved locally-set data will be overwritten.</para>
        /// </summary>
        /// <param name="syncTestData">Whether or not to sync test data.</param>
        /// <param name="forceReload">Whether or not to force a complete data reload from rCloud even if there are local changes.</param>
        internal async Task SyncUserCloudDataAsync(bool syncTestData, bool forceReload = false)
        {
            // This is the public entry point. A busy state, an upload or a running background sync
            // drops the request without queuing it, so a refresh tap at such a moment does
            // nothing. IsBusy already includes IsSyncingUserCloudData through CheckSetIsBusy.
            if (BackgroundDataSyncInProgress || IsBusy || IsUploadingPendingTest)
                return;

            await InternalSyncUserCloudDataAsync(syncTestData, forceReload);
        }

        /// <summary>
        /// DO NOT CALL DIRECTLY, USE <see cref="SyncUserCloudDataAsync(bool, bool)"/>.
        /// </summary>
        /// <param name="syncTestData"></param>
        /// <param name="forceReloadAllData"></param>
        /// <param name="semaphoreLocked">Whether or not the <see cref="_netUpdateSemaphore"/> is already locked coming from a different place, and this method should not wait on it or try to reset it.</param>
        internal async Task InternalSyncUserCloudDataAsync(bool syncTestData, bool forceReloadAllData = false, bool semaphoreLocked = false)
        {
            App.LogDebugMessage($"{CLASSNAME}.InternalSyncUserCloudDataAsync(syncTestData:{syncTestData}, forceReloadAllData:{forceReloadAllData}, semaphoreLocked:{semaphoreLocked})");
            // A second guard inside the internal method covers callers that skip
            // SyncUserCloudDataAsync, such as navigation, login and the online-status handler.
            if (IsSyncingUserCloudData)
            {
                App.LogDebugMessage($"{CLASSNAME}.InternalSyncUserCloudDataAsync - _syncingUserData:{IsSyncingUserCloudData}. Returning.");
                return;
            }

            // If someone else holds the network-update semaphore and the caller does not, this
            // waits until it is free and then releases it at once in finally. The sync therefore
            // waits only for a running online-status handler and does not hold the semaphore
            // itself. The handler passes semaphoreLocked true because it already holds the count-1
            // semaphore, and waiting there would never end. The null test matters because Dispose
            // sets the field to null.
            if (_netUpdateSemaphore != null && _netUpdateSemaphore.CurrentCount < 1 && !semaphoreLocked)
            {
                try
                {
                    await _netUpdateSemaphore.WaitAsync();
                }
                finally
                {
                    if (_netUpdateSemaphore.CurrentCount < 1)
                        _netUpdateSemaphore.Release();
                }
            }

            // Starting a sync blocks new tests until BackgroundSyncEquipmentAsync finishes again,
            // and IsSyncingUserCloudData turns on the busy overlay with the loading message.
            _equipmentSyncComplete = false;
            IsSyncingUserCloudData = true;

            // A login in flight is polled by LoginAwaiter for about 30 seconds; if it never ends,
            // the user is signed out. SignOutEnabled is forced true first because SignOutAsync
            // aborts while it is false.
            if (LoggingIn)
            {
                if (!await LoginAwaiter())
                {
                    SignOutEnabled = true;
                    await SignOutAsync();
                    IsSyncingUserCloudData = false;
                    return;
                }
            }

            // Device sleep is disabled from here on. The finally block re-enables it and clears
            // the syncing flag on every exit, including an exception; the early returns above
            // happen before sleep is disabled.
            App.DisableDeviceSleep();
            try
            {
            // Passing true makes GetConnectionInfo recheck connectivity first, so the OfflineMode
            // checks that follow use the current network state.
            GetConnectionInfo(true);

            // The notices and the visible list are cleared on the UI thread; the later steps
            // recompute them.
            MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                NoEquipmentFound = false;
                NoEquipmentText = "";
                NoTestsFound = false;
                UploadsPendingText = "";
                FanTestLocationsViewSource.Clear();
            });

            // A forced reload happens only online with a signed-in user. Offline, a network error
            // is shown and the local steps still run; online but signed out, nothing is reloaded
            // and no message is shown.
            if (forceReloadAllData)
            {
                if (!OfflineMode)
                {
                    if (_azureService.IsUserLoggedIn)
                    {
                        MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            App.ShowSyncInProgressMessage();
                        });

                        App.LogDebugMessage("MainViewModel.InternalSyncUserCloudDataAsync - Reloading all data");
                        BusyMessage = VMStrings.ReloadingAllData;
                        // The master list is emptied before ResyncAllDataAsync so it is rebuilt
                        // from the reloaded data further down.
                        _fanTestLocations.Clear();
                        await UserDataManager.ResyncAllDataAsync();

                        MvvmLightAppCompat.Threading.DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            App.ShowSyncCompleteMessage();
                        });
                    }
                }
                else
                {
                    App.LogDebugMessage("MainViewModel.InternalSyncUserCloudDataAsync - Unable to contact rCloud service");
                    await App.ShowMessageAsync(VMStrings.UnableToContactRcloudService, VMStrings.NetworkError);
                }
            }

            // Every user-specific step needs a technician. Without one the method goes straight to
            // preferences and then signs out at the end.
            if (CurrentTechnician != null)
            {
                await BackgroundSyncEquipmentAsync();
                // Unsynced local tests are turned into pending uploads before the upload step, so
                // the same run uploads them.
                if (await UserDataManager.CheckLocalTestsNeedSyncAsync())
                {
                    await UserDataManager.ConvertUnsyncedTestsToPendingTestsAsync();
                }

                // Online, pending tests are uploaded; offline, only the pending-upload banner is
                // refreshed.
                if (!OfflineMode)
                {
                    await UploadPendingTestsAsync();
                }
                else
                {
                    await CheckUploadsPendingAsync();
                }

                // ContainsCreated checks for an existing fan test view model without constructing
                // one; if one exists, its current fan test is cleared.
                if (GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.ContainsCreated<FanTestViewModel>())
                {
                    await App.Locator.FanTestVM.SetCurrentFanTestAsync(null);
                }

                // Locations are rebuilt only when the service has an authenticated user id. The
                // list is cleared first, so a failed fetch leaves it empty and NoTestsFound
                // becomes true below.
                if (!string.IsNullOrWhiteSpace(_azureService.AuthenticatedUserId))
                {
                    _fanTestLocations.Clear();
                    var tempLocationCategories = await CreateLocationCategoriesAsync();
                    _fanTestLocations.AddRange(tempLocationCategories);
                }
            }

            if (syncTestData)
            {
                // The first sync for an account shows an informational dialog on a worker thread.
                // Its task is stored so AzureServiceBackgroundSyncComplete can await it before it
                // records the account and shows the completion message.
                if (CurrentTechnician != null && !AppSettings.CheckInitialSyncCompleteForUser(CurrentTechnician.SelsatoAccountId))
                {
                    _initialSyncMessageAccepted = Task.Run(() => App.ShowMessageAsync(VMStrings.BackgroundSyncMessageLine1 + System.Environment.NewLine + VMStrings.BackgroundSyncMessageLine2 + System.Environment.NewLine + VMStrings.BackgroundSyncMessageLine3 + System.Environment.NewLine + VMStrings.BackgroundSyncMessageLine4, VMStrings.BackgroundSyncInProgress));
                }

                App.LogDebugMessage("MainViewModel.InternalSyncUserCloudDataAsync - Starting background data sync");
                // The flag blocks further SyncUserCloudDataAsync calls until
                // AzureServiceBackgroundSyncComplete clears it.
                BackgroundDataSyncInProgress = true;
                UserDataManager.StartBackgroundTestDataSync();
            }

            await ApplyLanguageAndUnitsUserPreferenceAsync();

            // Computed after the rebuild and before sorting: zero categories shows the no-tests
            // notice.
            NoTestsFound = _fanTestLocations.Count == 0;

            // Applies the saved view type and sort, which refills FanTestLocationsViewSource from
            // the rebuilt master list.
            await GetAndApplyMainPageViewPreferencesAsync();

            if (CurrentTechnician == null)
            {
                App.LogDebugMessage($"MainViewModel.InternalSyncUserCloudDataAsync - CurrentTechnician is null. Signing out and showing login UI.");
                await SignOutAsync();
            }

            // The queued-sync flag is cleared only when a run gets this far, so a run that throws
            // leaves the sync queued for the next main-page visit.
            _onlineChangedPendingSync = false;
            }
            finally
            {
                IsSyncingUserCloudData = false;
                App.EnableDeviceSleep();
            }
            App.LogDebugMessage("MainViewModel.InternalSyncUserCloudDataAsync - Finished");
        }

        /// <summary>
        /// Generates the data model for the main page Tests list with the most recently retrieved data.
        /// </summary>
        /// <returns></returns>
        private async Task<List<FanTestLocationCategory>> CreateLocationCategoriesAsync()
        {
            App.LogDebugMessage($"MainViewModel.CreateLocationCategoriesAsync()");

            // The result list is filled by several thread-pool tasks, which is why
            // CreateTestLocationCategory adds to it under a lock.
            List<FanTestLocationCategory> locationCategories = new List<FanTestLocationCategory>();

            List<TestLocationStats> userTestLocations = new List<TestLocationStats>();
            // Only AzureServiceException is caught; it shows a sync error, and the method then
            // returns an empty list. Any other exception reaches the caller.
            try
            {
                userTestLocations = await UserDataManager.GetTestLocationStatsAsync();
            }
            catch (AzureServiceException e)
            {
                await App.ShowMessageAsync(VMStrings.ErrorSyncingData + ": " + e.Message + System.Environment.NewLine + VMStrings.CheckYourConnectionAndReload, VMStrings.SyncError);
            }

            if (userTestLocations.Count > 0)
            {
                List<Task> tasks = new List<Task>();

                foreach (var location in userTestLocations)
                {
                    if (location == null)
                    {
                        App.LogDebugMessage("MainViewModel.CreateTestLocationCategoriesAsync - location is NULL");
                        continue;
                    }

                    // One task per non-null location. The order of the result follows task
                    // completion and is not stable, and GetAndApplyMainPageViewPreferencesAsync
                    // sorts it afterwards.
                    tasks.Add(Task.Run(() =>
                    {
                        CreateTestLocationCategory(locationCategories, location);
                    }));
                }
                // WhenAll waits for every task and, if any faulted, rethrows once all have ended.
                await Task.WhenAll(tasks);
            }

            App.LogDebugMessage($"MainViewModel.CreateLocationCategoriesAsync - Finished");

            return locationCategories;
        }

        /// <summary>
        /// Runs on a thread-pool thread for one location and appends the category built from its
        /// test location, last test time and test count. The caller has already skipped null stats.
        /// </summary>
        private void CreateTestLocationCategory(List<FanTestLocationCategory> locationCategories, TestLocationStats locationStats)
        {
            App.LogDebugMessage($"MainViewModel.CreateTestLocationCategoryAsync(location:{locationStats.TestLocation.Address1})");

            FanTestLocationCategory tmpFTL = null;

            tmpFTL = new FanTestLocationCategory().CreateFanTestLocationCategory(locationStats.TestLocation, locationStats.LastTestDateTime, locationStats.NumOfTests);

            // A null result from CreateFanTestLocationCategory is dropped, so the result can hold
            // fewer categories than there were stats.
            if (tmpFTL != null)
            {
                // List.Add is not thread-safe, so the lock serializes the additions from the
                // parallel tasks.
                lock (locationCategories)
                {
                    locationCategories.Add(tmpFTL);
                }
            }

            App.LogDebugMessage($"MainViewModel.CreateTestLocationCategoryAsync({locationStats.TestLocation.Address1}) - Finished");
        }

        /// <summary>
        /// Checks for local saved 'Excalibur' fan data that has been updated on rCloud and updates 
        /// the local database.
        /// </summary>
        /// <returns></returns>
        private async Task CheckForExcaliburUpdatesAsync(List<DisplayableDoorFan> savedFans = null)
        {
            // Returns immediately offline; the per-fan existence check runs only online.
            if (!App.IsOnline)
                return;

            App.LogDebugMessage($"MainViewModel.CheckForExcaliburUpdatesAsync() - Starting.");
            // Without a list from the caller, the saved fans are loaded here;
            // BackgroundSyncEquipmentAsync passes the list it already loaded.
            if (savedFans == null)
            {
                savedFans = await UserDataManager.GetDoorFansAsync(true, true);
            }

            List<DisplayableDoorFan> fansWithUpdates = new List<DisplayableDoorFan>();
            DisplayableDoorFan fan;
            // A fan counts only if its FlowEPFan comes from the data source this method checks and
            // the returned record's ParametersCreatedOn is later than the stored one. The try
            // surrounds the whole loop, so an exception on one fan stops checking the rest but
            // keeps the updates already found.
            try
            {
                foreach (var doorFan in savedFans)
                {
                    fan = doorFan;
                    if (fan != null && fan.FlowEPFan != null && fan.FlowEPFan.DataSource == PelneVia.Enums.EnumFlowEPFanDataSource.ExcaliburDataSource)
                    {
                        var checkResult = await UserDataManager.CheckExcaliburDataExistsForFanAsync(fan.SerialNumber);
                        if (checkResult != null && checkResult.ParametersCreatedOn > fan.FlowEPFan.ParametersCreatedOn)
                        {
                            fansWithUpdates.Add(fan);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                App.LogDebugMessage($"MainViewModel.CheckForExcaliburUpdatesAsync() - Caught exception while running UserDataManager.CheckExcaliburDataExistsForFanAsync: {e.ToString()}");
            }

            // Updates are applied only if the user answers Yes in a dialog that gives the count;
            // any other answer leaves the stored fan data as it is.
            if (fansWithUpdates.Count > 0)
            {
                string result = await App.ShowMessageAsync(VMStrings.OneParameter.FoundNUpdatesForSavedFans(fansWithUpdates.Count.ToString()) + System.Environment.NewLine + System.Environment.NewLine + VMStrings.ApplyUpdatesNowQ, DialogStrings.UpdatesFound, new DialogCommand(DialogStrings.Yes), new DialogCommand(DialogStrings.No));
                if (result == DialogStrings.Yes)
                {
                    foreach (var doorFan in fansWithUpdates)
                    {
                        fan = doorFan;
                        // Each flagged fan is fetched again. A null return leaves that fan
                        // unchanged, and the others are still updated.
                        var returnValue = await UserDataManager.GetExcaliburFlowEPFanAsync(fan, false);
                        if (returnValue != null)
                        {
                            // The fetched data is wrapped with the currently selected flow unit
                            // and replaces the fan's FlowEPFan in place.
                            fan.FlowEPFan = new UnitConvertedFlowEPFan(returnValue, rCloud.DataManagement.UnitsManager.CurrentUnitSet.FlowUnit);
                        }
                    }
                    App.LogDebugMessage($"MainViewModel.CheckForExcaliburUpdatesAsync - Apply updated data complete");
                }
            }

            App.LogDebugMessage($"MainViewModel.CheckForExcaliburUpdatesAsync - Finished.");
        }

        /// <summary>
        /// Sends an email to support requesting the user's account be deleted.
        /// </summary>
        private async Task SendAccountDeleteRequestEmailAsync()
        {
            // Without a current technician the command does nothing; otherwise the message names
            // the technician and their email address.
            if (CurrentTechnician != null)
            {
                var content = $"Technician {CurrentTechnician.FullName} (email: {CurrentTechnician.EmailAddress}) has requested their user account and associated data be deleted";
                var subject = "rCloud Account Deletion Request";
                var senderAddress = "privacy@mail.example";
                var senderName = "rCloud Privacy";
                var senderPassword = "<SMTP_PASSWORD>";
                var recipientAddress = "support@mail.example";
                var recipientName = "Selsato Support";

                await Office365EmailService.SendEmailAsync(content, subject, senderAddress, senderName, senderPassword, recipientAddress, recipientName);
            }
        }

        /// <summary>
        /// Applies language and unit user preferences without changing user interface.
        /// </summary>
        internal async Task ApplyLanguageAndUnitsUserPreferenceAsync()
        {
            App.LogDebugMessage("MainViewModel.ApplyLanguageAndUnitsUserPreferenceAsync - Starting");

            // Nothing is applied when the settings view model is not available or no preferences
            // are stored; only the start message is then logged.
            var settingsVM = App.Locator.Settings;
            if (settingsVM != null)
            {
                UserPreference prefs = await UserDataManager.GetUserPreferencesAsync();

                if (prefs == null)
                    return;

                // An empty language code falls back to the device's default language.
                if (!string.IsNullOrEmpty(prefs.PreferredLanguageCode))
                {
                    settingsVM.SetSelectedLanguageFromUserPrefs(prefs.PreferredLanguageCode);
                }
                else
                {
                    settingsVM.SetSelectedLanguageFromDeviceDefault();
                }

                // A named unit system is applied as a whole. Custom applies the twelve unit
                // choices from the preferences one by one.
                if (prefs.UnitsTypeEnum != CommonCalcApp.UnitType.Custom)
                {
                    App.LogDebugMessage($"MainViewModel.ApplyLanguageAndUnitsUserPreferenceAsync - UserPreference.UnitsTypeEnum is {prefs.UnitsTypeEnum.ToString()}.");
                    settingsVM.SetSelectedUnitSetFromUserPrefs(prefs.UnitsTypeEnum);
                }
                else
                {
                    App.LogDebugMessage($"MainViewModel.ApplyLanguageAndUnitsUserPreferenceAsync - UserPreference.UnitsTypeEnum is Custom. Setting units individually.");
                    settingsVM.SetCustomUnitSetFromUserPrefs(prefs.MassUnitEnum, prefs.LinearUnitEnum, prefs.SquareInputUnitEnum, prefs.SquareLeakageUnitEnum, prefs.SquarePermeabilityUnitEnum, prefs.CubicUnitEnum, prefs.FlowUnitEnum, prefs.TemperatureUnitEnum, prefs.PressureUnitEnum, prefs.MassFlowUnitEnum, prefs.FlowPerAreaUnitEnum, prefs.VelocityUnitEnum);
                }
            }

            App.LogDebugMessage("MainViewModel.ApplyLanguageAndUnitsUserPreferenceAsync - Finished");
        }
    }
}
