/*
 * Shows a fan test's PDF report in an SfPdfViewer that is added to the activity's frame layout in
 * code, with buttons for the fan and gauge certificate commands, a photo browser and a share
 * action. OnCreate builds the viewer and subscribes to the view model's PdfReportStreamLoaded
 * event and to in-app notification messages. Each OnPostResume binds the busy overlay, deletes old
 * cached PDFs, sets the title and starts report generation in the background. When the view model
 * raises the event, the stream is loaded into the viewer on the UI thread. Sharing copies that
 * same stream into the cache directory and hands out a FileProvider URI.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.Core.Content;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;
using GalaSoft.MvvmLight.Messaging;
using MvvmLightAppCompat.Views;
using rCloud;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using Syncfusion.SfPdfViewer.Android;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// These configuration changes do not recreate the activity, so a rotation or keyboard change
    /// keeps the viewer and the loaded report.
    /// </summary>
    [Activity(Label = "FanTestViewActivity",
        Theme = "@style/MyTheme.Base", ConfigurationChanges = Android.Content.PM.ConfigChanges.KeyboardHidden | Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class FanTestViewActivity : RcloudAppCompatActivity
    {
        /// <summary>
        /// Created on the first photo request and reused; later requests only replace its image
        /// paths.
        /// </summary>
        BrowseTestPhotosFragment _photosDialogFragment;
        /// <summary>
        /// Created in code rather than inflated from the layout, and attached to FrameLayout by
        /// CreateReportPdfViewer.
        /// </summary>
        SfPdfViewer _reportPdfViewer;
        View _bgFade;
        ProgressBar _busyProgress;
        Button _fanReportButton;
        Button _gaugeReportButton;
        FrameLayout _frameLayout;
        FrameLayout _notificationLayout;
        TextView _notificationText;
        ImageButton _notificationCloseButton;

        public FanTestViewModel VM => App.Locator.FanTestVM;
        public FanTestStrings VMStrings => App.AppStrings.FanTest;


        /// <summary>
        /// Each view property looks up its view on first access and caches it in the backing field;
        /// DisposeAndNullifyViews clears the fields so a later access looks the view up again.
        /// </summary>
        public View BgFade => _bgFade ?? (_bgFade = FindViewById<View>(Resource.Id.bgFade));
        public ProgressBar BusyProgress => _busyProgress ?? (_busyProgress = FindViewById<ProgressBar>(Resource.Id.busy_progress));
        public Button FanReportButton => _fanReportButton ?? (_fanReportButton = FindViewById<Button>(Resource.Id.fanButton));
        public Button GaugeReportButton => _gaugeReportButton ?? (_gaugeReportButton = FindViewById<Button>(Resource.Id.gaugeButton));
        public FrameLayout FrameLayout => _frameLayout ?? (_frameLayout = FindViewById<FrameLayout>(Resource.Id.frameLayout));
        public FrameLayout NotificationLayout => _notificationLayout ?? (_notificationLayout = FindViewById<FrameLayout>(Resource.Id.notification_layout));
        public TextView NotificationText => _notificationText ?? (_notificationText = FindViewById<TextView>(Resource.Id.notification_text));
        public ImageButton NotificationCloseButton => _notificationCloseButton ?? (_notificationCloseButton = FindViewById<ImageButton>(Resource.Id.notification_close_btn));



        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.FanTestViewLayout);
            using (var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolbar);
            }
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // The viewer is created and subscribed here, before OnPostResume starts report
            // generation, so the first PdfReportStreamLoaded event has a handler.
            CreateReportPdfViewer();
            RegisterMessaging();
            FanReportButton.SetCommand(VM.GetFanCertificateCommand);
            GaugeReportButton.SetCommand(VM.GetGaugeCertificateCommand);
        }

        protected override void DisposeAndNullifyViews()
        {
            BgFade?.Dispose();
            _bgFade = null;
            BusyProgress?.Dispose();
            _busyProgress = null;
            FanReportButton?.Dispose();
            _fanReportButton = null;
            GaugeReportButton?.Dispose();
            _gaugeReportButton = null;
            NotificationLayout?.Dispose();
            _notificationLayout = null;
            NotificationText?.Dispose();
            _notificationText = null;
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.report_viewer_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            // While the photos fragment is showing, the menu is left as it is.
            if (_photosDialogFragment?.IsVisible ?? false)
            {
                return base.OnPrepareOptionsMenu(menu);
            }

            // The photo item is added or removed on every prepare so it follows the current test;
            // the FindItem checks stop repeated prepares from adding a duplicate item.
            if (VM.CurrentFanTest?.Test?.HasPictures ?? false)
            {
                if (menu.FindItem(Resource.Id.action_show_photos) == null)
                {
                    menu.Add(0, Resource.Id.action_show_photos, 0, VMStrings.ViewPhotos);
                }
            }
            else
            {
                if (menu.FindItem(Resource.Id.action_show_photos) != null)
                {
                    menu.RemoveItem(Resource.Id.action_show_photos);
                }
            }


            // The share item is removed below API level 19.
            if ((int)Android.OS.Build.VERSION.SdkInt < 19)
            {
                if (menu.FindItem(Resource.Id.action_share) != null)
                {
                    menu.RemoveItem(Resource.Id.action_share);
                }
            }

            return base.OnPrepareOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Home is the up arrow enabled in OnCreate.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                GoBack();
                return true;
            }

            // The tap is consumed even when the test has no pictures.
            if (item.ItemId == Resource.Id.action_show_photos)
            {
                if (VM.CurrentFanTest.Test.HasPictures)
                {
                    ShowTestPhotosDialog();
                }
                return true;
            }

            if (item.ItemId == Resource.Id.action_share)
            {
                SharePdfReport();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        

        protected override void OnPostResume()
        {
            base.OnPostResume();

            // Bindings and the close handler are added here on each resume, and
            // DetachBindingsAndHandlers removes them; the report buttons' commands are set once in
            // OnCreate.
            CreateBindings();
            DeleteCachedPdfReportFiles();
            this.Title = VM.CurrentFanTest.Title;
            // Generation runs off the UI thread and is not awaited; its result reaches the viewer
            // through PdfReportStreamLoaded.
            Task.Run(async () => { await VM.CreateCurrentTestReportAsync(); });
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnregisterMessaging();
            // Unsubscribing means the view model keeps no reference to this destroyed activity.
            VM.PdfReportStreamLoaded -= VM_PdfReportStreamLoaded;
            UnloadReportView();
        }

        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();
            // Pairs with the += in CreateBindings, so repeated resumes do not stack click
            // handlers.
            NotificationCloseButton.Click -= NotificationLayout_Click;
        }

        void RegisterMessaging()
        {
            // Registered once from OnCreate and removed by UnregisterMessaging in OnDestroy.
            Messenger.Default.Register<InAppNotificationMessage>(this, ShowInAppNotification);
        }

        void UnloadReportView()
        {
            // The viewer's document is unloaded, its page number reset and the viewer detached
            // from its parent.
            _reportPdfViewer?.Unload();
            _reportPdfViewer.PageNumber = 1;
            if (_reportPdfViewer.Parent is FrameLayout parentLayout)
            {
                parentLayout.RemoveView(_reportPdfViewer);
            }
        }


        void CreateBindings()
        {
            // The dimmed background and the spinner both take their visibility from IsBusy through
            // the shared converter.
            AddBinding(this.SetBinding(() => VM.IsBusy, () => BgFade.Visibility, BindingMode.Default)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.IsBusy, () => BusyProgress.Visibility, BindingMode.Default)
                .ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            
            NotificationCloseButton.Click += NotificationLayout_Click;
        }

        private void NotificationLayout_Click(object sender, EventArgs e)
        {
            NotificationLayout.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Does nothing without a current test, a report stream or a viewer; the viewer is only
        /// touched inside RunOnUiThread, and Unload runs before LoadDocument so the new report
        /// replaces the old one.
        /// </summary>
        async Task LoadPdfReportAsync()
        {
            if (VM.CurrentFanTest != null)
            {
                await Task.Run(() =>
                {
                    if (VM.PdfReportStream != null && _reportPdfViewer != null)
                    {
                        RunOnUiThread(() =>
                        {
                            _reportPdfViewer.Unload();
                            _reportPdfViewer.LoadDocument(VM.PdfReportStream);
                        });
                    }
                });
            }
        }

        private void CreateReportPdfViewer()
        {
            // Text search, selection, form filling, the page number, the scroll head and the
            // toolbar are all turned off, leaving the viewer as a read-only display.
            if (_reportPdfViewer == null)
            {
                _reportPdfViewer = new SfPdfViewer(this)
                {
                    IsTextSearchEnabled = false,
                    IsTextSelectionEnabled = false,
                    ShowPageNumber = false,
                    EnableFormFilling = false,
                    EnableScrollHead = false
                };

                _reportPdfViewer.Toolbar.Enabled = false;
                _reportPdfViewer.Toolbar.Visibility = ViewStates.Gone;
            }
            using (var layoutParams = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent))
            {
                bool isAttached = FrameLayout.IndexOfChild(_reportPdfViewer) > -1;
                if (_reportPdfViewer.Parent is FrameLayout parentLayout)
                {
                    parentLayout.RemoveView(_reportPdfViewer);
                }

                if (!isAttached)
                {
                    // Index 0 makes the viewer the first child, so the frame layout's other
                    // children are drawn on top of it.
                    FrameLayout.AddView(_reportPdfViewer, 0, layoutParams);
                }
            }

            // Removing before adding keeps a single subscription when this method runs more than
            // once.
            VM.PdfReportStreamLoaded -= VM_PdfReportStreamLoaded;
            VM.PdfReportStreamLoaded += VM_PdfReportStreamLoaded;
        }

        /// <summary>
        /// An async void event handler, so an exception from LoadPdfReportAsync is not caught here.
        /// </summary>
        async void VM_PdfReportStreamLoaded(object sender, EventArgs e)
        {
            await LoadPdfReportAsync();
        }

        string GetFileName()
        {
            // The regex keeps only letters, digits, spaces and hyphens and prefixes the default
            // name; for example, the title "Fan #3 / Unit-A" gives "Fan 3  Unit-ATestReport.pdf".
            // A blank title keeps "TestReport.pdf".
            var fileName = "TestReport.pdf";

            if (!string.IsNullOrWhiteSpace(VM.CurrentFanTest.Title))
            {
                fileName = new Regex("[^a-zA-Z0-9 -]").Replace(VM.CurrentFanTest.Title, "") + fileName;
            }

            return fileName;
        }

        private async void ShowTestPhotosDialog()
        {
            if (!VM.CurrentFanTest.Test.HasPictures)
            {
                return;
            }

            // Photos are downloaded first if needed, so TestPhotoUris is filled before the
            // fragment receives it.
            await VM.CheckDownloadPhotosAsync(VM.CurrentFanTest.Test);

            if (_photosDialogFragment == null)
            {
                _photosDialogFragment = new BrowseTestPhotosFragment(VM.TestPhotoUris);
            }
            else
            {
                _photosDialogFragment.SetImagePaths(VM.TestPhotoUris);
            }

            // A fragment that is already visible has just been given the new paths by
            // SetImagePaths, so it is not added again.
            if (_photosDialogFragment.IsVisible)
            {
                return;
            }

            // Added over the whole content view and put on the back stack, so Back removes it.
            SupportFragmentManager.BeginTransaction()
                .Add(Android.Resource.Id.Content, _photosDialogFragment)
                .AddToBackStack("testphotos")
                .Commit();
        }


        void SharePdfReport()
        {
            var fileName = GetFileName();
            // The same title always gives the same path, so repeated shares overwrite one cache
            // file.
            var fileStreamPath = System.IO.Path.Combine(CacheDir.AbsolutePath, fileName);
            //Create a stream from the pdf binary and copy it to the cache file
            if (VM.PdfReportStream != null)
            {
                // Rewinding lets an earlier copy that left the position at the end be repeated; a
                // non-seekable stream is copied from wherever its position is.
                if (VM.PdfReportStream.CanSeek)
                {
                    VM.PdfReportStream.Position = 0;
                }
                // File.Create truncates an earlier file of the same name, so no tail of a longer
                // report is left behind.
                using (var fileStream = System.IO.File.Create(fileStreamPath))
                {
                    VM.PdfReportStream.CopyTo(fileStream);
                }
            }
            // When there is no stream, nothing is written and the URI points at whatever file of
            // that name already sits in the cache.
            var file = new Java.IO.File(this.CacheDir, fileName);
            // A FileProvider content URI lets the receiving app read this private cache file
            // without a raw file path.
            var uri = FileProvider.GetUriForFile(this, "com.selsato.rcloud.fileprovider", file);
            App.ShareFile(this, uri);
        }

        void DeleteCachedPdfReportFiles()
        {
            // Only .pdf files at the top level of the cache directory are checked, and only those
            // created more than 24 hours ago are deleted, so a recently shared report stays
            // readable.
            var fileNames = System.IO.Directory.GetFiles(CacheDir.AbsolutePath, "*.pdf");

            foreach (var fileName in fileNames)
            {
                if (System.IO.File.GetCreationTime(fileName) < System.DateTime.Now - System.TimeSpan.FromHours(24))
                {
                    System.IO.File.Delete(fileName);
                }
            }
        }

        void ShowInAppNotification(InAppNotificationMessage message)
        {
            // Messages for other targets are ignored, and the views are changed through
            // RunOnUiThread.
            if (message.Target == "FanTestView")
            {
                RunOnUiThread(() =>
                {
                    NotificationText.Text = message.MessageText;
                    NotificationLayout.Visibility = ViewStates.Visible;
                });
            }
        }

    }
}
