using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Graphics.Drawables;
using Android.Widget;
using rCloud.Common;
using rCloud.DataManagement;
using rCloud.Services;
using rCloud.TestSupport;
using rCloudMobile.Droid;
using rCloudMobile.Droid.Activities;
using rCloudServiceClient.DataModel;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.PixelFormats;
using Syncfusion.SfPdfViewer.Android;
using static rCloudDroid.Tests.AppHost;
using static rCloudDroid.Tests.Screens;

namespace rCloudDroid.Tests
{
    /// <summary>A test's photos kept in the photo storage, opened where they are not on the device.</summary>
    [TestCaseOrderer("rCloudDroid.Tests.ByName", "rCloudDroid.Tests")]
    public class PhotoScreenTests : IClassFixture<AppHost>
    {
        private readonly AppHost _host;

        public PhotoScreenTests(AppHost host)
        {
            _host = host;
        }

        [Fact]
        public async Task E1_AReportOpenedWhereItsPhotosAreNotOnTheDeviceHasBothPhotosFromTheStorage()
        {
            await HomeAsync(_host);
            // The storage host setting names this machine; its requests go on to the port the test's server got.
            typeof(SelsatoStorageManager).GetField("_storageClient", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, new HttpClient(new ToServer(Environment.GetEnvironmentVariable("RCLOUD_SERVICE_URL"))));

            // Two photos of different sizes, taken with the test and submitted with it.
            string taken = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rcloud-photos-" + Guid.NewGuid().ToString("N"))).FullName;
            string Photo(string name, int width, int height, Rgba32 colour)
            {
                using (var image = new Image<Rgba32>(width, height, colour)) image.SaveAsPng(Path.Combine(taken, name));
                return Path.Combine(taken, name);
            }
            var location = new TestLocation { Id = "loc-7", Address1 = "7 Pine St", City = "Albany", State = "New York", Zip = "12207", Country = "United States", VerifiedAddress = "7 Pine St, Albany, NY 12207" };
            var test = new Test
            {
                TestTypeId = "1", TechnicianId = TechId, CompanyId = "comp-1", AccuracyLevelId = "1", FanModel = "1000", FanSerial = "F1000", LocationName = "Pine St with photos",
                TestLocationId = "loc-7", TestLocation = location, TestDate = DateTimeOffset.UtcNow, PressureTargets = new[] { new PressureTarget { AvgPrA = -50, AvgFlow = 1500, IsDepressurize = true } },
                HasPictures = true, ImagePaths = { Photo("front.png", 64, 48, new Rgba32(200, 40, 40)), Photo("attic.png", 36, 60, new Rgba32(40, 40, 200)) },
            };
            var saved = await UserDataManager.SaveTestWithResultAsync(test, false);
            Assert.True(saved.PhotosSaved);

            // The photos are gone from this device, as on another device signed in as the same technician.
            Directory.Delete(taken, true);
            Directory.Delete(Path.Combine(UserDataManager.TryGetUserFolderPath(), test.Id), true);

            // The main page syncs as after a sign-in, and lists the test's location.
            await Ui(() => App.NavService.NavigateToMainPage(new MainPageSyncArgs(true)));
            var main = await Settled(await Top<MainActivity>());
            var row = await Row(main.LocationItems, "7 Pine St");
            await Ui(() => row.PerformClick());
            var browse = await Top<BrowseTestsActivity>();
            var group = await WaitFor(() => browse.TestsList.ChildCount > 0 ? browse.TestsList.GetChildAt(0) : null);
            await Ui(() => browse.TestsList.PerformItemClick(group, 0, 0));
            var item = await WaitFor(() => browse.TestsList.ChildCount > 1 ? browse.TestsList.GetChildAt(1) : null);
            await Ui(() => browse.TestsList.PerformItemClick(item, 1, 0));

            // "Include photos in test reports" is on (its default): the report has the photo page with both photos.
            var report = await Top<FanTestViewActivity>();
            var viewer = await WaitFor(() => report.FrameLayout.GetChildAt(0) is SfPdfViewer v && v.Document != null ? v : null);
            var pdf = Encoding.ASCII.GetString(viewer.Document);
            // Its photo page holds both pictures, at the sizes they were taken.
            Assert.Contains("/Width 64\n/Height 48", pdf);
            Assert.Contains("/Width 36\n/Height 60", pdf);

            // The Photos menu lists both; a tap on one opens it full screen.
            await Ui(() => AndroidHost.SelectMenuItem(report, Resource.Id.action_show_photos));
            var panel = await OnTop(report, Resource.Id.photosRecycler);
            var photos = await WaitFor(() => panel.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.photosRecycler) is var r && r.ChildCount > 0 ? r : null);
            var tiles = await WaitFor(() => Enumerable.Range(0, photos.ChildCount).Select(photos.GetChildAt)
                .Select(t => t.FindViewById<ImageView>(Resource.Id.photoImageView).Drawable as BitmapDrawable).ToList() is var d && d.All(b => b != null) ? d : null);
            Assert.Equal(new[] { (36, 60), (64, 48) }, tiles.Select(b => (b.Bitmap.Width, b.Bitmap.Height)).OrderBy(s => s));
            int attic = tiles.FindIndex(b => b.Bitmap.Width == 36);
            await Ui(() => photos.GetChildAt(attic).PerformClick());
            var image = (await OnTop(report, Resource.Id.iv_image)).FindViewById<ImageView>(Resource.Id.iv_image);
            var full = await WaitFor(() => image.Drawable as BitmapDrawable);
            Assert.Equal((36, 60), (full.Bitmap.Width, full.Bitmap.Height));

            // Gone from the device again, the photos come back from the storage through the panel's "Download photos".
            string folder = Path.Combine(UserDataManager.TryGetUserFolderPath(), test.Id);
            Directory.Delete(folder, true);
            await Ui(() => AndroidHost.SelectMenuItem(report, Resource.Id.action_downloadFanTestPhotos));
            var files = await WaitFor(() => !report.VM.IsBusy && Directory.Exists(folder) && Directory.GetFiles(folder) is var f && f.Length == 2 ? f : null);
            Assert.Equal(new[] { (36, 60), (64, 48) }, files.Select(Image.Identify).Select(i => (i.Width, i.Height)).OrderBy(s => s));
        }
    }
}
