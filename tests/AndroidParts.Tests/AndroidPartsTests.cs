using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using DialogService;
using DialogService.Droid;
using ExternalLauncherService.Droid;
using LocalStorageAccess.Droid;
using MvvmLightAppCompat.Views;
using DroidNetworkHelper = NetworkHelper.Droid.NetworkHelper;

// The stand-in host is one device with one main loop: the tests take turns on it.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AndroidParts.Tests
{
    public class DialogServiceDroidTests
    {
        class Screen : AppCompatActivityBase { }

        static Screen OpenScreen()
        {
            Application.Context.StartActivity(new Intent(Application.Context, typeof(Screen)).AddFlags(ActivityFlags.NewTask));
            AndroidHost.Idle();
            return (Screen)AndroidHost.TopActivity;
        }

        static Task<string> Show(params string[] labels) => AndroidHost.RunOnMain(() => DialogHelper.Current.ShowMessageAsync("Delete the test?", "Confirm",
            labels.Length > 0 ? new DialogCommand(labels[0]) : null, labels.Length > 1 ? new DialogCommand(labels[1]) : null)).Result;

        [Theory]
        [InlineData(DialogButtonType.Negative, "Keep", "Delete", "Keep")]
        [InlineData(DialogButtonType.Positive, "OK")]
        public async Task ShowsMessageAndReturnsThePressedButton(DialogButtonType pressed, string expected, params string[] labels)
        {
            OpenScreen();
            var result = Show(labels);
            var dialog = (AlertDialog)AndroidHost.ShownDialogs.Single();
            Assert.Equal("Delete the test?", dialog.FindViewById<TextView>(Android.Resource.Id.Message).Text);

            await AndroidHost.RunOnMain(() => dialog.GetButton((int)pressed).PerformClick());

            Assert.Equal(expected, await result.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Empty(AndroidHost.ShownDialogs);
        }

        [Fact]
        public async Task CancelMessageCancelsTheWaitingCaller()
        {
            OpenScreen();
            var result = Show("Delete", "Keep");

            await AndroidHost.RunOnMain(() => DialogHelper.Current.CancelMessage());

            await Assert.ThrowsAnyAsync<TaskCanceledException>(() => result.WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Empty(AndroidHost.ShownDialogs);
        }

        [Fact]
        public async Task MessagesAskedTogetherShowOneAfterAnother()
        {
            OpenScreen();
            var results = new[] { Show("Delete", "Keep"), Show("Save", "Discard"), Show("Send", "Wait") };

            foreach (var (result, pressed) in results.Zip(new[] { "Delete", "Save", "Send" }))
            {
                AndroidHost.Idle();
                var dialog = (AlertDialog)AndroidHost.ShownDialogs.Single();
                await AndroidHost.RunOnMain(() => dialog.GetButton((int)DialogButtonType.Positive).PerformClick());
                Assert.Equal(pressed, await result.WaitAsync(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public async Task NoDialogOverAFinishingScreen()
        {
            OpenScreen().Finish();

            Assert.Equal("", await Show("Delete", "Keep").WaitAsync(TimeSpan.FromSeconds(10)));
            Assert.Empty(AndroidHost.ShownDialogs);
        }
    }

    public class ExternalLauncherServiceDroidTests
    {
        [Fact]
        public void LaunchUriHandsTheAddressToTheBrowser()
        {
            ExternalLauncher.Current.LaunchUri("https://example.org/help");

            var intent = AndroidHost.Device.StartedIntents.Last();
            Assert.Equal(Intent.ActionView, intent.Action);
            Assert.Equal("https://example.org/help", intent.Data.ToString());
            Assert.Equal(ActivityFlags.NewTask, intent.Flags);
        }

        [Fact]
        public void LaunchMapFallsBackToTheWebMapThenToANotice()
        {
            ExternalLauncher.Current.LaunchMap("Site", 55.71, 13.22);
            var intent = AndroidHost.Device.StartedIntents.Last();
            Assert.Null(intent.ClassName);
            Assert.Equal("http://google.com/maps?&daddr=55.71,13.22 (Site)", intent.Data.ToString());

            AndroidHost.Device.ExternalHandlers.Remove("http");
            try { ExternalLauncher.Current.LaunchMap("Site", 55.71, 13.22); }
            finally { AndroidHost.Device.ExternalHandlers.Add("http"); }
            Assert.Equal("No maps app installed", AndroidHost.Messages.Last());
        }
    }

    public class LocalStorageAccessDroidTests
    {
        static string AppFiles() => Directory.CreateDirectory(Path.Combine(AndroidHost.DataDir, "files")).FullName;

        [Fact]
        public async Task ListsReadsAndWritesFilesAndFoldersUnderAppStorage()
        {
            var root = await CrossFolderInfo.GetFolderFromPathAsync(AppFiles());
            var folder = await root.CreateFolderAsync("test-" + Guid.NewGuid().ToString("N"));
            await folder.CreateTextFileAsync("notes.txt", "first draft");
            await (await folder.CreateFolderAsync("photos")).CreateTextFileAsync("a.jpg", "x");

            Assert.Equal(new[] { "notes.txt" }, (await folder.GetFilesAsync()).Select(f => f.Name));
            Assert.Equal(new[] { "photos" }, (await folder.GetFoldersAsync()).Select(f => f.Name));
            var notes = await folder.GetFileAsync("notes.txt");
            Assert.Equal("first draft", File.ReadAllText(notes.Path));

            await notes.WriteAllTextAsync("second");
            Assert.Equal("second", File.ReadAllText(notes.Path));

            await folder.DeleteAsync();
            Assert.Null(await CrossFolderInfo.GetFolderFromPathAsync(folder.Path));
        }

        [Fact]
        public async Task ACopyWithANewNameLandsInTheGivenFolder()
        {
            var root = await CrossFolderInfo.GetFolderFromPathAsync(AppFiles());
            var folder = await root.CreateFolderAsync("test-" + Guid.NewGuid().ToString("N"));
            var photos = await folder.CreateFolderAsync("photos");
            var notes = await folder.CreateTextFileAsync("notes.txt", "first draft");

            var copy = await notes.CopyAsync(photos, "t-1.txt");

            Assert.Equal(Path.Combine(photos.Path, "t-1.txt"), copy.Path);
            Assert.Equal("first draft", File.ReadAllText(copy.Path));
            await folder.DeleteAsync();
        }

        [Fact]
        public async Task MissingEntriesAreNull()
        {
            var root = await CrossFolderInfo.GetFolderFromPathAsync(AppFiles());

            Assert.Null(await root.GetFileAsync("no-such-file"));
            Assert.Null(await root.GetFolderAsync("no-such-folder"));
            Assert.Null(await CrossFileInfo.GetFileFromPathAsync(Path.Combine(AppFiles(), "no-such-file")));
        }
    }

    public class NetworkHelperDroidTests
    {
        [Theory]
        [InlineData("192.168.1.20")]
        public void ReportsTheWifiNameAndAddress(string address)
        {
            AndroidHost.Device.JoinWifi("\"Workshop\"", IPAddress.Parse(address));

            Assert.Equal("Workshop", DroidNetworkHelper.Current.GetNetworkName());
            Assert.Equal(address, DroidNetworkHelper.Current.GetWiFiIPAddress());
        }

        [Theory]
        [InlineData("192.168.1.20")]
        [InlineData("192.168.1.200")]
        public void OnCellularTheCarrierIsNamedUnlessWifiStillHasAnAddress(string address)
        {
            AndroidHost.Device.NetworkOperatorName = "Carrier";
            AndroidHost.Device.UseCellular();
            Assert.Equal("Carrier", DroidNetworkHelper.Current.GetNetworkName());
            Assert.Equal("", DroidNetworkHelper.Current.GetWiFiIPAddress());

            AndroidHost.Device.JoinWifi("\"Workshop\"", IPAddress.Parse(address));
            AndroidHost.Device.UseCellular(keepWifi: true);
            Assert.Equal("Workshop", DroidNetworkHelper.Current.GetNetworkName());

            AndroidHost.Device.GoOffline();
            Assert.Equal("", DroidNetworkHelper.Current.GetNetworkName());
        }

        [Theory]
        [InlineData(13, true)]
        [InlineData(3, true)]
        [InlineData(12, false)]
        public void HotspotCountsOnlyWhenEnabled(int state, bool enabled)
        {
            AndroidHost.Device.WifiApState = state;

            Assert.Equal(enabled, DroidNetworkHelper.Current.GetMobileApEnabled());
        }
    }
}
