using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Newtonsoft.Json.Linq;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloud.Common;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;
using static rCloudDroid.Tests.WizardAndTestScreenTests;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// Screens that could not be reached or showed nothing: the fan's flow parameters, the RESNET 380
    /// criteria and checklist, the app update notice.
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class ScreenGapTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public ScreenGapTests(AppHost host)
        {
            _host = host;
        }

        [Fact]
        public async Task F1_AFansRangeCoefficientIsCheckedResetAndSavedAsUserEditedParameters()
        {
            // The technician adds a 3000 fan; its parameters are the factory ones (Ring 1: K 120 CFM).
            var fanDialog = await NewFanDialogAsync("Flow check fan", "F3100");
            var source = await AndroidHost.RunOnMain(() => fanDialog.FindViewById<TextView>(Resource.Id.flowEpSourceText));
            await WaitFor(() => source.Text == App.AppStrings.UserProfile.FactoryDefaultFlowParameters ? source : null);

            await Ui(() => fanDialog.FindViewById(Resource.Id.editParametersButton).PerformClick());
            var editor = await Top<EditFlowEPActivity>();
            EditText K(int range) => editor.RangesList.GetChildAt(range)?.FindViewById<EditText>(Resource.Id.editFlowEPRange_kText);
            await WaitFor(() => editor.RangesList.ChildCount == 3 && K(1).Text == "120" ? editor : null);

            // An empty K is refused with its range (0 to 650 CFM), in one list of errors.
            await Ui(() => K(1).Text = "");
            await Ui(() => editor.SaveAllButton.PerformClick());
            string kError = App.AppStrings.EditFlowEP.OneParameter.KRangeError("650");
            var errors = await WaitFor(() => AndroidHost.ShownDialogs.LastOrDefault(d => d.IsShowing && Texts(d.Window.DecorView).Contains(kError)));
            await Task.Delay(300);
            Assert.Single(await AndroidHost.RunOnMain(() => AndroidHost.ShownDialogs.Where(d => d.IsShowing && Texts(d.Window.DecorView).Contains(kError)).ToList()));
            await Ui(() => errors.Cancel());

            // The range's reset and the reset of all bring the factory K back.
            await Ui(() => K(1).Text = "130");
            await Ui(() => editor.RangesList.GetChildAt(1).FindViewById(Resource.Id.editFlowEPRange_resetButton).PerformClick());
            await WaitFor(() => K(1).Text == "120" ? editor : null);
            await Ui(() => K(1).Text = "130");
            await Ui(() => editor.ResetAllButton.PerformClick());
            await WaitFor(() => K(1)?.Text == "120" ? editor : null);

            // A new K with its certificate is saved as user-entered parameters, the other ranges as they were.
            await Ui(() => { K(1).Text = "135"; editor.CertificateNumberText.Text = "C-77"; });
            await Ui(() => editor.SaveAllButton.PerformClick());
            // The save is over when the editor is no longer busy: the fan and then each range reach the service, a row at a time.
            await WaitFor(() => editor.VM.IsBusy ? null : editor);
            var saved = await WaitFor(() => ServerTable("FlowEPFan").OfType<Newtonsoft.Json.Linq.JObject>().FirstOrDefault(f => (string)f["CertificateNumber"] == "C-77"));
            Assert.Equal(("F3100", 3, false), ((string)saved["SerialNumber"], (int)saved["DataSource"], (bool)saved["IsFactoryDefault"]));
            var ranges = ServerTable("FlowEPRange").Where(r => (string)r["FlowEPFanId"] == (string)saved["id"]).OrderBy(r => (int)r["SelsatoRangeId"]);
            Assert.Equal(new[] { 300.0, 135.0, 45.0 }, ranges.Select(r => (double)r["K"]));

            // Back on the fan dialog, the fan's parameters are the user's.
            await Ui(() => AndroidHost.SelectMenuItem(editor, Android.Resource.Id.Home));
            await Top<UserProfileActivity>();
            await WaitFor(() => source.Text == App.AppStrings.UserProfile.UserEditedFlowParameters ? source : null);
        }

        /// <summary>The profile's list of fans, as the user opens it from the main page's drawer.</summary>
        private async Task<(UserProfileActivity, RecyclerView)> FansAsync()
        {
            await Drawer(await HomeAsync(_host), Resource.Id.nav_profile);
            var profile = await Top<UserProfileActivity>();
            await Ui(() => profile.ProfileTabs.GetTabAt(1).Select());
            return (profile, await AndroidHost.RunOnMain(() => profile.FindViewById<RecyclerView>(Resource.Id.my_fans_list)));
        }

        /// <summary>The dialog of a saved fan, opened from its row of the profile's list.</summary>
        private static async Task<View> FanDialogAsync(UserProfileActivity profile, RecyclerView fans, string name)
        {
            var row = await Row(fans, name);
            await Ui(() => row.FindViewById(Resource.Id.SavedFan_EditButton).PerformClick());
            return await OnTop(profile, Resource.Id.flowEpSourceText);
        }

        /// <summary>The user adds a 3000 fan to the profile's list and opens its dialog.</summary>
        private async Task<View> NewFanDialogAsync(string name, string serial)
        {
            var (profile, fans) = await FansAsync();
            await Ui(() => profile.ProfileFAB.PerformClick());
            var added = await OnTop(profile, Resource.Id.door_fan_name);
            await Ui(() =>
            {
                added.FindViewById<EditText>(Resource.Id.door_fan_name).Text = name;
                added.FindViewById<EditText>(Resource.Id.door_fan_serial_number).Text = serial;
                added.FindViewById<Spinner>(Resource.Id.door_fan_model_spinner).SetSelection(1);
            });
            await Ui(() => AndroidHost.SelectMenuItem(added.FindViewById(Resource.Id.fragment_dialog_toolbar), 0));
            return await FanDialogAsync(profile, fans, name);
        }

        [Fact]
        public async Task F1b_CalibrationAndFactoryResetReplaceTheUsersParametersOnTheService()
        {
            // The fan's calibration on the service: Ring 1's K 10% above the factory's 120 CFM (Devices.xml: Open 300, Ring 1 120, Ring 2 45, n 0.5).
            SeedData.ServerFile("calibration/fan-F3200.json", new { FanModel = "3000", FirmwareModelId = 2, RCloudFlowEPFan = new { DataSource = 2, Make = "Generic", FirmwareVersion = "1.0.0",
                CertificateNumber = "CAL-32", ParametersCreatedOn = "2024-02-01T00:00:00", FlowEPRanges = new[] { ("Open", 300.0), ("Ring 1", 132.0), ("Ring 2", 45.0) }
                .Select((r, i) => new { SelsatoRangeId = i + 1, Range = r.Item1, N = 0.5, K = r.Item2, K4 = 1.0, MF = 5.0 }) } });
            JObject[] Rows() => ServerTable("FlowEPFan").OfType<JObject>().Where(f => (string)f["SerialNumber"] == "F3200" && !(bool)f["deleted"]).ToArray();
            double[] Ks(JObject fan) => ServerTable("FlowEPRange").Where(r => (string)r["FlowEPFanId"] == (string)fan["id"]).OrderBy(r => (int)r["SelsatoRangeId"]).Select(r => (double)r["K"]).ToArray();

            // The user edits Ring 1's K and saves: the service has the user's row.
            var dialog = await NewFanDialogAsync("Calibrated fan", "F3200");
            await Ui(() => dialog.FindViewById(Resource.Id.editParametersButton).PerformClick());
            var editor = await Top<EditFlowEPActivity>();
            await WaitFor(() => editor.RangesList.ChildCount == 3 ? editor : null);
            await Ui(() => { editor.RangesList.GetChildAt(1).FindViewById<EditText>(Resource.Id.editFlowEPRange_kText).Text = "135"; editor.CertificateNumberText.Text = "U-1"; });
            await Ui(() => editor.SaveAllButton.PerformClick());
            await WaitFor(() => Rows().Any(f => (int)f["DataSource"] == 3) && !editor.VM.IsBusy ? editor : null);
            await Ui(() => AndroidHost.SelectMenuItem(editor, Android.Resource.Id.Home));
            var source = await AndroidHost.RunOnMain(() => dialog.FindViewById<TextView>(Resource.Id.flowEpSourceText));
            await WaitFor(() => source.Text == App.AppStrings.UserProfile.UserEditedFlowParameters ? source : null);

            // Get calibration parameters: the service's row for the fan is the calibration, the user's row gone.
            await Ui(() => dialog.FindViewById(Resource.Id.getRetrotecParametersButton).PerformClick());
            var downloaded = await Alert(App.AppStrings.UserProfile.CalibrationDataDownloaded);
            await Ui(() => downloaded.GetButton((int)DialogButtonType.Positive).PerformClick());
            var calibrated = Assert.Single(Rows());
            Assert.Equal((2, "CAL-32"), ((int)calibrated["DataSource"], (string)calibrated["CertificateNumber"]));
            Assert.Equal(new[] { 300.0, 132.0, 45.0 }, Ks(calibrated));

            // Reset to factory: the service's row for the fan is the factory's, with Devices.xml's coefficients, the calibration gone.
            await Ui(() => dialog.FindViewById(Resource.Id.resetParametersButton).PerformClick());
            var sure = await Alert(App.AppStrings.UserProfile.ResetToFactoryDefaultWarningQ);
            await Ui(() => sure.GetButton((int)DialogButtonType.Positive).PerformClick());
            var factory = await WaitFor(() => Rows() is var rows && rows.Length == 1 && (int)rows[0]["DataSource"] == 1 ? rows[0] : null);
            Assert.Equal(new[] { 300.0, 120.0, 45.0 }, Ks(factory));

            // Reloaded, the fan list holds that row and the fan's dialog says so; a test run with the fan's Ring 1 gives the building's
            // own air changes (C·50ⁿ·60 / 24000 ft³ of the simulated leakage), not 10% more as the calibration's K would.
            var (profile, fans) = await FansAsync();
            await WaitFor(() => App.Locator.UserProfile.MyDoorFans.FirstOrDefault(f => f.Name == "Calibrated fan")?.FlowEPFan?.Id == (string)factory["id"] ? fans : null);
            dialog = await FanDialogAsync(profile, fans, "Calibrated fan");
            Assert.Equal(App.AppStrings.UserProfile.FactoryDefaultFlowParameters, await AndroidHost.RunOnMain(() => dialog.FindViewById<TextView>(Resource.Id.flowEpSourceText).Text));
            var equipment = await FanAndRangeAsync(await LocationAsync(await SinglePointTestLocationAsync(_host), "24000", "68", "50"), "Ring 1", "Calibrated fan");
            await Ui(() => equipment.NextButton.PerformClick());
            var test = await Top<SinglePointTestActivity>();
            await Answering(() => test.ResultsCard.Visibility == ViewStates.Visible && test.AcceptButton.Enabled ? test : null);
            var shown = await AndroidHost.RunOnMain(() => Texts(test.ResultsCard).Single(t => t.StartsWith("Your ACH result: ")).Split(' ')[3]);
            Assert.InRange(double.Parse(shown, System.Globalization.CultureInfo.InvariantCulture), BuildingAch50() * 0.97, BuildingAch50() * 1.03);
        }

        [Fact]
        public async Task F1c_ANewCertificateAloneIsSavedWithTheFansParameters()
        {
            // Only the certificate number is entered: the service gets it with the factory coefficients (Open 300, Ring 1 120, Ring 2 45 CFM).
            var fanDialog = await NewFanDialogAsync("Certificate fan", "F3300");
            await Ui(() => fanDialog.FindViewById(Resource.Id.editParametersButton).PerformClick());
            var editor = await Top<EditFlowEPActivity>();
            await WaitFor(() => editor.RangesList.ChildCount == 3 ? editor : null);
            await Ui(() => editor.CertificateNumberText.Text = "C-88");
            await Ui(() => editor.SaveAllButton.PerformClick());
            var saved = await WaitFor(() => editor.VM.IsBusy ? null : ServerTable("FlowEPFan").OfType<JObject>().FirstOrDefault(f => (string)f["CertificateNumber"] == "C-88"));
            Assert.Equal("F3300", (string)saved["SerialNumber"]);
            var ranges = ServerTable("FlowEPRange").Where(r => (string)r["FlowEPFanId"] == (string)saved["id"]).OrderBy(r => (int)r["SelsatoRangeId"]);
            Assert.Equal(new[] { 300.0, 120.0, 45.0 }, ranges.Select(r => (double)r["K"]));
            await Ui(() => AndroidHost.SelectMenuItem(editor, Android.Resource.Id.Home));
            await Top<UserProfileActivity>();
        }

        [Fact]
        public async Task F2_Resnet380SinglePointGoesFromTheCriteriaThroughTheChecklistToTheEquipment()
        {
            var enclosures = await NewTestAsync(await HomeAsync(_host));
            await TapTile(enclosures.EnclosuresGrid, App.AppStrings.TestSetup.BlowerDoor);
            var standards = await Top<NewTestSelectStandardActivity>();
            await TapTile(standards.StandardsGrid, RCloudStandardNames.RESNET3802019);
            var points = await Top<NewTestSelectTestPointsActivity>();
            await TapTile(points.TestPointsGrid, App.AppStrings.AutoTest.SinglePoint);

            var criteria = await Top<NewTestSelectCriteriaActivity>();
            Assert.Same(App.TemplateData.PresetTemplates.RESNET3802019SPBlowerDoorTest, App.Locator.TestSetup.AutoTestTemplate);
            await Ui(() =>
            {
                criteria.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_amountText).Text = "3";
                criteria.Resnet380FloorAreaText.Text = "2000";
                criteria.Resnet380VolumeText.Text = "16000";
                criteria.Resnet380NumberStoriesText.Text = "2";
                criteria.Resnet380FanLocationSpinner.SetSelection(1);
            });
            await Ui(() => criteria.NextButton.PerformClick());
            var location = await Top<NewTestLocationActivity>();
            Assert.Equal("3", App.Locator.TestSetup.TestPassMaxAmount);
            await FillLocationAsync(location, "16000", "68", "50");
            await Ui(() => location.NextButton.PerformClick());
            var checklist = await Top<ComplianceChecklistActivity>();
            var items = App.TemplateData.PresetTemplates.RESNET3802019SPBlowerDoorTest.ComplianceRequirements;
            var rows = await WaitFor(() => checklist.ComplianceRecyclerView.ChildCount == items.Count
                ? Enumerable.Range(0, items.Count).Select(checklist.ComplianceRecyclerView.GetChildAt).ToList() : null);

            // Every item but the last answered: Next is refused and the checklist stays.
            async Task Answer(View row) => await Ui(() =>
            {
                if (row.FindViewById<Spinner>(Resource.Id.complianceMultiChoice_spinner) is Spinner choice) choice.SetSelection(1);
                else (row.FindViewById<CheckBox>(Resource.Id.complianceItem_checkBox) ?? row.FindViewById<CheckBox>(Resource.Id.complianceItemSubDescription_checkBox)).PerformClick();
            });
            foreach (var row in rows.Take(rows.Count - 1)) await Answer(row);
            await Ui(() => checklist.NextButton.PerformClick());
            var refused = await Alert(App.AppStrings.AutoTest.AllItemsMustBeInCompiance);
            Assert.Same(checklist, AndroidHost.TopActivity);
            await Ui(() => refused.GetButton((int)DialogButtonType.Positive).PerformClick());

            await Answer(rows.Last());
            await WaitFor(() => App.Locator.ComplianceChecklist.TestComplianceItems.All(i => i.IsInCompliance) ? checklist : null);
            await Ui(() => checklist.NextButton.PerformClick());
            await Top<TestEquipmentActivity>();
        }

        [Fact]
        public async Task F3_TheMainPageShowsTheUpdateNoticeOnlyWhileANewerVersionIsPublished()
        {
            // The published version, one major version above or all below the installed one, is read when the main page syncs.
            var installed = Version.Parse(AndroidHost.VersionName);
            Assert.True(installed > new Version(0, 0, 0, 0));
            async Task<Button> MainPageWithPublished(Version published)
            {
                SeedData.ServerFile("appversions.json", new[] { new { AppSourceId = App.AppSourceId, ClientMajorVersion = published.Major, ClientMinorVersion = published.Minor,
                    ClientRevisionVersion = published.Build, ClientBuildNumber = published.Revision } });
                var before = await HomeAsync(_host);
                await Ui(() => App.NavService.NavigateToMainPage(new MainPageSyncArgs(true)));
                var main = await WaitFor(() => AndroidHost.TopActivity is MainActivity m && m != before ? m : null);
                return await AndroidHost.RunOnMain(() => main.UpdateAvailableButton);
            }

            var notice = await MainPageWithPublished(new Version(installed.Major + 1, 0, 0, 0));
            await WaitFor(() => notice.Visibility == ViewStates.Visible ? notice : null);
            Assert.Equal(App.AppStrings.Main.AppUpdateAvailable, await AndroidHost.RunOnMain(() => notice.Text));
            // A tap opens the store's page of the package the manifest names (com.selsato.rcloud).
            await Ui(() => notice.PerformClick());
            Assert.Equal("https://play.google.com/store/apps/details?id=com.selsato.rcloud", AndroidHost.Device.StartedIntents.Last().Data.ToString());

            notice = await MainPageWithPublished(new Version(0, 0, 0, 0));
            await WaitFor(() => notice.Visibility == ViewStates.Gone ? notice : null);
        }
    }
}
