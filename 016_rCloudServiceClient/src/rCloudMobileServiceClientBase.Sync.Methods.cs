/*
 * Pulls server tables into a mobile service client's offline sync store. These include
 * per-technician preferences, authority IDs and FlowEP fans and ranges, the account's technician,
 * several whole lookup tables, and factory-default FlowEP fans and ranges. Each method follows the
 * same path: stop if the token is already cancelled, check the connection, and return early when
 * the service is unreachable or a needed table or user id is missing. Then it takes that table's
 * semaphore and calls PullAsync with a named query. Methods keyed by user resolve the technician
 * through GetTechnicianWithCancellationAsync first and scope their queries to its Id. Cancellation
 * and failures inside the pull block are logged, not rethrown, so callers see normal completion.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using rCloudServiceClient.DataModel;

namespace rCloudServiceClient
{
    /// <summary>
    /// Partial rCloudMobileServiceClientBase class with all database Synchronisation methods.
    /// </summary>
    public partial class rCloudMobileServiceClientBase
    {
        #region Data Synchronisation Methods

        /// <summary>
        /// Method that Pulls all available user preferences for the technician belonging to the given user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task SyncUserPreferencesAsync(string userId, CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncUserPreferencesAsync(userId:" + userId + ")");
            // The token is checked only once here; cancellation that arrives later reaches the
            // technician lookup and PullAsync through the same token and surfaces as the
            // OperationCanceledException caught below.
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncUserPreferencesAsync - Cancellation requested. Aborting.");
                return;
            }

            // The connection check runs before ServiceReachable is read in the guard below, and it
            // runs again after a failed pull.
            await CheckClientConnectionAsync("SyncUserPreferencesAsync");

            // Determine if it makes any sense to pull user preferences if they are not connected
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null || _preferenceTable == null)
            {
                // Returning here happens before any semaphore is touched, so nothing needs
                // releasing on this path.
                return;
            }

            // Stays false when the technician lookup returns null, returns an empty Id or throws
            // before the wait, which is the case the finally guard covers.
            bool preferenceTaken = false;
            try
            {
                Technician technician;
                try
                {
                    // The technician comes first because preferences are keyed by technician Id
                    // rather than by user id; the lookup also gets the token, so it can be
                    // cancelled.
                    technician = await GetTechnicianWithCancellationAsync(userId, token);
                    if (technician != null && !string.IsNullOrEmpty(technician.Id))
                    {
                        // WaitAsync is given no token, so waiting for the semaphore cannot be
                        // cancelled; the flag is set only after the wait returns, so the finally
                        // block never releases without a matching acquire.
                        await _preferenceSemaphore.WaitAsync();
                        preferenceTaken = true;
                        // The query id "techPrefs" plus the technician Id names this pull in the
                        // sync store, so each technician keeps separate incremental pull progress,
                        // while the Where filter limits the rows to that technician.
                        // ConfigureAwait(false) lets the rest of the method resume off the
                        // caller's context.
                        await this._preferenceTable.PullAsync("techPrefs" + technician.Id,
                            _preferenceTable.Where(p => p.TechnicianId == technician.Id),
                            token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException opEx)
                {
                    // Cancellation is logged and swallowed, so the method still reaches the
                    // Finished log and completes normally.
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncUserPreferencesAsync - Sync cancelled: " + opEx.Message);
                }
                catch (Exception refEx)
                {
                    // Any other failure, such as having no network, is logged with a hint to retry
                    // once connected, and the exception goes no further than this block.
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncUserPreferencesAsync() - Pull failed: " + refEx.Message +
                                    "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                    await CheckClientConnectionAsync("SyncUserPreferencesAsync");
                }
            }
            finally
            {
                // The release is guarded by a flag, because the wait above is skipped when no
                // technician is found.
                if (preferenceTaken) { _preferenceSemaphore.Release(); }
            }
            // Reached after a successful pull, a cancellation, a logged failure, or a technician
            // lookup that found nothing to pull.
            LogDebugMessage("rCloudMobileServiceClientBase.SyncUserPreferencesAsync - Finished");
        }

        /// <summary>
        /// Method to Pull the technician for a logged in user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        private async Task SyncTechnicianAsync(string userId, CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTechnicianAsync(userId:" + userId + ")");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTechnicianAsync - Cancellation requested. Aborting.");
                return;
            }

            // Called before ServiceReachable is read, the same order as in the other sync methods.
            await CheckClientConnectionAsync("SyncTechnicianAsync");

            // Determine if it makes any sense to pull Technician if they are not connected
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null)
            {
                return;
            }

            try
            {
                // Here the wait sits inside the try, so an exception from PullAsync still passes
                // through the finally block.
                await _technicianSemaphore.WaitAsync();
                // Technicians are filtered by SelsatoAccountId matching the user id, and the query
                // id "accountTech" plus the user id keeps a separate incremental pull state for
                // each account.
                await this._technicianTable.PullAsync(
                    "accountTech" + userId,
                    this._technicianTable.Where(t => t.SelsatoAccountId == userId),
                    token).ConfigureAwait(false);
            }
            catch (OperationCanceledException opEx)
            {
                // As in the other methods, cancellation ends the pull quietly instead of
                // propagating to the caller.
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTechnicianAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTechnicianAsync() - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // The connection is checked again after a failed pull, using the same method name
                // as the initial check.
                await CheckClientConnectionAsync("SyncTechnicianAsync");
            }
            finally
            {
                if (_technicianSemaphore.CurrentCount < 1) { _technicianSemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTechnicianAsync - Finished");
        }

        /// <summary>
        /// Method to Sync the Accuracy levels for the position of the pressurization unit.
        /// </summary>
        private async Task SyncAccuracyLevelsAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncAccuracyLevelsAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncAccuracyLevelsAsync - Cancellation requested. Aborting.");
                return;
            }

            await CheckClientConnectionAsync("SyncAccuracyLevelsAsync");

            // Determine if it makes any sense to pull accuracy levels if they are not connected
            if (!ServiceReachable || _accuracyTable == null)
            {
                return;
            }

            // In this method the wait comes before the try, so the finally block only runs once
            // the semaphore is actually held.
            await _accuracySemaphore.WaitAsync();
            try
            {
                // CreateQuery with no filter pulls every accuracy level row; the fixed query id
                // "accuracyLevels" means one incremental pull state serves all users of this
                // store.
                await this._accuracyTable.PullAsync(
                    "accuracyLevels",
                    this._accuracyTable.CreateQuery(),
                    token).ConfigureAwait(false);
            }
            catch (OperationCanceledException opEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncAccuracyLevelsAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncAccuracyLevelsAsync() - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync("SyncAccuracyLevelsAsync");
            }
            finally
            {
                if (_accuracySemaphore.CurrentCount < 1) { _accuracySemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncAccuracyLevelsAsync - Finished");
        }

        /// <summary>
        /// Method to Sync the Building type.
        /// </summary>
        private async Task SyncBuildingTypesAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncBuildingTypesAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncBuildingTypesAsync - Cancellation requested. Aborting.");
                return;
            }

            await CheckClientConnectionAsync("SyncBuildingTypesAsync");

            // Determine if it makes any sense to pull building types if they are not connected
            if (!ServiceReachable || _buildingTable == null)
            {
                return;
            }

            // Serializes this pull with any other code that takes the building type semaphore.
            await _buildingSemaphore.WaitAsync();
            try
            {
                // The whole building type table is pulled under the fixed query id
                // "buildingTypes".
                await this._buildingTable.PullAsync(
                    "buildingTypes",
                    this._buildingTable.CreateQuery(),
                    token).ConfigureAwait(false);
            }
            catch (OperationCanceledException opEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncBuildingTypesAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncBuildingTypesAsync() - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync("SyncBuildingTypesAsync");
            }
            finally
            {
                if (_buildingSemaphore.CurrentCount < 1) { _buildingSemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncBuildingTypesAsync - Finished");
        }

        /// <summary>
        /// Method to Sync the Test Types.
        /// </summary>
        private async Task SyncTestTypesAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTestTypesAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTestTypesAsync - Cancellation requested. Aborting.");
                return;
            }

            await CheckClientConnectionAsync("SyncTestTypesAsync");

            // Determine if it makes any sense to pull test types if they are not connected
            if (!ServiceReachable || _testTypeTable == null)
            {
                return;
            }

            await _testTypeSemaphore.WaitAsync();
            try
            {
                // The whole test type table is pulled under the fixed query id "testTypes"; only
                // the token limits how long it can run.
                await this._testTypeTable.PullAsync(
                    "testTypes",
                    this._testTypeTable.CreateQuery(),
                    token).ConfigureAwait(false);
            }
            catch (OperationCanceledException opEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTestTypesAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTestTypesAsync() - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync("SyncTestTypesAsync");
            }
            finally
            {
                if (_testTypeSemaphore.CurrentCount < 1) { _testTypeSemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTestTypesAsync - Finished");
        }

        /// <summary>
        /// Method to Sync the standards authorities.
        /// </summary>
        private async Task SyncStandardsAuthoritiesAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncStandardsAuthoritiesAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncStandardsAuthoritiesAsync - Cancellation requested. Aborting.");
                return;
            }

            await CheckClientConnectionAsync("SyncStandardsAuthoritiesAsync");

            // Determine if it makes any sense to pull standards authorities if they are not connected
            if (!ServiceReachable || _testTypeTable == null)
            {
                return;
            }

            await _standardsAuthoritySemaphore.WaitAsync();
            try
            {
                // Pulls every standards authority row with an unfiltered query.
                await this._standardsAuthorityTable.PullAsync(
                    "testTypes",
                    this._standardsAuthorityTable.CreateQuery(),
                    token).ConfigureAwait(false);
            }
            catch (OperationCanceledException opEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncStandardsAuthoritiesAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncStandardsAuthoritiesAsync() - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync("SyncStandardsAuthoritiesAsync");
            }
            finally
            {
                if (_standardsAuthoritySemaphore.CurrentCount < 1) { _standardsAuthoritySemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncStandardsAuthoritiesAsync - Finished");
        }

        /// <summary>
        /// Method to Pull all Standard Authority ID's for the specific technician to the local store.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task SyncAuthorityIdsAsync(string userId, CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncAuthorityIdsAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncAuthorityIdsAsync - Cancellation requested. Aborting.");
                return;
            }

            await CheckClientConnectionAsync("SyncAuthorityIdsAsync");

            // Determine if it makes any sense to pull Authority ID's if they are not connected
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null)
            {
                return;
            }

            bool authorityIdTaken = false;
            try
            {
                Technician technician;
                try
                {
                    // Uses the same technician-first pattern as the preference sync, and a null or
                    // empty technician Id skips the pull.
                    technician = await GetTechnicianWithCancellationAsync(userId, token);
                    if (technician != null && !string.IsNullOrEmpty(technician.Id))
                    {
                        await _authorityIdSemaphore.WaitAsync();
                        authorityIdTaken = true;
                        // Authority ID rows are scoped by TechnicianId and tracked under
                        // "techGauges" plus the technician Id, giving each technician its own
                        // incremental pull state.
                        await this._authorityIdTable.PullAsync("techGauges" + technician.Id,
                            _authorityIdTable.Where(a => a.TechnicianId == technician.Id),
                            token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException opEx)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncAuthorityIdsAsync - Sync cancelled: " + opEx.Message);
                }
                catch (Exception refEx)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncAuthorityIdsAsync() - Pull failed: " + refEx.Message +
                                    "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                    await CheckClientConnectionAsync("SyncAuthorityIdsAsync");
                }
            }
            finally
            {
                // Released only when this call acquired it, because a missing technician skips the
                // wait.
                if (authorityIdTaken) { _authorityIdSemaphore.Release(); }
            }
            LogDebugMessage("rCloudMobileServiceClientBase.SyncAuthorityIdsAsync - Finished");
        }

        /// <summary>
        /// Method to Pull all factory default FlowEP fans and ranges when the local count differs from the remote count.
        /// </summary>
        private async Task SyncFactoryFlowEPFansAsync(CancellationToken token)
        {
            LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync()");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync - Cancellation requested. Aborting.");
                return;
            }
            // _performanceTimer is a shared field; it is started here, stopped on the no-change
            // path and at the end, and its ElapsedMilliseconds value is logged.
            _performanceTimer.Start();
            await CheckClientConnectionAsync("SyncFactoryFlowEPFansAsync");

            // Determine if it makes any sense to pull data if they are not connected
            if (!ServiceReachable || _flowEPFanTable == null || _flowEPRangeTable == null)
            {
                // Only the two FlowEP tables are required here, because this sync is not tied to a
                // user or technician.
                return;
            }
            bool fanTaken = false;
            bool rangeTaken = false;
            try
            {
                //Get the factory flow EP's
                // Compare against local values to see if a Pull is required. If so, Pull the new data
                var localQueryResult = await this._flowEPFanTable
                    .Where(t => t.IsFactoryDefault && t.SelsatoCompanyId == "00000001-0001-0001-0001-000000000001")
                    .ToEnumerableAsync().ConfigureAwait(false);
                // Count() runs over the already-materialized local results, giving the number of
                // factory-default fans stored locally for that company id.
                var localCount = localQueryResult.Count();
                // The remote count comes from a separate API call that receives the token, so
                // cancellation here is caught like a pull cancellation.
                var remoteFanCount = await GetFactoryDefaultFlowEPFanCountApiAsync(token);
                // Only counts are compared. For example, 40 local and 40 remote returns without
                // pulling, while 40 local and 42 remote, or 45 local and 42 remote, falls through
                // to pull both fans and ranges. A remote edit that keeps the count unchanged does
                // not trigger a pull.
                if (remoteFanCount == localCount)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync - No new factory parameters found. No sync required.");
                    _performanceTimer.Stop();
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync() TOTAL time - " + _performanceTimer.ElapsedMilliseconds + " ms");
                    return;
                }
                // Logged only when the counts differ, just before the pulls start.
                LogDebugMessage($"rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync - Local count: {localCount}. Remote count: {remoteFanCount}.");


                // The fan semaphore is taken before the range semaphore, the same order
                // SyncFlowEPFansAsync uses, and the fan semaphore stays held while the range pull
                // runs.
                await _flowEPFanSemaphore.WaitAsync();
                fanTaken = true;
                // Fans are pulled with the same factory-default and company filter used for the
                // local count, under a query id built from the company id literal. Any change to
                // that literal must be made in the local query, in both filters and in both query
                // ids.
                await this._flowEPFanTable.PullAsync("flowEPFans00000001-0001-0001-0001-000000000001",
                    _flowEPFanTable.Where(f => f.IsFactoryDefault && f.SelsatoCompanyId == "00000001-0001-0001-0001-000000000001"),
                    token);
                // If the fan pull throws, this wait never runs, rangeTaken stays false, and the
                // finally block releases only the fan semaphore.
                await _flowEPRangeSemaphore.WaitAsync();
                rangeTaken = true;
                // Ranges are filtered by company id only, without IsFactoryDefault, so every range
                // stored for that company id is pulled.
                await this._flowEPRangeTable.PullAsync("flowEPRanges00000001-0001-0001-0001-000000000001",
                    _flowEPRangeTable.Where(r => r.SelsatoCompanyId == "00000001-0001-0001-0001-000000000001"),
                    token);
            }
            catch (OperationCanceledException opEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync - Sync cancelled: " + opEx.Message);
            }
            catch (Exception refEx)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncFactoryFlowEPFansAsync - Pull failed: " + refEx.Message +
                                "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                await CheckClientConnectionAsync("SyncFactoryFlowEPFansAsync");
            }
            finally
            {
                // Each semaphore is released only when this call took it. This keeps an early
                // exit before the matching WaitAsync from releasing a semaphore held elsewhere.
                if (fanTaken) { _flowEPFanSemaphore.Release(); }
                if (rangeTaken) { _flowEPRangeSemaphore.Release(); }
            }
            // Stopped and logged after the pulls, including after a caught cancellation or
            // failure.
            _performanceTimer.Stop();
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncFactoryFlowEPFansAsync - Finished. TIME: {_performanceTimer.ElapsedMilliseconds} ms");
        }

        /// <summary>
        /// Method to Pull all FlowEP parameters for the logged in user.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="token"></param>
        private async Task SyncFlowEPFansAsync(string userId, CancellationToken token)
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.SyncFlowEPFansAsync(userId:{userId})");
            if (token.IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncFlowEPFansAsync - Cancellation requested. Aborting.");
                return;
            }

            // The guard below also requires the technician table, because the fans and ranges here
            // are scoped by technician.
            await CheckClientConnectionAsync("SyncFlowEPFansAsync");

            // Determine if it makes any sense to pull data if they are not connected
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || _technicianTable == null || _flowEPFanTable == null || _flowEPRangeTable == null)
            {
                return;
            }
            bool fanTaken = false;
            bool rangeTaken = false;
            try
            {
                Technician technician;
                try
                {
                    // The technician is resolved first; its Id builds both the filters and the
                    // query ids of the two pulls below.
                    technician = await GetTechnicianWithCancellationAsync(userId, token);
                    if (technician != null)
                    {
                        // Both semaphores end up held together, fan first and range second, and
                        // they are released together in the finally block.
                        await _flowEPFanSemaphore.WaitAsync();
                        fanTaken = true;
                        // The query ids "flowEPFans" and "flowEPRanges" plus the technician Id
                        // differ from the factory query ids, so per-technician pulls and factory
                        // pulls keep separate incremental state in the same tables.
                        await this._flowEPFanTable.PullAsync(
                            "flowEPFans" + technician.Id,
                            _flowEPFanTable.Where(f => f.TechnicianId == technician.Id),
                            token).ConfigureAwait(false);
                        await _flowEPRangeSemaphore.WaitAsync();
                        rangeTaken = true;
                        // Ranges are matched by TechnicianId only, unlike the factory range pull,
                        // which filters by company id.
                        await this._flowEPRangeTable.PullAsync(
                            "flowEPRanges" + technician.Id,
                            _flowEPRangeTable.Where(f => f.TechnicianId == technician.Id),
                            token).ConfigureAwait(false);
                    }
                }
                catch (OperationCanceledException opEx)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncFlowEPFansAsync - Sync cancelled: " + opEx.Message);
                }
                catch (Exception refEx)
                {
                    LogDebugMessage("rCloudMobileServiceClientBase.SyncFlowEPFansAsync - Pull failed: " + refEx.Message +
                                    "\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                    await CheckClientConnectionAsync("SyncFlowEPFansAsync");
                }
            }
            finally
            {
                // Each flag reflects only a wait that completed, so a fan pull that fails leaves
                // the range semaphore untouched.
                if (fanTaken) { _flowEPFanSemaphore.Release(); }
                if (rangeTaken) { _flowEPRangeSemaphore.Release(); }
            }
            // Logged on every path that gets past the guard, whether the pulls ran, were
            // cancelled, failed, or found no technician.
            LogDebugMessage("rCloudMobileServiceClientBase.SyncFlowEPFansAsync - Finished");
        }

        #endregion
    }
}
