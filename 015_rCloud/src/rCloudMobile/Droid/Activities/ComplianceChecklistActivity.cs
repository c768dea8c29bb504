/*
 * Compliance checklist step of test setup: the view model's TestComplianceItems are shown in a
 * vertical RecyclerView, and the adapter's check, selection and text-entry events write back into
 * those items and set each item's IsInCompliance. Back and Next run the view model's page
 * commands, and the hardware back key runs the previous-page command before the base handling.
 */
using Android.App;
using Android.Widget;
using Android.Views;
using Android.Content.PM;
using Android.OS;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.Animations;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using rCloud.StringClasses;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;
using rCloud.TestClasses;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class ComplianceChecklistActivity : RcloudAppCompatActivity
    {
        /// <summary>
        /// Adapter over VM.TestComplianceItems; the event handlers index that same list by the
        /// position the adapter reports.
        /// </summary>
        private ComplianceRequirementAdapter _adapter;
        private Button _backButton;
        private Button _nextButton;
        private RecyclerView _complianceRecyclerView;

        public ComplianceChecklistViewModel VM => App.Locator.ComplianceChecklist;

        public TestSetupViewModel TestSetupVM => App.Locator.TestSetup;

        public TestStrings VMStrings => App.AppStrings.AutoTest;

        public Button BackButton => _backButton ?? (_backButton = FindViewById<Button>(Resource.Id.backButton));

        public Button NextButton => _nextButton ?? (_nextButton = FindViewById<Button>(Resource.Id.nextButton));

        /// <summary>
        /// Each getter caches its view on first lookup; DisposeAndNullifyViews clears the cache.
        /// </summary>
        public RecyclerView ComplianceRecyclerView => _complianceRecyclerView ?? (_complianceRecyclerView = FindViewById<RecyclerView>(Resource.Id.complianceRecyclerView));

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.compliance_checklist);

            using (var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolBar);
            }
            Title = VMStrings.TestComplianceChecks;

            BackButton.Click += (s, e) =>
            {
                // do nothing for clicking back
                // handled by the Button command for back
            }; 
            NextButton.Click += (s, e) =>
            {
                //do nothing for clicking on next
            };

            // The buttons' actions come from these commands; the empty Click handlers above add
            // nothing.
            BackButton.SetCommand(VM.GoToPreviousPageCommand);
            NextButton.SetCommand(VM.GoToNextPageCommand);

            var layoutManager = new LinearLayoutManager(this);
            ComplianceRecyclerView.SetLayoutManager(layoutManager);

            // The adapter and its three subscriptions are made only when no adapter exists yet;
            // the layout manager and SetAdapter run on every OnCreate.
            if (_adapter == null)
            {
                _adapter = new ComplianceRequirementAdapter(this, VM.TestComplianceItems);

                _adapter.ItemCheckChanged += Adapter_ItemCheckChanged;
                _adapter.ItemSelectionChanged += Adapter_ItemSelectionChanged;
                _adapter.ItemUserEntryChanged += Adapter_ItemUserEntryChanged;
            }

            ComplianceRecyclerView.SetAdapter(_adapter);
            
        }

        protected override void DisposeAndNullifyViews()
        {
            BackButton.Dispose();
            _backButton = null;

            NextButton.Dispose();
            _nextButton = null;

            ComplianceRecyclerView.Dispose();
            _complianceRecyclerView = null;
        }

        protected override void OnDestroy()
        {
            BackButton.Click -= (s, e) =>
            {
                // do nothing for clicking back
                // handled by the Button command for back
            };
            NextButton.Click -= (s, e) =>
            {
                //do nothing for clicking on next
            };

            // The adapter subscriptions are removed before the base teardown, so the adapter no
            // longer calls these handlers.
            _adapter.ItemCheckChanged -= Adapter_ItemCheckChanged;
            _adapter.ItemSelectionChanged -= Adapter_ItemSelectionChanged;
            _adapter.ItemUserEntryChanged -= Adapter_ItemUserEntryChanged;

            base.OnDestroy();
        }

        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            // The previous-page command runs first, then the base result is returned.
            VM.GoToPreviousPageCommand.Execute(null);

            return base.BackPressed();
        }

        private void Adapter_ItemSelectionChanged(object sender, AdapterPositionSelectionEventArgs e)
        {
            VM.TestComplianceItems[e.Position].SelectedChoiceIndex = e.SelectedIndex;

            // Choice index 0 counts as not compliant; any other choice, for example index 2, sets
            // IsInCompliance to true.
            VM.TestComplianceItems[e.Position].IsInCompliance = VM.TestComplianceItems[e.Position].SelectedChoiceIndex != 0;
        }

        private void Adapter_ItemCheckChanged(object sender, AdapterPositionCheckBoxEventArgs e)
        {
            // Compliance follows the checkbox directly: checked means compliant.
            VM.TestComplianceItems[e.Position].IsInCompliance= e.IsChecked;
        }

        private void Adapter_ItemUserEntryChanged(object sender, AdapterTextEntryEventArgs e)
        {
            VM.TestComplianceItems[e.Position].UserEnteredString = e.Text;
            // Blank or whitespace-only text, for example "  ", marks the item not compliant; any
            // visible character marks it compliant.
            VM.TestComplianceItems[e.Position].IsInCompliance = !string.IsNullOrWhiteSpace(VM.TestComplianceItems[e.Position].UserEnteredString);
        }
    }
}
