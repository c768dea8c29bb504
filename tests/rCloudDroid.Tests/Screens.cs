using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using MvvmLightAppCompat.Views;
using Newtonsoft.Json.Linq;
using rCloud.DataManagement;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using static rCloudDroid.Tests.AppHost;

namespace rCloudDroid.Tests
{
    /// <summary>The user's steps through the screens, as the screen test classes take them.</summary>
    public static class Screens
    {
        /// <summary>The main page, signed in, with nothing above it, once it takes taps (see <see cref="AppHost.Settled"/>).</summary>
        public static async Task<MainActivity> HomeAsync(AppHost host)
        {
            if (UserDataManager.Instance.CurrentUserTechnician == null)
            {
                await host.SignedInAsync();
                // The notice of the first sync after sign-in waits for the user's OK before any other message shows.
                await Alert(App.AppStrings.Main.BackgroundSyncMessageLine1);
            }
            await Ui(AnswerSyncNotice);
            if (!(AndroidHost.TopActivity is MainActivity) || AndroidHost.Activities.Count > 1)
                await Ui(() => App.NavService.NavigateTo("Main", new NavigationParameter(null, ActivityFlags.NewTask | ActivityFlags.ClearTask)));
            return await Settled(await Top<MainActivity>());
        }

        /// <summary>The user answers the notice of the first sync after sign-in, if it shows (it is no answer to a tap).</summary>
        public static void AnswerSyncNotice() => AndroidHost.ShownDialogs.OfType<AlertDialog>()
            .FirstOrDefault(d => Texts(d.Window.DecorView).Any(t => t.StartsWith(App.AppStrings.Main.BackgroundSyncMessageLine1)))?.GetButton((int)DialogButtonType.Positive).PerformClick();

        /// <summary>Taps New test on the main page (once it takes taps), after the notice of the first sync.</summary>
        public static async Task<NewTestSelectEnclosureTypeActivity> NewTestAsync(MainActivity main)
        {
            await Ui(() => { AnswerSyncNotice(); main.NewTestButton.PerformClick(); });
            return await WaitFor(() => { AnswerSyncNotice(); return AndroidHost.TopActivity as NewTestSelectEnclosureTypeActivity; });
        }

        /// <summary>The user opens the drawer and taps one of its items.</summary>
        public static async Task Drawer(MainActivity main, int item)
        {
            await Ui(() => AndroidHost.SelectMenuItem(main, Android.Resource.Id.Home));
            await Ui(() => AndroidHost.SelectMenuItem(main.MainNavView, item));
        }

        /// <summary>Taps the tile of a setup grid that shows <paramref name="caption"/>, once the grid shows it.</summary>
        public static async Task TapTile(GridView grid, string caption)
        {
            var tile = await WaitFor(() => Enumerable.Range(0, grid.ChildCount).Select(grid.GetChildAt).FirstOrDefault(v => Texts(v).Contains(caption)));
            await Ui(() => tile.FindViewById(Resource.Id.template_selection_image_cover).PerformClick());
        }

        private static View RowOf(ViewGroup list, string text) =>
            Enumerable.Range(0, list.ChildCount).Select(list.GetChildAt).FirstOrDefault(v => Texts(v).Any(t => t?.Contains(text) == true));

        /// <summary>The row of a list that shows <paramref name="text"/>, once it shows.</summary>
        public static Task<View> Row(ViewGroup list, string text) => WaitFor(() => RowOf(list, text));

        /// <summary>Taps the row of a list that shows <paramref name="text"/>, once it shows.</summary>
        public static Task<View> TapRow(ViewGroup list, string text) => WaitFor(() =>
        {
            var row = RowOf(list, text);
            row?.PerformClick();
            return row;
        });

        public static Task<T> Fragment<T>(string tag) where T : AndroidX.Fragment.App.Fragment =>
            WaitFor(() => (AndroidHost.TopActivity as AndroidX.AppCompat.App.AppCompatActivity)?.SupportFragmentManager.FindFragmentByTag(tag) as T);

