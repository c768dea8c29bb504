/*
 * Wraps calls made through the mobile service client in _rCloudClient for the rCloud client. It
 * pushes queued offline changes, runs a background test data sync, calls custom API routes for
 * counts, calibration checks and PDF streams, posts error reports, and reads cached local tables.
 * Each operation that needs a token registers a cancellation token source under its own name
 * string and removes it by that same string in a finally block. The table getters follow one
 * order: initialise the local store if their table field is null, sync from the server unless told
 * not to, then read the whole table while holding that table's semaphore.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel.DataAnnotations;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json.Linq;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;

/*
 * Client SDK for accessing all RCloud services that have mobile clients.
 * 
 */
using rCloudServiceClient.DataModel;

using IxlaNex.DTO;
using RalraRio.DTO;
using RalraRio.Enums;
using RalraRio;

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {
        /// <summary>
        /// Pushes the sync context's pending local operations to the service. It returns at once if
        /// the token is already cancelled, and pushes only while ServiceReachable is true.
        /// Cancellation and push failures are logged rather than rethrown, and a push failure also
        /// triggers a connection check. Any other exception from PushAsync reaches the caller.
        /// </summary>
        private async Task SyncLocalChangesAsync(CancellationToken token)
        {


            LogDebugMessage("rCloudMobileServiceClientBase.SyncLocalChangesAsync()");
            // Checking before any network work means a cancelled token costs nothing beyond the
            // log line.
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncLocalChangesAsync - Cancellation requested. Aborting.");
                return;
            }
            // When the service is not reachable, nothing is pushed and the method only logs that
            // it finished.
            if (ServiceReachable)
            {

                try
                {
                    // PushAsync works on the whole sync context, so it sends pending operations
                    // from every table in the local store, not just one.
                    await _rCloudClient.SyncContext.PushAsync(token).ConfigureAwait(false);
                }
                catch (OperationCanceledException ocx)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncLocalChangesAsync - Push cancelled: " + ocx.Message);
                }
                catch (MobileServicePushFailedException mpex)
                {
                    // The log records how many per-operation errors the push result holds. The
                    // connection check then receives the caller's name as its argument.
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncLocalChangesAsync() - Push failed because of sync errors: " + mpex.PushResult.Errors.Count + " errors, message: " + mpex.Message);
                    await CheckClientConnectionAsync("SyncLocalChangesAsync");
                }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncLocalChangesAsync - Finished");
        }

        /// <summary>
        /// Starts the sync on a thread pool task and returns without awaiting or exposing it.
        /// Callers can learn of completion only through OnBackgroundSyncComplete, and exceptions
        /// inside the task never reach them. Test data is pulled first and local changes are pushed
        /// second, both under the same token.
        /// </summary>
        public void BackgroundSyncTestData()
        {
            Task.Run(async () =>
           {
               LogDebugMessage("rCloudMobileServiceClientBase.BackgroundSyncTestData() - Background test data sync started.");
               try
               {
                   // The start notification sits inside the try block. If it throws, the finally
                   // block still removes the token source and raises the completion notification.
                   OnBackgroundSyncStarted();
                   // The key "BackgroundSyncTestData" must match the one passed to
                   // RemoveCancellationTokenSource in the finally block, or the registered source
                   // is left behind.
                   CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("BackgroundSyncTestData");
                   //Pull test data sorted by client updated time (last updated date time offset)
                   await SyncTestDataAsync(AuthenticatedUserId, cancellationTokenSource.Token).ConfigureAwait(false);
                   //Sync local changes
                   await SyncLocalChangesAsync(cancellationTokenSource.Token);
               }
               catch (Exception ex)
               {
                   LogDebugMessage("rCloudMobileServiceClientBase.BackgroundSyncTestData() - Exception caught: " + ex.Message);
               }
               finally
               {
                   // This runs on success, on a caught exception and on cancellation, so every
                   // started notification is followed by a completion notification.
                   RemoveCancellationTokenSource("BackgroundSyncTestData");
                   OnBackgroundSyncComplete();
               }
               // Reached after the finally block even when an exception was caught, so this line
               // alone does not show that the sync succeeded.
               LogDebugMessage("rCloudMobileServiceClientBase.BackgroundSyncTestData() - Background test data sync complete.");
           });
        }

        /// <summary>
        /// Sends a GET to GetFactoryFlowEPFanCountApiRoute with no query parameters and
        /// deserialises the body as an int. Unlike the public methods below, it has no try block,
        /// so any failure from the call reaches the caller.
        /// </summary>
        private async Task<int> GetFactoryDefaultFlowEPFanCountApiAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.GetFactoryDefaultFlowEPFanCountApiAsync - Started");
            int flowEPFanCount = 0;
            // The initial 0 is always overwritten here or never returned, because a failed call
            // throws before the return.
            flowEPFanCount = await _rCloudClient.InvokeApiAsync<int>(GetFactoryFlowEPFanCountApiRoute, HttpMethod.Get, new Dictionary<string, string>(), token);
            LogDebugMessage($"{mName}.GetFactoryDefaultFlowEPFanCountApiAsync - Finished. Returning {flowEPFanCount}.");
            return flowEPFanCount;
        }

        /// <summary>
        /// Passes both ids as query parameters named technicianId and testLocationId. The route is
        /// a literal string rather than a route member, and failures reach the caller.
        /// </summary>
        private async Task<int> GetTestCountForTechnicianAndLocationApiAsync(string technicianId, string testLocationId, CancellationToken token)
        {
            return await _rCloudClient.InvokeApiAsync<int>("RCloudQuery/GetTestCountForTechnicianAndLocation", HttpMethod.Get, new Dictionary<string, string>() { { "technicianId", technicianId }, { "testLocationId", testLocationId } }, token);
        }

        /// <summary>
        /// Sends flowEPFanId as the only query parameter and returns the int count. Failures reach
        /// the caller.
        /// </summary>
        private async Task<int> GetTestCountForFlowEPFanApiAsync(string flowEPFanId, CancellationToken token)
        {
            return await _rCloudClient.InvokeApiAsync<int>(GetTestCountForFlowEPFanApiRoute, HttpMethod.Get, new Dictionary<string, string>() { { "flowEPFanId", flowEPFanId } }, token);
        }

        /// <summary>
        /// Downloads the PDF for a serial number as the raw response body stream. Any exception is
        /// logged and turns into a null return, so callers must check for null. The returned stream
        /// comes from the response content and is handed to the caller as is.
        /// </summary>
        public async Task<Stream> GetExcaliburPdfForSerialNumberAsync(string serialNumber)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.GetExcaliburPdfForSerialNumberAsync(serialNumber:" + serialNumber + ")");
            Stream pdfDataStream = null;
            try
            {
                CancellationToken token = AddOrReplaceCancellationTokenSource("GetExcaliburPdfForSerialNumberAsync").Token;
                // This overload takes null for both the request body and the extra headers and
                // returns the whole HttpResponseMessage, so the body is read without
                // deserialisation.
                HttpResponseMessage response = await _rCloudClient.InvokeApiAsync(ExcaliburCalibrationPdfApiRoute, null, HttpMethod.Get, null, new Dictionary<string, string>() { { "serialNumber", serialNumber } }, token);
                pdfDataStream = await response.Content.ReadAsStreamAsync();
            }
            catch (Exception ex)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.GetExcaliburPdfForSerialNumberAsync - EXCEPTION CAUGHT: " + ex.Message);
            }
            finally
            {
                RemoveCancellationTokenSource("GetExcaliburPdfForSerialNumberAsync");
            }
            return pdfDataStream;
        }

        /// <summary>
        /// Returns the DTO only when the wrapped result is WebApiResultEnum.Success. Any other
        /// result, and any exception, yields null, so a null return does not tell "no data" apart
        /// from a failed call.
        /// </summary>
        public async Task<CheckForExcaliburDataDTO> CheckForExcaliburDataAsync(string serialNumber)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.CheckForExcaliburDataAsync(serialNumber:" + serialNumber + ")");
            CheckForExcaliburDataDTO result = null;
            try
            {
                CancellationToken token = AddOrReplaceCancellationTokenSource("CheckForExcaliburDataAsync").Token;
                WebApiResult<CheckForExcaliburDataDTO> response = await _rCloudClient.InvokeApiAsync<WebApiResult<CheckForExcaliburDataDTO>>(CheckExcaliburDataApiRoute, HttpMethod.Get, new Dictionary<string, string>() { { "serialNumber", serialNumber } }, token);
                // The wrapper's Result is checked before its DTO is used. For a non-success
                // result, result stays at its initial null.
                if (response.Result == WebApiResultEnum.Success)
                {
                    result = response.DTO;
                }
            }
            catch (Exception ex)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.CheckForExcaliburDataAsync - EXCEPTION CAUGHT: " + ex.Message);
            }
            finally
            {
                RemoveCancellationTokenSource("CheckForExcaliburDataAsync");
            }
            return result;
        }

        /// <summary>
        /// Returns false when errorReport is null, in which case nothing is logged or sent, and
        /// also when the send throws. It returns true only after InvokeApiAsync completes without
        /// an exception.
        /// </summary>
        public async Task<bool> AddErrorReportAsync(ErrorReport errorReport)
        {
            bool sendOK = false;
            string errorMessage = "";
            if (errorReport != null)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.AddErrorReportAsync");
                try
                {
                    // Copies every field of the report one to one into the transfer object sent to
                    // the service. A field added to ErrorReport is not sent unless it is also
                    // copied here.
                    ErrorReportDTO errorReportDTO = new ErrorReportDTO()
                    {
                        SelsatoApplication = errorReport.SelsatoApplication,
                        AppVersion = errorReport.AppVersion,
                        ReportType = errorReport.ReportType,
                        Message = errorReport.Message,
                        OccuredOn = errorReport.OccuredOn,
                        StackTrace = errorReport.StackTrace,
                        TechnicianId = errorReport.TechnicianId,
                        LanguageCode = errorReport.LanguageCode,
                        OSPlatform = errorReport.OSPlatform,
                        OSVersion = errorReport.OSVersion,
                        AdditionalInformation = errorReport.AdditionalInformation
                    };
                    CancellationToken token = AddOrReplaceCancellationTokenSource("AddErrorReportAsync").Token;
                    // Sends the DTO as the request body to AddErrorReportRoute. The string
                    // response is not used, so success means only that no exception was thrown.
                    await _rCloudClient.InvokeApiAsync<ErrorReportDTO, string>(AddErrorReportRoute, errorReportDTO, token);
                    sendOK = true;
                }
                catch (Exception ex)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.AddErrorReportAsync - EXCEPTION CAUGHT: " + ex.Message);
                    LogDebugMessage("rCloudMobileServiceClientBase.AddErrorReportAsync - EXCEPTION CAUGHT: " + errorMessage);
                        
                }
                finally
                {
                    RemoveCancellationTokenSource("AddErrorReportAsync");
                }
                // This line sits inside the null check, so a null report produces no log output at
                // all.
                LogDebugMessage("rCloudMobileServiceClientBase.AddErrorReportAsync - Finished");
            }
            return sendOK;
        }

        /// <summary>
        /// Works the same way as CheckForExcaliburDataAsync but calls
        /// GaugeCheckBySerialNumberApiRoute. It reuses the CheckForExcaliburDataDTO shape for the
        /// result and returns null on a non-success result or an exception.
        /// </summary>
        public async Task<CheckForExcaliburDataDTO> CheckForGaugeCalibrationDataAsync(string serialNumber)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.CheckForGaugeCalibrationDataAsync(serialNumber:" + serialNumber + ")");
            CheckForExcaliburDataDTO result = null;
            try
            {
                CancellationToken token = AddOrReplaceCancellationTokenSource("CheckForGaugeCalibrationDataAsync").Token;
                WebApiResult<CheckForExcaliburDataDTO> response = await _rCloudClient.InvokeApiAsync<WebApiResult<CheckForExcaliburDataDTO>>(GaugeCheckBySerialNumberApiRoute, HttpMethod.Get, new Dictionary<string, string>() { { "serialNumber", serialNumber } }, token);
                if (response.Result == WebApiResultEnum.Success)
                {
                    result = response.DTO;
                }
            }
            catch (Exception ex)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.CheckForGaugeCalibrationDataAsync - EXCEPTION CAUGHT: " + ex.Message);
            }
            finally
            {
                RemoveCancellationTokenSource("CheckForGaugeCalibrationDataAsync");
            }
            LogDebugMessage("rCloudMobileServiceClientBase.CheckForGaugeCalibrationDataAsync - Finished");
            return result;
        }

        /// <summary>
        /// Works the same way as GetExcaliburPdfForSerialNumberAsync but calls
        /// GaugeCalibrationBySerialNumberApiRoute. It returns the response body stream, or null
        /// after a logged exception.
        /// </summary>
        public async Task<Stream> GetGaugeCalibrationPdfForSerialNumberAsync(string serialNumber)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.GetGaugeCalibrationPdfForSerialNumberAsync(serialNumber:" + serialNumber + ")");
            Stream pdfDataStream = null;
            try
            {
                CancellationToken token = AddOrReplaceCancellationTokenSource("GetGaugeCalibrationPdfForSerialNumberAsync").Token;
                HttpResponseMessage response = await _rCloudClient.InvokeApiAsync(GaugeCalibrationBySerialNumberApiRoute, null, HttpMethod.Get, null, new Dictionary<string, string>() { { "serialNumber", serialNumber } }, token);
                pdfDataStream = await response.Content.ReadAsStreamAsync();
            }
            catch (Exception ex)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.GetGaugeCalibrationPdfForSerialNumberAsync - EXCEPTION CAUGHT: " + ex.Message);
            }
            finally
            {
                RemoveCancellationTokenSource("GetGaugeCalibrationPdfForSerialNumberAsync");
            }
            LogDebugMessage("rCloudMobileServiceClientBase.GetGaugeCalibrationPdfForSerialNumberAsync - Finished");
            return pdfDataStream;
        }

        /// <summary>
        /// Returns all cached test locations, optionally syncing first. Exceptions from
        /// SyncTestLocationsAsync are not caught here, so they reach the caller. Exceptions while
        /// reading the table are logged and give an empty list. If the table is still null after
        /// initialisation, the empty list is returned.
        /// </summary>
        public async Task<List<TestLocation>> GetUserTestLocationsAsync(bool dontSync)
        {
            LogDebugMessage($"{mName}.GetUserTestLocationsAsync(dontSync:{dontSync})");
            List<TestLocation> locations = new List<TestLocation>();
            // Lazy initialisation: the table field is used as the sign that the local store has
            // been set up. The false argument is passed on unchanged.
            if (_locationTable == null)
            {
                LogDebugMessage($"{mName}.GetUserTestLocationsAsync(dontSync:{dontSync}) - _locationTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("GetUserTestLocationsAsync");
                    // The sync runs before the read, so when it succeeds, the list below already
                    // holds the rows pulled for AuthenticatedUserId.
                    await SyncTestLocationsAsync(AuthenticatedUserId, cancellationTokenSource.Token).ConfigureAwait(false);
                }
                finally
                {
                    RemoveCancellationTokenSource("GetUserTestLocationsAsync");
                }
            }

            // This is checked again because InitLocalStoreAsync may leave the field null. Without
            // the check, ToListAsync would be called on null.
            if (_locationTable != null)
            {
                // Reads of the location table are serialised with any other code that waits on
                // _locationSemaphore.
                await _locationSemaphore.WaitAsync();
                try
                {
                    locations = await _locationTable.ToListAsync().ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.GetUserTestLocationsAsync - Exception thrown while reading _locationTable: " + ex.Message);
                }
                finally
                {
                    // Release happens only while the count is zero, so this finally block never
                    // lifts the semaphore's count above one.
                    if (_locationSemaphore.CurrentCount < 1)
                    {
                        _locationSemaphore.Release();
                    }
                }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.GetUserTestLocationsAsync - Finished.");
            return locations;
        }

        /// <summary>
        /// Same flow as GetUserTestLocationsAsync, with one difference in error handling. Here sync
        /// exceptions are caught and logged, so the cached door fans are still returned when the
        /// sync fails. Read exceptions are not caught and reach the caller after the semaphore is
        /// released.
        /// </summary>
        public async Task<List<DoorFan>> GetUserDoorFansAsync(bool dontSync)
        {
            LogDebugMessage($"{mName}.GetUserDoorFansAsync(dontSync:{dontSync})");
            List<DoorFan> doorfans = new List<DoorFan>();
            if (_doorfanTable == null)
            {
                LogDebugMessage($"{mName}.GetUserDoorFansAsync(dontSync:{dontSync}) - _doorfanTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("GetUserDoorFansAsync");
                    // Unlike most other awaits in this method, this one does not use
                    // ConfigureAwait(false). The catch below also logs the full exception text
                    // rather than only its message.
                    await SyncDoorFansAsync(AuthenticatedUserId, cancellationTokenSource.Token);
                }catch(Exception ex)
                {
                    LogDebugMessage($"{mName}.GetUserDoorFansAsync - EXCEPTION CAUGHT calling SyncDoorFansAsync: {ex}");
                }
                finally
                {
                    RemoveCancellationTokenSource("GetUserDoorFansAsync");
                }
            }

            if (_doorfanTable != null)
            {
                await _doorfanSemaphore.WaitAsync();
                try
                {
                    doorfans = await _doorfanTable.ToListAsync().ConfigureAwait(false);
                }
                finally
                {
                    if (_doorfanSemaphore.CurrentCount < 1)
                    {
                        _doorfanSemaphore.Release();
                    }
                }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.GetUserDoorFansAsync - Finished.");
            return doorfans;
        }
        /// <summary>
        /// Same flow as GetUserTestLocationsAsync for saved addresses. Neither sync exceptions nor
        /// read exceptions are caught, so both reach the caller once the token source and semaphore
        /// are cleaned up.
        /// </summary>
        public async Task<List<SavedAddress>> GetUserSavedAddressesAsync(bool dontSync)
        {
            LogDebugMessage($"{mName}.GetUserSavedAddressesAsync(dontSync:{dontSync})");
            List<SavedAddress> addresses = new List<SavedAddress>();
            if (_addressTable == null)
            {
                LogDebugMessage($"{mName}.GetUserSavedAddressesAsync(dontSync:{dontSync}) - _addressTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("GetUserSavedAddressesAsync");
                    await SyncAddressesAsync(AuthenticatedUserId, cancellationTokenSource.Token);
                }
                finally
                {
                    RemoveCancellationTokenSource("GetUserSavedAddressesAsync");
                }
            }
            if (_addressTable != null)
            {
                await _addressSemaphore.WaitAsync();
                try
                {
                    addresses = await _addressTable.ToListAsync().ConfigureAwait(false);
                }
                finally
                {
                    if (_addressSemaphore.CurrentCount < 1)
                    {
                        _addressSemaphore.Release();
                    }
                }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.GetUserSavedAddressesAsync - Finished.");
            return addresses;
        }
        /// <summary>
        /// Returns the first cached preference row, optionally syncing first. A fresh
        /// UserPreference is returned only when the table is still null after initialisation. When
        /// the table exists but has zero rows, FirstOrDefault yields null. When it has two rows,
        /// the first one in ToListAsync order is returned.
        /// </summary>
        public async Task<UserPreference> GetUserPreferencesAsync(bool dontSync)
        {
            LogDebugMessage($"{mName}.GetUserPreferencesAsync(dontSync:{dontSync})");
            if (_preferenceTable == null)
            {
                LogDebugMessage($"{mName}.GetUserPreferencesAsync(dontSync:{dontSync}) - _preferenceTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            UserPreference preferences = new UserPreference();
            // Sync exceptions are not caught, so a failed preference sync reaches the caller
            // instead of falling back to the cached row.
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("GetUserPreferencesAsync");
                    await SyncUserPreferencesAsync(AuthenticatedUserId, cancellationTokenSource.Token);
                }
                finally
                {
                    RemoveCancellationTokenSource("GetUserPreferencesAsync");
                }
            }
            if (_preferenceTable != null)
            {
                await _preferenceSemaphore.WaitAsync();
                try
                {
                    List<UserPreference> userPrefs= await _preferenceTable.ToListAsync().ConfigureAwait(false);
                    // This overwrites the default instance created above, so callers can receive
                    // null even though preferences started out non-null.
                    preferences = userPrefs.FirstOrDefault();
                }
                finally
                {
                    if (_preferenceSemaphore.CurrentCount < 1)
                    {
                        _preferenceSemaphore.Release();
                    }
                }
            }
            LogDebugMessage($"{mName}.GetUserPreferencesAsync - Finished.");
            return preferences;
        }
        /// <summary>
        /// Reads only the local test type table and never syncs it from the server. Read exceptions
        /// reach the caller after the semaphore is released. If the table cannot be initialised, an
        /// empty list is returned.
        /// </summary>
        public async Task<List<TestType>> GetAllTestTypesAsync()
        {
            LogDebugMessage($"{mName}.GetAllTestTypesAsync()");
            List<TestType> testTypes = new List<TestType>();
            if (_testTypeTable == null)
            {
                LogDebugMessage($"{mName}.GetAllTestTypesAsync - _testTypeTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (_testTypeTable != null)
            {
                await _testTypeSemaphore.WaitAsync();
                try
                {
                    testTypes = await _testTypeTable.ToListAsync();
                }
                finally
                {
                    if (_testTypeSemaphore.CurrentCount < 1)
                    {
                        _testTypeSemaphore.Release();
                    }
                }
            }
            LogDebugMessage($"{mName}.GetAllTestTypesAsync - Finished.");
            return testTypes;
        }
        /// <summary>
        /// Same pattern as GetAllTestTypesAsync for standards authorities: a local read only, with
        /// no sync and no catch around the read.
        /// </summary>
        public async Task<List<StandardsAuthority>> GetAllStandardAuthoritiesAsync()
        {
            LogDebugMessage($"{mName}.GetAllStandardAuthoritiesAsync()");
            List<StandardsAuthority> authorities = new List<StandardsAuthority>();
            if (_standardsAuthorityTable == null)
            {
                LogDebugMessage($"{mName}.GetAllStandardAuthoritiesAsync() - _standardsAuthorityTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (_standardsAuthorityTable != null)
            {
                await _standardsAuthoritySemaphore.WaitAsync();
                try
                {
                    authorities = await _standardsAuthorityTable.ToListAsync();
                }
                finally
                {
                    if (_standardsAuthoritySemaphore.CurrentCount < 1)
                    {
                        _standardsAuthoritySemaphore.Release();
                    }
                }
            }
            LogDebugMessage($"{mName}.GetAllStandardAuthoritiesAsync - Finished.");
            return authorities;
        }
        /// <summary>
        /// Same flow as GetUserSavedAddressesAsync for authority ids. A sync runs unless dontSync
        /// is true, and sync or read exceptions reach the caller. The first log line omits the
        /// dontSync value, unlike the other getters.
        /// </summary>
        public async Task<List<AuthorityId>> GetUserAuthorityIdsAsync(bool dontSync)
        {
            LogDebugMessage($"{mName}.GetUserAuthorityIdsAsync()");
            List<AuthorityId> authorityIds = new List<AuthorityId>();
            if (_authorityIdTable == null)
            {
                LogDebugMessage($"{mName}.GetUserAuthorityIdsAsync() - _authorityIdTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cancellationTokenSource = AddOrReplaceCancellationTokenSource("GetUserAuthorityIdsAsync");
                    await SyncAuthorityIdsAsync(AuthenticatedUserId, cancellationTokenSource.Token);
                }
                finally
                {
                    RemoveCancellationTokenSource("GetUserAuthorityIdsAsync");
                }
            }
            if (_authorityIdTable != null)
            {
                await _authorityIdSemaphore.WaitAsync();
                try
                {
                    authorityIds = await _authorityIdTable.ToListAsync().ConfigureAwait(false);
                }
                finally
                {
                    if (_authorityIdSemaphore.CurrentCount < 1)
                    {
                        _authorityIdSemaphore.Release();
                    }
                }
            }
            LogDebugMessage($"{mName}.GetUserAuthorityIdsAsync - Finished");
            return authorityIds;
        }

        /// <summary>
        /// Reads only the local building type table with no sync. Unlike the other local-only
        /// getters, read exceptions are caught and logged, so a failed read returns an empty list
        /// instead of throwing.
        /// </summary>
        public async Task<List<BuildingType>> GetAllBuildingTypes()
        {
            LogDebugMessage($"{mName}.GetAllBuildingTypes()");
            List<BuildingType> buildingTypes = new List<BuildingType>();
            if (_buildingTable == null)
            {
                LogDebugMessage($"{mName}.GetAllBuildingTypes() - _buildingTable is null. Calling InitLocalStoreAsync(false)");
                await InitLocalStoreAsync(false);
            }
            if (_buildingTable != null)
            {
                await _buildingSemaphore.WaitAsync();
                try
                {
                    buildingTypes = await _buildingTable.ToListAsync();
                }
                catch (Exception ex)
                {
                    LogDebugMessage($"{mName}.GetAllBuildingTypes - EXCEPTION: " + ex.Message);
                }
                finally
                {
                    if (_buildingSemaphore.CurrentCount < 1)
                    {
                        // As in every getter here, the release is guarded by the count check. An
                        // exception from ToListAsync therefore still frees the semaphore for the
                        // next reader.
                        _buildingSemaphore.Release();
                    }
                }
            }
            LogDebugMessage($"{mName}.GetAllBuildingTypes - Finished.");
            return buildingTypes;
        }
    }
}
