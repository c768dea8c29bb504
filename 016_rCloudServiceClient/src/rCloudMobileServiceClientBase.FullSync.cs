/*
 * Pulls server data into the local offline-sync tables for the authenticated user, then passes
 * control to SyncLocalChangesAsync. SyncAsync first pulls the lookup tables that do not depend on
 * the user, in parallel. It then syncs and reads the technician, pulls the technician's own tables
 * in parallel, and calls SyncTestDataAsync before SyncLocalChangesAsync. Each table pull is
 * bracketed by that table's semaphore: WaitAsync, then a flag, then a flag-guarded Release in
 * finally. Failures are logged and the connection is rechecked rather than rethrown, and
 * _pendingDependentPulls carries unfinished dependent test-data pulls from one call to the next.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Newtonsoft.Json;
using rCloudServiceClient.DataModel;
using rCloudServiceClient.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {

        #region Sync methods

        // Technician ids whose dependent test-data pull has started but not yet finished.
        private readonly HashSet<string> _pendingDependentPulls = new HashSet<string>();

        /// <summary>
        /// Runs one full pull-then-push cycle. Only a missing AuthenticatedUserId throws to the
        /// caller, because that check sits outside the try. An unreachable service returns quietly,
        /// and sync errors are logged, not rethrown.
        /// </summary>
        private async Task SyncAsync()
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAsync()");
            _performanceTimer.Restart();
            // A failed connection check is only logged, and ServiceReachable, read next, decides
            // whether the sync goes on.
            try
            {
                await CheckClientConnectionAsync(nameof(SyncAsync));
            }
            catch (Exception e)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAsync - CheckClientConnectionAsync() EXCEPTION: {e.Message}");
            }
            if (!ServiceReachable)
                return;
            if (string.IsNullOrEmpty(AuthenticatedUserId))
                throw new InvalidOperationException("AuthenticatedUserId must be set before data can be synced");
            try
            {
                // The token source is registered under this method's name and removed by the same
                // key in finally, so it lives only for this sync. Every pull below shares its
                // token.
                var tokenSource = AddOrReplaceCancellationTokenSource(nameof(SyncAsync));
                var token = tokenSource.Token;
                // These lookup tables are pulled with no user argument, so they run in parallel
                // before the technician is known.
                await Task.WhenAll(new List<Task>
                {
                    SyncAccuracyLevelsAsync(token),
                    SyncBuildingTypesAsync(token),
                    SyncTestTypesAsync(token),
                    SyncStandardsAuthoritiesAsync(token),
                    SyncFactoryFlowEPFansAsync(token)
                }).ConfigureAwait(false);
                // The technician is synced and then read back. If that read gives no technician or
                // an empty Id, the per-user tables, test data and local changes are all skipped.
                await SyncTechnicianAsync(AuthenticatedUserId, token);
                var technician = await GetTechnicianWithCancellationAsync(AuthenticatedUserId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    // The per-user pulls take only the user id and the token, and they run in
                    // parallel. Test data follows once every one of them has finished.
                    await Task.WhenAll(new List<Task>
                    {
                        SyncUserPreferencesAsync(AuthenticatedUserId, token),
                        SyncDoorFansAsync(AuthenticatedUserId, token),
                        SyncAddressesAsync(AuthenticatedUserId, token),
                        SyncAuthorityIdsAsync(AuthenticatedUserId, token),
                        SyncFlowEPFansAsync(AuthenticatedUserId, token)
                    }).ConfigureAwait(false);
                    await SyncTestDataAsync(AuthenticatedUserId, token);
                    // Local changes go last, after every pull in this cycle has completed.
                    await SyncLocalChangesAsync(token);
                }
            }
            catch (MobileServicePushFailedException pushEX)
            {
                // A push failure ends the cycle with only the error count and message logged.
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAsync() - Push failed because of sync errors: {pushEX.PushResult.Errors.Count} errors, message: {pushEX.Message}");
            }
            catch (Exception gEx)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAsync() - Pull failed: {gEx.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // Any other failure, such as a pull made while offline, is logged. The connection
                // is then checked again before finally removes the token source.
                await CheckClientConnectionAsync(nameof(SyncAsync));
            }
            finally
            {
                RemoveCancellationTokenSource(nameof(SyncAsync));
            }
            // Reached after a handled exception as well as on success, but not after the early
            // return for an unreachable service.
            _performanceTimer.Stop();
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAsync - Finished TOTAL time: {_performanceTimer.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// Pulls the technician's tests. The dependent result, fan, range and location tables are
        /// pulled only when the pull changed the number of local tests, or when an earlier
        /// dependent pull for the technician did not finish.
        /// </summary>
        private async Task SyncTestDataAsync(string userId, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync()");

            _performanceTimer.Restart();
            // Cancellation is checked here before any work. After that the token goes to each
            // PullAsync, and a cancelled pull lands in the OperationCanceledException catch.
            if (token.IsCancellationRequested)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Cancellation requested. Aborting.");
                return;
            }
            await CheckClientConnectionAsync(nameof(SyncTestDataAsync));
            // A missing table or an unreachable service returns before the try, with no log entry.
            // No semaphore is taken and no finally runs on this path.
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null
                || _testTable == null || _baselineTable == null || _pressureTable == null || _testDataSetTable == null
                || _locationTable == null || _title24DuctTestTable == null || _title24BlowerDoorTestTable == null
                || _attmaBlowerDoorTestTable == null || _flowEPFanTable == null || _flowEPRangeTable == null
                || _iso9972BlowerDoorTestTable == null || _exhaustFanTestDataSetTable == null
                || _resnet380BlowerDoorTestTable == null || _resnet380DuctTestTable == null)
                return;

            // There is one flag per semaphore group. Each flag is set right after its WaitAsync
            // returns and is read in finally.
            bool testTaken = false, tablesTaken = false, fanTaken = false, rangeTaken = false, locationTaken = false;
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                var technicianId = technician?.Id;
                if (technician != null && !string.IsNullOrEmpty(technicianId))
                {
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Got valid technician. Syncing test data for technician {technician.Id}.");
                    // _testSemaphore stays held for the rest of the method, through every
                    // dependent pull, until finally releases it.
                    await _testSemaphore.WaitAsync();
                    testTaken = true;

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - _testTable.Where started");



                    // Take(0) with IncludeTotalCount reads no rows, only the total of local tests
                    // for this technician. That total is the count before the pull.
                    var testsEnumerable = await _testTable
                        .Where(t => t.TechnicianId == technicianId)
                        .Take(0).IncludeTotalCount().ToEnumerableAsync().ConfigureAwait(false);
                    var localCount = (testsEnumerable as IQueryResultEnumerable<Test>).TotalCount;

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - _testTable.Where ended");

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - _testTable.PullAsync started");

                    // In the offline SDK, a non-null query id gives this pull its own incremental
                    // state per technician. Later pulls under the same id fetch only rows updated
                    // since the last one.
                    await _testTable.PullAsync($"techTests{technicianId}",
                        _testTable.Where(t => t.TechnicianId == technicianId), token).ConfigureAwait(false);

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - _testTable.PullAsync ended");

                    // Unlike localCount, this count has no technician filter and covers every row
                    // in the local test table.
                    var syncedCount = (await _testTable.Take(0).IncludeTotalCount().ToEnumerableAsync() as
                        IQueryResultEnumerable<Test>).TotalCount;

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Local test count: {localCount}, synced test count: {syncedCount}.");

                    // The dependent tables are pulled only when the count changed or an earlier
                    // dependent pull for this technician did not finish. For example, 40
                    // tests before and 43 after starts the full pull, while 40 and 40 skips it. An
                    // edit to an existing test leaves the count unchanged, so its dependent rows
                    // are not pulled here.
                    if (syncedCount == localCount && !_pendingDependentPulls.Contains(technicianId))
                    {
                        LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - No new tests found. No need to sync test data.");
                        _performanceTimer.Stop();
                        LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - TOTAL time: {_performanceTimer.ElapsedMilliseconds} ms");
                        return;
                    }

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Starting pulling ALL test data tables");
                    // The technician is marked pending before the pulls start and unmarked only
                    // after the location pulls finish, so a failure or cancellation in between
                    // leaves the mark set. Example: 40 tests become 43 and a fan pull fails. The
                    // next call sees 43 and 43 but still runs the dependent pulls.
                    _pendingDependentPulls.Add(technicianId);

                    // The eleven table semaphores are taken one after another in this fixed order.
                    // tablesTaken is set only after the last one, and all eleven are held until
                    // finally.
                    await _baselineSemaphore.WaitAsync();
                    await _pressureSemaphore.WaitAsync();
                    await _testDataSetSemaphore.WaitAsync();
                    await _title24DuctTestSemaphore.WaitAsync();
                    await _title24BlowerTestSemaphore.WaitAsync();
                    await _attmaBlowerTestSemaphore.WaitAsync();
                    await _iso9972BlowerTestSemaphore.WaitAsync();
                    await _exhaustFanTestDataSetSemaphore.WaitAsync();
                    await _resnet380BlowerTestSemaphore.WaitAsync();
                    await _resnet380DuctTestSemaphore.WaitAsync();
                    await _resnet380_2019BlowerTestSemaphore.WaitAsync();
                    tablesTaken = true;
                    var allDataTablesTasks = new List<Task>();
                    // Each table is pulled for this technician's rows with its own per-technician
                    // query id, and all eleven pulls run at once.
                    allDataTablesTasks.Add(_baselineTable.PullAsync($"techBaselines{technicianId}",
                        _baselineTable.Where(b => b.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_pressureTable.PullAsync($"techPressures{ technicianId}",
                        _pressureTable.Where(b => b.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_testDataSetTable.PullAsync($"testSets{technicianId}",
                        _testDataSetTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_title24DuctTestTable.PullAsync($"t24DuctTests{technicianId}",
                        _title24DuctTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_title24BlowerDoorTestTable.PullAsync($"t24DuctTests{technicianId}",
                        _title24BlowerDoorTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_attmaBlowerDoorTestTable.PullAsync($"attmaTests{technicianId}",
                        _attmaBlowerDoorTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_iso9972BlowerDoorTestTable.PullAsync($"isoTests{technicianId}",
                        _iso9972BlowerDoorTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_exhaustFanTestDataSetTable.PullAsync($"exhaustSets{technicianId}",
                        _exhaustFanTestDataSetTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_resnet380BlowerDoorTestTable.PullAsync($"r380BDTests{technicianId}",
                        _resnet380BlowerDoorTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_resnet380DuctTestTable.PullAsync($"r380DuctTests{technicianId}",
                        _resnet380DuctTestTable.Where(t => t.TechnicianId == technicianId), token));
                    allDataTablesTasks.Add(_resnet380_2019BlowerDoorTestTable.PullAsync($"r380_2019BDTests{technicianId}",
                        _resnet380_2019BlowerDoorTestTable.Where(t => t.TechnicianId == technicianId), token));
                    // Task.WhenAll completes only after every pull has ended. If any pull failed,
                    // the awaited exception reaches the catches below.
                    await Task.WhenAll(allDataTablesTasks);

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - ALL test data table pull tasks time: {_performanceTimer.ElapsedMilliseconds} ms");

                    var flowEPFanPullTasks = new List<Task>();

                    await _flowEPFanSemaphore.WaitAsync();
                    fanTaken = true;

                    // Fan ids are read from the local test table after the test pull. The query
                    // takes every row with a non-null, non-empty FlowEPFanId, with no technician
                    // filter.
                    var allFlowEPFanIdsEnumerable = await _testTable
                        .Where(t => ((t.FlowEPFanId != null) && (t.FlowEPFanId != "")))
                        .Select(t => t.FlowEPFanId).ToEnumerableAsync().ConfigureAwait(false);
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - allFlowEPFanIds time: {_performanceTimer.ElapsedMilliseconds} ms");
                    // Unique is applied to the fan ids, and the resulting list drives both the fan
                    // pulls and the range pulls below.
                    var userFlowEPFanIds = allFlowEPFanIdsEnumerable.Unique().ToList();

                    foreach (var fanId in userFlowEPFanIds)
                    {
                        // There is one pull per fan id, each with its own query id, so incremental
                        // state is kept per fan. An empty id list makes Task.WhenAll complete at
                        // once.
                        flowEPFanPullTasks.Add(_flowEPFanTable.PullAsync($"flowEPFans{fanId}",
                            _flowEPFanTable.Where(f => (f.Id == fanId)), token));

                    }
                    await Task.WhenAll(flowEPFanPullTasks);
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - flowEPFanPullTasks time: {_performanceTimer.ElapsedMilliseconds} ms");
                    var flowEPRangePullTasks = new List<Task>();

                    // Ranges are pulled only after all fan pulls finish. They are matched on
                    // FlowEPFanId against the same fan id list.
                    await _flowEPRangeSemaphore.WaitAsync();
                    rangeTaken = true;
                    foreach (var fanId in userFlowEPFanIds)
                    {
                        flowEPRangePullTasks.Add(_flowEPRangeTable.PullAsync($"flowEPRanges{fanId}",
                                    _flowEPRangeTable.Where(r => (r.FlowEPFanId == fanId)), token));
                    }
                    await Task.WhenAll(flowEPRangePullTasks);
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - flowEPRangePullTasks time: {_performanceTimer.ElapsedMilliseconds} ms");

                    // Location ids are read from every local test, again with no technician
                    // filter. They pass through Unique before one pull per id.
                    var testLocationsEnumerable = await _testTable.Select(t => t.TestLocationId)
                        .ToEnumerableAsync().ConfigureAwait(false);
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - _testTable time: {_performanceTimer.ElapsedMilliseconds} ms");
                    var userTestLocationIds = testLocationsEnumerable.Unique().ToList();
                    var locationPullTasks = new List<Task>();

                    await _locationSemaphore.WaitAsync();
                    locationTaken = true;
                    foreach (var locationId in userTestLocationIds)
                    {
                        locationPullTasks.Add(_locationTable.PullAsync($"techLocations{locationId}",
                            _locationTable.Where(l => l.Id == locationId), token));
                    }
                    await Task.WhenAll(locationPullTasks);
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - locationPullTasks time: {_performanceTimer.ElapsedMilliseconds} ms");
                    // Reached only when every dependent pull succeeded. Clearing the mark lets the
                    // next call skip the dependent pulls when the count is unchanged.
                    _pendingDependentPulls.Remove(technicianId);

                }
                else
                {
                    // No semaphore has been taken on this path, so finally releases nothing.
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Couldn't get valid technician for userId {userId}.");
                }
            }
            catch (MobileServicePushFailedException exc)
            {
                // In the offline SDK, PullAsync on a table with pending local operations pushes
                // first, which is how a push failure reaches this method. The result of each error
                // is logged on its own line.
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Push failed: {exc.Message}");
                foreach (var error in exc.PushResult.Errors)
                {
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Push result error: {error.Result}");
                }
            }
            catch (OperationCanceledException exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Sync cancelled: {exc.Message}");
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Pull failed: {exc.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // The connection is rechecked after any other failure. The finally block below
                // still releases whatever was taken.
                await CheckClientConnectionAsync(nameof(SyncTestDataAsync));
            }
            finally
            {
                // Each Release is guarded by a flag set after its WaitAsync, so an exit before a
                // WaitAsync does not release a semaphore that was never taken here.
                if (testTaken)
                    _testSemaphore.Release();
                // tablesTaken stands for all eleven table semaphores at once, because they were
                // taken as a group before it was set.
                if (tablesTaken)
                    _baselineSemaphore.Release();
                if (tablesTaken)
                    _pressureSemaphore.Release();
                if (tablesTaken)
                    _title24DuctTestSemaphore.Release();
                if (tablesTaken)
                    _title24BlowerTestSemaphore.Release();
                if (tablesTaken)
                    _attmaBlowerTestSemaphore.Release();
                if (tablesTaken)
                    _testDataSetSemaphore.Release();
                if (locationTaken)
                    _locationSemaphore.Release();
                if (fanTaken)
                    _flowEPFanSemaphore.Release();
                if (rangeTaken)
                    _flowEPRangeSemaphore.Release();
                if (tablesTaken)
                    _iso9972BlowerTestSemaphore.Release();
                if (tablesTaken)
                    _exhaustFanTestDataSetSemaphore.Release();
                if (tablesTaken)
                    _resnet380BlowerTestSemaphore.Release();
                if (tablesTaken)
                    _resnet380DuctTestSemaphore.Release();
                if (tablesTaken)
                    _resnet380_2019BlowerTestSemaphore.Release();
            }
            // The timer is a shared field restarted at the top of this method, so the logged time
            // runs from that restart.
            _performanceTimer.Stop();
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataAsync - Finished. TOTAL time: {_performanceTimer.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// Pulls location rows for the technician's tests, taking the ids from
        /// GetTechnicianTestLocationsApiAsync rather than from the local test table. It waits only
        /// on _locationSemaphore. It has no separate push-failure catch, so such errors fall into
        /// the general catch.
        /// </summary>
        private async Task SyncTestLocationsAsync(string userId, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestLocationsAsync(userId:{userId})");

            if (token.IsCancellationRequested)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestLocationsAsync - Cancellation requested. Aborting.");
                return;
            }
            await CheckClientConnectionAsync(nameof(SyncTestLocationsAsync));
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null
                || _testTable == null || _locationTable == null)
                return;

            bool locationTaken = false;
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    // The location ids are fetched before the semaphore is taken, so this lookup
                    // does not hold _locationSemaphore.
                    var testLocations = await GetTechnicianTestLocationsApiAsync(technician.Id, token);
                    List<string> userTestLocationIds = testLocations.Select(t => t.Id).ToList();
                    var locationPullTasks = new List<Task>();

                    await _locationSemaphore.WaitAsync();
                    locationTaken = true;
                    // Each pull uses the same techLocations query id as SyncTestDataAsync, so both
                    // methods share one incremental state per location.
                    foreach (var locationId in userTestLocationIds)
                    {
                        locationPullTasks.Add(_locationTable.PullAsync($"techLocations{locationId}",
                            _locationTable.Where(l => l.Id == locationId), token));
                    }
                    await Task.WhenAll(locationPullTasks).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestLocationsAsync - Sync cancelled: {exc.Message}");
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestLocationsAsync - Pull failed: {exc.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync(nameof(SyncTestLocationsAsync));
            }
            finally
            {
                if (locationTaken)
                    _locationSemaphore.Release();
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestLocationsAsync - Finished");
        }

        /// <summary>
        /// Pulls the technician's door fans under one per-technician query id, holding
        /// _doorfanSemaphore only around that single pull.
        /// </summary>
        private async Task SyncDoorFansAsync(string userId, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncDoorFansAsync(userId:{userId})");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncDoorFansAsync - Cancellation requested. Aborting.");
                return;
            }
            await CheckClientConnectionAsync(nameof(SyncDoorFansAsync));
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null
                || _doorfanTable == null)
                return;

            bool doorfanTaken = false;
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    // Taken only once a valid technician is found. When the technician is missing,
                    // the finally's flag check prevents a Release.
                    await _doorfanSemaphore.WaitAsync();
                    doorfanTaken = true;

                    await _doorfanTable.PullAsync($"techDoorFans{technician.Id}",
                        _doorfanTable.Where(d => d.TechnicianId == technician.Id), token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncDoorFansAsync - Sync cancelled: {exc.Message}");
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncDoorFansAsync - Pull failed: {exc.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // The connection is rechecked after the failure is logged, and finally still
                // releases the semaphore if it was taken.
                await CheckClientConnectionAsync(nameof(SyncDoorFansAsync));
            }
            finally
            {
                if (doorfanTaken)
                    _doorfanSemaphore.Release();
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncDoorFansAsync - Finished");
        }

        /// <summary>
        /// Follows the same steps as SyncDoorFansAsync, for the address table: guard checks,
        /// technician lookup, then a single pull under _addressSemaphore.
        /// </summary>
        private async Task SyncAddressesAsync(string userId, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAddressesAsync(userId:{userId})");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAddressesAsync - Cancellation requested. Aborting.");
                return;
            }
            await CheckClientConnectionAsync(nameof(SyncAddressesAsync));
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null
                || _addressTable == null)
                return;

            bool addressTaken = false;
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    await _addressSemaphore.WaitAsync();
                    addressTaken = true;
                    // Pulls the addresses whose TechnicianId matches, under a techAddresses query
                    // id per technician so later pulls are incremental.
                    await _addressTable.PullAsync($"techAddresses{technician.Id}",
                        _addressTable.Where(s => s.TechnicianId == technician.Id), token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAddressesAsync - Sync cancelled: {exc.Message}");
            }
            catch (Exception exc)
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAddressesAsync - Pull failed: {exc.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync(nameof(SyncAddressesAsync));
            }
            finally
            {
                // Released only when taken. A missing technician or an exit before WaitAsync skips
                // the Release.
                if (addressTaken)
                    _addressSemaphore.Release();
            }
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncAddressesAsync - Finished");
        }


        #endregion
    }
}
