using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Newtonsoft.Json.Linq;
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

    }
}
