/*
 * Test results page: a toolbar, a swipeable pager with a report preview and, only when there are
 * compliance items, a compliance summary, plus cancel and submit buttons. OnCreate builds the
 * pager and links it to the tab strip through a TabLayoutMediator, wires the buttons, and
 * registers itself with App.TestActivityManager. Bindings that show a busy overlay during an
 * upload are created on each fragment resume. The view model's data is loaded after the page has
 * resumed. Menu items open the photos dialog or fetch the fan or gauge certificate, and submitting
 * opens SubmitTestDialog.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.ViewPager2.Widget;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.Tabs;
using LocalStorageAccess;
using rCloud;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Fragments;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using TabLayoutMediator = Google.Android.Material.Tabs.TabLayoutMediator;

namespace rCloudMobile.Droid.Activities
{
    [ Activity(Label = "TestResultsActivity", Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class TestResultsActivity : RcloudAppCompatActivity
    {
        private TestResultsStateAdapter _pagerAdapter;

        private TestResultsComplianceFragment _complianceFragment;
        private TestResultsReportFragment _reportFragment;
        private const string CLASSNAME = "TestResultsActivity";

        public TestResultsViewModel VM => App.Locator.TestResults;
        public rCloud.StringClasses.TestResultsStrings VMStrings => App.AppStrings.TestResults;

        /// <summary>
        /// Unlike the setup pages, these accessors store the looked-up view in the field, so later
        /// calls reuse the same reference until DisposeAndNullifyViews clears it.
        /// </summary>
        public ViewPager2 TestResultsPager => _testResultsPager ?? (_testResultsPager = FindViewById<ViewPager2>(Resource.Id.view_pager));
        private ViewPager2 _testResultsPager;

        public TabLayout TestResultsTabs => _testResultsTabs ?? (_testResultsTabs = FindViewById<TabLayout>(Resource.Id.tab_layout));
        private TabLayout _testResultsTabs;

        public Button CancelButton => _cancelButton ?? (_cancelButton = FindViewById<Button>(Resource.Id.cancel_button));
        private Button _cancelButton;

        public Button SubmitButton => _submitButton ?? (_submitButton = FindViewById<Button>(Resource.Id.submit_button));
        private Button _submitButton;

        public View BusyBGFade => _busyBgFade ?? (_busyBgFade = FindViewById<View>(Resource.Id.busy_bg_fade));
        private View _busyBgFade;

        public ProgressBar BusyProgressBar => _busyProgressBar ?? (_busyProgressBar = FindViewById<ProgressBar>(Resource.Id.busy_progress_bar));
        private ProgressBar _busyProgressBar;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.test_results_tabs_activity);

            // The using block disposes only the managed wrapper once the toolbar has been set as
            // the support action bar.
            using (var toolbar = FindViewById<Toolbar> (Resource.Id.toolbar))
            {
                SetSupportActionBar(toolbar);
            }

            if (TestResultsPager != null)
            {
                SetupViewPager(TestResultsPager);
            }

            if (TestResultsTabs != null)
            {
                // The tab titles are listed in the same order that SetupViewPager adds the pages:
                // report first, then compliance.
                var tabStrategy = new TestResultsTabConfigurationStrategy(new List<string>() { VMStrings.ReportPreview, VMStrings.ComplianceSummary });
                var tabLayoutMediator = new TabLayoutMediator(
                    TestResultsTabs, TestResultsPager, tabStrategy
                );

                tabLayoutMediator.Attach();
            }

            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            Title = VMStrings.TestResultsSummary;

            CancelButton.Click += CancelClicked;
            SubmitButton.Click += SubmitClicked;

            // Registers this instance with App.TestActivityManager so that other parts of the app
            // can reach the open results page.
            App.TestActivityManager.TestResultsActivity = this;
        }

        protected override void DisposeAndNullifyViews()
        {
            CancelButton.Dispose();
            _cancelButton = null;
            SubmitButton.Dispose();
            _submitButton = null;
            BusyBGFade.Dispose();
            _busyBgFade = null;
            BusyProgressBar.Dispose();
            _busyProgressBar = null;
        }

       public override bool OnCreateOptionsMenu(IMenu menu)
       {
            MenuInflater.Inflate(Resource.Menu.test_results_edit_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            // While the view model is busy, every menu selection, including Home, is consumed and
            // ignored.
            if (VM.IsBusy)
            {
                return true;
            }

            var id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {
                VM.NavigateBack();
                return true;
            }

            if (id == Resource.Id.test_results_photos_menu_item)
            {
                new AddPhotosDialog().Show(SupportFragmentManager, "test_photos");
            }
            else if (id == Resource.Id.test_results_fan_cert_menu_item)
            {
                VM.GetFanCertificateCommand.Execute(null);
            }
            else if (id == Resource.Id.test_results_gauge_cert_menu_item)
            {
                VM.GetGaugeCertificateCommand.Execute(null);
            }

            // Photos and certificate items act and then fall through to the base handler; only
            // Home returns true directly.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// The view model decides where to go; true then lets the results page close behind it.
        /// </summary>
        public override Task<bool> BackPressed()
        {
            VM.NavigateBack();
            return Task.FromResult(true);
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();

            // Bindings are added on each resume and registered through AddBinding.
            CreateViewBindings();
        }

        protected override async void OnPostResume()
        {
            base.OnPostResume();
            // The base resume runs first, then the view model's load is awaited; because the
            // method is async void, callers do not wait for that load.
            await VM.OnViewLoadedAsync();
        }

        protected override void DetachBindingsAndHandlers()
        {
            // The base teardown runs first; the click handlers hooked in OnCreate are then removed
            // here.
            base.DetachBindingsAndHandlers();

            CancelButton.Click -= CancelClicked;
            SubmitButton.Click -= SubmitClicked;
        }

        private void CreateViewBindings()
        {
            // Both the fade background and the progress bar become visible while
            // TestUploadInProgress is true, covering the page during a submission.
            AddBinding(this.SetBinding(() => VM.TestUploadInProgress, () => BusyBGFade.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
            AddBinding(this.SetBinding(() => VM.TestUploadInProgress, () => BusyProgressBar.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter));
        }

        private void SetupViewPager(ViewPager2 viewPager)
        {
            _reportFragment = new TestResultsReportFragment();
            _complianceFragment = new TestResultsComplianceFragment();

            _pagerAdapter = new TestResultsStateAdapter(this);
            _pagerAdapter.AddFragment(_reportFragment, VMStrings.ReportPreview);

            // The compliance page is added only when there is at least one compliance item, so the
            // pager can have one or two pages.
            if(VM.ComplianceResultItems.Count > 0)
            {
                _pagerAdapter.AddFragment(_complianceFragment, VMStrings.ComplianceSummary);
            }

            // An offscreen limit of one keeps the neighbouring page alive, so with two pages both
            // fragments stay created while swiping.
            viewPager.OffscreenPageLimit = 1;
            viewPager.Adapter = _pagerAdapter;
        }

        private void CancelClicked(object s, EventArgs e)
        {
            // The cancel confirmation is started on the UI thread; the click handler returns
            // without waiting for the dialog.
            RunOnUiThread(async () => {
                await TestDataManager.ShowCancelAutoTestDialogAsync();
            });
        }

        private void SubmitClicked(object s, EventArgs e)
        {
            ShowSubmitTestDialog();
        }

        private void ShowSubmitTestDialog()
        {
            // A new SubmitTestDialog is created on each tap and shown through the support fragment
            // manager with the tag "submit".
            new SubmitTestDialog().Show(SupportFragmentManager, "submit");
        }
    }
}
