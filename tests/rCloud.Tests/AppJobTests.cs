using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using CommonCalcApp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using rCloud.DataManagement;
using rCloud.Model;
using rCloudServiceClient.DataModel;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;

namespace rCloud.Tests
{
    /// <summary>The user's jobs, through the view models and screens as the program joins them.</summary>
    public class AppJobTests : IClassFixture<Rig>
    {
        readonly Rig _rig;
        public AppJobTests(Rig rig) { _rig = rig; }

        [Fact]
        public async Task AWrongPasswordIsRefusedWithTheServicesAnswer()
        {
            await Rig.MainPageAsync();
            await App.Locator.Main.SignOutAsync();
            var login = App.Locator.Login;
            login.LoginEmail = Rig.Email;
            login.LoginPassword = "wrong";
            var refused = login.LoginAsync();
            await Rig.AnswerAsync(App.AppStrings.Login.CheckUsernamePassword);
            await refused;
            Assert.Null(login.LoggedInUser);
            Assert.False(login.LoginInProgress);
            await Rig.SignInAsync();
        }

        [Fact]
        public async Task GoingOfflineWhileTheSignInFormShowsPutsTheOfflineNoticeInItsPlace()
        {
            await Rig.MainPageAsync();
            await App.Locator.Main.SignOutAsync();
            await Rig.Until(() => App.LoginUIVisible);
            var main = App.Locator.Main;

            // The network monitor's probe reports the change from a pool thread (NetworkMonitor.CheckNetworkStatus).
            await Task.Run(() => App.SetIsOnlineAsync(false));
            await Rig.Until(() => main.LoginImpossible && !main.IsBusyNetwork);
            bool formShown = await AndroidHost.RunOnMain(() => App.LoginUIVisible);

            await Task.Run(() => App.SetIsOnlineAsync(true));
            await Rig.Until(() => !main.LoginImpossible && !main.IsBusyNetwork && App.LoginUIVisible);
            await Rig.SignInAsync();
            Assert.False(formShown);
        }

