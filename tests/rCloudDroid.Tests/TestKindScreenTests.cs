using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using DM32SDKBase;
using GaugeStub;
using rCloud.Common;
using rCloud.TestClasses;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloudMobile.Droid.Fragments;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// One test of each kind, run through the screens on a gauge of this machine (stubs/Gauge)
    /// that simulates a building of its own leakage (C, n) and volume: the results must be the
    /// building's own.
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class TestKindScreenTests : IClassFixture<AppHost>
    {
        /// <summary>m³/h in one CFM (0.3048³ m³ × 60 per hour).</summary>
        private const double M3hPerCfm = 1.6990108;
        private readonly AppHost _host;

        public TestKindScreenTests(AppHost host)
        {
            _host = host;
        }

        /// <summary>The simulated building's own flow at 50 Pa (CFM) from the leakage given to the gauge.</summary>
        private static double BuildingCfm50(GaugeSimulator gauge) => gauge.Settings.LeakageC * Math.Pow(50, gauge.Settings.LeakageN);

        private static void Within3Percent(double expected, double actual, string what) =>
            Assert.True(Math.Abs(actual - expected) <= 0.03 * expected, $"{what}: the program gives {actual}, the building {expected}");

        /// <summary>The number a result text shows after <paramref name="label"/>, e.g. "Corrected flow 2013.14 CFM at 50 Pa".</summary>
        private static double Shown(string text, string label) =>
            double.Parse(text.Substring(text.IndexOf(label) + label.Length).TrimStart().Split(' ')[0], CultureInfo.InvariantCulture);

        /// <summary>
        /// A new test picked in the wizard (enclosure, standard, variant, points), its criteria
        /// filled by <paramref name="criteria"/>, on to its location and the equipment.
        /// </summary>
        private async Task<TestEquipmentActivity> NewTestAsync(RcloudTestTemplate preset, string enclosure, string standard, string variant, string points,
            Action<NewTestSelectCriteriaActivity> criteria, string floorArea, string volume, string temperature = "68")
        {
            // Sampling short enough for a run of seconds, and five points on a multi-point line (ISO
            // 9972 asks for at least five; the presets take eight).
            ShortSampling(preset);
            if (preset.TestPointsType == AutoTestManagement.TestPoints.MultiPoint) preset.MultiPointMinNumTargets = 5;
            var enclosures = await Screens.NewTestAsync(await HomeAsync(_host));
            await TapTile(enclosures.EnclosuresGrid, enclosure);
            var standards = await Top<NewTestSelectStandardActivity>();
            await TapTile(standards.StandardsGrid, standard);
            if (variant != null) await TapTile((await Top<NewTestSelectVariantActivity>()).VariantsGrid, variant);
            if (points != null)
            {
                await TapTile((await Top<NewTestSelectTestPointsActivity>()).TestPointsGrid, points);
                var criteriaPage = await Top<NewTestSelectCriteriaActivity>();
                await Ui(() => { criteria(criteriaPage); criteriaPage.NextButton.PerformClick(); });
            }
            var location = await Top<NewTestLocationActivity>();
            Assert.Same(preset, App.Locator.TestSetup.AutoTestTemplate);

            // The location: a verified address, the building's floor area and volume, the same temperature inside and out.
            return await LocationAsync(location, volume, temperature, temperature, floorArea);
        }

        /// <summary>Starts the test from the equipment and answers every prompt with its first choice until its results are in.</summary>
        private static async Task<T> RunToResultsAsync<T>(TestEquipmentActivity equipment) where T : Activity
        {
            await Ui(() => equipment.NextButton.PerformClick());
            var test = await Top<T>();
            var vm = App.Locator.AutoTest;
            return await Answering(() => vm.CurrentTestViewState == AutoTestViewState.Results && vm.AutoTestResults != null ? test : null, 180);
        }

        /// <summary>Sets the building the technician's gauge simulates; the returned action puts the defaults back.</summary>
        private static Action Building(double c, double n, int fanDirection = -1)
        {
            var s = TechnicianGauge.Simulator.Settings;
            var was = (s.LeakageC, s.LeakageN, s.FanDirection);
            (s.LeakageC, s.LeakageN, s.FanDirection) = (c, n, fanDirection);
            return () => (s.LeakageC, s.LeakageN, s.FanDirection) = was;
        }

        [Fact]
        public async Task D1_ResnetMultiPointReportsTheBuildingsFlowAndAirChanges()
        {
            var restore = Building(165, 0.64);
            try
            {
                const double volume = 18000;
                var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.ResnetMPBlowerTest, App.AppStrings.TestSetup.BlowerDoor,
                    RCloudStandardNames.RESNETChapter8, null, App.AppStrings.AutoTest.MultiPoint, c => { }, "2000", "18000");
                await FanAndRangeAsync(equipment, "Open");
                var test = await RunToResultsAsync<MultiPointTestActivity>(equipment);

                double cfm50 = BuildingCfm50(TechnicianGauge.Simulator);
                var shown = await WaitFor(() => test.ResultsCard.Visibility == ViewStates.Visible ? test.CorrectedFlowResultText.Text : null);
                Assert.EndsWith("CFM at 50 Pa", shown);
                Within3Percent(cfm50, Shown(shown, "Corrected flow"), "CFM50 shown");

                // The test is accepted, its report made, and submitted: the server has the building's figures.
                await Ui(() => test.AcceptButton.PerformClick());
                var uploaded = await SubmitAsync("Lark St multi-point");
                Within3Percent(cfm50, (double)uploaded["CorrectedFlowResult"], "CFM50 submitted");
                Within3Percent(cfm50 * 60 / volume, (double)uploaded["AchResult"], "ACH50 submitted");
            }
            finally
            {
                restore();
            }
        }

        [Fact]
        public async Task D1b_MultiPointTestWhoseFanBlowsInIsChangedToPressurizeOnItsCard()
        {
            // The test starts depressurizing with the gauge inside, but the fan blows into the building.
            var restore = Building(110, 0.62, fanDirection: 1);
            try
            {
                var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.ResnetMPBlowerTest, App.AppStrings.TestSetup.BlowerDoor,
                    RCloudStandardNames.RESNETChapter8, null, App.AppStrings.AutoTest.MultiPoint, c => { }, "2000", "18000");
                await FanAndRangeAsync(equipment, "Open");
                // At the first target the test asks, and "Change direction" is taken.
                var test = await RunToResultsAsync<MultiPointTestActivity>(equipment);

                var shown = await WaitFor(() => test.ResultsCard.Visibility == ViewStates.Visible ? test.CorrectedFlowResultText.Text : null);
                Within3Percent(BuildingCfm50(TechnicianGauge.Simulator), Shown(shown, "Corrected flow"), "CFM50 shown");
                var card = await AndroidHost.RunOnMain(() => Texts(test.CardStack.FindViewWithTag("testsetview_0")));
                Assert.Equal(App.AppStrings.AutoTest.PressurizeTestSet, card[0]);
                Assert.DoesNotContain(App.AppStrings.AutoTest.DepressurizeTestSet, card);
            }
            finally
            {
                restore();
            }
        }

        /// <summary>The user picks a unit set in the settings and goes back, which saves it; returns the set it replaced.</summary>
        private async Task<string> UnitsAsync(string units)
        {
            await Drawer(await HomeAsync(_host), Resource.Id.nav_settings);
            var settings = await Top<SettingsActivity>();
            var was = await AndroidHost.RunOnMain(() => (string)settings.UnitsSetSpinner.SelectedItem);
            await Ui(() => settings.UnitsSetSpinner.SetSelection(settings.VM.DisplayUnitTypes.Select(u => u.Name).ToList().IndexOf(units)));
            await WaitFor(() => (string)settings.UnitsSetSpinner.SelectedItem == units ? settings : null);
            AndroidHost.PressBack();
            await Top<MainActivity>();
            return was;
        }

        [Fact]
        public async Task D2_Iso9972InMetricUnitsReportsTheBuildingsFlowAirChangesAndPermeability()
        {
            // 400 m³ inside 450 m² of envelope; the ISO 9972 test pressurizes the building.
            var restore = Building(120, 0.66, fanDirection: 1);
            string units = null;
            try
            {
                units = await UnitsAsync("Metric");
                const double volume = 400, envelope = 450;
                var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.ISO9972EU1DBlowerTest, App.AppStrings.TestSetup.BlowerDoor,
                    RCloudStandardNames.ISO9972, RCloudStandardNames.ISO9972EU, App.AppStrings.AutoTest.SingleDirectionMultiPoint, c =>
                    {
                        (c.ISOFloorAreaText.Text, c.ISOVolumeText.Text, c.ISOEnvelopeAreaText.Text) = ("160", "400", "450");
                        (c.ISOFloorAreaAccuracyText.Text, c.ISOVolumeAccuracyText.Text, c.ISOEnvelopeAreaAccuracyText.Text) = ("5", "5", "5");
                    }, "160", "400", temperature: "20");
                await FanAndRangeAsync(equipment, "Open");
                var test = await RunToResultsAsync<MultiPointTestActivity>(equipment);

                // The building's flow at 50 Pa in m³/h, its air changes and air permeability (m³/h per m² of envelope).
                double m3h = BuildingCfm50(TechnicianGauge.Simulator) * M3hPerCfm;
                var shown = await WaitFor(() => test.ResultsCard.Visibility == ViewStates.Visible ? test.CorrectedFlowResultText.Text : null);
                Assert.EndsWith("m³/h at 50 Pa", shown);
                Within3Percent(m3h, Shown(shown, "Corrected flow"), "m³/h at 50 Pa shown");
                var vm = App.Locator.AutoTest;
                Within3Percent(m3h / volume, vm.AutoTestResults.AchResult, "ACH50");
                Assert.Equal("m³/h/m²", vm.AutoTestData.FlowPerAreaUnitDisplay);
                Within3Percent(m3h / envelope, vm.AutoTestData.UnitConvertedAirPermeabilityResult, "air permeability at 50 Pa");
            }
            finally
            {
                restore();
                if (units != null) await UnitsAsync(units);
            }
        }

        [Fact]
        public async Task D3_RepeatedTestReportsTheBuildingsFlowAndAirChanges()
        {
            var restore = Building(100, 0.62);
            try
            {
                const double volume = 15000;
                var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.ResnetRepeatedBlowerTest, App.AppStrings.TestSetup.BlowerDoor,
                    RCloudStandardNames.RESNETChapter8, null, App.AppStrings.AutoTest.RepeatedSinglePoint, c => { }, "1800", "15000");
                await FanAndRangeAsync(equipment, "Ring 1");
                await RunToResultsAsync<RepeatedTestActivity>(equipment);

                double cfm50 = BuildingCfm50(TechnicianGauge.Simulator);
                var results = App.Locator.AutoTest.AutoTestResults;
                Within3Percent(cfm50, results.CorrectedFlowResult, "CFM50");
                Within3Percent(cfm50 * 60 / volume, results.AchResult, "ACH50");
            }
            finally
            {
                restore();
            }
        }

        [Fact]
        public async Task D4_ExhaustFanTestMeasuresTheFanAndIsSubmitted()
        {
            var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.RESNET380ExhaustPassiveResistanceTest, App.AppStrings.TestSetup.ExhaustFan,
                RCloudStandardNames.RESNET3802016, null, null, null, "1500", "12000");
            // The template's flow meter (device 10) is added to the technician's fans and picked on the gauge.
            await WaitFor(() => Texts(equipment.EquipmentItems).Contains("TEC Exhaust Fan Flow Meter") ? equipment : null);
            await Ui(() => equipment.NextButton.PerformClick());
            var test = await Top<ExhaustFanTestActivity>();
            Assert.Equal(10, TechnicianGauge.Connect().GetDeviceIndex());

            await Ui(() => test.NewLocationFAB.PerformClick());
            var location = await WaitFor(() => test.SupportFragmentManager.FindFragmentByTag("newExhaustFanLocation") is ExhaustFanLocationFragment f && f.View != null ? f : null);
            await Ui(() => (location.LocationNameText.Text, location.PassingFlowResultText.Text) = ("Bathroom", "30"));
            // The bathroom fan runs: 40 CFM through the meter.
            var gauge = TechnicianGauge.Simulator;
            double fanCfm = 40;
            gauge.Handle(DM32Opcodes.SetFanSpeed + (fanCfm / gauge.Settings.FanMaxCfm * 100).ToString(CultureInfo.InvariantCulture));
            try
            {
                await WaitFor(() => location.CaptureButton.Enabled ? location : null);
                await Ui(() => location.CaptureButton.PerformClick());
                await WaitFor(() => location.SaveButton.Enabled && App.Locator.ExhaustFanTest.CurrentExhaustFanLocation?.IsLocationTestComplete == true ? location : null, 60);
                await Ui(() => location.SaveButton.PerformClick());
            }
            finally
            {
                gauge.Handle(DM32Opcodes.StopFan);
            }
            var row = await WaitFor(() => Texts(test.LocationsList) is var t && t.Contains("Bathroom") ? t : null);
            Assert.Contains(App.AppStrings.AutoTest.PASS, row);
            Within3Percent(fanCfm, App.Locator.ExhaustFanTest.ExhaustFanLocations.Single().ActualFlowResult, "exhaust fan flow");

            await Ui(() => test.AcceptButton.PerformClick());
            var uploaded = await SubmitAsync("Lark St bathroom fan");
            var measured = ServerTable("ExhaustFanTestDataSet").Single(d => (string)d["TestId"] == (string)uploaded["id"]);
            Assert.Equal("Bathroom", (string)measured["LocationName"]);
            Within3Percent(fanCfm, (double)measured["FlowResult"], "exhaust fan flow submitted");
        }

        [Fact]
        public async Task D4b_Resnet380TestSubmitsTheChecklistAnswersTheUserGave()
        {
            var restore = Building(140, 0.65);
            try
            {
                var preset = App.TemplateData.PresetTemplates.RESNET3802016SPBlowerDoorTest;
                ShortSampling(preset);
                var enclosures = await Screens.NewTestAsync(await HomeAsync(_host));
                await TapTile(enclosures.EnclosuresGrid, App.AppStrings.TestSetup.BlowerDoor);
                await TapTile((await Top<NewTestSelectStandardActivity>()).StandardsGrid, RCloudStandardNames.RESNET3802016);
                await TapTile((await Top<NewTestSelectTestPointsActivity>()).TestPointsGrid, App.AppStrings.AutoTest.SinglePoint);
                var criteria = await Top<NewTestSelectCriteriaActivity>();
                await Ui(() =>
                {
                    criteria.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_amountText).Text = "5";
                    (criteria.Resnet380FloorAreaText.Text, criteria.Resnet380VolumeText.Text, criteria.Resnet380NumberStoriesText.Text) = ("2000", "16000", "2");
                    criteria.Resnet380FanLocationSpinner.SetSelection(1);
                });
                await Ui(() => criteria.NextButton.PerformClick());
                var location = await Top<NewTestLocationActivity>();
                Assert.Same(preset, App.Locator.TestSetup.AutoTestTemplate);
                await FillLocationAsync(location, "16000", "68", "68", "2000");
                TechnicianGauge.Connect();
                await Ui(() => location.NextButton.PerformClick());

                // The user ticks every item of the checklist (a choice item takes its first answer).
                var checklist = await Top<ComplianceChecklistActivity>();
                var rows = await WaitFor(() => checklist.ComplianceRecyclerView.ChildCount == preset.ComplianceRequirements.Count
                    ? Enumerable.Range(0, preset.ComplianceRequirements.Count).Select(checklist.ComplianceRecyclerView.GetChildAt).ToList() : null);
                foreach (var row in rows)
                    await Ui(() =>
                    {
                        if (row.FindViewById<Spinner>(Resource.Id.complianceMultiChoice_spinner) is Spinner choice) choice.SetSelection(1);
                        else (row.FindViewById<CheckBox>(Resource.Id.complianceItem_checkBox) ?? row.FindViewById<CheckBox>(Resource.Id.complianceItemSubDescription_checkBox)).PerformClick();
                    });
                await WaitFor(() => App.Locator.ComplianceChecklist.TestComplianceItems.All(i => i.IsInCompliance) ? checklist : null);
                await Ui(() => checklist.NextButton.PerformClick());
                var equipment = await FanAndRangeAsync(await Top<TestEquipmentActivity>(), "Ring 1");
                var test = await RunToResultsAsync<SinglePointTestActivity>(equipment);

                await Ui(() => test.AcceptButton.PerformClick());
                var uploaded = await SubmitAsync("Lark St RESNET 380");
                // Fan louvers (3.2.12), evaporative coolers (3.2.13) and vents (3.2.14) were ticked: each is sent as ticked.
                var answers = ServerTable("Resnet380BlowerDoorTest").Single(d => (string)d["TestId"] == (string)uploaded["id"]);
                Assert.Equal((true, true, true), ((bool)answers["FanLouvers3212"], (bool)answers["EvaporativeCoolers3213"], (bool)answers["Vents3214"]));
            }
            finally
            {
                restore();
            }
        }

        /// <summary>
        /// A DM32X of this machine joined to the app's gauge manager in place of the DM32, built as
        /// the DM32XGauge constructor builds it once the licence check has passed (the base part
        /// on the gauge's port, then the SDK's TCP client).
        /// </summary>
        private static DM32SDK.Droid.DM32XGauge ConnectDM32X(GaugeSimulator simulator)
        {
            const BindingFlags inside = BindingFlags.NonPublic | BindingFlags.Instance;
            var gauge = (DM32SDK.Droid.DM32XGauge)RuntimeHelpers.GetUninitializedObject(typeof(DM32SDK.Droid.DM32XGauge));
            typeof(DM32GaugeBase).GetConstructor(inside, new[] { typeof(DM32ManagerBase), typeof(string), typeof(string), typeof(int) })
                .Invoke(gauge, new object[] { App.GaugeManager, simulator.Settings.SerialNumber, simulator.Settings.Address, simulator.Port });
            typeof(DM32SDK.Droid.DM32XGauge).GetField(nameof(DM32SDK.Droid.DM32XGauge.TcpPort)).SetValue(gauge, simulator.Port);
            typeof(DM32GaugeBase).GetField("_gaugeClient", inside).SetValue(gauge, Activator.CreateInstance(typeof(DM32SDK.Droid.DM32Gauge).Assembly
                .GetType("DM32SDK.Droid.DM32TcpClientAsync"), inside, null, new object[] { simulator.Settings.Address, simulator.Port }, null));
            App.GaugeManager.DisconnectGauge(TechnicianGauge.Connect());
            Assert.True(App.GaugeManager.ConnectGauge(gauge));
            return gauge;
        }

        [Fact]
        public async Task D5_Dm32xGaugesSinglePointTestComputesTheBuildingsAirChanges()
        {
            using var simulator = new GaugeSimulator(new GaugeSettings
            {
                Address = "127.0.0.2", SerialNumber = "512345", IsDM32X = true, Devices = DM32ManagerBase.AllDM32XDevices.ToList(),
                DeviceId = 1, RangeId = 1, SeekSeconds = 0.1, LeakageC = 140, LeakageN = 0.66
            }).Start();
            var dm32x = ConnectDM32X(simulator);
            try
            {
                const double volume = 20000;
                var equipment = await NewTestAsync(App.TemplateData.PresetTemplates.ResnetSPBlowerDoorTest, App.AppStrings.TestSetup.BlowerDoor,
                    RCloudStandardNames.RESNETChapter8, null, App.AppStrings.AutoTest.SinglePoint, c =>
                    {
                        c.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_amountText).Text = "5";
                        c.FindViewById<EditText>(Resource.Id.newTestPassFailSetup_volumeText).Text = "20000";
                    }, "2200", "20000");
                await WaitFor(() => Texts(equipment.EquipmentItems).Contains("512345") ? equipment : null);
                await FanAndRangeAsync(equipment, "Ring 1");
                var test = await RunToResultsAsync<SinglePointTestActivity>(equipment);

                var shown = await WaitFor(() => test.ResultsCard.Visibility == ViewStates.Visible ? Texts(test.ResultsCard) : null);
                Assert.Contains("Gauge serial: 512345", shown);
                Within3Percent(BuildingCfm50(simulator) * 60 / volume, Shown(shown.Single(t => t.StartsWith("Your ACH result:")), "Your ACH result:"), "ACH50");
            }
            finally
            {
                App.GaugeManager.DisconnectGauge(dm32x);
                Assert.True(App.GaugeManager.ConnectGauge(TechnicianGauge.Connect()));
            }
        }
    }
}
