using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using DM32Gauge = DM32SDK.Droid.DM32Gauge;
using DM32SDKBase;
using GaugeStub;
using rCloud.TestClasses;
using rCloud.TestSupport;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// The technician's DM32 on this machine (stubs/Gauge), reached through the app's gauge manager
    /// and the SDK's own TCP client. It begins behind the licence check: the gauge is built as the
    /// DM32Gauge constructor builds it once its check has passed (the base part, then the client).
    /// </summary>
    internal static class TechnicianGauge
    {
        public static readonly GaugeSimulator Simulator = new GaugeSimulator(new GaugeSettings
        {
            SerialNumber = "321654", Devices = DM32ManagerBase.AllDM32Devices.ToList(), DeviceId = 1, RangeId = 1, SeekSeconds = 0.1
        }).Start();
        private static DM32Gauge _gauge;

        /// <summary>Switches the gauge on and joins it to the app, once.</summary>
        public static DM32Gauge Connect()
        {
            if (_gauge != null) return _gauge;
            return _gauge = BehindLicence.ConnectGauge(Simulator.Port);
        }
    }

    /// <summary>
    /// A new test from the main page's New test button to a submitted result, screen by screen.
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class WizardAndTestScreenTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public WizardAndTestScreenTests(AppHost host)
        {
            _host = host;
        }

        /// <summary>ACH50 of the simulated building: C·50ⁿ CFM through the 24000 ft³ typed on the location.</summary>
        internal static double BuildingAch50() =>
            TechnicianGauge.Simulator.Settings.LeakageC * Math.Pow(50, TechnicianGauge.Simulator.Settings.LeakageN) * 60 / 24000;

        private static Task<string[]> Tiles(GridView grid) => WaitFor(() => grid.ChildCount > 0 ? Texts(grid).ToArray() : null);

        [Fact]
        public async Task C1_WizardPicksEnclosureStandardVariantPointsAndCriteriaThenOpensTheLocation()
        {
            var enclosures = await NewTestAsync(await HomeAsync(_host));
            Assert.Equal(new[] { "Blower door", "Duct test", "Exhaust fan" }, await Tiles(enclosures.EnclosuresGrid));
            await TapTile(enclosures.EnclosuresGrid, App.AppStrings.TestSetup.BlowerDoor);

            var standards = await Top<NewTestSelectStandardActivity>();
            Assert.Contains(RCloudStandardNames.ISO9972, await Tiles(standards.StandardsGrid));
            await TapTile(standards.StandardsGrid, RCloudStandardNames.ISO9972);

            var variants = await Top<NewTestSelectVariantActivity>();
            Assert.Equal(new[] { RCloudStandardNames.ISO9972EU, RCloudStandardNames.ISO9972FR }, await Tiles(variants.VariantsGrid));
            await TapTile(variants.VariantsGrid, RCloudStandardNames.ISO9972EU);

            var points = await Top<NewTestSelectTestPointsActivity>();
            Assert.Equal(new[] { App.AppStrings.AutoTest.SingleDirectionMultiPoint, App.AppStrings.AutoTest.DualDirectionMultiPoint }, await Tiles(points.TestPointsGrid));
            await TapTile(points.TestPointsGrid, App.AppStrings.AutoTest.SingleDirectionMultiPoint);

            var criteria = await Top<NewTestSelectCriteriaActivity>();
            Assert.StartsWith(RCloudStandardNames.ISO9972EU, await AndroidHost.RunOnMain(() => criteria.TitleText.Text));
            // Next with nothing typed lists what is missing; with the building's figures it opens the location.
            await Ui(() => criteria.NextButton.PerformClick());
            var errors = await WaitFor(() => AndroidHost.ShownDialogs.LastOrDefault());
            Assert.Contains(await AndroidHost.RunOnMain(() => Texts(errors.Window.DecorView)), t => t.StartsWith("Envelope area range error"));
            await Ui(() =>
            {
                errors.Cancel();
                criteria.ISOFloorAreaText.Text = "1500";
                criteria.ISOFloorAreaAccuracyText.Text = "5";
                criteria.ISOVolumeText.Text = "12000";
                criteria.ISOVolumeAccuracyText.Text = "5";
                criteria.ISOEnvelopeAreaText.Text = "4000";
                criteria.ISOEnvelopeAreaAccuracyText.Text = "5";
                criteria.NextButton.PerformClick();
            });
            await Top<NewTestLocationActivity>();
            Assert.Same(App.TemplateData.PresetTemplates.ISO9972EU1DBlowerTest, App.Locator.TestSetup.AutoTestTemplate);
        }

        [Fact]
        public Task C2_LocationTakesTheAddressBuildingWeatherAndGpsFix() => LocationDoneAsync();

        /// <summary>Fills the new test's location, part by part, and goes on to the equipment.</summary>
        private async Task<TestEquipmentActivity> LocationDoneAsync()
        {
            var location = await SinglePointTestLocationAsync(_host);
            await WaitFor(() => location.LocationItems.ChildCount == 4 ? location : null);
            var strings = App.AppStrings.TestLocation;
            var vm = App.Locator.TestLocation;

            // Address: verify refuses without a street, then takes the whole address.
            await TapRow(location.LocationItems, strings.Address);
            var address = await Fragment<TestLocationAddressFragment>("addressFragment");
            await Ui(() =>
            {
                var v = address.View;
                v.FindViewById<EditText>(Resource.Id.number_text).Text = "12";
                v.FindViewById<EditText>(Resource.Id.city_text).Text = "Albany";
                v.FindViewById<Spinner>(Resource.Id.state_spinner).SetSelection(vm.StatesList.IndexOf("New York"));
                v.FindViewById<EditText>(Resource.Id.zip_text).Text = "12207";
            });
            await Ui(() => address.VerifyAddressButton.PerformClick());
            var refused = await Alert();
            Assert.Contains(strings.UnableToVerifyAddress, await Shown(refused));
            await Ui(() =>
            {
                refused.GetButton((int)DialogButtonType.Positive).PerformClick();
                address.View.FindViewById<EditText>(Resource.Id.address_text).Text = "Lark St";
                address.VerifyAddressButton.PerformClick();
            });
            await WaitFor(() => AndroidHost.Messages.Contains(strings.AddressVerified) && !address.IsAdded ? address : null);

            // Building: the verified address brought the floor area; the volume is typed.
            await TapRow(location.LocationItems, strings.Building);
            var building = await Fragment<TestLocationBuildingFragment>("buildingFragment");
            Assert.False(string.IsNullOrEmpty(await AndroidHost.RunOnMain(() => building.SquareFootageText.Text)));
            await Ui(() => building.VolumeText.Text = "24000");
            await UpAsync(building);

            // Conditions: the outside weather comes from the service; the inside temperature is typed.
            await TapRow(location.LocationItems, strings.Conditions);
            var conditions = await Fragment<TestLocationConditionsFragment>("conditionsFragment");
            await Ui(() => { conditions.InsideTemp.Text = "68"; conditions.GetWeatherButton.PerformClick(); });
            var outside = await WaitFor(() => string.IsNullOrEmpty(conditions.OutsideTemp.Text) ? null : conditions.OutsideTemp.Text);
            await UpAsync(conditions);

            // GPS: the tester's fix, a few feet from the verified address.
            var found = vm.FoundLocation.Location.Point.Coordinates;
            AndroidHost.Device.Position = new Xamarin.Essentials.Location(found[0] + 0.0001, found[1]) { Accuracy = 4 };
            await TapRow(location.LocationItems, strings.GPS);
            var gps = await Fragment<TestLocationGPSFragment>("gpsFragment");
            await Ui(() => gps.VerifyButton.PerformClick());
            await WaitFor(() => string.IsNullOrEmpty(gps.LatText.Text) ? null : gps);
            await UpAsync(gps);

            var rows = await AndroidHost.RunOnMain(() => Texts(location.LocationItems));
            Assert.Contains("12 Lark St, Albany, New York 12207", rows);
            Assert.Contains(rows, r => r.EndsWith("volume 24000 ft³"));
            Assert.Contains($"Indoor 68 °F, outdoor {outside} °F", rows);
            // The fix lies due north of the address: its latitude step on the Earth's mean radius
            // (6,371 km), in whole feet (0.0001 degree: 11.12 m, 36 ft).
            double feet = Math.Round((AndroidHost.Device.Position.Latitude - found[0]) * Math.PI / 180 * 6371000 / 0.3048);
            Assert.Contains($"Verified distance from address {feet} ft (+/- 13 ft)", rows);
            TechnicianGauge.Connect();
            await Ui(() => location.NextButton.PerformClick());
            return await Top<TestEquipmentActivity>();
        }

        [Fact]
        public Task C3_EquipmentShowsTheConnectedGaugeAndTakesTheFanAndRange() => EquipmentDoneAsync();

        /// <summary>The equipment: the technician's gauge connected, the saved fan and its Ring 1.</summary>
        private async Task<TestEquipmentActivity> EquipmentDoneAsync()
        {
            var equipment = AndroidHost.TopActivity as TestEquipmentActivity ?? await LocationDoneAsync();
            await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Connected") ? equipment : null);

            await TapRow(equipment.EquipmentItems, TechnicianGauge.Simulator.Settings.SerialNumber);
            var gauge = await Fragment<TestEquipmentGaugeFragment>("testGaugeFragment");
            await WaitFor(() => Texts(gauge.View).Contains("321654") ? gauge : null);
            await UpAsync(gauge);

            await TapRow(equipment.EquipmentItems, "Front door fan");
            var fan = await Fragment<TestEquipmentFanFragment>("testFanFragment");
            var ranges = await WaitFor(() => fan.RangesGrid.ChildCount > 0 ? fan.RangesGrid : null);
            Assert.Equal(new[] { "Open", "Ring 1", "Ring 2", "Ring 3" }, await AndroidHost.RunOnMain(() => Texts(ranges)));
            await TapRow(ranges, "Ring 1");
            await WaitFor(() => fan.IsAdded ? null : fan);

            await WaitFor(() => Texts(equipment.EquipmentItems).Contains("Range: Ring 1") ? equipment : null);
            Assert.Equal(2, TechnicianGauge.Connect().GetRangeIndex());
            return equipment;
        }

        [Fact]
        public Task C4_SinglePointTestRunsToItsResult() => TestRunAsync();

        /// <summary>Starts the test from the equipment page and answers its prompts until the result shows.</summary>
        private async Task<SinglePointTestActivity> TestRunAsync()
        {
            var equipment = AndroidHost.TopActivity as TestEquipmentActivity ?? await EquipmentDoneAsync();
            await Ui(() => equipment.NextButton.PerformClick());
            var test = await Top<SinglePointTestActivity>();
            // The operator answers each prompt (set up to depressurize, baseline done, direction) with its first choice.
            await Answering(() => test.ResultsCard.Visibility == ViewStates.Visible && test.AcceptButton.Enabled ? test : null);
            var result = await AndroidHost.RunOnMain(() => Texts(test.ResultsCard));
            Assert.Contains("Induced pressure result: -50 Pa", result);
            Assert.Contains("Gauge serial: 321654", result);
            // The building's own air changes at 50 Pa: its leakage on the gauge and the 24000 ft³ typed.
            double ach = BuildingAch50();
            double shownAch = double.Parse(result.Single(t => t.StartsWith("Your ACH result: ")).Split(' ')[3], System.Globalization.CultureInfo.InvariantCulture);
            Assert.InRange(shownAch, ach * 0.97, ach * 1.03);
            Assert.Contains(ach < 5 ? App.AppStrings.AutoTest.YourResultPass : App.AppStrings.AutoTest.YourResultFail, result);
            return test;
        }

        [Fact]
        public async Task C5_ResultsAreSubmittedAndTheServerHasTheTest()
        {
            var test = AndroidHost.TopActivity as SinglePointTestActivity ?? await TestRunAsync();
            await Ui(() => test.AcceptButton.PerformClick());
            var results = await Top<TestResultsActivity>();
            // The report tab shows the test's report.
            var report = await WaitFor(() => results.FindViewById<Syncfusion.SfPdfViewer.Android.SfPdfViewer>(Resource.Id.sfPdfViewer)?.Document);
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(report, 0, 4));

            var uploaded = await SubmitAsync("Lark St blower door");
            Assert.Equal(("321654", "Ring 1", 24000.0), ((string)uploaded["GaugeSerial"], (string)uploaded["FanRanges"], (double)uploaded["Volume"]));
            Assert.InRange((double)uploaded["AchResult"], BuildingAch50() * 0.97, BuildingAch50() * 1.03);
            Assert.Equal("12 Lark St", (string)ServerTable("TestLocation").Single(l => (string)l["id"] == (string)uploaded["TestLocationId"])["Address1"]);
        }

        [Fact]
        public async Task C6_OnADm32xDeviceTheLocationListsNoGpsAndEachRowOpensItsOwnPart()
        {
            // A DM32X Android device has no GPS: the rows are the address, the building and the conditions.
            App.IsDM32XAndroid = true;
            try
            {
                var location = await SinglePointTestLocationAsync(_host);
                var strings = App.AppStrings.TestLocation;
                await WaitFor(() => location.LocationItems.ChildCount == 3 ? location : null);
                Assert.DoesNotContain(await AndroidHost.RunOnMain(() => Texts(location.LocationItems)), t => t == strings.GPS);
                await TapRow(location.LocationItems, strings.Building);
                await UpAsync(await Fragment<TestLocationBuildingFragment>("buildingFragment"));
            }
            finally
            {
                App.IsDM32XAndroid = false;
            }
            await HomeAsync(_host);
        }
    }
}