        /// <summary>Taps the up arrow of a part's toolbar and waits until the part has closed.</summary>
        public static async Task UpAsync(AndroidX.Fragment.App.Fragment part)
        {
            static View Bar(View v) => v is AndroidX.AppCompat.Widget.Toolbar ? v
                : (v as ViewGroup) is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(i => Bar(g.GetChildAt(i))).FirstOrDefault(b => b != null) : null;
            await Ui(() => AndroidHost.SelectMenuItem(Bar(part.View), Android.Resource.Id.Home));
            await WaitFor(() => part.IsAdded ? null : part);
        }

        /// <summary>The screen on top of the activity's content (a dialog fragment), once it shows the view <paramref name="id"/>.</summary>
        public static Task<View> OnTop(Activity activity, int id) => WaitFor(() =>
        {
            var content = activity.FindViewById<ViewGroup>(Android.Resource.Id.Content);
            var top = content.GetChildAt(content.ChildCount - 1);
            return top.FindViewById(id) != null ? top : null;
        });

        /// <summary>The message box on screen, the last shown, that says <paramref name="text"/>.</summary>
        public static Task<AlertDialog> Alert(string text = "") =>
            WaitFor(() => AndroidHost.ShownDialogs.OfType<AlertDialog>().LastOrDefault(d => Texts(d.Window.DecorView).Any(t => t.Contains(text))));

        public static async Task<string[]> Shown(Dialog dialog) => (await AndroidHost.RunOnMain(() => Texts(dialog.Window.DecorView))).ToArray();

        /// <summary>Waits for <paramref name="done"/> with no prompt on screen, answering the test's prompts with their first choice.</summary>
        public static Task<T> Answering<T>(Func<T> done, int seconds = 60) where T : class => WaitFor(() =>
        {
            AndroidHost.ShownDialogs.OfType<AlertDialog>().LastOrDefault()?.GetButton((int)DialogButtonType.Positive).PerformClick();
            return AndroidHost.ShownDialogs.Count == 0 ? done() : null;
        }, seconds);

        /// <summary>
        /// Sampling short enough for a test run of seconds (the presets average 10 s and sample 10 s
        /// or more): one baseline reading of a second, two readings a target. Two is the fewest the
        /// pressure seek takes: it compares a reading with the one before it, and a window of one
        /// counts as settled before the fan moves.
        /// </summary>
        public static void ShortSampling(RcloudTestTemplate preset) =>
            (preset.TimeAvgInterval, preset.BaselineMinimumSamples, preset.BaselineMinimumDuration, preset.TargetPressureSampleDuration) = (1, 1, 1, 2);

