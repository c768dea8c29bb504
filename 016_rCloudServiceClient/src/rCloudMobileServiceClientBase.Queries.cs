using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.WindowsAzure.MobileServices;
using rCloudServiceClient.DataModel;
using System.Net.Http;
using System.Net.Http.Headers;
using CommonCalcApp;
using DM32SDKBase;
using System.Collections;
using rCloudServiceClient.Utils;
using System.ComponentModel.DataAnnotations;
using PelneVia.Enums;

#if !DEBUG
#endif

namespace rCloudServiceClient
{
    public partial class rCloudMobileServiceClientBase : IRcloudMobileServiceClient, IDisposable {

        public async Task<Technician> GetTechnicianAsync(string accountId) {
            Technician tech = null;
            if (_cachedTechnician?.SelsatoAccountId == accountId) {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianAsync - Using cached technician");
                return _cachedTechnician;
            }
            try {
                var cts = AddOrReplaceCancellationTokenSource("GetTechnicianAsync");
                tech = await GetTechnicianWithCancellationAsync(accountId, cts.Token);
            } catch (OperationCanceledException oce) {
                LogDebugMessage($"rCloudMobileServiceClientBase.GetTechnicianAsync - Cancelled: {oce.Message} ");
            } finally {
                RemoveCancellationTokenSource("GetTechnicianAsync");
            }
            return tech;
        }

        private async Task<Technician> GetTechnicianWithCancellationAsync(string accountId, CancellationToken token) {
            if (string.IsNullOrEmpty(accountId)) {
                return null;
            }
            if (_cachedTechnician?.SelsatoAccountId == accountId) {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianWithCancellationAsync - Using cached technician");
                return _cachedTechnician;
            }
            Technician tech = null;
            if (_technicianTable == null && !token.IsCancellationRequested) {
                await GetTechnicianDataAsync(token);
            }
            if (_technicianTable != null) {
                await _technicianSemaphore.WaitAsync();
                try {
                    var technicians = await _technicianTable.Where(t => t.SelsatoAccountId == accountId).ToListAsync().ConfigureAwait(false);
                    tech =  technicians.FirstOrDefault();
                    _cachedTechnician = tech;
                } catch (Exception ex) {
                    throw new AzureServiceException(ex);
                }
                finally {
                    if (_technicianSemaphore.CurrentCount < 1) {
                        _technicianSemaphore.Release();
                    }
                }
            }
            return tech;
        }
        
        private async Task<List<TestLocation>> GetTechnicianTestLocationsApiAsync(string technicianId, CancellationToken token) {
            var ret = new List<TestLocation>();
            var queryParams = new Dictionary<string, string> {
                {"technicianId", technicianId}
            };
            return await _rCloudClient.InvokeApiAsync<List<TestLocation>>("GetTechnicianLocations", HttpMethod.Get, queryParams, token);
        }

        public async Task<List<TestLocationStats>> GetUserTestLocationStatsAsync() {
            LogDebugMessage("rCloudMobileServiceClientBase.GetUserTestLocationStatsAsync()");
            if (string.IsNullOrEmpty(AuthenticatedUserId)) {
                throw new InvalidOperationException("AuthenticatedUserId cannot be null or empty");
            }

            var ret = new List<TestLocationStats>();
            await _testSemaphore.WaitAsync();
            try {
                var token = AddOrReplaceCancellationTokenSource("GetUserTestLocationStatsAsync").Token;
                var technician = await GetTechnicianWithCancellationAsync(AuthenticatedUserId, token);
                await CheckClientConnectionAsync("GetUserTestLocationStatsAsync");
                if (!ServiceReachable) {
                    ret = await GetLocalUserTestLocationStatsAsync();
                } else {
                    try {
                        ret = await GetTechnicianLocationsStatsApi(technician.Id, token);
                    } catch (Exception ex) {
                        LogDebugMessage("rCloudMobileServiceClientBase.GetUserTestLocationStatsAsync - EXCEPTION: " + ex.Message);
                        ret = await GetLocalUserTestLocationStatsAsync();
                    }
                }
            } finally {
                if (_testSemaphore.CurrentCount < 1) {
                    _testSemaphore.Release();
                }
                RemoveCancellationTokenSource("GetUserTestLocationStatsAsync");
            }
            LogDebugMessage($"{LogSource}.GetUserTestLocationStatsAsync - TestLocationStats: {ret.Count}");
            return ret;
        }

