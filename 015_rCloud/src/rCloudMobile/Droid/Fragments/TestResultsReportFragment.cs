/*
 * Fragment that renders the PDF report for TestResultsViewModel.SelectedTest in a Syncfusion PDF
 * viewer. OnCreateView configures the viewer, OnViewCreated builds the report through PDFReporting
 * and loads it, and OnDestroyView unloads it. The viewer reference is static, so every instance
 * shares it and it points at the most recently created view.
 */
using Android.OS;
using Android.Views;
using rCloud.ViewModel;
using rCloud.Common;
using Syncfusion.SfPdfViewer.Android;

namespace rCloudMobile.Droid.Fragments
{
    public class TestResultsReportFragment : AndroidX.Fragment.App.Fragment
    {
        private TestResultsViewModel VM => App.Locator.TestResults;
        /// <summary>
        /// Before a new view replaces it, CreateReportPdfViewer unloads whatever this field still
        /// holds.
        /// </summary>
        private static SfPdfViewer ReportPdfViewer;

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var root = inflater.Inflate(Resource.Layout.fragment_test_results_report, container, false);
            CreateReportPdfViewer(root);

            return root;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // With no selected test, the viewer stays empty.
            if (VM.SelectedTest == null) return;
            var memoryStream = PDFReporting.CreatePDFReport(VM.SelectedTest, false, null);
            // A null stream from report creation also leaves the viewer empty.
            if (memoryStream != null)
                ReportPdfViewer.LoadDocument(memoryStream);
        }

        public override void OnDestroyView()
        {
            ReportPdfViewer?.Unload();
            base.OnDestroyView();

        }

        private void CreateReportPdfViewer(View view)
        {
            ReportPdfViewer?.Unload();

            ReportPdfViewer = view.FindViewById<SfPdfViewer>(Resource.Id.sfPdfViewer);
            // Search, selection, page numbers, form filling, the scroll head and the toolbar are
            // all turned off, leaving a read-only view of the report.
            ReportPdfViewer.IsTextSearchEnabled = false;
            ReportPdfViewer.IsTextSelectionEnabled = false;
            ReportPdfViewer.ShowPageNumber = false;
            ReportPdfViewer.Toolbar.Enabled = false;
            ReportPdfViewer.EnableFormFilling = false;
            ReportPdfViewer.EnableScrollHead = false;
            ReportPdfViewer.Toolbar.Enabled = false;
            ReportPdfViewer.Toolbar.Visibility = ViewStates.Gone;
        }
    }
}