        /// <summary>A new RESNET single-point blower door test, through the wizard to its location.</summary>
        public static async Task<NewTestLocationActivity> SinglePointTestLocationAsync(AppHost host)
        {
            var preset = App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest;
            if (AndroidHost.TopActivity is NewTestLocationActivity open && App.Locator.TestSetup.AutoTestTemplate == preset) return open;
            ShortSampling(preset);
            var enclosures = await NewTestAsync(await HomeAsync(host));
            await TapTile(enclosures.EnclosuresGrid, App.AppStrings.TestSetup.BlowerDoor);
            await TapTile((await Top<NewTestSelectStandardActivity>()).StandardsGrid, RCloudStandardNames.RESNETChapter8);
            await TapTile((await Top<NewTestSelectTestPointsActivity>()).TestPointsGrid, App.AppStrings.AutoTest.SinglePoint);
            var criteria = await Top<NewTestSelectCriteriaActivity>();
            await Ui(() =>
            {
                criteria.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_amountText).Text = "5";
                criteria.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_volumeText).Text = "24000";
                criteria.NextButton.PerformClick();
            });
            return await Top<NewTestLocationActivity>();
        }

        /// <summary>
        /// The new test's location filled part by part: the address verified, the building's volume
        /// (and floor area, where given), the temperatures inside and out.
        /// </summary>
        public static async Task FillLocationAsync(NewTestLocationActivity location, string volume, string inside, string outside, string floorArea = null)
        {
            await WaitFor(() => location.LocationItems.ChildCount == 4 ? location : null);
            var strings = App.AppStrings.TestLocation;
            await TapRow(location.LocationItems, strings.Address);
            var address = await Fragment<TestLocationAddressFragment>("addressFragment");
            await Ui(() =>
            {
                (address.NumberText.Text, address.AddressText.Text, address.CityText.Text, address.ZipText.Text) = ("7", "Lark St", "Albany", "12207");
                address.StateSpinner.SetSelection(App.Locator.TestLocation.StatesList.IndexOf("New York"));
                address.VerifyAddressButton.PerformClick();
            });
            await WaitFor(() => AndroidHost.Messages.Contains(strings.AddressVerified) && !address.IsAdded ? address : null);
            await TapRow(location.LocationItems, strings.Building);
            var building = await Fragment<TestLocationBuildingFragment>("buildingFragment");
            await Ui(() =>
            {
                if (floorArea != null) building.SquareFootageText.Text = floorArea;
                building.VolumeText.Text = volume;
            });
            await UpAsync(building);
            await TapRow(location.LocationItems, strings.Conditions);
            var conditions = await Fragment<TestLocationConditionsFragment>("conditionsFragment");
            await Ui(() => (conditions.InsideTemp.Text, conditions.OutsideTemp.Text) = (inside, outside));
            await UpAsync(conditions);
        }

        /// <summary>The new test's location filled (see <see cref="FillLocationAsync"/>), then the equipment, on the technician's gauge.</summary>
        public static async Task<TestEquipmentActivity> LocationAsync(NewTestLocationActivity location, string volume, string inside, string outside, string floorArea = null)
        {
            await FillLocationAsync(location, volume, inside, outside, floorArea);
            TechnicianGauge.Connect();
            await Ui(() => location.NextButton.PerformClick());
            return await Top<TestEquipmentActivity>();
        }

        /// <summary>On the equipment page, once the gauge is connected: the technician's saved fan, picked again on the fan part (the row names the fan picked last), and one of its ranges.</summary>
        public static async Task<TestEquipmentActivity> FanAndRangeAsync(TestEquipmentActivity equipment, string range, string fanName = "Front door fan")
        {
            await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Connected") ? equipment : null);
            await TapRow(equipment.EquipmentItems, "Range:");
            var fan = await Fragment<TestEquipmentFanFragment>("testFanFragment");
            await Ui(() => fan.SavedFanSpinner.SetSelection(App.Locator.EquipmentSetup.MyDoorFans.Where(f => f.Model != "200").Select(f => f.DisplayName).ToList().IndexOf(fanName)));
            var ranges = await WaitFor(() => fan.RangesGrid.ChildCount > 0 ? fan.RangesGrid : null);
            await TapRow(ranges, range);
            await WaitFor(() => fan.IsAdded ? null : fan);
            return await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Range: " + range) ? equipment : null);
        }

        /// <summary>Names the accepted test on the results screen, submits it and returns the test the server stored.</summary>
        public static async Task<JObject> SubmitAsync(string name)
        {
            var results = await Top<TestResultsActivity>();
            await Ui(() => results.SubmitButton.PerformClick());
            var submit = await Fragment<SubmitTestDialog>("submit");
            await Ui(() =>
            {
                submit.View.FindViewById<EditText>(Resource.Id.test_name_text).Text = name;
                submit.View.FindViewById<Button>(Resource.Id.submit_button).PerformClick();
            });
            var saved = await Alert();
            Assert.Contains(App.AppStrings.TestResults.TestDataSavedSuccessfully, await Shown(saved));
            await Ui(() => saved.GetButton((int)DialogButtonType.Positive).PerformClick());
            await Top<MainActivity>();
            return (JObject)ServerTable("Test").Single(t => (string)t["LocationName"] == name);
        }
    }
}
