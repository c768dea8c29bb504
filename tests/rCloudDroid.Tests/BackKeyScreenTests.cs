using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using MvvmLightAppCompat.Views;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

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

        /// <summary>A new single-point test started from the equipment page, once it runs.</summary>
        private async Task<SinglePointTestActivity> RunningTestAsync()
        {
            // The location, and the technician's saved fan and its Ring 1.
            var equipment = await FanAndRangeAsync(await LocationAsync(await SinglePointTestLocationAsync(_host), "24000", "68", "50"), "Ring 1");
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
