/*
 * Shows a PDF whose path arrives in the "FilePath" intent extra, titled from the "FileName" extra
 * when one is present. OnCreate sets up the toolbar with an up button, clears and hides the
 * viewer's own toolbar, then reads the whole file into memory and loads that stream. The home
 * button goes back, and on destroy the viewer is unloaded and reset to page 1.
 */
using System;
using System.IO;
using System.Threading.Tasks;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Content.PM;

using AndroidX.AppCompat.Widget;
using Syncfusion.SfPdfViewer.Android;

using MvvmLightAppCompat.Views;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Label = "Pdf Document", 
              Theme = "@style/MyTheme.Base", 
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class PdfViewerActivity : RcloudAppCompatActivity
    {
        private SfPdfViewer _pdfViewer;

        public SfPdfViewer PdfViewer =>
            _pdfViewer ??
            (_pdfViewer = FindViewById<SfPdfViewer>(Resource.Id.pdfviewer));

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.PdfViewerActivity);

            using (var toobar = FindViewById<Toolbar>(Resource.Id.MyToolbar))
            {
                SetSupportActionBar(toobar);
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Clears any document the viewer already holds before a new one is loaded.
            PdfViewer.Unload();

            PdfViewer.Toolbar.Enabled = false;
            PdfViewer.Toolbar.Visibility = ViewStates.Gone;

            if (Intent != null)
            {
                // A missing FilePath extra leaves the path null, and File.OpenRead then throws;
                // the failure is logged and the viewer stays empty.
                var pdfFilePath = Intent.GetStringExtra("FilePath");

                try
                {
                    await LoadPdfFileAsync(pdfFilePath);
                }
                catch (Exception ex)
                {
                    Android.Util.Log.Error(nameof(PdfViewerActivity), ex.ToString());
                }

                // Without a non-empty FileName extra, the title stays as the activity label.
                var fileName = Intent.GetStringExtra("FileName");

                if (!string.IsNullOrEmpty(fileName))
                {
                    Title = fileName;
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                // Handles the up arrow enabled above and returns true so the base handler is
                // skipped.
                case Android.Resource.Id.Home:
                    {
                        GoBack();
                        return true;
                    }
            }

            return base.OnOptionsItemSelected(item);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            UnloadPdfViewer();
        }

        protected override void DisposeAndNullifyViews()
        {
            // Only drops the cached reference; the PdfViewer getter would look the view up again
            // on its next access.
            _pdfViewer = null;
        }

        internal async Task LoadPdfFileAsync(string pdfFilePath)
        {
            // The file is copied fully into memory so the file handle is closed before the viewer
            // gets the stream; the memory stream itself is not disposed here.
            var pdfStream = new MemoryStream();
            using (var readStream = File.OpenRead(pdfFilePath))
            {
                await readStream.CopyToAsync(pdfStream);
            }

            LoadPdfStream(pdfStream);
        }

        internal void LoadPdfStream(Stream pdfStream)
        {
            PdfViewer.LoadDocument(pdfStream);
        }

        private void UnloadPdfViewer()
        {
            PdfViewer?.Unload();
            // Resets the viewer to its first page after unloading.
            PdfViewer.PageNumber = 1;
        }
    }
}
