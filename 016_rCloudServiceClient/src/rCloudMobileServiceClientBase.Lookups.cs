/*
 * Reads records from the local offline tables of an Azure Mobile Services client, with each table
 * guarded by its own SemaphoreSlim that is held only for the query. Several lookups first sync
 * with the backend, using a cancellation source that is registered under the method's name before
 * the sync and removed afterwards. LookupTestAsync builds a complete test by calling the other
 * lookups and querying child tables while it holds the test semaphore. The private fan search
 * calls a custom API, maps a matching result to a FlowEPFan, stamps local technician data on it,
 * and inserts it locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Linq.Expressions;
using System.Threading.Tasks;

using Microsoft.WindowsAzure.MobileServices;
using Microsoft.WindowsAzure.MobileServices.Sync;
using Microsoft.WindowsAzure.MobileServices.SQLiteStore;

using Newtonsoft.Json.Linq;

using RalraRio.DTO;
using RalraRio.Enums;
using RalraRio;

using rCloudServiceClient.DataModel;
using rCloudServiceClient.Utils;

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable
    {
        /// <summary>
        /// Searches Excalibur data in the vault for a FlowEPFan matching the given serial number
        /// Adds the fan and all its ranges to database if found
        /// Returns retrieved fan, if any
        /// </summary>
        /// <param name="serialNumber">fan serial number</param>
        /// <param name="selsatoFanId">selsato's model string id</param>
        /// <param name="token">cancellation token</param>
        /// <param name="dontSync">true to prevent calling SyncAsync() vs pushing only</param>
        private async Task<FlowEPFan> FindAndInsertExcaliburDataForSerialNumberAsync(string serialNumber, int selsatoFanId, CancellationToken token, bool dontSync)
        {
            // Logs every argument on entry, so the matching "Finished" message at the end can be
            // paired with this call in a debug trace.
            LogDebugMessage($@"{nameof(rCloudMobileServiceClientBase)}.{nameof(FindAndInsertExcaliburDataForSerialNumberAsync)}" +
                $@"(serialNumber:{serialNumber}, selsatoFanId:{selsatoFanId}, dontSync:{dontSync})");

            // Stays null unless the service returns a usable match, and it is the only value ever
            // returned.
            FlowEPFan resultFlowEPFan = null;

            // The request carries both the serial number and the firmware model id, and the
            // reply's model id is checked against the same value below.
            GetFlowEPForFanDTO searchDTO = new GetFlowEPForFanDTO
            {
                SerialNumber = serialNumber,
                FirmwareModelId = selsatoFanId
            };

            WebApiResult<GetFlowEPForFanResultDTO> webApiResult = null;
            JToken jsonResult = null;
            // The DTO is turned into a JObject because InvokeApiAsync takes its body as a JSON
            // token.
            JObject searchJson = JObject.FromObject(searchDTO);

            try
            {
                // The token is passed to the API call, so a cancellation here surfaces as an
                // OperationCanceledException and is handled by the first catch below.
                jsonResult = await _rCloudClient.InvokeApiAsync(FindExcaliburDataForSerialApiRoute, searchJson, token);

                // A null reply is treated like a serial number that was not found: nothing is
                // inserted and null is returned.
                if (jsonResult != null)
                {
                    try
                    {
                        // A reply that cannot be read as WebApiResult is logged and treated as no
                        // match instead of failing the whole search.
                        webApiResult = jsonResult.ToObject<WebApiResult<GetFlowEPForFanResultDTO>>();
                    }
                    catch (Exception ex)
                    {
                        LogDebugMessage(ex.Message);
                        webApiResult = null;
                    }

                    // The fan is accepted only if all four hold: the reply parsed, the result is
                    // Success, there is no ResultMessage, and the DTO's FirmwareModelId equals
                    // selsatoFanId. For example, a Success reply whose message is non-empty, or
                    // whose model id is 7 when 5 was asked for, yields null.
                    if (webApiResult != null &&
                        webApiResult.Result == WebApiResultEnum.Success &&
                        string.IsNullOrEmpty(webApiResult.ResultMessage) &&
                        webApiResult.DTO.FirmwareModelId == selsatoFanId)
                    {
                        // The conversion builds the fan model together with its FlowEPRanges, and
                        // the loops below then adjust them.
                        resultFlowEPFan = ConversionHelpers.GetFlowEPForFanResultDTOToModel(webApiResult.DTO);
                    }
                }

                if (resultFlowEPFan != null) // it's ok if the serial number is not found in the excalibur vault
                {
                    // kind of a hack, local technician is needed to support offline testing
                    Technician technician = await GetTechnicianWithCancellationAsync(AuthenticatedUserId, token);
                    // With no local technician record, the fan and its ranges keep whatever
                    // TechnicianId and SelsatoCompanyId the service mapping produced.
                    if (technician != null)
                    {
                        resultFlowEPFan.TechnicianId = technician.Id;
                        resultFlowEPFan.SelsatoCompanyId = technician.SelsatoCompanyId;
                    }

                    // the service doesn't remember our serialnumber, so this will cause it to be persisted when we
                    // insert the fan into the database, making future searches easier.
                    resultFlowEPFan.SerialNumber = serialNumber;

                    // The ranges get the technician's Id but not the company id, so only
                    // TechnicianId changes on each range.
                    if (technician != null)
                    {
                        foreach (FlowEPRange range in resultFlowEPFan.FlowEPRanges)
                        {
                            range.TechnicianId = technician.Id;
                        }
                    }

                    // dontSync is passed unchanged to both the duplicate check and the insert, so
                    // one flag decides whether both only push or also sync.
                    LogDebugMessage($@"rCloudMobileServiceClientBase.FindAndInsertExcaliburDataForSerialNumberAsync - Checking for unused duplicates.");
                    // remove copies with the same certificate number but which have no test references
                    await CheckDeleteFlowEPFanCopiesAsync(resultFlowEPFan, dontSync);

                    LogDebugMessage($@"rCloudMobileServiceClientBase.FindAndInsertExcaliburDataForSerialNumberAsync - Inserting Excalibur data.");
                    // The insert runs only after the technician and serial number have been
                    // stamped, so the stored row carries those values.
                    await InsertFlowEPFanAsync(resultFlowEPFan, dontSync);
                }
            }
            catch (OperationCanceledException ex)
            {
                // A cancellation is logged and not rethrown, and the method returns whatever was
                // built so far. If cancellation comes during the insert, the mapped fan can still
                // be returned.
                LogDebugMessage($@"rCloudMobileServiceClientBase.FindAndInsertExcaliburDataForSerialNumberAsync - API call cancelled: {ex.Message}");
            }
            catch (Exception ex)
            {
                LogDebugMessage($@"rCloudMobileServiceClientBase.FindAndInsertExcaliburDataForSerialNumberAsync - EXCEPTION: {ex.Message}");
                // Any other failure, including failures from the technician lookup or the insert,
                // is wrapped in AzureServiceException, so callers see one exception type.
                throw new AzureServiceException(ex);
            }

            // "null" is logged as text when there is no fan, which keeps the finishing message
            // readable.
            var cn = resultFlowEPFan != null ? resultFlowEPFan.CertificateNumber : "null";
            LogDebugMessage($@"rCloudMobileServiceClientBase.FindAndInsertExcaliburDataForSerialNumberAsync - Finished. Returning {cn}.");
            return resultFlowEPFan;
        }

        /// <summary>
        /// look only in local database
        /// </summary>
        /// <param name="accuracyLevelId"></param>
        /// <returns></returns>
        public async Task<AccuracyLevel> LookupAccuracyLevelAsync(string accuracyLevelId)
        {
            // Both null and "" are rejected with ArgumentNullException before any semaphore is
            // taken.
            if (string.IsNullOrEmpty(accuracyLevelId))
            {
                throw new ArgumentNullException(nameof(accuracyLevelId));
            }

            AccuracyLevel accLevel = null;

            // WaitAsync is given no token, so the caller waits as long as another holder keeps the
            // accuracy table.
            await _accuracySemaphore.WaitAsync();
            try
            {
                accLevel = await _accuracyTable.LookupAsync(accuracyLevelId).ConfigureAwait(false);
            }
            finally
            {
                // The release happens only while CurrentCount is below one, that is while the slot
                // is taken. With a count of one or more, the release is skipped.
                if (_accuracySemaphore.CurrentCount < 1)
                {
                    _accuracySemaphore.Release();
                }
            }
            // Returns null when no row has the id, because the table lookup's result is passed
            // through unchanged.
            return accLevel;
        }

        /// <summary>
        /// sync with the Azure backend unless dontSync is set, then look up the local copy.
        /// </summary>
        /// <param name="technicianId"></param>
        /// <returns></returns>
        public async Task<Technician> LookupTechnicianAsync(string technicianId, bool dontSync = false)
        {
            if (string.IsNullOrEmpty(technicianId))
            {
                throw new ArgumentNullException(nameof(technicianId));
            }

            // caching technician lookup so that logged-in technician can continue even when service is unavailable
            if (_cachedTechnician?.Id == technicianId)
            {
                // A cache hit returns before any sync, even when dontSync is false, so the
                // logged-in technician stays available while offline.
                return _cachedTechnician;
            }

            Technician technician = null;

            // The sync is for AuthenticatedUserId, not for technicianId, so looking up a different
            // technician refreshes only the authenticated user's data.
            if (!dontSync)
            {
                try
                {
                    // Each call replaces any source already registered under this method name, so
                    // a newer lookup takes over that name's entry.
                    CancellationTokenSource cts = AddOrReplaceCancellationTokenSource(nameof(LookupTechnicianAsync));
                    await SyncTechnicianAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally
                {
                    // The source is removed in finally, so a failed or cancelled sync still clears
                    // its entry. The exception itself goes to the caller.
                    RemoveCancellationTokenSource(nameof(LookupTechnicianAsync));
                }
            }

            // The local lookup runs after the sync, so when sync is on it reads the freshly pulled
            // row.
            await _technicianSemaphore.WaitAsync();
            try
            {
                technician = await _technicianTable.LookupAsync(technicianId).ConfigureAwait(false);
            }
            finally
            {
                if (_technicianSemaphore.CurrentCount < 1)
                {
                    _technicianSemaphore.Release();
                }
            }
            // Returns null when the technician is not in the local table. The result is not stored
            // in _cachedTechnician here.
            return technician;
        }

        /// <summary>
        /// sync with the Azure backend unless dontSync is set, then look up the local copy.
        /// </summary>
        /// <param name="testId"></param>
        /// <returns></returns>
        public async Task<Test> LookupTestAsync(string testId, bool dontSync = false)
        {
            // Throws before any sync or semaphore, so an empty id never reaches the backend.
            if (string.IsNullOrEmpty(testId))
            {
                throw new ArgumentNullException(nameof(testId));
            }

            Test test = null;
            // Each semaphore is added right after it is acquired, so the finally block releases
            // exactly the ones this call holds. Nested lookups take and release their own
            // semaphores.
            List<SemaphoreSlim> taken = new List<SemaphoreSlim>();

            // Only the given test's data is synced, not the whole table.
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cts = AddOrReplaceCancellationTokenSource(nameof(LookupTestAsync));
                    await SyncTestDataByIdAsync(AuthenticatedUserId, testId, cts.Token).ConfigureAwait(false);
                }
                finally
                {
                    RemoveCancellationTokenSource(nameof(LookupTestAsync));
                }
            }

            try
            {
                // The wait sits inside the try, so if it throws before the Add, the finally has
                // nothing to release.
                await _testSemaphore.WaitAsync();
                taken.Add(_testSemaphore);

                // If no row has testId, test is null, the next line throws, and the catch logs it,
                // so the method returns null.
                test = await _testTable.LookupAsync(testId).ConfigureAwait(false);

                // load all navigation data into memory
                if (!string.IsNullOrEmpty(test.TestLocationId))
                {
                    // Each navigation property is filled only when it is null and its foreign key
                    // is set. Nested lookups pass dontSync true because this method has already
                    // synced.
                    test.TestLocation = test.TestLocation ?? await LookupTestLocationAsync(test.TestLocationId, dontSync: true);
                }
                if (!string.IsNullOrEmpty(test.AccuracyLevelId))
                {
                    test.AccuracyLevel = test.AccuracyLevel ?? await LookupAccuracyLevelAsync(test.AccuracyLevelId);
                }
                if (!string.IsNullOrEmpty(test.TestTypeId))
                {
                    test.TestType = test.TestType ?? await LookupTestTypeAsync(test.TestTypeId);
                }
                if (!string.IsNullOrEmpty(test.TechnicianId))
                {
                    // The technician lookup can return _cachedTechnician when the ids match.
                    test.Technician = test.Technician ?? await LookupTechnicianAsync(test.TechnicianId, dontSync: true);
                }
                if (!string.IsNullOrEmpty(test.FlowEPFanId))
                {
                    // The fan lookup also loads the fan's FlowEPRanges.
                    test.FlowEPFan = test.FlowEPFan ?? await LookupFlowEPFanAsync(test.FlowEPFanId);
                }

                // The child collections are queried only when they are null, and each query is
                // materialised with ToListAsync and then ToArray.
                if (!string.IsNullOrEmpty(test.Id))
                {
                    await _baselineSemaphore.WaitAsync();
                    taken.Add(_baselineSemaphore);
                    test.BaselineTargets = test.BaselineTargets ?? (await _baselineTable.Where(b => (b.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).ToArray();
                    await _pressureSemaphore.WaitAsync();
                    taken.Add(_pressureSemaphore);
                    test.PressureTargets = test.PressureTargets ?? (await _pressureTable.Where(p => (p.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).ToArray();
                    await _testDataSetSemaphore.WaitAsync();
                    taken.Add(_testDataSetSemaphore);
                    test.TestDataSets = test.TestDataSets ?? (await _testDataSetTable.Where(p => (p.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).ToArray();

                    // TestType must be loaded here. If TestTypeId was empty, TestType is null, the
                    // access throws, the catch logs it, and the remaining children stay unloaded.
                    if (test.TestType.IsExhaustFanTest)
                    {
                        await _exhaustFanTestDataSetSemaphore.WaitAsync();
                        taken.Add(_exhaustFanTestDataSetSemaphore);
                        test.ExhaustFanTestDataSets = test.ExhaustFanTestDataSets ?? (await _exhaustFanTestDataSetTable.Where(t => t.TestId == testId).ToListAsync().ConfigureAwait(false)).ToArray();
                    }

                    // The first flag that is true wins, so at most one standard-specific record is
                    // attached. Title24 splits into duct and blower door tests, and a test type
                    // with none of these flags gets none.
                    if (test.TestType.IsTitle24)
                    {
                        if (test.TestType.IsDuctTest)
                        {
                            await _title24DuctTestSemaphore.WaitAsync();
                            taken.Add(_title24DuctTestSemaphore);
                            // Takes the first matching row, or null when there is none. A null
                            // result leaves any existing Title24DuctTest unchanged.
                            var ductTest = (await _title24DuctTestTable.Where(a => (a.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                            if (ductTest != null)
                            {
                                test.Title24DuctTest = ductTest;
                            }
                        }
                        else
                        {
                            await _title24BlowerTestSemaphore.WaitAsync();
                            taken.Add(_title24BlowerTestSemaphore);
                            var blowerTest = (await _title24BlowerDoorTestTable.Where(a => (a.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                            if (blowerTest != null)
                            {
                                test.Title24BlowerDoorTest = blowerTest;
                            }
                        }
                    }
                    else if (test.TestType.IsATTMA)
                    {
                        // ATTMA is checked only when the type is not Title24.
                        await _attmaBlowerTestSemaphore.WaitAsync();
                        taken.Add(_attmaBlowerTestSemaphore);
                        var attmaTest = (await _attmaBlowerDoorTestTable.Where(a => (a.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                        if (attmaTest != null)
                        {
                            test.ATTMABlowerDoorTest = attmaTest;
                        }
                    }
                    else if (test.TestType.IsISO9972)
                    {
                        await _iso9972BlowerTestSemaphore.WaitAsync();
                        taken.Add(_iso9972BlowerTestSemaphore);
                        var iso9972Test = (await _iso9972BlowerDoorTestTable.Where(a => (a.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                        if (iso9972Test != null)
                        {
                            test.ISO9972BlowerDoorTest = iso9972Test;
                        }
                    }
                    else if (test.TestType.IsRESNET380BlowerDoor)
                    {
                        // The 2013 RESNET 380 flags are checked before the 2019 blower door flag.
                        await _resnet380BlowerTestSemaphore.WaitAsync();
                        taken.Add(_resnet380BlowerTestSemaphore);
                        var resnet380Test = (await _resnet380BlowerDoorTestTable.Where(r => (r.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                        if (resnet380Test != null)
                        {
                            test.Resnet380BlowerDoorTest = resnet380Test;
                        }
                    }
                    else if (test.TestType.IsRESNET380DuctTest)
                    {
                        await _resnet380DuctTestSemaphore.WaitAsync();
                        taken.Add(_resnet380DuctTestSemaphore);

                        var resnet380Test = (await _resnet380DuctTestTable.Where(r => (r.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                        if (resnet380Test != null)
                        {
                            test.Resnet380DuctTest = resnet380Test;
                        }
                    }
                    else if (test.TestType.IsRESNET380_2019BlowerDoor)
                    {
                        await _resnet380_2019BlowerTestSemaphore.WaitAsync();
                        taken.Add(_resnet380_2019BlowerTestSemaphore);
                        var resnet380_2019Test = (await _resnet380_2019BlowerDoorTestTable.Where(r => (r.TestId == test.Id)).ToListAsync().ConfigureAwait(false)).FirstOrDefault();
                        if (resnet380_2019Test != null)
                        {
                            test.Resnet380_2019BlowerDoorTest = resnet380_2019Test;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, including failures from the nested
                // lookups, so callers get null or a partly loaded test instead of an exception.
                LogDebugMessage($@"rCloudMobileServiceClientBase.LookupTestAsync - Exception caught: {ex.Message}");
            }
            finally
            {
                // Each semaphore is released only if this call took it. Semaphores never
                // taken on this path are skipped.
                foreach (var semaphore in taken) semaphore.Release();
            }

            // Returned after the finally block has released all semaphores this call took.
            return test;
        }

        /// <summary>
        /// sync with the Azure backend unless dontSync is set, then look up the local copy.
        /// </summary>
        /// <param name="testLocationId"></param>
        /// <returns></returns>
        public async Task<TestLocation> LookupTestLocationAsync(string testLocationId, bool dontSync = false)
        {
            if (string.IsNullOrEmpty(testLocationId))
            {
                throw new ArgumentNullException(nameof(testLocationId));
            }

            TestLocation testlocn = null;

            // Syncs every test location for AuthenticatedUserId, not only testLocationId.
            if (!dontSync)
            {
                try
                {
                    CancellationTokenSource cts = AddOrReplaceCancellationTokenSource(nameof(LookupTestLocationAsync));
                    await SyncTestLocationsAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally
                {
                    RemoveCancellationTokenSource(nameof(LookupTestLocationAsync));
                }
            }

            // The semaphore is taken only after the sync has finished, so the sync does not hold
            // up other location reads.
            await _locationSemaphore.WaitAsync();
            try
            {
                testlocn = await _locationTable.LookupAsync(testLocationId).ConfigureAwait(false);
            }
            finally
            {
                // Released only while the count shows the slot as taken, as in the other lookups.
                if (_locationSemaphore.CurrentCount < 1)
                {
                    _locationSemaphore.Release();
                }
            }

            return testlocn;
        }

        /// <summary>
        /// look only in local database
        /// </summary>
        /// <param name="testTypeId"></param>
        /// <returns></returns>
        public async Task<TestType> LookupTestTypeAsync(string testTypeId)
        {
            // This lookup does not sync: test types are read only from the local store.
            if (string.IsNullOrEmpty(testTypeId))
            {
                throw new ArgumentNullException(nameof(testTypeId));
            }

            TestType testtype = null;

            // The wait has no timeout or token.
            await _testTypeSemaphore.WaitAsync();
            try
            {
                testtype = await _testTypeTable.LookupAsync(testTypeId).ConfigureAwait(false);
            }
            finally
            {
                if (_testTypeSemaphore.CurrentCount < 1)
                {
                    _testTypeSemaphore.Release();
                }
            }

            return testtype;
        }

        /// <summary>
        /// look only in local database
        /// </summary>
        /// <param name="standardsAuthorityId"></param>
        /// <returns></returns>
        public async Task<StandardsAuthority> LookupStandardsAuthorityAsync(string standardsAuthorityId)
        {
            // Standards authorities are also read only from the local store.
            if (string.IsNullOrEmpty(standardsAuthorityId))
            {
                throw new ArgumentNullException(nameof(standardsAuthorityId));
            }

            StandardsAuthority stndAuthority = null;

            // The semaphore covers only the single LookupAsync call.
            await _standardsAuthoritySemaphore.WaitAsync();
            try
            {
                stndAuthority = await _standardsAuthorityTable.LookupAsync(standardsAuthorityId).ConfigureAwait(false);
            }
            finally
            {
                if (_standardsAuthoritySemaphore.CurrentCount < 1)
                {
                    _standardsAuthoritySemaphore.Release();
                }
            }

            return stndAuthority;
        }

        /// <summary>
        /// return FlowEPFan identified by id in local database, including FlowEPRanges.
        /// </summary>
        /// <param name="flowEPFanId">FlowEPFan guid</param>
        public async Task<FlowEPFan> LookupFlowEPFanAsync(string flowEPFanId)
        {
            // An empty id is rejected before either semaphore is taken.
            if (string.IsNullOrEmpty(flowEPFanId))
            {
                throw new ArgumentNullException(nameof(flowEPFanId));
            }

            List<FlowEPRange> ranges = null;

            // The fan semaphore is always taken before the range semaphore, so callers that use
            // the same order cannot block each other in a cycle.
            await _flowEPFanSemaphore.WaitAsync();
            await _flowEPRangeSemaphore.WaitAsync();
            FlowEPFan fan;
            try
            {
                fan = await _flowEPFanTable.LookupAsync(flowEPFanId).ConfigureAwait(false);

                // The ranges are queried by flowEPFanId even when no fan row exists. In that case
                // the list is simply discarded.
                ranges = await _flowEPRangeTable.Where(r => r.FlowEPFanId == flowEPFanId).ToListAsync().ConfigureAwait(false);
            }
            finally
            {
                // Both semaphores are released in finally, so a failed query does not leave either
                // one held.
                if (_flowEPFanSemaphore.CurrentCount < 1)
                {
                    _flowEPFanSemaphore.Release();
                }
                if (_flowEPRangeSemaphore.CurrentCount < 1)
                {
                    _flowEPRangeSemaphore.Release();
                }
            }

            // ToListAsync returns an empty list rather than null when there are no matches, so a
            // found fan gets an empty FlowEPRanges array rather than keeping its old value.
            if (fan != null && ranges != null)
            {
                fan.FlowEPRanges = ranges.ToArray();
            }

            // Null when the fan is not stored locally.
            return fan;
        }
    }
}
