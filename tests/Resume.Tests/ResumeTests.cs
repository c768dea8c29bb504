using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Widget;
using Android.Views;
using AutoTestManagement;
using AutoTestManagement.TestClasses;
using CommonCalcApp;
using DM32SDKBase;
using GaugeStub;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using rCloud.Common;
using rCloud.TestSupport;
using rCloudDroid.Tests;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using Server;
using static Resume.Tests.OnDevice;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;
using Process = System.Diagnostics.Process;
using ProcessStartInfo = System.Diagnostics.ProcessStartInfo;

namespace Resume.Tests
{
    /// <summary>
    /// A test left running when the user leaves the app, taken up again when the app starts anew
    /// on the same device: the first run is a process of its own that ends in the background, as
    /// Android ends it; the second is this test's process.
    /// </summary>
    public class ResumeTests
    {
        /// <summary>The targets measured so far: when, at what building pressure, with what fan flow.</summary>
        private static string[] Measured(AutoTestBase test) => test.TestSets.SelectMany(s => s.InducedPressureTargets)
            .Where(t => t.Result == TestTargetCompletionResult.Passed).Select(t => $"{t.TargetPressure} Pa from {t.StartTime:O}: {t.AvgPrA:F3} Pa, {t.AvgFlow:F2} CFM").ToArray();

        /// <summary>The RESNET multi-point preset with four targets and sampling short enough for a run of seconds (it averages and samples 10 s at eight).</summary>
        private static void ShortRun()
        {
            var preset = App.TemplateData.PresetTemplates.ResnetMPBlowerTest;
            (preset.MultiPointMinNumTargets, preset.TimeAvgInterval, preset.BaselineMinimumDuration, preset.TargetPressureSampleDuration) = (4, 1, 2, 2);
        }

        /// <summary>Answers each prompt of the test with its first choice until <paramref name="done"/>.</summary>
        private static Task<T> Answering<T>(Func<T> done) where T : class => WaitFor(() =>
        {
            AndroidHost.ShownDialogs.OfType<AlertDialog>().LastOrDefault()?.GetButton((int)DialogButtonType.Positive).PerformClick();
            return done();
        }, 120);

        /// <summary>
        /// The first run on the device (a process of its own; arguments: the device's folder, the
        /// service, the gauge's port): sign in, a RESNET multi-point blower door test from the main
        /// page to its test page, its location's GPS fix verified, run until two targets are
        /// measured; then the user leaves the app with the Home key and the process ends, as
        /// Android ends an app in the background. Prints the targets measured.
        /// </summary>
        public static int Main(string[] args)
        {
            FirstRunAsync(args[0], args[1], int.Parse(args[2])).GetAwaiter().GetResult();
            System.Environment.Exit(0);
            return 0;
        }

