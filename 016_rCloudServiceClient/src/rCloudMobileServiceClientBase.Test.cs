/*
 * Reads inspection tests and test locations, either from tables the client holds or through custom
 * server query routes. One method loads every test for a location and attaches its location, type,
 * technician, targets, data sets and per-standard records, holding fifteen table semaphores for
 * the whole read. Another finds a location in the technician's company by verified address, suite
 * and second address line. The remaining methods decide whether a test already exists on the
 * server: a test with a PendingId is matched by one server call, otherwise by Id and then by
 * comparing nearly every property against tests sharing its LocationName. Methods with their own
 * try block get a cancellation source keyed by their own name and remove it in finally.
 */
namespace rCloudServiceClient
{
    using CommonCalcApp;
    using Microsoft.WindowsAzure.MobileServices;
    using rCloudServiceClient.DataModel;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Runtime.CompilerServices;

    public partial class rCloudMobileServiceClientBase
    {
        /// <summary>
        /// Asynchronously gets the technician's tests for a test location identifier, with their related data.
        /// </summary>
        /// <returns>The tests for the test location.</returns>
        /// <param name="testLocationId">Test location identifier.</param>
        /// <param name="dontSync">If true, the test data is not synced first.</param>
        public async Task<List<Test>> GetTechnicianTestsByTestLocationIdAsync(string testLocationId, bool dontSync)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(GetTechnicianTestsByTestLocationIdAsync)}(testLocationId:{testLocationId}, dontSync:{dontSync})");
            // _performanceTimer is a shared field restarted here and stopped in finally, so the
            // total logged there spans the optional sync and every table read.
            _performanceTimer.Restart();

            // A null, empty or whitespace id throws before the try, so it is not wrapped in
            // AzureServiceException and no semaphore or cancellation source is touched.
            if (string.IsNullOrWhiteSpace(testLocationId))
                throw new ArgumentNullException("testLocationId cannot be null");

            // Starts empty, so a location with no tests returns an empty list rather than null.
            List<Test> tests = new List<Test>();
            // Set only after all fifteen waits have completed, so an exception from the sync or
            // the technician lookup skips the release block.
            bool semaphoresTaken = false;

