using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using DM32Manager = DM32SDK.Droid.DM32Manager;
using DM32SDKBase;
using Newtonsoft.Json.Linq;
using rCloudMobile.Droid;
using rCloud.TestSupport;
using Server;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rCloudDroid.Tests
{
    /// <summary>
    /// The program started as the host starts it, through stubs/Android, with stubs/Server on
    /// 127.0.0.1. It begins behind the gauge licence check: the app's activity-start callback
    /// (which initialises the gauge manager and refuses without a key) is left out, and the
    /// manager is set up as a passed check would leave it.
    /// </summary>
    public sealed class AppHost : IAsyncLifetime
    {
        public const string Email = "tech@example.test", Password = "secret", TechId = "tech-1";
        private static readonly string _root = Path.Combine(Path.GetTempPath(), "rcloud-droid-" + Guid.NewGuid().ToString("N"));
        private static ServiceHost _server;
        private static Task _started;
        /// <summary>The one app of the process, shared by every test class.</summary>
        public App App { get; private set; }

        public async Task InitializeAsync()
        {
            lock (typeof(AppHost)) _started ??= StartAsync();
            await _started;
            App = (App)Application.Context;
        }

        private static async Task StartAsync()
        {
            string data = Path.Combine(_root, "data");
            void Write(string path, object json)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, path)));
                File.WriteAllText(Path.Combine(data, path), JToken.FromObject(json).ToString());
            }
            Write("accounts.json", new[] { new { Email, Password, UserId = "acct-1", IsRcloudAccount = true, Activated = true } });
            Write("tables/Technician.json", new[] { new { id = TechId, SelsatoAccountId = "acct-1", SelsatoCompanyId = "comp-1", FirstName = "Ann", LastName = "Lee", EmailAddress = Email } });
            Write("tables/DoorFan.json", new[] { new { id = "fan-1", TechnicianId = TechId, Name = "Front door fan", Model = "1000", SerialNumber = "F1000" } });
            Write("tables/SavedAddress.json", new[] { new { id = "addr-1", TechnicianId = TechId, Name = "Office", Address = "9 Elm St", City = "Troy", State = "New York", Zipcode = "12180", Country = "United States" } });
            Write("tables/TestLocation.json", new[] { new { id = "loc-1", Address1 = "1 Main St", City = "Albany", State = "New York", Zip = "12207", Country = "United States", CompanyId = "comp-1" } });
            Write("tables/Test.json", new[] { new { id = "t-1", TestTypeId = "1", TechnicianId = TechId, TestLocationId = "loc-1", Title = "Blower door", TestDate = "2024-03-01T10:00:00+00:00", ExportId = "EXP-000001" } });
            SeedData.Write(Write);
            _server = await ServiceHost.StartAsync(data);

            await AppStart.StartAsync(Path.Combine(_root, "device"), _server.BaseUrl);
        }

        /// <summary>The main page, once it takes taps (see <see cref="AppStart.MainPageSettled"/>).</summary>
        public static Task<MainActivity> Settled(MainActivity main) => WaitFor(() => AppStart.MainPageSettled ? main : null);

        /// <summary>The app and the server live for the whole run and stop with the process.</summary>
        public Task DisposeAsync() => Task.CompletedTask;

        /// <summary>The rows of one of the server's tables, as the server has stored them.</summary>
        public static JArray ServerTable(string table) => JArray.Parse(File.ReadAllText(Path.Combine(_root, "data", "tables", table + ".json")));

        /// <summary>Waits until the main loop shows what <paramref name="find"/> looks for.</summary>
        public static Task<T> WaitFor<T>(Func<T> find, int seconds = 30) where T : class => AppStart.WaitFor(find, seconds);

        public static Task<TActivity> Top<TActivity>() where TActivity : Activity => WaitFor(() => AndroidHost.TopActivity as TActivity);

        public static Task Ui(Action action) => AndroidHost.RunOnMain(action);

        /// <summary>Every text the views under <paramref name="root"/> show.</summary>
        public static List<string> Texts(View root)
        {
            var texts = new List<string>();
            if (root is TextView t && root.Visibility == ViewStates.Visible) texts.Add(t.Text);
            if (root is ViewGroup g) for (int i = 0; i < g.ChildCount; i++) texts.AddRange(Texts(g.GetChildAt(i)));
            return texts;
        }

        /// <summary>Signs in from the splash screen (once per run) and returns the main page.</summary>
        public async Task<MainActivity> SignedInAsync(string firstPassword = Password)
        {
            if (!(AndroidHost.Activities.FirstOrDefault() is MainActivity))
            {
                await Ui(() => App.StartActivity(new Intent(App, typeof(rCloudMobile.Droid.Activities.SplashActivity)).AddFlags(ActivityFlags.NewTask)));
                await AppStart.SignInAsync(Email, firstPassword);
                if (firstPassword != Password) return null;
            }
            return await Top<MainActivity>();
        }
    }

    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase => testCases.OrderBy(c => c.TestMethod.Method.Name);
    }
}