        private async Task<List<TestLocationStats>> GetLocalUserTestLocationStatsAsync() {
            var ret = new List<TestLocationStats>();
            LogDebugMessage($"rCloudMobileServiceClientBase.GetTechnicianLocationsStatsApi - ServiceReachable is false. Calling GetUserTestLocationsAsync to get local data.");
            //Since we are not online, call GetUserTestLocationsAsync(...) and build 
            //the stats from its results.
            var getTestLocations = await GetUserTestLocationsAsync(true);
            LogDebugMessage($"{LogSource}.GetTechnicianLocationsStatsApi - GetUserTestLocationsAsync returned {getTestLocations.Count} TestLocations");
            foreach (var location in getTestLocations) {
                //Get the latest tests for the given TestLocation
                var tests = await _testTable.Where(t => t.TestLocationId == location.Id).OrderByDescending(t => t.TestDate).ToListAsync();
                var test = tests.FirstOrDefault();
                var testDate = test?.TestDate ?? DateTimeOffset.MinValue;
                var stats = new TestLocationStats() {
                    TestLocation = location,
                    LastTestDateTime = testDate,
                    NumOfTests = tests.Count
                };
                ret.Add(stats);
            }
            return ret;
        }

        /// <summary>
        /// Make API call to get Technician's test locations.
        /// </summary>
        /// <param name="technicianId"></param>
        /// <param name="token"></param>
        /// <returns></returns>
        private async Task<List<TestLocationStats>> GetTechnicianLocationsStatsApi(string technicianId, CancellationToken token) {
            LogDebugMessage($"rCloudMobileServiceClientBase.GetTechnicianLocationsStatsApi(technicianId:" + technicianId + ")");
            var ret = new List<TestLocationStats>();
            IDictionary<string, string> parameters = new Dictionary<string, string>
            {
                {"technicianId", technicianId}
            };
            try {
                ret = await _rCloudClient.InvokeApiAsync<List<TestLocationStats>>(GetTechnicianLocationsStatsApiRoute, HttpMethod.Get, parameters, token);
            }
            catch (OperationCanceledException oce) {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianLocationsStatsApi - API call cancelled: " + oce.Message);
            } catch (Exception ex) {
                LogDebugMessage("rCloudMobileServiceClientBase.GetTechnicianLocationsStatsApi - EXCEPTION: " + ex.Message);
                throw new AzureServiceException(ex);
            }
            LogDebugMessage($"{LogSource}.GetTechnicianLocationsStatsApi - Finished. Returning {ret.Count} results.");
            return ret;
        }

