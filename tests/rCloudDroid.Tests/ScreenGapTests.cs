using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloud.Common;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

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
            await Drawer(await HomeAsync(_host), Resource.Id.nav_profile);
            var profile = await Top<UserProfileActivity>();
            await Ui(() => profile.ProfileTabs.GetTabAt(1).Select());
            var fans = await AndroidHost.RunOnMain(() => profile.FindViewById<RecyclerView>(Resource.Id.my_fans_list));
            await Ui(() => profile.ProfileFAB.PerformClick());
            var added = await OnTop(profile, Resource.Id.door_fan_name);
            await Ui(() =>
            {
                added.FindViewById<EditText>(Resource.Id.door_fan_name).Text = "Flow check fan";
                added.FindViewById<EditText>(Resource.Id.door_fan_serial_number).Text = "F3100";
                added.FindViewById<Spinner>(Resource.Id.door_fan_model_spinner).SetSelection(1);
            });
            await Ui(() => AndroidHost.SelectMenuItem(added.FindViewById(Resource.Id.fragment_dialog_toolbar), 0));
            var row = await Row(fans, "Flow check fan");
            await Ui(() => row.FindViewById(Resource.Id.SavedFan_EditButton).PerformClick());
            var fanDialog = await OnTop(profile, Resource.Id.flowEpSourceText);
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
