using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json.Linq;
using rCloud.Common;
using rCloud.DataManagement;
using rCloudServiceClient.DataModel;
using rCloud.ViewModel;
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
        public async Task SignInRefusesABlankPasswordThenShowsTheTechniciansLocations()
        {
            await Rig.MainPageAsync();
            await App.Locator.Main.SignOutAsync();
            var login = App.Locator.Login;
            login.LoginEmail = Rig.Email;
            login.LoginPassword = "";
            var refused = login.LoginAsync();
            await Rig.AnswerAsync(App.AppStrings.Login.UsernamePasswordCantBeBlank);
            await refused;
            Assert.Null(login.LoggedInUser);

            login.LoginPassword = Rig.Password;
            await login.LoginAsync();

            await Rig.ScreenAsync<MainActivity>();
            await Rig.Until(() => App.Locator.Main.FanTestLocationsViewSource.Any(c => c.Location.Address1 == "1 Main St"));
            Assert.Equal("", login.LoginPassword);
        }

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
        public async Task RefreshBringsATestAddedOnAnotherDevice()
        {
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
        public async Task BrowsingALocationsTestsOpensATestsReport()
        {
            await Rig.MainPageAsync();
            App.Locator.Main.NavigateToTestCategoryCommand.Execute(App.Locator.Main.FanTestLocationsViewSource.Single(c => c.Location.Address1 == "1 Main St"));
            await Rig.ScreenAsync<BrowseTestsActivity>();
            var browse = App.Locator.TestCategoryVM;
            await Rig.Until(() => browse.FanTestCategoryGroups.SelectMany(g => g.FanTests).Any());
            browse.GoToFanTestCommand.Execute(browse.FanTestCategoryGroups.SelectMany(g => g.FanTests).Single(t => t.Test.Id == "t-1"));

            await Rig.ScreenAsync<FanTestViewActivity>();
            await Rig.Until(() => App.Locator.FanTestVM.PdfReportStream != null, 60);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(App.Locator.FanTestVM.PdfReportStream.ToArray(), 0, 4));
        }

        [Fact]
        public async Task ATestKeptWhileOfflineIsUploadedOnceOnlineAgain()
        {
            await Rig.MainPageAsync();
            await AndroidHost.RunOnMain(() => AndroidHost.Device.GoOffline());
            await Rig.Until(() => !App.IsOnline);
            var location = new TestLocation { Id = "loc-1", Address1 = "1 Main St", City = "Springfield", State = "IL", Zip = "62704", Country = "United States", VerifiedAddress = "1 Main St, Springfield, IL 62704" };
            var kept = await UserDataManager.SaveTestWithResultAsync(new Test
            {
                TestTypeId = "1", TechnicianId = "tech-1", CompanyId = "comp-1", AccuracyLevelId = "1", FanModel = "1000", FanSerial = "SN-1", LocationName = "Attic retest",
                TestLocationId = "loc-1", TestLocation = location, TestDate = DateTimeOffset.UtcNow,
                PressureTargets = new[] { new PressureTarget { AvgPrA = -50, AvgFlow = 1500, IsDepressurize = true } },
            }, false);
            Assert.Equal(EnumDataSaveResult.Local, kept.TestDataSaved);

            var offline = App.Locator.OfflineTests;
            await offline.OnNavigateToBrowseViewAsync();
            await Rig.Until(() => offline.OfflineTests.Any(t => t.Test.LocationName == "Attic retest"));
            var upload = offline.UploadAllAsync();
            await Rig.AnswerAsync(App.AppStrings.OfflineTests.CantUploadWhileOffline);
            await upload;

            // Back online, the main page uploads what was kept.
            await AndroidHost.RunOnMain(() => AndroidHost.Device.JoinWifi("\"AndroidWifi\"", System.Net.IPAddress.Loopback));
            await Rig.AnswerAsync(App.AppStrings.Main.OneParameter.NTestsUploaded("1"));
            Assert.Contains(_rig.ServerTable("Test"), t => (string)t["LocationName"] == "Attic retest");
            await offline.OnNavigateToBrowseViewAsync();
            await Rig.Until(() => offline.OfflineTests.Count == 0);
        }

        [Fact]
        public async Task ProfileAddsEditsAndDeletesADoorFanOnTheService()
        {
            var profile = App.Locator.UserProfile;
            await profile.GetUserProfileDetailsAsync(rCloud.DataManagement.UserDataManager.Instance.CurrentUserTechnician);

            Assert.True(await profile.AddUserDoorFanAsync("SN-7", "Model3", "Red fan"));
            await Rig.Until(() => profile.MyDoorFans.Any(f => f.Name == "Red fan"));
            var duplicate = profile.AddUserDoorFanAsync("SN-8", "Model3", "Red fan");
            await Rig.AnswerAsync(App.AppStrings.UserProfile.AFanWithNameAlreadySaved);
            Assert.False(await duplicate);

            var fan = profile.MyDoorFans.Single(f => f.Name == "Red fan");
            fan.Name = "Blue fan";
            await profile.UpdateDoorFanAsync(fan, true);
            await Rig.Until(() => !profile.MyDoorFans.Contains(fan));
            Assert.Equal("Blue fan", (string)_rig.ServerTable("DoorFan").Single(r => (string)r["SerialNumber"] == "SN-7")["Name"]);

            var delete = profile.DeleteUserDoorFanAsync(profile.MyDoorFans.Single(f => f.SerialNumber == "SN-7"));
            await Rig.AnswerAsync(App.AppStrings.UserProfile.AreYouSureDeleteDoorFan);
            Assert.True(await delete);
            await Rig.Until(() => profile.MyDoorFans.All(f => f.SerialNumber != "SN-7"));
            await Rig.Until(() => _rig.ServerTable("DoorFan").Single(r => (string)r["SerialNumber"] == "SN-7").Value<bool>("deleted"));
        }

        [Fact]
        public async Task ProfileAddsEditsAndDeletesASavedAddress()
        {
            var profile = App.Locator.UserProfile;
            await profile.GetUserProfileDetailsAsync(rCloud.DataManagement.UserDataManager.Instance.CurrentUserTechnician);
            profile.NewAddressName = "Office";
            profile.NewAddressAddress = "5 Oak Ave";
            profile.NewAddressCity = "Springfield";
            profile.NewAddressZipCode = "";
            Assert.False(await profile.AddNewAddressAsync());
            Assert.Equal(App.AppStrings.UserProfile.YouMustEnterAddressDetails, profile.ValidationErrors.Single());

            profile.NewAddressZipCode = "12345";
            profile.NewAddressState = "IL";
            profile.NewAddressCountry = "United States";
            profile.NewAddressFloorArea = 1500;
            Assert.True(await profile.AddNewAddressAsync());
            await Rig.Until(() => profile.MyAddresses.Any(a => a.Name == "Office"));

            var address = profile.MyAddresses.Single(a => a.Name == "Office");
            address.City = "Capital City";
            Assert.True(await profile.UpdateAddressAsync(address));
            await Rig.Until(() => _rig.ServerTable("SavedAddress").Any(r => (string)r["City"] == "Capital City" && (int)r["FloorAreaSqFt"] == 1500));

            await profile.DeleteUserAddressAsync(profile.MyAddresses.Single(a => a.Name == "Office"));
            await Rig.Until(() => profile.MyAddresses.All(a => a.Name != "Office"));
        }

        [Fact]
        public async Task SettingsChangeUnitsAndLanguageAndSaveThemAsPreferences()
        {
            var settings = App.Locator.Settings;
            settings.SelectedDisplayUnitSet = settings.DisplayUnitTypes.First(u => u.UnitSet.UnitsType == CommonCalcApp.UnitType.Metric);
            settings.SelectedLanguage = settings.DisplayLanguages.First(l => l.CountryCode.StartsWith("fr"));
            await settings.SaveUnitsAndLanguageToUserPreferencesAsync();

            Assert.Equal(CommonCalcApp.Units.CubicMetersPerHour, rCloud.DataManagement.UnitsManager.CurrentUnitSet.FlowUnit.UnitEnum);
            await Rig.Until(() => (int)_rig.ServerTable("UserPreference").Single()["UnitsTypeEnum"] == (int)CommonCalcApp.UnitType.Metric);
            Assert.StartsWith("fr", (string)_rig.ServerTable("UserPreference").Single()["PreferredLanguageCode"]);

            settings.SelectedDisplayUnitSet = settings.DisplayUnitTypes.First(u => u.UnitSet.UnitsType == CommonCalcApp.UnitType.ImperialMixed);
            settings.SelectedLanguage = settings.DisplayLanguages.First(l => l.CountryCode.StartsWith("en"));
            await settings.SaveUnitsAndLanguageToUserPreferencesAsync();
        }

        [Fact]
        public async Task AboutShowsTheVersionAndTheLinks()
        {
            App.NavService.NavigateTo("About");
            await Rig.ScreenAsync<AboutActivity>();
            Assert.Contains(App.GetAppVersionString(), App.Locator.About.AppNameVersion);
            Assert.StartsWith("https://", App.Locator.About.PrivacyPolicyLink);
            AndroidHost.PressBack();
            await Rig.ScreenAsync<MainActivity>();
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
        public async Task AGaugeFanAndRangeRunASinglePointTestWhoseResultIsUploaded()
        {
            // Sampling short enough for a run of seconds (the preset averages 10 s and samples 10 s twice).
            var preset = App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest;
            (preset.TimeAvgInterval, preset.BaselineMinimumSamples, preset.BaselineMinimumDuration, preset.TargetPressureSampleDuration) = (1, 2, 2, 2);
            await Rig.StartNewTestToLocationAsync("24000");
            var location = App.Locator.TestLocation;
            (location.LocationAddressNumber, location.LocationStreetName, location.LocationCity, location.LocationState, location.LocationZip, location.LocationCountry)
                = ("12", "Lark St", "Albany", "NY", "12207", "United States");
            await location.VerifyLocationAddressAsync(true, true);
            await location.GetLocationWeatherDataAsync();
            (location.LocationIndoorTemp, location.LocationVolume) = ("68", "24000");
            Rig.ConnectGauge();
            location.GoToNextPageCommand.Execute(null);
            await Rig.ScreenAsync<TestEquipmentActivity>();

            // The equipment: the connected gauge, the technician's saved fan and its Ring 1.
            var equipment = App.Locator.EquipmentSetup;
            await Rig.Until(() => equipment.ConnectedGauge?.IsConnected == true && equipment.MyDoorFans.Any());
            equipment.SelectedSavedDoorFan = equipment.MyDoorFans.Single(f => f.Name == "Mine");
            Assert.True(equipment.SelectedSavedDoorFan.TryGetSelsatoFanId(out int fanId));
            equipment.SelectedDevice = DM32SDKBase.DM32ManagerBase.GetLatestDeviceListCombined().LastOrDefault(d => d.ID == fanId);
            await Rig.Until(() => equipment.RangeCollection.Count > 1);
            equipment.SelectedRange = equipment.RangeCollection.Single(r => r.Name == "Ring 1");
            await Rig.Until(() => equipment.ConnectedGauge.GetRangeIndex() == 1);

            // The test runs, the operator answering each prompt with its first choice.
            equipment.GoToTestPageCommand.Execute(null);
            await Rig.ScreenAsync<SinglePointTestActivity>();
            var test = App.Locator.AutoTest;
            await Rig.Until(() =>
            {
                AndroidHost.ShownDialogs.OfType<AlertDialog>().LastOrDefault()?.GetButton((int)DialogButtonType.Positive).PerformClick();
                return test.CurrentTestViewState == AutoTestViewState.Results && test.AutoTest.AutoTestComplete;
            }, 60);
            Assert.Equal("321654", test.AutoTestCalculationInputs.GaugeSerial);
            Assert.Equal(-50, test.AutoTestData.UnitConvertedInducedPressureResult, 0);

            test.AcceptTestCommand.Execute(null);
            await Rig.ScreenAsync<TestResultsActivity>();
            var results = App.Locator.TestResults;
            await Rig.Until(() => !results.IsBusy);
            results.SelectedTest.LocationName = "Lark St blower door";
            var submit = results.SubmitTestAsync();
            await Rig.AnswerAsync(App.AppStrings.TestResults.TestDataSavedSuccessfully);
            await submit;

            var uploaded = _rig.ServerTable("Test").Single(t => (string)t["LocationName"] == "Lark St blower door");
            Assert.Equal(("321654", "Ring 1", 24000.0), ((string)uploaded["GaugeSerial"], (string)uploaded["FanRanges"], (double)uploaded["Volume"]));
            Assert.Equal(9.8, (double)uploaded["AchResult"], 1);
        }
    }
}
