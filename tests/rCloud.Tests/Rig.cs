using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json.Linq;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloud.TestSupport;
using Server;

// One device, one main loop and one signed-in app: the tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace rCloud.Tests
{
    /// <summary>
    /// The program on the stand-in host, as the host starts it (App.OnCreate), talking to
    /// stubs/Server on 127.0.0.1. The activity-start callback is left out: it initialises the gauge
    /// manager, which refuses without a licence key, so the tests start behind that check.
    /// </summary>
    public sealed class Rig : IAsyncLifetime
    {
        public const string Email = "tech@example.test", Password = "secret";
        readonly string _root = Path.Combine(Path.GetTempPath(), "rcloud-app-" + Guid.NewGuid().ToString("N"));
        string DataDir => Path.Combine(_root, "server");
        public ServiceHost Server;

        void Write(string path, object json)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(DataDir, path)));
            File.WriteAllText(Path.Combine(DataDir, path), JToken.FromObject(json).ToString());
        }

        public async Task InitializeAsync()
        {
            Write("accounts.json", new[] { new { Email, Password, UserId = "acct-1", IsRcloudAccount = true } });
            Write("tables/Technician.json", new[] { new { id = "tech-1", SelsatoAccountId = "acct-1", SelsatoCompanyId = "comp-1", FirstName = "Ann" } });
            Write("tables/UserPreference.json", new[] { new { id = "pref-1", TechnicianId = "tech-1", MainPageView = "List" } });
            Write("tables/DoorFan.json", new[] { new { id = "fan-1", TechnicianId = "tech-1", Model = "1000", Name = "Mine", SerialNumber = "SN-1" } });
            Write("tables/TestType.json", new[] { new { id = "1", Name = "Single point" } });
            Write("tables/BuildingType.json", new[] { new { id = "b-1", Name = "House" } });
            Write("tables/TestLocation.json", new[] { new { id = "loc-1", Address1 = "1 Main St", City = "Springfield", CompanyId = "comp-1" } });
            Write("tables/Test.json", new[] { new { id = "t-1", ExportId = "E-1", TestTypeId = "1", TechnicianId = "tech-1", TestLocationId = "loc-1", FanModel = "3", TestDate = "2024-03-01T10:00:00+00:00" } });
            Server = await ServiceHost.StartAsync(DataDir);
            var app = await AppStart.StartAsync(Path.Combine(_root, "device"), Server.BaseUrl);
            // The technician has used the app on this device before (no first-sync notice).
            rCloud.Common.AppSettings.AddToInitialSyncCompleteForUsers("acct-1");
            // The launcher activity tries the saved sign-in (there is none) and shows the sign-in dialog.
            app.StartActivity(new Intent(app, typeof(SplashActivity)).AddFlags(ActivityFlags.NewTask));
            await Until(() => App.LoginUIVisible);
            await SignInAsync();
        }

        public async Task DisposeAsync() => await Server.DisposeAsync();

        /// <summary>Signs in through the sign-in screen's view model and waits for the main page's locations.</summary>
        public static async Task SignInAsync()
        {
            var login = App.Locator.Login;
            login.LoginEmail = Email;
            login.LoginPassword = Password;
            await login.LoginAsync();
            await Until(() => App.Locator.Main.FanTestLocationsViewSource.Count > 0);
        }

        /// <summary>Waits for the condition, read on the main loop as the screens read the view models.</summary>
        public static async Task Until(Func<bool> condition, int seconds = 20)
        {
            for (var until = DateTime.UtcNow.AddSeconds(seconds); !await AndroidHost.RunOnMain(condition); await Task.Delay(50))
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("Condition not reached; on screen: " + AndroidHost.TopActivity?.GetType().Name + " " + string.Join(" | ",
                        AndroidHost.ShownDialogs.OfType<AlertDialog>().Select(d => d.FindViewById<TextView>(Android.Resource.Id.Message).Text)));
        }

        /// <summary>The user answers the dialog whose message starts so with the given button.</summary>
        public static async Task AnswerAsync(string message, DialogButtonType button = DialogButtonType.Positive)
        {
            AlertDialog dialog = null;
            await Until(() => (dialog = AndroidHost.ShownDialogs.OfType<AlertDialog>().FirstOrDefault(d =>
                d.FindViewById<TextView>(Android.Resource.Id.Message).Text?.StartsWith(message) == true)) != null);
            await AndroidHost.RunOnMain(() => dialog.GetButton((int)button).PerformClick());
        }

        public static async Task<T> ScreenAsync<T>() where T : Activity
        {
            await Until(() => AndroidHost.TopActivity is T);
            AndroidHost.Idle();
            return (T)AndroidHost.TopActivity;
        }

        /// <summary>The user taps the picture captioned so on the template screen on top.</summary>
        public static async Task PickAsync(string caption)
        {
            AndroidHost.Idle();
            View Find(View v) => v.Tag?.ToString() == caption ? v
                : v is ViewGroup g ? Enumerable.Range(0, g.ChildCount).Select(i => Find(g.GetChildAt(i))).FirstOrDefault(f => f != null) : null;
            var found = Find(AndroidHost.TopActivity.Window.DecorView) ?? throw new InvalidOperationException("No " + caption);
            await AndroidHost.RunOnMain(() => found.PerformClick());
        }

        /// <summary>Back on the main page, once it takes commands (not while it syncs).</summary>
        public static async Task MainPageAsync()
        {
            if (!(AndroidHost.TopActivity is MainActivity))
            {
                App.NavService.NavigateToMainPage();
                await ScreenAsync<MainActivity>();
            }
            await Until(() => AppStart.MainPageSettled && !App.Locator.Main.BackgroundDataSyncInProgress);
        }

        /// <summary>
        /// From the main page, a new test through the template screens (blower door, RESNET
        /// chapter 8, single point) and on from its criteria to the new location screen.
        /// </summary>
        public static async Task StartNewTestToLocationAsync()
        {
            await MainPageAsync();
            App.Locator.Main.StartNewTestCommand.Execute(null);
            await ScreenAsync<NewTestSelectEnclosureTypeActivity>();
            await PickAsync(App.AppStrings.TestSetup.BlowerDoor);
            await ScreenAsync<NewTestSelectStandardActivity>();
            await PickAsync(rCloud.TestClasses.RCloudStandardNames.RESNETChapter8);
            await ScreenAsync<NewTestSelectTestPointsActivity>();
            int crashes = AndroidHost.Crashes.Count;
            await PickAsync(App.AppStrings.AutoTest.SinglePoint);
            // The criteria screen; should it crash (the stand-in's bindings convert a value before its
            // converter is set, NewTestSelectCriteriaActivity.cs:1393), the app closes its screens first.
            await Until(() => AndroidHost.Crashes.Count == crashes ? AndroidHost.TopActivity is NewTestSelectCriteriaActivity : AndroidHost.Activities.Count == 0);
            App.Locator.TestSetup.GoToTestLocationPageCommand.Execute(null);
            await ScreenAsync<NewTestLocationActivity>();
        }

        /// <summary>The service as another device of the same technician uses it.</summary>
        public async Task<HttpClient> OtherDeviceAsync()
        {
            var http = new HttpClient { BaseAddress = new Uri(Server.BaseUrl) };
            http.DefaultRequestHeaders.Add("X-ZUMO-APPLICATION", IxlaNex.SelsatoOnlineServiceAddresses.Live.RCloudServiceApplicationKey);
            var login = await http.PostAsync("/api/" + IxlaNex.SelsatoOnlineServiceAddresses.WebApiRoutes.AccountLogin,
                new StringContent(new JObject { ["emailAddress"] = Email, ["password"] = Password }.ToString(), System.Text.Encoding.UTF8, "application/json"));
            var body = JObject.Parse(await login.Content.ReadAsStringAsync());
            http.DefaultRequestHeaders.Add("X-ZUMO-AUTH", (string)body["LoginResult"]);
            return http;
        }
    }
}
