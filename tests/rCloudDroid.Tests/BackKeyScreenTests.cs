using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using MvvmLightAppCompat.Views;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using static rCloudDroid.Tests.AppHost;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// The back key on a running test's notes panel and on the results page, pressed as the user
    /// presses it (stubs/Android hands it to the top activity).
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class BackKeyScreenTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public BackKeyScreenTests(AppHost host)
        {
            _host = host;
        }

        /// <summary>Waits for <paramref name="done"/>, answering the test's prompts with their first choice.</summary>
        private static Task<T> Answering<T>(Func<T> done) where T : class => WaitFor(() =>
        {
            if (AndroidHost.ShownDialogs.OfType<AlertDialog>().LastOrDefault() is AlertDialog prompt)
                prompt.GetButton((int)DialogButtonType.Positive).PerformClick();
            return AndroidHost.ShownDialogs.Count == 0 ? done() : null;
        }, 60);

        /// <summary>Fills the new test's location (address, building, conditions) and opens the equipment; gauge, fan and range stay as the wizard tests (C) left them.</summary>
        private static async Task<TestEquipmentActivity> EquipmentAsync(NewTestLocationActivity location)
        {
            var strings = App.AppStrings.TestLocation;
            await WaitFor(() => location.LocationItems.ChildCount == 4 ? location : null);
            await Row(location, strings.Address);
            var address = await Part<TestLocationAddressFragment>("addressFragment");
            await Ui(() =>
            {
                var v = address.View;
                v.FindViewById<EditText>(Resource.Id.number_text).Text = "7";
                v.FindViewById<EditText>(Resource.Id.address_text).Text = "Elk St";
                v.FindViewById<EditText>(Resource.Id.city_text).Text = "Albany";
                v.FindViewById<Spinner>(Resource.Id.state_spinner).SetSelection(App.Locator.TestLocation.StatesList.IndexOf("New York"));
                v.FindViewById<EditText>(Resource.Id.zip_text).Text = "12207";
                address.VerifyAddressButton.PerformClick();
            });
            await WaitFor(() => address.IsAdded ? null : address);
            await Row(location, strings.Building);
            var building = await Part<TestLocationBuildingFragment>("buildingFragment");
            await Ui(() => building.VolumeText.Text = "24000");
            AndroidHost.PressBack();
            await Row(location, strings.Conditions);
            var conditions = await Part<TestLocationConditionsFragment>("conditionsFragment");
            await Ui(() => { conditions.InsideTemp.Text = "68"; conditions.OutsideTemp.Text = "50"; });
            AndroidHost.PressBack();
            await Ui(() => location.NextButton.PerformClick());
            var equipment = await Top<TestEquipmentActivity>();
            // The technician's saved fan and its Ring 1, picked on the fan part, on the gauge the wizard tests (C) connected.
            await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Connected") ? equipment : null);
            await Ui(() => Enumerable.Range(0, equipment.EquipmentItems.ChildCount).Select(equipment.EquipmentItems.GetChildAt).First(v => Texts(v).Any(t => t.StartsWith("Range:"))).PerformClick());
            var fan = await Part<TestEquipmentFanFragment>("testFanFragment");
            await Ui(() => fan.SavedFanSpinner.SetSelection(App.Locator.EquipmentSetup.MyDoorFans.Where(f => f.Model != "200").Select(f => f.DisplayName).ToList().IndexOf("Front door fan")));
            var ranges = await WaitFor(() => fan.RangesGrid.ChildCount > 0 ? fan.RangesGrid : null);
            await Ui(() => Enumerable.Range(0, ranges.ChildCount).Select(ranges.GetChildAt).First(v => Texts(v).Contains("Ring 1")).PerformClick());
            return await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Range: Ring 1") ? equipment : null);
        }

        private static Task Row(NewTestLocationActivity location, string text) => Ui(() =>
            Enumerable.Range(0, location.LocationItems.ChildCount).Select(location.LocationItems.GetChildAt).First(v => Texts(v).Contains(text)).PerformClick());

        private static Task<T> Part<T>(string tag) where T : AndroidX.Fragment.App.Fragment =>
            WaitFor(() => (AndroidHost.TopActivity as AndroidX.AppCompat.App.AppCompatActivity)?.SupportFragmentManager.FindFragmentByTag(tag) as T);

        /// <summary>A new single-point test started from the equipment page, once it runs.</summary>
        private async Task<SinglePointTestActivity> RunningTestAsync()
        {
            // From the main page once its sync after the last submit is done.
            if (AndroidHost.TopActivity is MainActivity) await WaitFor(() => App.Locator.Main.IsBusy ? null : "");
            var equipment = await EquipmentAsync(await new WizardAndTestScreenTests(_host).SinglePointTestLocationAsync());
            await Ui(() => equipment.NextButton.PerformClick());
            var test = await Top<SinglePointTestActivity>();
            return await Answering(() => App.Locator.AutoTest.IsAutoTestRunning() ? test : null);
        }

        [Fact]
        public async Task G1_BackOnARunningTestsNotesClosesThePanelAndTheTestScreenStays()
        {
            var test = await RunningTestAsync();
            await Ui(() => AndroidHost.SelectMenuItem(test, Resource.Id.testMenuTestNotes));
            await WaitFor(() => test.FindViewById<EditText>(Resource.Id.et_AutoTestNotes));
            var task = AndroidHost.Activities;

            AndroidHost.PressBack();
            await WaitFor(() => test.FindViewById<EditText>(Resource.Id.et_AutoTestNotes) == null ? test : null);
            AndroidHost.Idle();
            Assert.Equal(task, AndroidHost.Activities);
            Assert.False(test.IsFinishing);
            Assert.True(App.Locator.AutoTest.IsAutoTestInProgress());
        }

        [Fact]
        public async Task G2_BackOnTheResultsLandsOnceOnThePageItsViewModelSendsTo()
        {
            var test = AndroidHost.TopActivity as SinglePointTestActivity ?? await RunningTestAsync();
            await Answering(() => test.ResultsCard.Visibility == Android.Views.ViewStates.Visible && test.AcceptButton.Enabled ? test : null);
            await Ui(() => test.AcceptButton.PerformClick());
            var results = await Top<TestResultsActivity>();
            // A single-point template with no compliance checklist: the view model sends the user back to its test page.
            var template = App.Locator.TestSetup.AutoTestTemplate;
            Assert.Equal((AutoTestManagement.TestPoints.SinglePoint, false, 0), (template.TestPointsType, template.DoComplianceRequirementsPreTest, template.ComplianceRequirements?.Count ?? 0));
            AndroidHost.Idle();
            var task = AndroidHost.Activities;

            AndroidHost.PressBack();
            var landed = await WaitFor(() => AndroidHost.TopActivity is SinglePointTestActivity t && t != test ? t : null);
            AndroidHost.Idle();
            Assert.Equal(task.Where(a => a != results).Append(landed), AndroidHost.Activities);

            await Ui(() => App.NavService.NavigateTo("Main", new NavigationParameter(null, ActivityFlags.NewTask | ActivityFlags.ClearTask)));
            await Top<MainActivity>();
        }
    }
}
