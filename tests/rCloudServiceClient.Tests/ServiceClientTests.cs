using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using IxlaNex.Enum;
using Newtonsoft.Json.Linq;
using PrivoMex;
using rCloudServiceClient;
using rCloudServiceClient.DataModel;
using Server;

namespace rCloudServiceClient.Tests
{
    /// <summary>
    /// Each job of the service client through rCloudMobileServiceClientBase against stubs/Server,
    /// started here on 127.0.0.1 with a data folder written by the test.
    /// </summary>
    public class ServiceClientTests : IAsyncLifetime
    {
        private const string Email = "tech@example.test", Password = "secret", AccountId = "acct-1", TechId = "tech-1";
        private readonly string _root = Path.Combine(Path.GetTempPath(), "rcloud-tests-" + Guid.NewGuid().ToString("N"));
        private string DataDir => Path.Combine(_root, "data");
        private ServiceHost _server;
        private int _expiredCalls;

        private sealed class Log : IDebugLogger
        {
            public readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
            public void LogDebugMessage(string message) => Lines.Enqueue(message);
        }

        public async Task InitializeAsync()
        {
            void Write(string path, object json)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataDir, path)));
                File.WriteAllText(Path.Combine(DataDir, path), JToken.FromObject(json).ToString());
            }
            Write("accounts.json", new[] { new { Email, Password, UserId = AccountId, IsRcloudAccount = true } });
            Write("tables/Technician.json", new[] { new { id = TechId, SelsatoAccountId = AccountId, SelsatoCompanyId = "comp-1", FirstName = "Ann" } });
            Write("tables/UserPreference.json", new[] { new { id = "pref-1", TechnicianId = TechId, MainPageView = "List" } });
            Write("tables/DoorFan.json", new[] { new { id = "fan-1", TechnicianId = TechId, Model = "Model3", Name = "Mine" }, new { id = "fan-2", TechnicianId = "tech-2", Model = "Model3", Name = "Other" } });
            Write("tables/SavedAddress.json", new[] { new { id = "addr-1", TechnicianId = TechId, Name = "Office" } });
            Write("tables/TestType.json", new[] { new { id = "1", Name = "Single point" } });
            Write("tables/BuildingType.json", new[] { new { id = "b-1", Name = "House" } });
            Write("tables/TestLocation.json", new[] { new { id = "loc-1", Address1 = "1 Main St", CompanyId = "comp-1" } });
            Write("tables/Test.json", new[]
            {
                new { id = "t-1", TestTypeId = "1", TechnicianId = TechId, TestLocationId = "loc-1", TestDate = "2024-03-01T10:00:00+00:00" },
                new { id = "t-2", TestTypeId = "1", TechnicianId = TechId, TestLocationId = "loc-1", TestDate = "2024-05-01T10:00:00+00:00" },
                new { id = "t-3", TestTypeId = "1", TechnicianId = "tech-2", TestLocationId = "loc-1", TestDate = "2024-06-01T10:00:00+00:00" }
            });
            Write("appversions.json", new[] { new { AppSourceId = "3", ClientMajorVersion = 2, ClientMinorVersion = 1, ClientRevisionVersion = 0, ClientBuildNumber = 7 } });
            Write("calibration/fan-SN100.json", new
            {
                FanModel = "Model3", FirmwareModelId = 7,
                RCloudFlowEPFan = new { DataSource = 2, CertificateNumber = "C-42", ParametersCreatedOn = "2024-01-02T00:00:00", FlowEPRanges = new[] { new { SelsatoRangeId = 1, RangeName = "Open" } } }
            });
            File.WriteAllBytes(Path.Combine(DataDir, "calibration", "fan-SN100.pdf"), new byte[] { 37, 80, 68, 70 });
            _server = await ServiceHost.StartAsync(DataDir);
        }

        public async Task DisposeAsync()
        {
            await _server.DisposeAsync();
            Directory.Delete(_root, true);
        }

        private rCloudMobileServiceClientBase NewClient(string url, Log log = null, string device = "a")
        {
            Environment.SetEnvironmentVariable("RCLOUD_SERVICE_URL", url);
            Directory.CreateDirectory(Path.Combine(_root, device));
            return new rCloudMobileServiceClientBase(() => { _expiredCalls++; return Task.FromResult<rCloudServiceUser>(null); },
                "<SERVICE_KEY_PLACEHOLDER>", null, null, log ?? new Log())
            { StorePath = Path.Combine(_root, device, "store.db"), DeviceOSVersion = "14" };
        }

        private async Task<rCloudMobileServiceClientBase> LoggedInAsync(Log log = null, string device = "a")
        {
            var client = NewClient(_server.BaseUrl, log, device);
            await client.LoginUserAsync(Email, Password);
            return client;
        }

        private JObject ServerRow(string table, string id) =>
            JArray.Parse(File.ReadAllText(Path.Combine(DataDir, "tables", table + ".json"))).OfType<JObject>().Single(r => (string)r["id"] == id);

        [Fact]
        public async Task LoginGetsTheTechnicianAndAValidToken()
        {
            using var client = NewClient(_server.BaseUrl);
            var user = await client.LoginUserAsync(Email, Password);
            Assert.Equal(AccountId, user.UserId);
            Assert.True(client.IsUserAuthenticationValid(user));
            Assert.Equal(TechId, (await client.GetTechnicianAsync(AccountId)).Id);
        }

        [Fact]
        public async Task WrongPasswordIsRefused()
        {
            using var client = NewClient(_server.BaseUrl);
            var ex = await Assert.ThrowsAsync<LoginServiceException>(() => client.LoginUserAsync(Email, "wrong"));
            Assert.Equal(LoginServiceResponse.Unauthorized, ex.LoginServiceResponse);
            Assert.False(client.IsUserLoggedIn);
        }

        [Fact]
        public async Task SyncBringsTheTechniciansDataAndReferenceTables()
        {
            using var client = await LoggedInAsync();
            Assert.Equal("List", (await client.GetUserPreferencesAsync(false)).MainPageView);
            Assert.Equal(new[] { "fan-1" }, (await client.GetUserDoorFansAsync(false)).Select(f => f.Id));
            Assert.Equal("Office", (await client.GetUserSavedAddressesAsync(false)).Single().Name);
            Assert.Equal("House", (await client.GetAllBuildingTypes()).Single().Name);
            Assert.Equal("Single point", (await client.LookupTestTypeAsync("1")).Name);
        }

        [Fact]
        public async Task DoorFanAndSavedAddressAreAddedUpdatedAndDeletedOnTheService()
        {
            using var client = await LoggedInAsync();
            var fan = new DoorFan { TechnicianId = TechId, Model = "Model4", SerialNumber = "D9", Name = "New" };
            await client.InsertDoorFanAsync(fan, false);
            Assert.Equal("New", (string)ServerRow("DoorFan", fan.Id)["Name"]);
            await Assert.ThrowsAsync<AzureServiceException>(() => client.InsertDoorFanAsync(fan, false));
            fan = await client.GetUserDoorFanAsync(fan.Id, true);
            fan.Name = "Renamed";
            await client.UpdateDoorFanAsync(fan, false);
            Assert.Equal("Renamed", (string)ServerRow("DoorFan", fan.Id)["Name"]);
            fan = await client.GetUserDoorFanAsync(fan.Id, true);
            Assert.True(await client.DeleteDoorFanAsync(fan, false));
            Assert.True((bool)ServerRow("DoorFan", fan.Id)["deleted"]);

            var address = new SavedAddress { TechnicianId = TechId, Name = "Site", Address = "2 Side St", City = "Town", Country = "US" };
            await client.InsertSavedAddressAsync(address, false);
            await Assert.ThrowsAsync<AzureServiceException>(() => client.InsertSavedAddressAsync(address, false));
            address = (await client.GetUserSavedAddressesAsync(true)).Single(a => a.Id == address.Id);
            address.City = "City";
            await client.UpdateSavedAddressAsync(address, false);
            Assert.Equal("City", (string)ServerRow("SavedAddress", address.Id)["City"]);
            address = (await client.GetUserSavedAddressesAsync(true)).Single(a => a.Id == address.Id);
            Assert.True(await client.DeleteSavedAddressAsync(address, false));
            Assert.True((bool)ServerRow("SavedAddress", address.Id)["deleted"]);
        }

        [Fact]
        public async Task UploadedTestIsStoredWithItsDataAndFoundByIdAndPendingId()
        {
            using var client = await LoggedInAsync();
            var test = new Test
            {
                TechnicianId = TechId, CompanyId = "comp-1", TestTypeId = "1", AccuracyLevelId = "1", FanModel = "Model3",
                TestDate = new DateTimeOffset(2024, 7, 1, 9, 0, 0, TimeSpan.Zero), LocationName = "Lab",
                TestLocation = new TestLocation { Id = "loc-9", Address1 = "9 High St", VerifiedAddress = "9 High St, Town", CompanyId = "comp-1" },
                PressureTargets = new[] { new PressureTarget { Id = "pt-1", TargetPa = 50 } }
            };
            await client.InsertTestAsync(test);
            Assert.Equal("loc-9", test.TestLocationId);

            var stored = await client.LookupTestAsync(test.Id, true);
            Assert.False(string.IsNullOrEmpty(stored.ExportId));
            Assert.Equal("loc-9", (string)ServerRow("Test", test.Id)["TestLocationId"]);
            Assert.Equal(test.Id, (string)ServerRow("PressureTarget", "pt-1")["TestId"]);
            Assert.Equal("9 High St", (string)ServerRow("TestLocation", "loc-9")["Address1"]);
            Assert.Equal(test.Id, (await client.FindTestMatchAsync(new Test { PendingId = test.PendingId })).Id);
        }

        [Fact]
        public async Task LocationStatsAndTestsOfALocationCoverTheTechniciansTests()
        {
            using var client = await LoggedInAsync();
            var stats = (await client.GetUserTestLocationStatsAsync()).Single();
            Assert.Equal("loc-1", stats.TestLocation.Id);
            Assert.Equal(2, stats.NumOfTests);
            Assert.Equal(new DateTimeOffset(2024, 5, 1, 10, 0, 0, TimeSpan.Zero), stats.LastTestDateTime);
            var pull = client.GetTechnicianTestsByTestLocationIdAsync("loc-1", false);
            Assert.Same(pull, await Task.WhenAny(pull, Task.Delay(20000)));   // two new tests pulled in one call
            Assert.Equal(new[] { "t-1", "t-2" }, (await pull).Select(t => t.Id).OrderBy(id => id));
        }

        [Fact]
        public async Task TestDataMissedByAFailedPullArrivesWithTheNextSync()
        {
            async Task BackgroundSyncAsync(rCloudMobileServiceClientBase c)
            {
                var done = new TaskCompletionSource<bool>();
                c.BackgroundSyncComplete += (s, e) => done.TrySetResult(true);
                c.BackgroundSyncTestData();
                await done.Task;
            }
            var targets = Path.Combine(DataDir, "tables", "PressureTarget.json");
            File.WriteAllText(targets, "[");   // the service cannot read this table during the first sync
            using var client = await LoggedInAsync();
            await BackgroundSyncAsync(client);
            File.WriteAllText(targets, JToken.FromObject(new[] { new { id = "pt-a", TestId = "t-1", TechnicianId = TechId, TargetPa = 50 } }).ToString());
            await BackgroundSyncAsync(client);
            Assert.Equal(new[] { "pt-a" }, (await client.LookupTestAsync("t-1", true)).PressureTargets.Select(p => p.Id));
        }

        [Fact]
        public async Task FanCalibrationIsFoundBySerialAndModel()
        {
            using var client = await LoggedInAsync();
            var fan = await client.FindCurrentExcaliburDataByFanSerialAsync("SN100", 7, false);
            Assert.Equal("SN100", fan.SerialNumber);
            Assert.Single(fan.FlowEPRanges);
            Assert.Null(await client.FindCurrentExcaliburDataByFanSerialAsync("SN100", 8, false));
            Assert.Equal("C-42", (await client.CheckForExcaliburDataAsync("SN100")).CertificateNumber);
            using var pdf = new MemoryStream();
            await (await client.GetExcaliburPdfForSerialNumberAsync("SN100")).CopyToAsync(pdf);
            Assert.Equal(new byte[] { 37, 80, 68, 70 }, pdf.ToArray());
        }

        [Fact]
        public async Task PublishedAppVersionIsNewerThanTheClients()
        {
            using var client = NewClient(_server.BaseUrl);
            var published = await client.GetPublishedAppVersionAsync("3", 2, 0, 9, 1);
            Assert.True(published.CompareClientVersion(new AppVersion { ClientMajorVersion = 2, ClientRevisionVersion = 9 }) > 0);
            Assert.Null(await client.GetPublishedAppVersionAsync("9", 1, 0, 0, 0));
        }

        [Fact]
        public async Task ErrorReportIsStoredByTheService()
        {
            using var client = await LoggedInAsync();
            var report = new ErrorReport(ReportType.HandledException, "2.0", OSPlatform.Android, "14", TechId, "Boom", false);
            Assert.True(await client.AddErrorReportAsync(report));
            var stored = JObject.Parse(File.ReadAllText(Directory.GetFiles(Path.Combine(DataDir, "errorreports")).Single()));
            Assert.Equal("NON-FATAL - Boom", (string)stored["Message"]);
            Assert.Equal((int)SelsatoApplication.rCloudAndroid, (int)stored["SelsatoApplication"]);
        }

        [Fact]
        public async Task UnreachableServiceIsReportedAndNothingCountsAsSafeToDelete()
        {
            using var client = NewClient("http://127.0.0.1:9");
            Assert.False(await client.CheckClientConnectionAsync("test"));
            await Assert.ThrowsAsync<LoginServiceException>(() => client.LoginUserAsync(Email, Password));
            Assert.False(await client.IsFlowEPFanSafeToDeleteAsync(new FlowEPFan { Id = "copy-1", SelsatoCompanyId = "comp-1" }));
        }

        [Fact]
        public async Task ExpiredTokenCallsTheExpiryDelegate()
        {
            await using var shortLived = await ServiceHost.StartAsync(DataDir, TimeSpan.FromMinutes(-1));
            using var client = NewClient(shortLived.BaseUrl);
            var user = await client.LoginUserAsync(Email, Password);
            Assert.True(_expiredCalls > 0);
            Assert.False(client.IsUserAuthenticationValid(user));
        }

        [Fact]
        public async Task ConflictingPushKeepsTheServiceCopyAndIsReported()
        {
            var logB = new Log();
            using var a = await LoggedInAsync(device: "a");
            using var b = await LoggedInAsync(logB, "b");
            var fanA = (await a.GetUserDoorFansAsync(false)).Single();
            var fanB = (await b.GetUserDoorFansAsync(false)).Single();
            fanA.Name = "From A";
            await a.UpdateDoorFanAsync(fanA, false);
            fanB.Name = "From B";
            await b.UpdateDoorFanAsync(fanB, false);
            Assert.Equal("From A", (string)ServerRow("DoorFan", "fan-1")["Name"]);
            Assert.Contains(logB.Lines, l => l.Contains("UpdateDoorFanAsync - Push failed because of sync errors: 1 errors"));
        }
    }
}
