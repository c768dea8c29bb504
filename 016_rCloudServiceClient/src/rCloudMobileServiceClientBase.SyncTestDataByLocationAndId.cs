/*
 * Pulls a technician's test records and their child records from the mobile service into the local
 * offline store, either for every test at one location or for a single test. Both methods check
 * cancellation, service reachability and the required tables, look up the technician, and then
 * pull table by table. Each table's pull is guarded by its own SemaphoreSlim field, shared with
 * the rest of the class. Each semaphore a run acquires is recorded in a local taken list, and the
 * finally block releases whatever is still listed, so a failure, a cancellation or an early return
 * inside the try does not leave a table locked. Failures inside the sync are logged and not
 * rethrown.
 */
using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;
using Microsoft.WindowsAzure.MobileServices.Sync;
using rCloudServiceClient.DataModel;
using rCloudServiceClient.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient
    {
        /// <summary>
        /// Pulls tests for one location and technician, and stops early when the server's count
        /// matches the local count. It then pulls flow fan data for the fan ids on the local tests,
        /// and each child table for every test at the location.
        /// </summary>
        private async Task SyncTestDataByLocationAsync(string userId, string testLocationId, CancellationToken token)
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync(testLocationId:{testLocationId})");
            // Cancellation is checked only once here. After this point the token only reaches the
            // technician lookup and the PullAsync calls, so a cancellation shows up as an
            // OperationCanceledException from one of them.
            if ((token).IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Cancellation requested. Aborting.");
                return;
            }

            // _performanceTimer is a class field, so the times logged below count from this
            // restart. Each exit that logs a total first stops it.
            _performanceTimer.Restart();

            await CheckClientConnectionAsync("SyncTestDataByLocationAsync");
            // If the service is unreachable, an argument is empty or a guarded table is missing,
            // the method returns here without logging and before any semaphore is taken.
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(testLocationId) ||
                _technicianTable == null || _testTable == null || _baselineTable == null || _pressureTable == null || _testDataSetTable == null || _locationTable == null ||
                _title24DuctTestTable == null || _title24BlowerDoorTestTable == null || _attmaBlowerDoorTestTable == null || _iso9972BlowerDoorTestTable == null || _exhaustFanTestDataSetTable == null || _resnet380BlowerDoorTestTable == null || _resnet380DuctTestTable == null)
            {
                return;
            }

            // Records the semaphores this run holds. Code that releases a semaphore inside the try
            // also removes it from the list, so the finally block never releases it a second time.
            List<SemaphoreSlim> taken = new List<SemaphoreSlim>();
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Got valid technician. Syncing test data for technician {technician.Id}.");

                    // WaitAsync is called without the token, so waiting for a busy table cannot be
                    // cancelled. _testSemaphore is held for the rest of the run.
                    await _testSemaphore.WaitAsync();
                    taken.Add(_testSemaphore);

                    // Take(0) with IncludeTotalCount asks for the count only, with no rows, from
                    // the local store, and the result is cast to read TotalCount.
                    var localCount = ((IQueryResultEnumerable<Test>)await _testTable.Where(t => t.TestLocationId == testLocationId).Take(0).IncludeTotalCount().ToEnumerableAsync().ConfigureAwait(false)).TotalCount;
                    var apiCount = await GetTestCountForTechnicianAndLocationApiAsync(technician.Id, testLocationId, token);

                    // If the local store holds 5 tests for the location and the server reports 5,
                    // nothing is pulled. If the server reports 7, the pull runs. The return inside
                    // the try still runs the finally block, which releases _testSemaphore.
                    if (apiCount == localCount)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - No new tests found. No sync required.");
                        _performanceTimer.Stop();
                        LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByLocationAsync() TOTAL time - " + _performanceTimer.ElapsedMilliseconds + " ms");
                        return;
                    }

                    // A null query id makes the pull non-incremental, so every run fetches all of
                    // this technician's tests at the location, not only the ones changed since the
                    // last pull.
                    await _testTable.PullAsync(null, _testTable.Where(t => t.TechnicianId == technician.Id && t.TestLocationId == testLocationId), token).ConfigureAwait(false);

                    // Recounts after the pull. With 5 tests before and 7 after, the child tables
                    // are synced. If the pull added nothing, the counts stay equal and the method
                    // returns.
                    var syncCount = ((IQueryResultEnumerable<Test>)await _testTable.Where(t => t.TestLocationId == testLocationId).Take(0).IncludeTotalCount().ToEnumerableAsync()).TotalCount;

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.SyncTestDataByLocationAsync - Local test count: {localCount}, synced test count: {syncCount}.");

                    if (syncCount == localCount)
                    {
                        LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - No new tests found. No need to sync test data.");
                        _performanceTimer.Stop();
                        LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByLocationAsync() TOTAL time - " + _performanceTimer.ElapsedMilliseconds + " ms");
                        return;
                    }

                    // The ids are read from the local store after the pull and are filtered only
                    // by location, so tests at this location that are already stored for other
                    // technicians are included too.
                    var testIds = await _testTable.Where(t => t.TestLocationId == testLocationId).Select(t => t.Id).ToListAsync().ConfigureAwait(false);


                    //handling FlowEP Fan and Ranges
                    var fanIds = await _testTable.Select(t => t.FlowEPFanId).ToEnumerableAsync().ConfigureAwait(false);

                    // The fan ids come from the whole local test table and not only from this
                    // location, so fans used by tests elsewhere are refreshed as well.
                    List<string> userFlowEPFanIds = fanIds.Unique().ToList();

                    List<Task> flowEPFanPullTasks = new List<Task>();

                    await _flowEPFanSemaphore.WaitAsync();
                    taken.Add(_flowEPFanSemaphore);
                    // Each fan gets its own query id, so each fan keeps a separate
                    // incremental-sync watermark. The pulls start together and run concurrently.
                    foreach (var fanId in userFlowEPFanIds)
                    {
                        flowEPFanPullTasks.Add(_flowEPFanTable.PullAsync($"flowEPFans{fanId}", _flowEPFanTable.Where(r => r.Id == fanId), token));
                    }

                    // If any fan pull fails, awaiting WhenAll rethrows, and the general catch
                    // below handles it. The fan semaphore stays in taken until the finally block.
                    await Task.WhenAll(flowEPFanPullTasks);

                    // The elapsed time is cumulative from the restart at the top, not the time
                    // this stage took alone.
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(SyncTestDataByLocationAsync)}() flowEPFanPullTasks time - " + _performanceTimer.ElapsedMilliseconds + " ms");

                    List<Task> flowEPRangePullTasks = new List<Task>();

                    await _flowEPRangeSemaphore.WaitAsync();
                    taken.Add(_flowEPRangeSemaphore);
                    // Ranges are pulled per fan id with a query id that matches the fan's own, so
                    // ranges and fans advance their watermarks independently.
                    foreach (var fanId in userFlowEPFanIds)
                    {
                        var subTable = _flowEPRangeTable.Where(r => r.FlowEPFanId == fanId);

                        flowEPRangePullTasks.Add(_flowEPRangeTable.PullAsync($"flowEPRanges{fanId}", subTable, token));
                    }
                    await Task.WhenAll(flowEPRangePullTasks);

                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(SyncTestDataByLocationAsync)}() flowEPRangePullTasks time - " + _performanceTimer.ElapsedMilliseconds + " ms");

                     // Child tables are pulled one test at a time, in sequence. Each query id ends
                     // in the test id, so every test keeps its own incremental-sync watermark per
                     // table. Each table semaphore is released after its pull, ready for the next test.
                     foreach (var testId in testIds)
                    {
                        // baseline/pressure for tests
                        await _baselineSemaphore.WaitAsync();
                        // The semaphore is recorded as soon as it is acquired, so an exception
                        // thrown by the pull on the next line still leads to its release in the
                        // finally block.
                        taken.Add(_baselineSemaphore);
                        await _baselineTable.PullAsync($"techBaselines{testId}", _baselineTable.Where(b => b.TestId == testId), token).ConfigureAwait(false);
                        // Release comes before Remove, and both follow a successful pull. A failed
                        // pull leaves the semaphore listed for the finally block to release.
                        _baselineSemaphore.Release();
                        taken.Remove(_baselineSemaphore);

                        await _pressureSemaphore.WaitAsync();
                        taken.Add(_pressureSemaphore);
                        await _pressureTable.PullAsync($"techPressures{testId}", _pressureTable.Where(b => b.TestId == testId), token).ConfigureAwait(false);
                        _pressureSemaphore.Release();
                        taken.Remove(_pressureSemaphore);

                        // test data sets
                        await _testDataSetSemaphore.WaitAsync();
                        taken.Add(_testDataSetSemaphore);
                        await _testDataSetTable.PullAsync($"testSets{testId}", _testDataSetTable.Where(b => b.TestId == testId), token).ConfigureAwait(false);
                        _testDataSetSemaphore.Release();
                        taken.Remove(_testDataSetSemaphore);

                        // title 24 duct and blower Tests
                        await _title24DuctTestSemaphore.WaitAsync();
                        // The duct and blower door pulls for a test run one after another, and
                        // each waits for its own semaphore.
                        taken.Add(_title24DuctTestSemaphore);
                        await _title24DuctTestTable.PullAsync($"t24DuctTests{testId}", _title24DuctTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _title24DuctTestSemaphore.Release();
                        taken.Remove(_title24DuctTestSemaphore);

                        await _title24BlowerTestSemaphore.WaitAsync();
                        taken.Add(_title24BlowerTestSemaphore);
                        await _title24BlowerDoorTestTable.PullAsync($"t24DuctTests{testId}", _title24BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _title24BlowerTestSemaphore.Release();
                        taken.Remove(_title24BlowerTestSemaphore);

                        await _attmaBlowerTestSemaphore.WaitAsync();
                        taken.Add(_attmaBlowerTestSemaphore);
                        await _attmaBlowerDoorTestTable.PullAsync($"attmaTests{testId}", _attmaBlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _attmaBlowerTestSemaphore.Release();
                        taken.Remove(_attmaBlowerTestSemaphore);

                        // iso tests
                        await _iso9972BlowerTestSemaphore.WaitAsync();
                        taken.Add(_iso9972BlowerTestSemaphore);
                        await _iso9972BlowerDoorTestTable.PullAsync($"isoTests{testId}", _iso9972BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _iso9972BlowerTestSemaphore.Release();
                        taken.Remove(_iso9972BlowerTestSemaphore);

                        // exhaust Tests
                        await _exhaustFanTestDataSetSemaphore.WaitAsync();
                        taken.Add(_exhaustFanTestDataSetSemaphore);
                        await _exhaustFanTestDataSetTable.PullAsync($"exhaustSets{testId}", _exhaustFanTestDataSetTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _exhaustFanTestDataSetSemaphore.Release();
                        taken.Remove(_exhaustFanTestDataSetSemaphore);

                        // 380 Blower and Duct Tests
                        await _resnet380BlowerTestSemaphore.WaitAsync();
                        taken.Add(_resnet380BlowerTestSemaphore);
                        await _resnet380BlowerDoorTestTable.PullAsync($"r380BDTests{testId}", _resnet380BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _resnet380BlowerTestSemaphore.Release();
                        taken.Remove(_resnet380BlowerTestSemaphore);

                        await _resnet380DuctTestSemaphore.WaitAsync();
                        taken.Add(_resnet380DuctTestSemaphore);
                        await _resnet380DuctTestTable.PullAsync($"r380DuctTests{testId}", _resnet380DuctTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _resnet380DuctTestSemaphore.Release();
                        taken.Remove(_resnet380DuctTestSemaphore);

                        //380 - 2019 Blower Door Tests
                        await _resnet380_2019BlowerTestSemaphore.WaitAsync();
                        taken.Add(_resnet380_2019BlowerTestSemaphore);
                        // This is the last child table for the test. When the loop ends, taken
                        // holds only the test, fan and range semaphores.
                        await _resnet380_2019BlowerDoorTestTable.PullAsync($"r380_2019BDTests{testId}", _resnet380_2019BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                        _resnet380_2019BlowerTestSemaphore.Release();
                        taken.Remove(_resnet380_2019BlowerTestSemaphore);
                    }
                }
                else
                {
                    // A missing technician or one with an empty Id ends the run without pulling
                    // anything. Only the log line shows that it happened.
                    LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Couldn't get valid technician for userId {userId}.");
                }
            }
            catch (OperationCanceledException e)
            {
                // This handler must come before the general Exception handler, because
                // OperationCanceledException derives from Exception and would otherwise never
                // reach it.
                LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Sync cancelled: {e.Message}");
            }
            catch (Exception e)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Pull failed: {e.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // Reruns the connection check that gated the start of the method, after logging
                // the failure.
                await CheckClientConnectionAsync("SyncTestDataByLocationAsync");
            }
            finally
            {
                // Each semaphore is released only while this run holds it. A semaphore this run
                // never reached, because it failed or returned early, or already released in the
                // loop, is left to whichever caller holds it.
                foreach (var semaphore in taken) semaphore.Release();
            }
            // This line runs after a normal finish or a caught exception. The two early returns
            // inside the try log their own totals and never reach it.
            _performanceTimer.Stop();
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByLocationAsync - Finished. TOTAL TIME - " + _performanceTimer.ElapsedMilliseconds + " ms");
        }

        /// <summary>
        /// Pulls a single test by id, then its location, its child records and, when the test names
        /// one, its flow fan and ranges. Each semaphore stays held until the finally block.
        /// </summary>
        private async Task SyncTestDataByIdAsync(string userId, string testId, CancellationToken token)
        {
            LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByTestId(testId:{testId})");
            if ((token).IsCancellationRequested)
            {
                LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByTestId - Cancellation requested. Aborting.");
                return;
            }

            // This method does not use _performanceTimer, so no timings are logged.
            await CheckClientConnectionAsync("SyncTestDataByIdAsync");
            if (!ServiceReachable || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(testId) ||
                _technicianTable == null || _testTable == null || _baselineTable == null || _pressureTable == null || _testDataSetTable == null || _locationTable == null ||
                _title24DuctTestTable == null || _title24BlowerDoorTestTable == null || _attmaBlowerDoorTestTable == null || _iso9972BlowerDoorTestTable == null || _exhaustFanTestDataSetTable == null)
            {
                return;
            }

            List<SemaphoreSlim> taken = new List<SemaphoreSlim>();
            try
            {
                var technician = await GetTechnicianWithCancellationAsync(userId, token);
                if (technician != null && !string.IsNullOrEmpty(technician.Id))
                {
                    LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByTestId - Got valid technician. Syncing test data for technician {technician.Id}.");

                    // Both sync methods take _testSemaphore first and keep it for the whole run,
                    // so a run of either method blocks the other before it takes any further
                    // semaphore.
                    await _testSemaphore.WaitAsync();
                    taken.Add(_testSemaphore);
                    // The query id ends in the test id, so each test keeps its own incremental
                    // watermark for the test table.
                    await _testTable.PullAsync("techTests" + testId, _testTable.Where(t => t.Id == testId), token).ConfigureAwait(false);
                    // The test is looked up in the local store after the pull, so a test that
                    // exists only locally is still found.
                    var test = await _testTable.LookupAsync(testId);
                    // If neither the pull nor the local store produced the row, test is null and
                    // testLocationId is null.
                    string testLocationId = test?.TestLocationId;

                    await _locationSemaphore.WaitAsync();
                    taken.Add(_locationSemaphore);
                    // The location is pulled by the location id read from the test just pulled,
                    // which is why this pull follows the test lookup.
                    await _locationTable.PullAsync("techLocations" + testLocationId, _locationTable.Where(l => l.Id == testLocationId), token).ConfigureAwait(false);

                    // baseline/pressure for tests
                    await _baselineSemaphore.WaitAsync();
                    taken.Add(_baselineSemaphore);
                    // Unlike the location sync, the child semaphores here are not released after
                    // each pull. They are all released together in the finally block.
                    await _baselineTable.PullAsync("techBaselines" + testId, _baselineTable.Where(b => b.TestId == testId), token).ConfigureAwait(false);

                    await _pressureSemaphore.WaitAsync();
                    taken.Add(_pressureSemaphore);
                    await _pressureTable.PullAsync("techPressures" + testId, _pressureTable.Where(p => p.TestId == testId), token).ConfigureAwait(false);

                    await _testDataSetSemaphore.WaitAsync();
                    taken.Add(_testDataSetSemaphore);
                    await _testDataSetTable.PullAsync("testSets" + testId, _testDataSetTable.Where(p => p.TestId == testId), token).ConfigureAwait(false);

                    // title 24 duct and blower Tests
                    await _title24DuctTestSemaphore.WaitAsync();
                    taken.Add(_title24DuctTestSemaphore);
                    await _title24DuctTestTable.PullAsync("t24DuctTests" + testId, _title24DuctTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    await _title24BlowerTestSemaphore.WaitAsync();
                    taken.Add(_title24BlowerTestSemaphore);
                    await _title24BlowerDoorTestTable.PullAsync("t24DuctTests" + testId, _title24BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    await _attmaBlowerTestSemaphore.WaitAsync();
                    taken.Add(_attmaBlowerTestSemaphore);
                    await _attmaBlowerDoorTestTable.PullAsync("attmaTests" + testId, _attmaBlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    //handling FlowEP Fan and Ranges

                    string testFlowEPFanId = test?.FlowEPFanId;

                    // The fan and range pulls are skipped when the test has no fan id, or only
                    // whitespace, so their semaphores are never taken or listed.
                    if (!string.IsNullOrWhiteSpace(testFlowEPFanId))
                    {
                        await _flowEPFanSemaphore.WaitAsync();
                        taken.Add(_flowEPFanSemaphore);
                        await _flowEPFanTable.PullAsync("flowEPFans" + testFlowEPFanId, _flowEPFanTable.Where(l => l.Id == testFlowEPFanId), token).ConfigureAwait(false);

                        await _flowEPRangeSemaphore.WaitAsync();
                        taken.Add(_flowEPRangeSemaphore);
                        // Ranges are matched on FlowEPFanId, not Id, so every range belonging to
                        // the fan is pulled.
                        await _flowEPRangeTable.PullAsync("flowEPRanges" + testFlowEPFanId, _flowEPRangeTable.Where(l => l.FlowEPFanId == testFlowEPFanId), token).ConfigureAwait(false);
                    }

                    // iso tests
                    await _iso9972BlowerTestSemaphore.WaitAsync();
                    taken.Add(_iso9972BlowerTestSemaphore);
                    await _iso9972BlowerDoorTestTable.PullAsync("isoTests" + testId, _iso9972BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    // exhaust Tests
                    await _exhaustFanTestDataSetSemaphore.WaitAsync();
                    taken.Add(_exhaustFanTestDataSetSemaphore);
                    await _exhaustFanTestDataSetTable.PullAsync("exhaustSets" + testId, _exhaustFanTestDataSetTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    // 380 Blower and Duct Tests

                    await _resnet380BlowerTestSemaphore.WaitAsync();
                    taken.Add(_resnet380BlowerTestSemaphore);
                    await _resnet380BlowerDoorTestTable.PullAsync("r380BDTests" + testId, _resnet380BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    await _resnet380DuctTestSemaphore.WaitAsync();
                    taken.Add(_resnet380DuctTestSemaphore);
                    await _resnet380DuctTestTable.PullAsync("r380DuctTests" + testId, _resnet380DuctTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);

                    //380 - 2019 Blower Door Tests
                    await _resnet380_2019BlowerTestSemaphore.WaitAsync();
                    taken.Add(_resnet380_2019BlowerTestSemaphore);
                    // After the final pull, taken holds every semaphore this run acquired, and the
                    // finally block releases them all.
                    await _resnet380_2019BlowerDoorTestTable.PullAsync("r380_2019BDTests" + testId, _resnet380_2019BlowerDoorTestTable.Where(t => t.TestId == testId), token).ConfigureAwait(false);
                }
                else
                {
                    // Without a valid technician nothing is pulled and nothing is acquired, so the
                    // finally block has nothing to release.
                    LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByTestId - Couldn't get valid technician for userId {userId}.");
                }
            }
            catch (OperationCanceledException e)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByTestId - Sync cancelled: {e.Message}");
            }
            catch (Exception e)
            {
                LogDebugMessage($"rCloudMobileServiceClientBase.SyncTestDataByTestId - Pull failed: {e.Message}\n\nIf you are still in an offline scenario, you can try your Pull again when connected with your Mobile Service.");
                // As in the location sync, the failure is logged and the connection is checked
                // again.
                await CheckClientConnectionAsync("SyncTestDataByIdAsync");
            }
            finally
            {
                // The same release rule applies as in the location sync, the location semaphore
                // included.
                foreach (var semaphore in taken) semaphore.Release();
            }
            // Logged after every path through the try, including cancellation and failure, but not
            // when the checks at the top return first.
            LogDebugMessage("rCloudMobileServiceClientBase.SyncTestDataByTestId - Finished");
        }
    }
}