        [Fact]
        public async Task RefreshBringsATestAddedOnAnotherDevice()
        {
            await Rig.MainPageAsync();
            using (HttpClient other = await _rig.OtherDeviceAsync())
            {
                var location = new JObject { ["id"] = "loc-2", ["Address1"] = "9 Elm Rd", ["City"] = "Shelbyville", ["CompanyId"] = "comp-1" };
                var test = new JObject { ["id"] = "t-2", ["ExportId"] = "E-2", ["FanModel"] = "3", ["TestTypeId"] = "1", ["TechnicianId"] = "tech-1", ["TestLocationId"] = "loc-2", ["TestDate"] = DateTimeOffset.UtcNow.ToString("o") };
                (await other.PostAsync("/tables/TestLocation", new StringContent(location.ToString(), System.Text.Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
                (await other.PostAsync("/tables/Test", new StringContent(test.ToString(), System.Text.Encoding.UTF8, "application/json"))).EnsureSuccessStatusCode();
            }

            App.Locator.Main.RefreshTestsCommand.Execute(null);

            // Newest first (the main page's default sort).
            await Rig.Until(() => App.Locator.Main.FanTestLocationsViewSource.FirstOrDefault()?.Location.Address1 == "9 Elm Rd");
        }

        [Fact]
        public async Task ANewTestWalksTheTemplateStepsToALocationThatIsValidatedVerifiedAndHandedToTheTest()
        {
            await Rig.StartNewTestToLocationAsync();
            var setup = App.Locator.TestSetup;
            Assert.Same(App.TemplateData.TemplateTestTypes.BlowerDoor, setup.SelectedTemplateEnclosureType);
            Assert.Same(App.TemplateData.TemplateStandards.RESNETChapter8BlowerDoor, setup.SelectedTemplateStandard);
            Assert.Same(App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest, setup.AutoTestTemplate);

            var location = App.Locator.TestLocation;
            location.LocationAddressNumber = "12";
            location.LocationStreetName = "";
            location.LocationCity = "Springfield";
            location.LocationState = "IL";
            location.LocationZip = "62704";
            location.LocationCountry = "United States";
            location.GoToNextPageCommand.Execute(null);
            Assert.Equal(location.VMStrings.YouMustEnterStreetCityZipCountry, location.AddressValidationErrors.Single());
            Assert.IsType<NewTestLocationActivity>(AndroidHost.TopActivity);

            location.LocationStreetName = "Oak Ave";
            await location.VerifyLocationAddressAsync(true, true);
            Assert.Equal("12 Oak Ave, Springfield, IL 62704", location.FoundLocation.Location.Address.FormattedAddress);
            Assert.False(string.IsNullOrEmpty(location.LocationFloorArea));
            await location.GetLocationWeatherDataAsync();
            Assert.True(location.WeatherDataLoaded);
            location.LocationIndoorTemp = "70";
            location.LocationVolume = "16000";

            location.GoToNextPageCommand.Execute(null);
            Assert.Empty(location.ValidationErrors);
            await Rig.ScreenAsync<TestEquipmentActivity>();
            var handed = rCloud.TestDataManager.Instance.Test.TestLocation;
            Assert.Equal("12 Oak Ave", handed.Address1);
            Assert.Equal("12 Oak Ave, Springfield, IL 62704", handed.VerifiedAddress);
        }

        [Fact]
        public async Task TheMapOfATestWithNoGpsFixAndNoLocationOpensNothing()
        {
            // A test the service does not hold: its lookup fails, so it stays without a location.
            var fanTest = new FanTest { Test = new Test { Id = "t-none" } };
            var vm = App.Locator.FanTestVM;
            await vm.SetCurrentFanTestAsync(fanTest);
            int started = AndroidHost.Device.StartedIntents.Count;

            vm.LaunchMapCommand.Execute(null);

            Assert.Same(fanTest, vm.CurrentFanTest);
            Assert.Equal(started, AndroidHost.Device.StartedIntents.Count);
        }

        [Fact]
        public void AFanShownInCubicMetresPerHourIsStoredBackInCfmWithItsLinkToTheFan()
        {
            // Fan 1000 (SelsatoFanId 1), its Open range (id 1), non-polynomial, stored in CFM.
            var stored = new FlowEPFan { SelsatoFanId = 1, FlowEPRanges = new[] { new FlowEPRange { SelsatoRangeId = 1, FlowEPFanId = "fep-1", N = 0.5, K = 250, A = 10 } } };
            var shown = new UnitConvertedFlowEPFan(stored, new UnitInfo(Units.CubicMetersPerHour, UnitConvertedFlowEPFan.FlowUnitPropertyName));
            var saved = shown.ToFlowEPFan().FlowEPRanges.Single();
            // CFM to m³/h and back gives the stored values again (to the conversion factors' precision).
            Assert.Equal("fep-1", saved.FlowEPFanId);
            Assert.Equal(250, saved.K, 4);
            Assert.Equal(10, saved.A, 4);
        }

        [Fact]
        public void ARequestingAppThatAsksForTheSpecificLeakageAreaPerSquareFootGetsIt()
        {
            string data = Uri.EscapeDataString(Convert.ToBase64String(Encoding.Unicode.GetBytes(JsonConvert.SerializeObject(IncomingTestState.GetSampleResnetBlowerDoorTestData()))));
            var request = IncomingTestState.GetIncomingTestStateFromUriString(
                "rcloud://test?schema_version=1&test_type=1&source_application=Caller&result_requested=slasqft&request_id=r-1&return_uri=caller&data=" + data);
            // As the accepted request's test starts (IncomingAppDataManager.TryStartTestFromIncomingDataAsync).
            IncomingAppDataManager.IncomingTestState = request;
            IncomingAppDataManager.ReturnUri = request.ReturnUri;
            IncomingAppDataManager.RequestId = request.RequestId;
            var test = new Test { Resnet380BlowerDoorTest = new Resnet380BlowerDoorTest(), TestDataSets = new[] { new TestDataSet { SpecificLeakageAreaFloor = 0.25 } } };

            var reply = new Uri(IncomingAppDataManager.CreateResponseUri(test));
            IncomingAppDataManager.Reset();

            Assert.Equal("caller", reply.Scheme);
            var answer = Convert.FromBase64String(rCloud.Common.HttpUtility.UrlDecode(rCloud.Common.HttpUtility.ParseQueryString(reply.Query)["data"]));
            var result = JsonConvert.DeserializeObject<RalraRio.DTO.AppToAppFanTestResultDTO>(Encoding.Unicode.GetString(answer));
            Assert.Equal(0.25, result.Resnet380BlowerDoorTestResults?.SLAsqft);
        }

        [Fact]
        public async Task AFileThatCannotBeWrittenIsKeptAsItWasWhenEncryptingFails()
        {
            string path = Path.Combine(Path.GetTempPath(), "rcloud-encrypt-" + Guid.NewGuid().ToString("N") + ".db");
            File.WriteAllText(path, "saved credentials");
            try
            {
                // Another reader holds the file open, sharing it for reading only: it reads but can't be written.
                using (new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    Assert.False(await rCloud.Common.FileEncryption.EncryptFileAsync(path));
                }
                Assert.Equal("saved credentials", File.ReadAllText(path));
            }
            finally
            {
                File.Delete(path);
            }
        }

    }
}