        private static async Task FirstRunAsync(string root, string server, int gaugePort)
        {
            await StartAsync(root, server);
            ShortRun();
            await SignInAsync();
            // The notice of the first sync answered, New test on the main page once it takes taps.
            var notice = await Alert(App.AppStrings.Main.BackgroundSyncMessageLine1);
            await AndroidHost.RunOnMain(() => notice.GetButton((int)DialogButtonType.Positive).PerformClick());
            var main = await WaitFor(() => AppStart.MainPageSettled ? AndroidHost.TopActivity as MainActivity : null);
            await AndroidHost.RunOnMain(() => main.NewTestButton.PerformClick());
            await Pick<NewTestSelectEnclosureTypeActivity>(App.AppStrings.TestSetup.BlowerDoor);
            await Pick<NewTestSelectStandardActivity>(rCloud.TestClasses.RCloudStandardNames.RESNETChapter8);
            await Pick<NewTestSelectTestPointsActivity>(App.AppStrings.AutoTest.MultiPoint);
            await WaitFor(() => AndroidHost.TopActivity as NewTestSelectCriteriaActivity);
            App.Locator.TestSetup.TestedAreaVolume = "24000";
            App.Locator.TestSetup.GoToTestLocationPageCommand.Execute(null);
            var location = await WaitFor(() => AndroidHost.TopActivity as NewTestLocationActivity);
            await FillLocationAsync(location, "24000", "68", "50");
            // The tester's GPS fix taken on the location's GPS part (4 m of accuracy).
            AndroidHost.Device.Position = new Xamarin.Essentials.Location(42.65, -73.75) { Accuracy = 4 };
            await TapRow(location.LocationItems, App.AppStrings.TestLocation.GPS);
            var gps = await Fragment<TestLocationGPSFragment>("gpsFragment");
            await AndroidHost.RunOnMain(() => gps.VerifyButton.PerformClick());
            await WaitFor(() => App.Locator.TestLocation.ValidatedPosition);
            await UpAsync(gps);
            BehindLicence.ConnectGauge(gaugePort);
            await AndroidHost.RunOnMain(() => location.NextButton.PerformClick());
            await WaitFor(() => AndroidHost.TopActivity as TestEquipmentActivity);
            var equipment = App.Locator.EquipmentSetup;
            await WaitFor(() => equipment.ConnectedGauge?.IsConnected == true && equipment.MyDoorFans.Any() ? equipment : null);
            equipment.SelectedSavedDoorFan = equipment.MyDoorFans.Single();
            equipment.SelectedSavedDoorFan.TryGetSelsatoFanId(out int fanId);
            equipment.SelectedDevice = DM32ManagerBase.GetLatestDeviceListCombined().LastOrDefault(d => d.ID == fanId);
            await WaitFor(() => equipment.RangeCollection.Count > 1 ? equipment : null);
            equipment.SelectedRange = equipment.RangeCollection.Single(r => r.Name == "Open");
            equipment.GoToTestPageCommand.Execute(null);
            await WaitFor(() => AndroidHost.TopActivity as MultiPointTestActivity);
            var test = App.Locator.AutoTest;
            await Answering(() => test.AutoTest != null && Measured(test.AutoTest).Length >= 2 ? test : null);

            // The app goes to the background; it saves the test as it stands.
            int saves = Saves();
            AndroidHost.PressHome();
            await WaitFor(() => Saves() > saves ? test : null);
            Console.WriteLine("MEASURED " + JsonConvert.SerializeObject(Measured(test.AutoTest)));
        }

        private static int Saves() => App.Logger.GetLogMessages().Split('\n').Count(l => l.Contains("UserDataManager.TrySaveAppStateAsync - Finished"));

        /// <summary>Taps the tile captioned so on the template page <typeparamref name="TPage"/>.</summary>
        private static async Task Pick<TPage>(string caption) where TPage : Activity
        {
            static View Find(View v, string caption) => v.Tag?.ToString() == caption ? v
                : v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(i => Find(g.GetChildAt(i), caption)).FirstOrDefault(f => f != null) : null;
            var tile = await WaitFor(() => AndroidHost.TopActivity is TPage page ? Find(page.Window.DecorView, caption) : null);
            await AndroidHost.RunOnMain(() => tile.PerformClick());
        }