        public async Task<DoorFan> GetUserDoorFanAsync(string doorFanId, bool dontSync) {
            if (string.IsNullOrEmpty(doorFanId)) {
                throw new ArgumentNullException(nameof(doorFanId));
            }

            DoorFan ret = null;
            if (!dontSync) {
                try {
                    var cts = AddOrReplaceCancellationTokenSource("GetUserDoorFanAsync");
                    await SyncDoorFansAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally {
                    RemoveCancellationTokenSource("GetUserDoorFanAsync");
                }
            }

            await _doorfanSemaphore.WaitAsync();
            try {
                ret = await _doorfanTable.LookupAsync(doorFanId).ConfigureAwait(false);
            } finally {
                if (_doorfanSemaphore.CurrentCount < 1) {
                    _doorfanSemaphore.Release();
                }
            }
            return ret;
        }

        public async Task<FlowEPFan> FindCurrentFlowEPFanByFanSerialAsync(string fanSerial, int selsatoFanId, bool dontSync) {
            LogDebugMessage($"{LogSource}.FindCurrentFlowEPFanByFanSerialAsync(fanSerial:{fanSerial}, selsatoFanId:{selsatoFanId}, dontSync:{dontSync})");

            if (string.IsNullOrEmpty(fanSerial)) {
                throw new ArgumentNullException(nameof(fanSerial));
            }

            FlowEPFan ret = null;
            if (!dontSync) {
                try {
                    var cts = AddOrReplaceCancellationTokenSource("FindCurrentFlowEPFanByFanSerialAsync");
                    await SyncFlowEPFansAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally {
                    RemoveCancellationTokenSource("FindCurrentFlowEPFanByFanSerialAsync");
                }
            }
            
            var technician = await GetTechnicianAsync(AuthenticatedUserId);
            if (technician != null)
            {
                try
                {
                    await _flowEPFanSemaphore.WaitAsync();
                    var fans = await _flowEPFanTable.Where(f =>
                            f.SerialNumber.ToLower() == fanSerial.ToLower()
                            && f.SelsatoFanId == selsatoFanId
                            && f.TechnicianId == technician.Id).ToListAsync()
                        .ConfigureAwait(false);
                    if (fans.Count > 0) {
                        ret = fans.OrderByDescending(t => t.CreatedAt).FirstOrDefault();
                    }
                } finally {
                    if (_flowEPFanSemaphore.CurrentCount < 1) {
                        _flowEPFanSemaphore.Release();
                    }
                }
            }
            if (ret != null) {
                if (ret.FlowEPRanges == null || (ret.FlowEPRanges == null || ret.FlowEPRanges?.Length == 0)) {
                    await _flowEPRangeSemaphore.WaitAsync();
                    try {
                        var rangesResult = await _flowEPRangeTable.Where(r => r.FlowEPFanId == ret.Id).ToListAsync().ConfigureAwait(false);
                        ret.FlowEPRanges = rangesResult.OrderBy(r => r.SelsatoRangeId).ToArray();
                    } finally {
                        if (_flowEPRangeSemaphore.CurrentCount < 1) {
                            _flowEPRangeSemaphore.Release();
                        }
                    }
                }
            }
            LogDebugMessage($"{LogSource}.FindCurrentFlowEPFanByFanSerialAsync - Finished");
            return ret;
        }

        public async Task<bool> CustomFlowEPFanExistsForSerialAsync(string fanSerial, int selsatoFanId, bool dontSync) {
            if (string.IsNullOrEmpty(fanSerial)) {
                throw new ArgumentNullException(nameof(fanSerial));
            }

            if (!dontSync) {
                try {
                    var cts = AddOrReplaceCancellationTokenSource("FlowEPFanExistsForSerialAsync");
                    await SyncFlowEPFansAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally {
                    RemoveCancellationTokenSource("FlowEPFanExistsForSerialAsync");
                }
            }
            List<FlowEPFan> fans = new List<FlowEPFan>();            
            await _flowEPFanSemaphore.WaitAsync();
            try {
                fans = await _flowEPFanTable.Where(f =>
                        f.SerialNumber.ToLower() == fanSerial.ToLower() &&
                        f.SelsatoFanId == selsatoFanId &&
                        !f.IsFactoryDefault).ToListAsync()
                    .ConfigureAwait(false);
            } finally {
                if (_flowEPFanSemaphore.CurrentCount < 1) {
                    _flowEPFanSemaphore.Release();
                }
            }

            return fans?.Count > 0;
        }

        public async Task<FlowEPFan> FindCurrentFactoryFlowEPFanByModelAsync(string fanModel) {
            if (string.IsNullOrEmpty(fanModel)) {
                throw new ArgumentNullException(nameof(fanModel));
            }
            FlowEPFan ret = null;
            await _flowEPFanSemaphore.WaitAsync();
            try {
                var fansResult =
                    await _flowEPFanTable.Where(f => f.IsFactoryDefault && f.SelsatoCompanyId == "00000001-0001-0001-0001-000000000001").ToListAsync().ConfigureAwait(false);
                var rets = fansResult.Where(d => d.Model == fanModel).ToList();
                if (rets.Count > 0) {
                    foreach (var returned in rets) {
                        if (ret == null) {
                            ret = returned;
                        } else {
                            if (DM32FirmwareHelpers.GetDM32VersionNumeric(returned.FirmwareVersion) > DM32FirmwareHelpers.GetDM32VersionNumeric(ret.FirmwareVersion)) {
                                ret = returned;
                            }
                        }
                    }
                }
            } finally {
                if (_flowEPFanSemaphore.CurrentCount < 1) {
                    _flowEPFanSemaphore.Release();
                }
            }

            if (ret != null) {
                try {
                    await _flowEPRangeSemaphore.WaitAsync();
                    var rangesResult = await _flowEPRangeTable.Where(r => r.FlowEPFanId == ret.Id).ToListAsync().ConfigureAwait(false);
                    ret.FlowEPRanges = rangesResult.OrderBy(r => r.SelsatoRangeId).ToArray();
                } finally {
                    if (_flowEPRangeSemaphore.CurrentCount < 1) {
                        _flowEPRangeSemaphore.Release();
                    }
                }
            }
            return ret;
        }

        public async Task<bool> DoorFanExistsForModelAsync(string selsatoFanModel, bool dontSync) {
            if (!dontSync) {
                try {
                    var cts = AddOrReplaceCancellationTokenSource("DoorFanExistsForModelAsync");
                    await SyncDoorFansAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                }
                finally {
                    RemoveCancellationTokenSource("DoorFanExistsForModelAsync");
                }
            }
            List<DoorFan> fans = new List<DoorFan>();            
            await _doorfanSemaphore.WaitAsync();
            try {
                fans = await _doorfanTable.Where(f => f.Model == selsatoFanModel).ToListAsync()
                    .ConfigureAwait(false);
            } finally {
                if (_doorfanSemaphore.CurrentCount < 1) {
                    _doorfanSemaphore.Release();
                }
            }
            return fans?.Count > 0;
        }
        
        public async Task<bool> CheckLocalTestsNeedSyncAsync() {
            var testsNeedSync = false;
            try {
                await _testSemaphore.WaitAsync();
                var queryResult = await _testTable.Where(t => t.ExportId == null || t.ExportId == string.Empty).ToListAsync();
                var tests = queryResult.Where(t => t.Deleted == false).ToList();
                testsNeedSync = tests.Count > 0;
            }
            catch (Exception ex) {
                LogDebugMessage("rCloudMobileServiceClientBase.CheckLocalTestsNeedSyncAsync - EXCEPTION: " + ex.Message);
            }
            finally {
                if (_testSemaphore.CurrentCount < 1) {
                    _testSemaphore.Release();
                }
            }
            return testsNeedSync;
        }

        public async Task<List<Test>> GetUnsyncedTestsAsync() {
            var unsyncedTests = new List<Test>();
            try {
                await _testSemaphore.WaitAsync();
                var tests = await _testTable.Where(t => t.ExportId == null || t.ExportId == string.Empty).ToListAsync().ConfigureAwait(false);
                unsyncedTests = tests.Where(t => t.Deleted == false).ToList();
            }
            catch (Exception ex) {
                LogDebugMessage("rCloudMobileServiceClientBase.GetUnsyncedTests - EXCEPTION: " + ex.Message);
            }
            finally {
                if (_testSemaphore.CurrentCount < 1) {
                    _testSemaphore.Release();
                }
            }
            return unsyncedTests;
        }

        public async Task DeleteUnsyncedTestAsync(string testId) {
            try {
                await _testSemaphore.WaitAsync();
                var test = await _testTable.LookupAsync(testId).ConfigureAwait(false);
                if (test != null) {
                    if (!string.IsNullOrEmpty(test.ExportId)) {
                        throw new InvalidOperationException("Test has been synced. Cannot delete synced tests.");
                    }
                    await _testTable.DeleteAsync(test);
                }
            }
            catch (Exception ex) {
                LogDebugMessage("rCloudMobileServiceClientBase.DeleteUnsyncedTestAsync - EXCEPTION: " + ex.Message);
            }
            finally {
                if (_testSemaphore.CurrentCount < 1) {
                    _testSemaphore.Release();
                }
            }
        }

        public async Task<FlowEPFan> FindCurrentExcaliburDataByFanSerialAsync(string fanSerial, int selsatoFanId, bool dontSync) {
            LogDebugMessage($"{LogSource}.FindCurrentExcaliburDataByFanSerialAsync(fanSerial:{fanSerial}, selsatoFanId:{selsatoFanId}, dontSync:{dontSync})");

            if (string.IsNullOrEmpty(fanSerial)) {
                throw new ArgumentNullException(nameof(fanSerial));
            }

            if (selsatoFanId <= 0) {
                throw new ArgumentNullException(nameof(selsatoFanId));
            }

            FlowEPFan ret = null;

            if (!dontSync) {
                try {
                    var cts = AddOrReplaceCancellationTokenSource("FindCurrentExcaliburDataByFanSerialAsync");
                    await SyncFlowEPFansAsync(AuthenticatedUserId, cts.Token).ConfigureAwait(false);
                    ret = await FindAndInsertExcaliburDataForSerialNumberAsync(fanSerial, selsatoFanId, cts.Token, dontSync);
                }
                finally {
                    RemoveCancellationTokenSource("FindCurrentExcaliburDataByFanSerialAsync");
                }
            }
            
            await _flowEPFanSemaphore.WaitAsync();
            try {
                //For now, let's ignore case of serial number being passed in.
                var querySerial = fanSerial.ToLower();
                var fans = await _flowEPFanTable.Where(f =>
                        f.SerialNumber.ToLower() == querySerial                        
                        && f.SelsatoFanId == selsatoFanId
                            ).ToListAsync()
                    .ConfigureAwait(false);
                if (fans.Count > 0) {
                    ret = fans.Where(r => r.DataSource == EnumFlowEPFanDataSource.Excalibur).OrderByDescending(t => t.CreatedAt).FirstOrDefault();
                }
            } catch (Exception ex) {
                LogDebugMessage($"{LogSource}.FindCurrentExcaliburDataByFanSerialAsync - EXCEPTION QUERYING LOCAL DATA: {ex.Message}");
            }
            finally {
                if (_flowEPFanSemaphore.CurrentCount < 1) {
                    _flowEPFanSemaphore.Release();
                }
            }
            
            if (ret != null) {
                if (ret.FlowEPRanges == null || (ret.FlowEPRanges == null || ret.FlowEPRanges?.Length == 0)) {
                    await _flowEPRangeSemaphore.WaitAsync();
                    try {
                        var rangesResult = await _flowEPRangeTable.Where(r => r.FlowEPFanId == ret.Id).ToListAsync().ConfigureAwait(false);
                        ret.FlowEPRanges = rangesResult.OrderBy(r => r.SelsatoRangeId).ToArray();
                    } finally {
                        if (_flowEPRangeSemaphore.CurrentCount < 1) {
                            _flowEPRangeSemaphore.Release();
                        }
                    }
                }
            }

            return ret;
        }
    }
}
