using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloud.TestSupport;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using static rCloudDroid.Tests.AppHost;

namespace rCloudDroid.Tests
{
    /// <summary>
    /// Each screen opened as the program opens it, after the user's taps and typing. The program
    /// holds one app per process, so the screens run in name order on one signed-in app.
    /// </summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class ScreenTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public ScreenTests(AppHost host)
        {
            _host = host;
        }

        [Fact]
        public async Task A1_SignInRefusesABlankPasswordThenOpensTheMainPage()
        {
            await _host.SignedInAsync(firstPassword: "");
            var alert = await WaitFor(() => AndroidHost.ShownDialogs.OfType<AlertDialog>().FirstOrDefault());
            Assert.Contains(App.AppStrings.Login.UsernamePasswordCantBeBlank, Texts(alert.Window.DecorView));
            Assert.IsType<SplashActivity>(AndroidHost.TopActivity);

            await Ui(() =>
            {
                alert.GetButton((int)DialogButtonType.Positive).PerformClick();
                View login = AppStart.LoginView();
                login.FindViewById<EditText>(Resource.Id.PasswordInput).Text = Password;
                login.FindViewById<Button>(Resource.Id.SignInButton).PerformClick();
            });

            await Top<MainActivity>();
            Assert.Null(await AndroidHost.RunOnMain(AppStart.LoginView));
        }

        [Fact]
        public async Task A2_MainPageListsTheLocationsAndItsDrawerNamesTheTechnician()
        {
            MainActivity main = await _host.SignedInAsync();
            var items = main.LocationItems;
            await WaitFor(() => Texts(items).Any(t => t.Contains("1 Main St")) ? items : null);

            await Ui(() => AndroidHost.SelectMenuItem(main, Android.Resource.Id.Home));
            Assert.True(await AndroidHost.RunOnMain(() => main.MainDrawerLayout.IsDrawerOpen((int)GravityFlags.Start)));
            Assert.Equal("Ann Lee", await AndroidHost.RunOnMain(() => main.NavHeaderText.Text));
        }

        [Fact]
        public async Task A3_TheMainPageWarnsOnceThatTheTechnicianHasNoEquipment()
        {
            await Screens.HomeAsync(_host);
            var title = App.AppStrings.Main.NoSavedFansFound;
            // The view model finds no saved fan: one warning shows, however often the page has been resumed.
            var warnings = await AndroidHost.RunOnMain(() =>
            {
                App.Locator.Main.NoEquipmentFound = true;
                return AndroidHost.ShownDialogs.OfType<AlertDialog>().Where(d => d.Title == title).ToList();
            });
            await Ui(() =>
            {
                warnings.ForEach(d => d.GetButton((int)DialogButtonType.Negative).PerformClick());
                App.Locator.Main.NoEquipmentFound = false;
            });
            Assert.Single(warnings);
        }

        [Fact]
        public async Task B1_AboutShowsTheVersionAndTheDataProviders()
        {
            await _host.SignedInAsync();
            await Ui(() => App.NavService.NavigateTo("About"));
            var about = await Top<AboutActivity>();
            var texts = await AndroidHost.RunOnMain(() => Texts(about.Window.DecorView));
            Assert.Contains(texts, t => t.StartsWith("rCloud "));
            Assert.Contains(texts, t => t.Contains("World Weather Online"));
        }
    }
}