        [Fact]
        public async Task R1_AMultiPointTestLeftRunningIsTakenUpAgainAfterTheAppStartsAgain()
        {
            string root = Path.Combine(Path.GetTempPath(), "rcloud-resume-" + Guid.NewGuid().ToString("N")), data = Path.Combine(root, "server");
            void Write(string path, object json)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, path)));
                File.WriteAllText(Path.Combine(data, path), JToken.FromObject(json).ToString());
            }
            Write("accounts.json", new[] { new { Email, Password, UserId = "acct-1", IsRcloudAccount = true, Activated = true } });
            Write("tables/Technician.json", new[] { new { id = "tech-1", SelsatoAccountId = "acct-1", SelsatoCompanyId = "comp-1", FirstName = "Ann", LastName = "Lee", EmailAddress = Email } });
            Write("tables/DoorFan.json", new[] { new { id = "fan-1", TechnicianId = "tech-1", Name = "Front door fan", Model = "1000", SerialNumber = "F1000" } });
            await using var server = await ServiceHost.StartAsync(data);
            // The technician's gauge stays on across both runs of the app. It knows the fan table
            // the app ships (Devices.xml), read as the SDK reads it.
            var createRange = typeof(DM32SDK.Droid.DM32Manager).GetMethod("CreateRange", BindingFlags.NonPublic | BindingFlags.Instance);
            var devices = XDocument.Load(Path.Combine(AndroidHost.AssetsDir, "Devices.xml")).Descendants("Device").Select(d => new Device(Convert.ToInt16(d.Attribute("ID").Value), d.Attribute("make").Value,
                d.Attribute("name").Value, d.Descendants("Range").Select(r => (DM32SDKBase.Range)createRange.Invoke(App.GaugeManager, new object[] { r })).ToList(), d.Attribute("fw").Value)).ToList();
            using var gauge = new GaugeSimulator(new GaugeSettings { SerialNumber = "321654", Devices = devices, DeviceId = 1, SeekSeconds = 0.1 }).Start();

            var first = Process.Start(new ProcessStartInfo("dotnet") { ArgumentList = { typeof(ResumeTests).Assembly.Location, root, server.BaseUrl, gauge.Port.ToString() }, RedirectStandardOutput = true, RedirectStandardError = true });
            var errors = first.StandardError.ReadToEndAsync();
            string output = await first.StandardOutput.ReadToEndAsync() + await errors;
            await first.WaitForExitAsync();
            Assert.True(first.ExitCode == 0, output);
            var measured = JsonConvert.DeserializeObject<string[]>(output.Split('\n').Single(l => l.StartsWith("MEASURED ")).Substring(9));
            var restart = DateTime.Now;

            // The app starts again on the same device data; the technician's gauge is joined to it
            // as a passed licence check would join it. The sign-in remembered from the first run
            // signs the technician in, and the splash page offers the paused test.
            await StartAsync(root, server.BaseUrl);
            ShortRun();
            BehindLicence.ConnectGauge(gauge.Port);
            var paused = await Alert(App.AppStrings.Main.YourPreviousTestWasPaused);
            await AndroidHost.RunOnMain(() => paused.GetButton((int)DialogButtonType.Positive).PerformClick());

            // Resume opens the test page it was left on, and the test goes on from its next target to its result.
            var page = await WaitFor(() => AndroidHost.TopActivity as MultiPointTestActivity);
            var direction = await WaitFor(() => page.CardStack.FindViewWithTag("testsetview_0")?.FindViewById<TextView>(Resource.Id.testSetTitle).Text);
            var test = App.Locator.AutoTest;
            await Answering(() => test.CurrentTestViewState == AutoTestViewState.Results && page.ResultsCard.Visibility == ViewStates.Visible ? test : null);
            var all = Measured(test.AutoTest);
            Assert.Equal(measured, all.Take(2));
            Assert.Equal(4, all.Length);
            Assert.All(test.AutoTest.TestSets[0].InducedPressureTargets.Skip(2), t => Assert.True(t.StartTime > restart));
            // The readings are the simulated building's: flow = 150 * |pressure|^0.65, the exponent its result.
            Assert.All(test.AutoTest.TestSets[0].InducedPressureTargets, t => Assert.Equal(150 * Math.Pow(Math.Abs(t.AvgPrA), 0.65), t.AvgFlow, 0.005 * t.AvgFlow));
            Assert.Equal(0.65, test.AutoTestResults.ASTME779Result.OverallSlope, 3);
            // Its flow at 50 Pa, 150 * 50^0.65 = 1907 CFM, within 3 %.
            var result = test.AutoTestResults.ASTME779Result;
            Assert.Equal(150 * Math.Pow(50, 0.65), Conversion.UnitConvert(result.OverallFlowResult, result.SummaryUnitSet.FlowUnit.UnitEnum, Units.Cfm50), 0.03 * 1907);
            // The fix stays with the test: 4 m of accuracy, kept as 13 whole feet (3.96 m).
            Assert.Equal(13 * 0.3048, rCloud.TestDataManager.Instance.Test.GpsReportedAccuracy.Value, 3);
            Assert.Equal(App.AppStrings.AutoTest.DepressurizeTestSet, direction);
        }
    }
}