            try
            {
                // The source is stored under this method's name and removed by the same name in
                // finally; its token reaches the sync and the technician lookup, but not the
                // semaphore waits or the table queries below.
                CancellationTokenSource currentTokenSource = AddOrReplaceCancellationTokenSource(nameof(GetTechnicianTestsByTestLocationIdAsync));
                CancellationToken token = currentTokenSource.Token;
                
                // With dontSync false, the location's test data is synced for the signed-in user
                // before any read; with true, the reads see whatever the tables already hold.
                if (!dontSync)
                {
                    // Sync required data
                    await SyncTestDataByLocationAsync(AuthenticatedUserId, testLocationId, token);
                }
                
                // Fetched once and attached to every returned test, so each test reports the
                // signed-in technician whatever its own TechnicianId says.
                Technician userTechnician = await GetTechnicianWithCancellationAsync(AuthenticatedUserId, token);

                // LocalStore data sync
                await _testSemaphore.WaitAsync();
                // The semaphores are taken one after another in this fixed order, and none of
                // these waits takes the cancellation token, so the call waits until each one is
                // free.
                await _locationSemaphore.WaitAsync();

                // Besides the test and location tables, one semaphore is held for each related
                // table the loop may read, even for test types that none of the returned tests
                // use.
                await _baselineSemaphore.WaitAsync();
                await _pressureSemaphore.WaitAsync();
                await _testDataSetSemaphore.WaitAsync();
                await _title24DuctTestSemaphore.WaitAsync();
                await _title24BlowerTestSemaphore.WaitAsync();
                await _attmaBlowerTestSemaphore.WaitAsync();
                await _flowEPFanSemaphore.WaitAsync();
                await _flowEPRangeSemaphore.WaitAsync();
                await _iso9972BlowerTestSemaphore.WaitAsync();
                await _exhaustFanTestDataSetSemaphore.WaitAsync();
                await _resnet380BlowerTestSemaphore.WaitAsync();
                await _resnet380DuctTestSemaphore.WaitAsync();
                await _resnet380_2019BlowerTestSemaphore.WaitAsync();
                semaphoresTaken = true;

                // Selects every test whose TestLocationId equals the argument; the location is
                // then looked up once by id and the same instance is attached to each test.
                tests = await _testTable.Where(t => t.TestLocationId == testLocationId).ToListAsync().ConfigureAwait(false);
                TestLocation testLocation = await _locationTable.LookupAsync(testLocationId).ConfigureAwait(false);

                foreach (Test test in tests)
                {
                    test.TestLocation = testLocation;

                    // The ?? evaluates the awaited lookup only when the property is still null, so
                    // a test already carrying its AccuracyLevel skips the call; a null or empty id
                    // leaves the property as it is.
                    if (!string.IsNullOrEmpty(test.AccuracyLevelId))
                        test.AccuracyLevel = test.AccuracyLevel ?? await LookupAccuracyLevelAsync(test.AccuracyLevelId);

                    if (!string.IsNullOrEmpty(test.TestTypeId))
                        test.TestType = test.TestType ?? await LookupTestTypeAsync(test.TestTypeId);

                    test.Technician = userTechnician;

                    // A test without an Id gets only its location, accuracy level, type and
                    // technician, because every child query below filters on test.Id.
                    if (!string.IsNullOrEmpty(test.Id))
                    {
                        // Each collection is queried only while still null and is then set to an
                        // array, which is empty when no rows match.
                        test.BaselineTargets = test.BaselineTargets ?? (await _baselineTable.Where(b => b.TestId == test.Id).ToListAsync().ConfigureAwait(false)).ToArray();
                        test.PressureTargets = test.PressureTargets ?? (await _pressureTable.Where(p => p.TestId == test.Id).ToListAsync().ConfigureAwait(false)).ToArray();
                        test.TestDataSets = test.TestDataSets ?? (await _testDataSetTable.Where(t => t.TestId == test.Id).ToListAsync().ConfigureAwait(false)).ToArray();

                        // The null-conditional makes a missing TestType count as false, so exhaust
                        // fan data sets load only for types flagged IsExhaustFanTest.
                        if (test.TestType?.IsExhaustFanTest == true)
                            test.ExhaustFanTestDataSets = test.ExhaustFanTestDataSets ?? (await _exhaustFanTestDataSetTable.Where(t => t.TestId == test.Id).ToListAsync().ConfigureAwait(false)).ToArray();

                        // Find relevant test type data
                        Title24BlowerDoorTest t24BlowerData = null;
                        Title24DuctTest t24DuctData = null;
                        ATTMABlowerDoorTest attmaTestData = null;
                        FlowEPFan fanFlowEP = null;
                        ISO9972BlowerDoorTest iso9972TestData = null;
                        Resnet380BlowerDoorTest resnet380BDTestData = null;
                        Resnet380DuctTest resnet380DuctData = null;
                        Resnet380_2019BlowerDoorTest resnet380_2019BDTestData = null;

                        // Title 24 uses two tables: a building test reads the blower door table,
                        // any other Title 24 test reads the duct table. For example, a type with
                        // IsTitle24 and IsBuildingTest both true queries only
                        // _title24BlowerDoorTestTable, and if two rows share the TestId the first
                        // one returned is kept.
                        if (test.TestType?.IsTitle24 == true)
                        {
                            if (test.TestType.IsBuildingTest)
                            {
                                var t24BlowerTests = await _title24BlowerDoorTestTable.Where(a => a.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                                t24BlowerData = t24BlowerTests.FirstOrDefault<Title24BlowerDoorTest>();
                            }
                            else
                            {
                                var t24DuctTests = await _title24DuctTestTable.Where(a => a.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                                t24DuctData = t24DuctTests.FirstOrDefault<Title24DuctTest>();
                            }
                        }

                        // The ATTMA and ISO 9972 checks are separate ifs, so a type flagged for
                        // both loads both records.
                        if (test.TestType?.IsATTMA == true)
                        {
                            var attmaBDTests = await _attmaBlowerDoorTestTable.Where(a => a.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                            attmaTestData = attmaBDTests.FirstOrDefault<ATTMABlowerDoorTest>();
                        }

                        if (test.TestType?.IsISO9972 == true)
                        {
                            var iso9972BDTests = await _iso9972BlowerDoorTestTable.Where(a => a.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                            iso9972TestData = iso9972BDTests.FirstOrDefault<ISO9972BlowerDoorTest>();
                        }

                        // The Resnet checks read flags on the Test itself rather than on TestType,
                        // so they run even when TestType is null.
                        if (test.IsResnet380BlowerDoorTest)
                        {
                            var resnet380BDTests = await _resnet380BlowerDoorTestTable.Where(r => r.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                            resnet380BDTestData = resnet380BDTests.FirstOrDefault();
                        }

                        if (test.IsResnet380DuctTest)
                        {
                            var resnet380DuctTests = await _resnet380DuctTestTable.Where(r => r.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                            resnet380DuctData = resnet380DuctTests.FirstOrDefault();
                        }

                        if (test.IsResnet380_2019BlowerDoorTest)
                        {
                            var resnet380BDTests = await _resnet380_2019BlowerDoorTestTable.Where(r => r.TestId == test.Id).ToListAsync().ConfigureAwait(false);
                            resnet380_2019BDTestData = resnet380BDTests.FirstOrDefault();
                        }

                        // The fan is looked up by its own Id, not by TestId, and only the first
                        // match is kept.
                        if (!string.IsNullOrWhiteSpace(test.FlowEPFanId))
                        {
                            var flowEPFanMatches = await _flowEPFanTable.Where(a => a.Id == test.FlowEPFanId).ToListAsync().ConfigureAwait(false);
                            fanFlowEP = flowEPFanMatches.FirstOrDefault<FlowEPFan>();
                        }

                        // Update relevant test type properties
                        if (t24BlowerData != null)
                            test.Title24BlowerDoorTest = t24BlowerData;
                        // Each property is replaced only when a row was found, so a test that
                        // already holds such a record keeps it when the table has none.
                        if (t24DuctData != null)
                            test.Title24DuctTest = t24DuctData;
                        if (attmaTestData != null)
                            test.ATTMABlowerDoorTest = attmaTestData;
                        if (iso9972TestData != null)
                            test.ISO9972BlowerDoorTest = iso9972TestData;
                        if (resnet380BDTestData != null)
                            test.Resnet380BlowerDoorTest = resnet380BDTestData;
                        if (resnet380DuctData != null)
                            test.Resnet380DuctTest = resnet380DuctData;
                        if (resnet380_2019BDTestData != null)
                            test.Resnet380_2019BlowerDoorTest = resnet380_2019BDTestData;
                        
                        // The fan's FlowEPRanges are always replaced by the queried rows, possibly
                        // an empty array, before the fan is attached to the test.
                        if (fanFlowEP != null)
                        {
                            var rangeMatches = await _flowEPRangeTable.Where(r => r.FlowEPFanId == fanFlowEP.Id).ToListAsync().ConfigureAwait(false);
                            fanFlowEP.FlowEPRanges = rangeMatches.ToArray();
                            test.FlowEPFan = fanFlowEP;
                        }

                        // Reset test type data object for next iteration
                        t24BlowerData = null;
                        t24DuctData = null;
                        attmaTestData = null;
                        iso9972TestData = null;
                        resnet380BDTestData = null;
                        resnet380DuctData = null;
                        resnet380_2019BDTestData = null;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure inside the try, cancellation included, reaches the caller as an
                // AzureServiceException wrapping the original; the finally block still runs its
                // release and cleanup.
                throw new AzureServiceException(ex);
            }
            finally
            {
                // The semaphores are released only when this call took them. It takes them all
                // together before the first read, so an exception leaves either all or none held.
                if (semaphoresTaken)
                {
                    // A semaphore is released when its count is below one, that is, while it is
                    // held.
                    if (_testSemaphore.CurrentCount < 1) { _testSemaphore.Release(); }
                    if (_locationSemaphore.CurrentCount < 1) { _locationSemaphore.Release(); }
                    if (_baselineSemaphore.CurrentCount < 1) { _baselineSemaphore.Release(); }
                    if (_pressureSemaphore.CurrentCount < 1) { _pressureSemaphore.Release(); }
                    if (_testDataSetSemaphore.CurrentCount < 1) { _testDataSetSemaphore.Release(); }
                    if (_title24DuctTestSemaphore.CurrentCount < 1) { _title24DuctTestSemaphore.Release(); }
                    if (_title24BlowerTestSemaphore.CurrentCount < 1) { _title24BlowerTestSemaphore.Release(); }
                    if (_attmaBlowerTestSemaphore.CurrentCount < 1) { _attmaBlowerTestSemaphore.Release(); }
                    if (_flowEPFanSemaphore.CurrentCount < 1) { _flowEPFanSemaphore.Release(); }
                    if (_flowEPRangeSemaphore.CurrentCount < 1) { _flowEPRangeSemaphore.Release(); }
                    if (_iso9972BlowerTestSemaphore.CurrentCount < 1) { _iso9972BlowerTestSemaphore.Release(); }
                    if (_exhaustFanTestDataSetSemaphore.CurrentCount < 1) { _exhaustFanTestDataSetSemaphore.Release(); }
                    if (_resnet380BlowerTestSemaphore.CurrentCount < 1) { _resnet380BlowerTestSemaphore.Release(); }
                    if (_resnet380DuctTestSemaphore.CurrentCount < 1) { _resnet380DuctTestSemaphore.Release(); }
                    if (_resnet380_2019BlowerTestSemaphore.CurrentCount < 1) { _resnet380_2019BlowerTestSemaphore.Release(); }
                }

                _performanceTimer.Stop();
                // Removes the source by the same name it was registered under at the start.
                RemoveCancellationTokenSource(nameof(GetTechnicianTestsByTestLocationIdAsync));
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(GetTechnicianTestsByTestLocationIdAsync)} - TOTAL TIME: {_performanceTimer.ElapsedMilliseconds} ms.");
            }

            // Reached only when no exception escaped, so callers get either the filled list or an
            // AzureServiceException.
            return tests;
        }

        /// <summary>
        /// Finds the verified address match asynchronous.
        /// </summary>
        /// <returns>The verified address match asynchronous.</returns>
        /// <param name="verifiedAddress">Verified address.</param>
        /// <param name="suiteNumber">Suite number.</param>
        /// <param name="address2">Address2.</param>
        public async Task<TestLocation> FindVerifiedAddressMatchAsync(string verifiedAddress, string suiteNumber, string address2)
        {
            // A blank address returns null at once, before logging, the connection check or any
            // lock.
            if (string.IsNullOrWhiteSpace(verifiedAddress))
                return null;

            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindVerifiedAddressMatchAsync)}(verifiedAddress:{verifiedAddress}, suiteNumber:{suiteNumber}, address2:{address2}) - started");
            await CheckClientConnectionAsync(nameof(FindVerifiedAddressMatchAsync));
            // An unreachable service returns null without taking the location semaphore, so
            // callers get the same null as when nothing matches.
            if (!ServiceReachable) { return null; } // check status of service

            TestLocation location = null;

            // Taken before the try; finally releases it when its count is below one, so any
            // exception thrown inside still frees it.
            await _locationSemaphore.WaitAsync();

            try
            {
                CancellationTokenSource currentTokenSource = AddOrReplaceCancellationTokenSource(nameof(FindVerifiedAddressMatchAsync));

                // Without a technician for the signed-in user, no query runs and null is returned.
                Technician userTechnician = await GetTechnicianWithCancellationAsync(AuthenticatedUserId, currentTokenSource.Token);

                if (userTechnician != null)
                {
                    LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindVerifiedAddressMatchAsync)} - TestLocation table query started");
                    // Built on the table returned by GetTable and limited to the technician's
                    // SelsatoCompanyId, so locations of other companies never match.
                    IMobileServiceTableQuery<TestLocation> query = _rCloudClient.GetTable<TestLocation>().Where(l => l.VerifiedAddress == verifiedAddress && l.CompanyId == userTechnician.SelsatoCompanyId);

                    // A blank suite argument matches only a null or empty stored suite; otherwise
                    // both sides are lowercased, so "Apt 4B" matches a stored "apt 4b".
                    if (string.IsNullOrWhiteSpace(suiteNumber))
                        query = query.Where(l => l.SuiteNumber == null || l.SuiteNumber == "");
                    else
                        query = query.Where(l => l.SuiteNumber.ToLower() == suiteNumber.ToLower());

                    // Address2 follows the same rule: blank matches only null or empty, otherwise
                    // case-insensitive equality.
                    if (string.IsNullOrWhiteSpace(address2))
                        query = query.Where(l => l.Address2 == null || l.Address2 == "");
                    else
                        query = query.Where(l => l.Address2.ToLower() == address2.ToLower());

                    var matches = await query.ToListAsync().ConfigureAwait(false);
                    // Only the first match is returned; with none, location stays null.
                    location = matches.FirstOrDefault<TestLocation>();
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a cancelled technician lookup, is rethrown wrapped in
                // AzureServiceException after finally runs.
                throw new AzureServiceException(ex);
            }
            finally
            {
                if (_locationSemaphore.CurrentCount < 1)
                    _locationSemaphore.Release();

                RemoveCancellationTokenSource(nameof(FindVerifiedAddressMatchAsync));
            }

            // Logs Address1 of the match, or the word null when nothing was found.
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindVerifiedAddressMatchAsync)} - finished. Returning {(location != null ? location.Address1 : "null")}");
            return location;
        }

        /// <summary>
        /// Tests the match exists.
        /// </summary>
        /// <returns>The match exists.</returns>
        /// <param name="test">Test.</param>
        public async Task<bool> TestMatchExists(Test test)
        {
            // Returns true only when a server-side match is found; a cancelled PendingId search
            // returns null and so gives false.
            Test testMatch = null;

            // Rule 1: If the test has a PendingId, then use that as the primary means of discovering test matches
            // (because we don't expose the service's id field, which this PendingId field refers to.)
            if (!string.IsNullOrWhiteSpace(test.PendingId))
            {
                // Attempt to find a match via PendingId on the server
                testMatch = await FindTestMatchByPendingIdAsync(test);
            }
            else
            {
                // PendingId not found, attempt to find a match by examining all possible existing tests
                testMatch = await FindTestMatchAsync(test);
            }

            // In the else branch FindTestMatchAsync checks PendingId again, finds it blank and
            // runs the property match, so both branches end in a server lookup.
            return testMatch != null;
        }

        /// <summary>
        /// Finds the test match by pending identifier API asynchronous.
        /// </summary>
        /// <returns>The test match by pending identifier API asynchronous.</returns>
        /// <param name="pendingId">Pending identifier.</param>
        /// <param name="token">Token.</param>
        private async Task<Test> FindTestMatchByPendingIdApiAsync(string pendingId, CancellationToken token)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchByPendingIdApiAsync)}({pendingId}) - Starting");

            Test testMatch = null;

            // Sends a GET to the custom API route with pendingId as a query parameter and
            // deserialises the response into a Test; the token allows the request to be cancelled.
            testMatch = await _rCloudClient.InvokeApiAsync<Test>("RCloudQuery/FindTestMatchByPendingId", HttpMethod.Get,
                new Dictionary<string, string>() {
                    { "pendingId", pendingId }
                },
                token);

            // Logs the result through its string form, which is empty when no match came back.
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchByPendingIdApiAsync)}({pendingId}) - Returning {testMatch}");
            return testMatch;
        }

        /// <summary>
        /// FindTestMatchByPendingIdAsync
        /// Performs a match based on PendingId (if this test has it). 
        /// PendingId Matches are discovered on the SERVER (actual database).
        /// </summary>
        /// <returns>The test match by pending identifier async.</returns>
        /// <param name="test">Test.</param>
        private async Task<Test> FindTestMatchByPendingIdAsync(Test test)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchByPendingIdAsync)}() - Starting");

            Test testMatch = null;

            try
            {
                // The token comes from a source registered under this method's name and is removed
                // in finally whatever the outcome.
                CancellationTokenSource currentTokenSource = AddOrReplaceCancellationTokenSource(nameof(FindTestMatchByPendingIdAsync));
                testMatch = await FindTestMatchByPendingIdApiAsync(test.PendingId, currentTokenSource.Token).ConfigureAwait(false);
            }
            catch (OperationCanceledException e)
            {
                // Cancellation ends quietly: testMatch stays null and is returned after cleanup,
                // while any other failure is wrapped in AzureServiceException.
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchByPendingIdAsync)} - API call cancelled: {e.Message}");
            }
            catch (Exception e)
            {
                throw new AzureServiceException(e);
            }
            finally
            {
                RemoveCancellationTokenSource(nameof(FindTestMatchByPendingIdAsync));
            }

            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchByPendingIdAsync)}() - Returning {testMatch}");
            return testMatch;
        }

        /// <summary>
        /// FindTestByIdApiAsync
        /// Finds a test based on exact Id. Test Id matches are discovered on the SERVER (actual database).
        /// </summary>
        /// <returns>The test by identifier API asynchronous.</returns>
        /// <param name="id">Identifier.</param>
        /// <param name="token">Token.</param>
        private async Task<Test> FindTestByIdApiAsync(string id, CancellationToken token)
        {
            // A GET to the FindTestById route with id as a query parameter; the property matcher
            // treats a null result as "not found".
            return await _rCloudClient.InvokeApiAsync<Test>("RCloudQuery/FindTestById", HttpMethod.Get,
                new Dictionary<string, string>() {
                    { "id", id }
                },
                token);
        }

        /// <summary>
        /// FindTestByLocationNameApiAsync
        /// Finds tests having a specific LocationName on the SERVER (actual database).
        /// </summary>
        /// <returns>The test by location name API asynchronous.</returns>
        /// <param name="locationName">Location name.</param>
        /// <param name="token">Token.</param>
        private async Task<List<Test>> FindTestByLocationNameApiAsync(string locationName, CancellationToken token)
        {
            // Returns the server's list for that LocationName; the caller treats a null list and
            // an empty one alike.
            return await _rCloudClient.InvokeApiAsync<List<Test>>("RCloudQuery/FindTestsByLocationName", HttpMethod.Get,
                new Dictionary<string, string>() {
                    { "locationName", locationName }
                },
                token);
        }

        /// <summary>
        /// FindTestByPropertyMatchAsync
        /// Finds a test based on exact test property matches. Testmatches are discovered on the SERVER.
        /// This method is called if there is no PendingId available for the test.
        /// </summary>
        /// <returns>The test by property match async.</returns>
        /// <param name="test">Test.</param>
        private async Task<Test> FindTestByPropertyMatchAsync(Test test)
        {
            // Checked before the semaphore is taken, so a null test throws without locking or
            // wrapping.
            if (test == null)
                throw new ArgumentNullException(nameof(test));

            Test testMatch = null;

            // Held across every server call below and released in finally.
            await _testSemaphore.WaitAsync();
            try
            {
                CancellationTokenSource currentTokenSource = AddOrReplaceCancellationTokenSource(nameof(FindTestByPropertyMatchAsync));
                CancellationToken token = currentTokenSource.Token;

                // If this test has an Id, return a test that has the exact Id
                if (!string.IsNullOrEmpty(test.Id))
                {
                    // With a non-empty Id an exact server lookup is tried first; a null answer
                    // falls through to the location-name search.
                    testMatch = await FindTestByIdApiAsync(test.Id, token).ConfigureAwait(false);
                }

                // If an associated test was not found for this Id, attempt to find possible match
                if (testMatch == null)
                {
                    // Find tests having the same LocationName
                    List<Test> potentialMatches = await FindTestByLocationNameApiAsync(test.LocationName, token).ConfigureAwait(false);

                    // A null or empty list leaves testMatch null. Otherwise a candidate must equal
                    // the test on every listed property with ==, while the two date fields compare
                    // only calendar days: TestDate 09:15 and 16:40 on the same day give a Date
                    // difference of 0 seconds and pass, but a different AchResult rejects the
                    // candidate.
                    if (potentialMatches != null && potentialMatches.Count > 0)
                    {
                        // Next, narrow down tests to those that match most properties of this test
                        var matches = potentialMatches.Where(t => 
                            t.AccuracyAdjustmentFactor == test.AccuracyAdjustmentFactor &&
                            t.AccuracyLevelId == test.AccuracyLevelId &&
                            t.AchResult == test.AchResult && 
                            t.AdjustedFlowResult == test.AdjustedFlowResult &&
                            t.AppVersion == test.AppVersion && 
                            t.BlowerDoorLocation == test.BlowerDoorLocation && 
                            t.CalculatedInterceptResult == test.CalculatedInterceptResult &&
                            t.CalculatedSlopeResult == test.CalculatedSlopeResult &&
                            t.CompanyId == test.CompanyId && 
                            t.Conditions == test.Conditions && 
                            t.CorrectedFlowResult == test.CorrectedFlowResult && 
                            t.CorrelationResult == test.CorrelationResult && 
                            t.Elevation == test.Elevation &&
                            t.FanModel == test.FanModel &&
                            t.FlowEPFanId == test.FlowEPFanId &&
                            t.FanRanges == test.FanRanges && 
                            t.FanSerial == test.FanSerial && 
                            t.FlowRefPressure == test.FlowRefPressure && 
                            ((t.GaugeCalibrationDate.Date - test.GaugeCalibrationDate.Date).TotalDays == 0) &&
                            t.GaugeFirmwareVersion == test.GaugeFirmwareVersion &&
                            t.GaugeModel == test.GaugeModel &&
                            t.GaugeSerial == test.GaugeSerial &&
                            t.GpsLat == test.GpsLat && 
                            t.GpsLon == test.GpsLon &&
                            t.GpsReportedAccuracy == test.GpsReportedAccuracy &&
                            t.GpsVerified == test.GpsVerified && 
                            t.HasPictures == test.HasPictures && 
                            t.InducedPressureResult == test.InducedPressureResult &&
                            t.InsideTempF == test.InsideTempF &&
                            t.NominalFlowResult == test.NominalFlowResult && 
                            t.Notes == test.Notes && 
                            t.OutsideTempF == test.OutsideTempF && 
                            t.PercentUncertainty == test.PercentUncertainty && 
                            t.Picture == test.Picture && 
                            t.PostTestInsideTempF == test.PostTestInsideTempF &&
                            t.PostTestOutsideTempF == test.PostTestOutsideTempF &&
                            t.PressurizationType == test.PressurizationType && 
                            t.ResultComplaint == test.ResultComplaint && 
                            t.SquareFootage == test.SquareFootage && 
                            t.StandardDeviation == test.StandardDeviation &&
                            t.TechnicianId == test.TechnicianId && 
                            ((t.TestDate.Date - test.TestDate.Date).TotalSeconds == 0) &&
                            t.TestLocationId == test.TestLocationId && 
                            t.TestTypeId == test.TestTypeId && 
                            t.TimeAverageSeconds == test.TimeAverageSeconds && 
                            t.WindSpeedMph == test.WindSpeedMph).ToList();

                        // When several candidates pass, the first in the order the server returned
                        // them is used.
                        if (matches.Count > 0)
                        {
                            testMatch = matches[0];
                        }
                    }
                }
                else
                {
                    // Reached when the first Id lookup found a test: the same Id is fetched a
                    // second time and that second result is returned.
                    testMatch = await FindTestByIdApiAsync(test.Id, token).ConfigureAwait(false);
                }
            }
            catch (OperationCanceledException oce)
            {
                // Cancellation is swallowed, so the method returns the value from the last lookup
                // that completed, possibly null.
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestByPropertyMatchAsync)} - Cancellation requested: {oce.Message}");
            }
            catch (Exception ex)
            {
                // Other failures reach the caller as AzureServiceException after finally releases
                // the semaphore.
                throw new AzureServiceException(ex);
            }
            finally
            {
                if (_testSemaphore.CurrentCount < 1) { _testSemaphore.Release(); }
                RemoveCancellationTokenSource(nameof(FindTestByPropertyMatchAsync));
            }

            return testMatch;
        }

        /// <summary>
        /// FindTestMatchAsync
        /// Finds an exact match (by checking PendingId if applicable, otherwise Id and all test properties).
        /// This method wraps a test matching routine by attempting to find a test by PendingId
        /// if provided for this test, and otherwise checking by properties.
        /// </summary>
        /// <returns>The test match async.</returns>
        /// <param name="test">Test.</param>
        public async Task<Test> FindTestMatchAsync(Test test)
        {
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchAsync)}({test}) - Starting");

            // Rule 1: If the test has a PendingId, then use that as the primary means of discovering test matches
            // (because we don't expose the service's id field, which this PendingId field refers to.)
            Test testMatch = null;
            // A non-blank PendingId goes to the single server lookup; otherwise the
            // Id-then-properties search runs, here called directly rather than through
            // TestMatchExists.
            if (!string.IsNullOrWhiteSpace(test.PendingId))
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchAsync)} - test has valid PendingId. Calling FindTestMatchByPendingIdAsync...");
                // Attempt to find a match via PendingId on the server
                testMatch = await FindTestMatchByPendingIdAsync(test);
            }
            else
            {
                LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchAsync)} - test DOESN'T HAVE valid PendingId. Calling FindTestByPropertyMatchAsync...");
                // PendingId not found, attempt to find a match by examining all possible existing tests
                testMatch = await FindTestByPropertyMatchAsync(test);
            }

            // The returned test is null when neither search found a match or a search was
            // cancelled.
            LogDebugMessage($"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindTestMatchAsync)} - Returning {testMatch}");
            return testMatch;
        }
    }
}
