using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using rCloud.DataManagement;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Helpers;
using rCloudServiceClient.DataModel;
using Syncfusion.SfPdfViewer.Android;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// Past tests and their report, offline tests, the user profile and the settings, each opened
    /// from the main page as the user opens it.
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class ProfileAndBrowseScreenTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public ProfileAndBrowseScreenTests(AppHost host)
        {
            _host = host;
        }

        /// <summary>From the home screen, opens the location "1 Main St" and expands its first group of tests.</summary>
        async Task<BrowseTestsActivity> BrowseTheTestsOfTheFirstLocationAsync()
        {
            var main = await HomeAsync(_host);
            var location = await Row(main.LocationItems, "1 Main St");
            await Ui(() => location.PerformClick());

            var browse = await Top<BrowseTestsActivity>();
            var group = await WaitFor(() => browse.TestsList.ChildCount > 0 ? browse.TestsList.GetChildAt(0) : null);
            await Ui(() => browse.TestsList.PerformItemClick(group, 0, 0));
            return browse;
        }

        [Fact]
        public async Task P1_BrowseTheTestsOfALocationAndOpenATestsReport()
        {
            var browse = await BrowseTheTestsOfTheFirstLocationAsync();
            var test = await WaitFor(() => browse.TestsList.ChildCount > 1 ? browse.TestsList.GetChildAt(1) : null);
            var shown = await AndroidHost.RunOnMain(() => Texts(browse.TestsList));
            await Ui(() => browse.TestsList.PerformItemClick(test, 1, 0));

            var report = await Top<FanTestViewActivity>();
            var viewer = await WaitFor(() => report.FrameLayout.GetChildAt(0) is SfPdfViewer v && v.Document != null ? v : null);
            Assert.Contains("Single point tests (1)", shown);
            Assert.Contains("Export id: EXP-000001", shown);
            // The document's title and author, as PDF text strings (UTF-16BE in hex).
            string Hex(string text) => string.Concat(Encoding.BigEndianUnicode.GetBytes(text).Select(b => b.ToString("X2")));
            var pdf = Encoding.ASCII.GetString(viewer.Document);
            Assert.StartsWith("%PDF-", pdf);
            Assert.Contains(Hex("Quality Assurance Report"), pdf);
            Assert.Contains(Hex("Ann Lee"), pdf);
        }

        [Fact]
        public async Task P1b_AClosedReportIsNotLoadedAgainWhenTheReportIsOpenedOnceMore()
        {
            var browse = await BrowseTheTestsOfTheFirstLocationAsync();
            async Task<(FanTestViewActivity, SfPdfViewer)> OpenReport()
            {
                var test = await WaitFor(() => browse.TestsList.ChildCount > 1 ? browse.TestsList.GetChildAt(1) : null);
                await Ui(() => browse.TestsList.PerformItemClick(test, 1, 0));
                var report = await WaitFor(() => AndroidHost.TopActivity is FanTestViewActivity r && !r.IsFinishing ? r : null);
                return (report, await WaitFor(() => report.FrameLayout.GetChildAt(0) is SfPdfViewer v && v.Document != null ? v : null));
            }

            // The report is opened and closed with the up arrow: its viewer is emptied.
            var (first, firstViewer) = await OpenReport();
            await WaitFor(() => first.VM.IsBusy ? null : first);
            await Ui(() => AndroidHost.SelectMenuItem(first, Android.Resource.Id.Home));
            await WaitFor(() => AndroidHost.TopActivity == browse && firstViewer.Document == null ? browse : null);

            // Opened once more, the new screen shows the report and the closed one's viewer stays empty.
            var (second, _) = await OpenReport();
            Assert.NotSame(first, second);
            await WaitFor(() => second.VM.IsBusy ? null : second);
            await Task.Delay(300);
            await Ui(() => { });
            Assert.Null(firstViewer.Document);
        }

        [Fact]
        public async Task P2_ATestKeptWhileOfflineIsUploadedLaterFromTheOfflineTestsScreen()
        {
            await HomeAsync(_host);
            await Ui(() => AndroidHost.Device.GoOffline());
            await WaitFor(() => App.IsOnline ? null : "offline");
            var location = new TestLocation { Id = "loc-1", Address1 = "1 Main St", City = "Albany", State = "New York", Zip = "12207", Country = "United States", VerifiedAddress = "1 Main St, Albany, NY 12207" };
            var kept = await UserDataManager.SaveTestWithResultAsync(new Test
            {
                TestTypeId = "1", TechnicianId = TechId, CompanyId = "comp-1", AccuracyLevelId = "1", FanModel = "1000", FanSerial = "F1000", LocationName = "Attic retest",
                TestLocationId = "loc-1", TestLocation = location, TestDate = DateTimeOffset.UtcNow, PressureTargets = new[] { new PressureTarget { AvgPrA = -50, AvgFlow = 1500, IsDepressurize = true } },
            }, false);
            Assert.Equal(EnumDataSaveResult.Local, kept.TestDataSaved);

            await Ui(() => App.NavService.NavigateTo("OfflineTestsBrowse"));
            var offline = await Top<OfflineTestsBrowseActivity>();
            var row = await Row(offline.TestsList, "Attic retest");
            Assert.Contains("1 Main St, Albany, New York 12207", await AndroidHost.RunOnMain(() => Texts(row)));
            await Ui(() => { row.PerformClick(); offline.UploadAllFab.PerformClick(); });
            var alert = await Alert(App.AppStrings.OfflineTests.CantUploadWhileOffline);
            await Ui(() => alert.GetButton((int)DialogButtonType.Positive).PerformClick());

            await Ui(() => AndroidHost.Device.JoinWifi("\"AndroidWifi\"", System.Net.IPAddress.Loopback));
            await WaitFor(() => App.IsOnline ? "online" : null);
            await Ui(() => offline.UploadAllFab.PerformClick());
            await WaitFor(() => offline.TestsList.ChildCount == 0 && offline.TestsUploadedText.Visibility == ViewStates.Visible ? offline : null);
        }

        /// <summary>The user profile from the drawer, on the tab at <paramref name="tab"/>.</summary>
        private async Task<UserProfileActivity> ProfileTab(int tab)
        {
            await Drawer(await HomeAsync(_host), Resource.Id.nav_profile);
            var profile = await Top<UserProfileActivity>();
            await Ui(() => profile.ProfileTabs.GetTabAt(tab).Select());
            return profile;
        }

        private static void Type(View form, params (int id, string text)[] fields)
        {
            foreach (var (id, text) in fields) form.FindViewById<EditText>(id).Text = text;
        }

        [Fact]
        public async Task P3_ProfileShowsTheTechnicianAndAddsEditsAndDeletesADoorFan()
        {
            var profile = await ProfileTab(1);
            Assert.Equal(new[] { "Ann Lee", Email }, await AndroidHost.RunOnMain(() => new[] { Resource.Id.nameValue, Resource.Id.emailValue }.Select(id => profile.FindViewById<TextView>(id).Text)));
            var fans = await AndroidHost.RunOnMain(() => profile.FindViewById<RecyclerView>(Resource.Id.my_fans_list));
            await Row(fans, "Front door fan");

            await Ui(() => profile.ProfileFAB.PerformClick());
            var added = await OnTop(profile, Resource.Id.door_fan_name);
            await Ui(() =>
            {
                Type(added, (Resource.Id.door_fan_name, "Garage fan"), (Resource.Id.door_fan_serial_number, "F3000"));
                added.FindViewById<Spinner>(Resource.Id.door_fan_model_spinner).SetSelection(1);
            });
            await Ui(() => AndroidHost.SelectMenuItem(added.FindViewById(Resource.Id.fragment_dialog_toolbar), 0));
            var row = await Row(fans, "Garage fan");
            Assert.Contains("Serial number: F3000 Model: 3000", await AndroidHost.RunOnMain(() => Texts(row)));

            await Ui(() => row.FindViewById(Resource.Id.SavedFan_EditButton).PerformClick());
            var edit = await OnTop(profile, Resource.Id.serialLabelText);
            await Ui(() => Type(edit, (Resource.Id.nameText, "Attic fan")));
            await Ui(() => AndroidHost.SelectMenuItem(edit.FindViewById(Resource.Id.toolbar), Resource.Id.saveMenuItem));
            row = await Row(fans, "Attic fan");
            await Ui(() => AndroidHost.SelectMenuItem(edit.FindViewById(Resource.Id.toolbar), Android.Resource.Id.Home));
            await WaitFor(() => edit.Parent == null ? row : null);
            await Ui(() => row.FindViewById(Resource.Id.SavedFan_EditButton).PerformClick());
            edit = await OnTop(profile, Resource.Id.serialLabelText);
            await Ui(() => edit.FindViewById(Resource.Id.deleteButton).PerformClick());
            var confirm = await Alert(App.AppStrings.UserProfile.AreYouSureDeleteDoorFan);
            await Ui(() => confirm.GetButton((int)DialogButtonType.Positive).PerformClick());
            await WaitFor(() => Texts(fans).Any(t => t.Contains("Attic fan")) ? null : fans);
            Assert.Contains("Front door fan", await AndroidHost.RunOnMain(() => Texts(fans)));
        }

        [Fact]
        public async Task P3b_EditingAFanOfAModelTheAppDoesNotListKeepsItsModel()
        {
            // A fan saved with a model that is not in the app's device list (1000, 3000, ...).
            await HomeAsync(_host);
            Assert.True(await UserDataManager.AddDoorFanAsync(new rCloud.Displayable.DisplayableDoorFan(new DoorFan { TechnicianId = TechId, Name = "Other model fan", Model = "5000", SerialNumber = "F5000" })));
            var profile = await ProfileTab(1);
            var fans = await AndroidHost.RunOnMain(() => profile.FindViewById<RecyclerView>(Resource.Id.my_fans_list));
            var row = await Row(fans, "Other model fan");

            // The user renames it and saves: the service has the new name and the fan's own model.
            await Ui(() => row.FindViewById(Resource.Id.SavedFan_EditButton).PerformClick());
            var edit = await OnTop(profile, Resource.Id.serialLabelText);
            await Ui(() => Type(edit, (Resource.Id.nameText, "Renamed model fan")));
            await Ui(() => AndroidHost.SelectMenuItem(edit.FindViewById(Resource.Id.toolbar), Resource.Id.saveMenuItem));
            var saved = await WaitFor(() => App.Locator.UserProfile.IsBusy ? null : ServerTable("DoorFan").OfType<JObject>().FirstOrDefault(f => (string)f["Name"] == "Renamed model fan"));
            Assert.Equal("5000", (string)saved["Model"]);
            await Ui(() => AndroidHost.SelectMenuItem(edit.FindViewById(Resource.Id.toolbar), Android.Resource.Id.Home));
            await WaitFor(() => edit.Parent == null ? edit : null);
        }

        [Fact]
        public async Task P4_ProfileAddsEditsAndDeletesASavedAddress()
        {
            var profile = await ProfileTab(2);
            var addresses = await AndroidHost.RunOnMain(() => profile.FindViewById<RecyclerView>(Resource.Id.my_addresses_list));
            await Row(addresses, "Office");

            await Ui(() => profile.ProfileFAB.PerformClick());
            var added = await OnTop(profile, Resource.Id.addressZipText);
            await Ui(() =>
            {
                Type(added, (Resource.Id.nameText, "Depot"), (Resource.Id.addressText, "5 Oak Ave"), (Resource.Id.addressCityText, "Troy"),
                    (Resource.Id.addressStateText, "New York"), (Resource.Id.addressZipText, "12180"));
                AndroidHost.SelectMenuItem(added.FindViewById(Resource.Id.toolbar), 0);
            });
            var row = await Row(addresses, "Depot");
            Assert.Contains("5 Oak Ave", string.Join(" ", await AndroidHost.RunOnMain(() => Texts(row))));

            await Ui(() => row.FindViewById(Resource.Id.SavedAddress_EditButton).PerformClick());
            var edit = await OnTop(profile, Resource.Id.addressZipText);
            await Ui(() =>
            {
                Type(edit, (Resource.Id.nameText, "Warehouse"));
                AndroidHost.SelectMenuItem(edit.FindViewById(Resource.Id.toolbar), 0);
            });
            row = await Row(addresses, "Warehouse");
            await Ui(() => row.FindViewById(Resource.Id.SavedAddress_EditButton).PerformClick());
            edit = await OnTop(profile, Resource.Id.addressZipText);
            await Ui(() => edit.FindViewById(Resource.Id.deleteButton).PerformClick());
            await WaitFor(() => Texts(addresses).Any(t => t.Contains("Warehouse")) ? null : addresses);
            Assert.Contains("Office", await AndroidHost.RunOnMain(() => Texts(addresses)));
        }

        [Fact]
        public async Task P5_SettingsChangeTheUnitsAndTheLanguage()
        {
            // The user picks a unit set and a language, sees the units they give and goes back, which saves them.
            async Task<string[]> Change(string units, string language, string flow)
            {
                await Drawer(await HomeAsync(_host), Resource.Id.nav_settings);
                var settings = await Top<SettingsActivity>();
                var was = await AndroidHost.RunOnMain(() => new[] { (string)settings.UnitsSetSpinner.SelectedItem, (string)settings.LanguageSpinner.SelectedItem });
                await Ui(() =>
                {
                    settings.UnitsSetSpinner.SetSelection(settings.VM.DisplayUnitTypes.Select(u => u.Name).ToList().IndexOf(units));
                    settings.LanguageSpinner.SetSelection(settings.VM.DisplayLanguages.Select(l => l.NativeName).ToList().IndexOf(language));
                });
                // The language change recreates the screen in that language (App.UpdateCurrentView); the new one shows the set's units.
                var recreated = await WaitFor(() => AndroidHost.TopActivity is SettingsActivity s && s != settings ? s : null);
                AndroidHost.Idle();
                var shown = await WaitFor(() => Texts(recreated.Window.DecorView) is var t && t.Take(2).SequenceEqual(new[] { language, units }) && t.Contains(flow) ? t : null);
                AndroidHost.PressBack();
                await Top<MainActivity>();
                return was.Concat(shown.Skip(2).Where(t => t != "")).ToArray();
            }

            var metric = await Change("Metric", "Deutsch (Deutschland)", "m³/h");
            Assert.Equal(new[] { "kg", "m", "m²", "cm²", "m²", "m³", "m³/h", "°C", "Pa", "kg/s", "m³/h/m²", "m/s" }, metric.Skip(2));
            var saved = await UserDataManager.GetUserPreferencesAsync();
            Assert.Equal((CommonCalcApp.UnitType.Metric, "de-DE"), (saved.UnitsTypeEnum, saved.PreferredLanguageCode));
            await Change(metric[0], metric[1], "CFM");
        }

        [Fact]
        public void P6_ValuesPutThroughThePreferencesWrapperAreSavedByItsApplyAndCommit()
        {
            // The wrapper is used as the editor: values put on it, then saved by its own Apply or Commit.
            var prefs = new AppPreferences(_host.App);
            prefs.PutString("p6_name", "Ann");
            prefs.PutInt("p6_count", 3);
            prefs.Apply();
            prefs.PutBoolean("p6_flag", true);
            Assert.True(prefs.Commit());

            var read = new AppPreferences(_host.App);
            Assert.Equal(("Ann", 3, true), (read.GetString("p6_name", null), read.GetInt("p6_count", 0), read.GetBoolean("p6_flag", false)));
        }
    }
}