/*
 * Shows the offline tests waiting for manual upload and opens a found-locations fragment for the
 * one the user taps. OnCreate builds the adapter from VM.ManualUploadTests and subscribes the
 * item-click and popup handlers before handing the adapter to the list. Each OnResumeFragments
 * binds VM.IsBusy to the progress bar and fade overlay and reloads the list from the view model. A
 * tap stores VM.SelectedManualUploadTest and pushes the fragment onto the back stack. When the
 * fragment is dismissed, or a resume happens, the list is reloaded. Back pops that fragment if it
 * is showing, and otherwise runs the main browse command.
 */
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using AndroidX.CoordinatorLayout.Widget;

using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Helpers;

using rCloud;
using rCloud.Model;
using rCloud.Common;
using rCloud.Services;
using rCloud.ViewModel;
using rCloud.StringClasses;

using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Fragments;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Theme = "@style/MyTheme.Base",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class OfflineTestsUploadActivity : RcloudAppCompatActivity
    {
        /// <summary>
        /// Stays null when VM.ManualUploadTests is null at creation; the subscribe, unsubscribe and
        /// reload paths all check for null before using it.
        /// </summary>
        private OfflineTestAdapter _adapter;
        private RecyclerView _testsList;
        public RecyclerView.LayoutManager _testListLayoutManager;
        private CoordinatorLayout _layoutRoot;
        public ProgressBar _progress;
        public View _bgFade;

        /// <summary>
        /// Back stack entry name; BackPressed pops up to and including this entry, so the fragment
        /// is removed along with it.
        /// </summary>
        private const string _foundLocationsFragmentName = "found_locations";
        /// <summary>
        /// Fragment tag that BackPressed looks up to tell whether the found-locations fragment is
        /// on screen.
        /// </summary>
        private const string _foundLocationsFragmentTag = "foundLocationsFragment";

        /// <summary>
        /// Set only while ShowFoundLocationsFragment builds and commits its transaction, and
        /// cleared again before that method returns.
        /// </summary>
        private bool _showingfoundLocationFragment;

        public OfflineTestsViewModel VM => App.Locator.OfflineTests;

        /// <summary>
        /// Offline test view strings
        /// </summary>
        public OfflineTestStrings VMStrings { get { return App.AppStrings.OfflineTests; } }

        IRcloudNavigationService Nav => (IRcloudNavigationService)SimpleIoc.Default.GetService(typeof(IRcloudNavigationService));

        /// <summary>
        /// Looked up once and cached; DisposeAndNullifyViews clears the field, so the next access
        /// runs FindViewById again.
        /// </summary>
        public RecyclerView TestsList =>
           _testsList ??
           (_testsList = FindViewById<RecyclerView>(Resource.Id.TestsList));

        public CoordinatorLayout LayoutRoot =>
            _layoutRoot ??
            (_layoutRoot = FindViewById<CoordinatorLayout>(Resource.Id.FragmentHost));

        public ProgressBar Progress =>
            _progress ??
            (_progress = FindViewById<ProgressBar>(Resource.Id.ProgressState));

        public View BgFade => 
            _bgFade ?? 
            (_bgFade = FindViewById<View>(Resource.Id.BgFade));

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Title = VMStrings.UploadTests;
            SetContentView(Resource.Layout.OfflineTestsUploadActivity);

            _testListLayoutManager = new LinearLayoutManager(this);
            TestsList.SetLayoutManager(_testListLayoutManager);

            // With no tests collection there is no adapter, so the list is empty and
            // ReloadManualUploadTests does nothing.
            if (VM.ManualUploadTests != null)
            {
                _adapter = new OfflineTestAdapter(VM.ManualUploadTests);
            }

            CreateEventHandlers();

            //This has to happen after the handlers have been created
            TestsList.SetAdapter(_adapter);
        }

        /// <summary>
        /// The getters re-query the layout when a field is null, and the null-conditional calls
        /// cover views the layout does not contain.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            TestsList?.Dispose();
            _testsList = null;

            LayoutRoot?.Dispose();
            _layoutRoot = null;

            Progress?.Dispose();
            _progress = null;

            BgFade?.Dispose();
            _bgFade = null;
        }

        /// <summary>
        /// Called after onPause when the activity is being re-presented
        /// to the user. 
        /// <para/>Happens before onResume
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            // Bindings are added again on every resume, and the list is refreshed so it shows the
            // view model's current tests.
            CreateViewBindings();

            //What tests need to be Uploaded
            ReloadManualUploadTests();
        }

        /// <summary>
        /// Called when the hardware back button is pressed. Allow the VM to 
        /// determine what path the user should take.
        /// </summary>
        /// <returns>true when the page may close</returns>
        public override Task<bool> BackPressed()
        {
            // While the found-locations fragment is showing, back closes only that fragment;
            // returning false keeps this page open.
            if (SupportFragmentManager.FindFragmentByTag(_foundLocationsFragmentTag) != null)
            {
                SupportFragmentManager.PopBackStackImmediate(_foundLocationsFragmentName, (int)PopBackStackFlags.Inclusive);
                return Task.FromResult(false);
            }
            else
            {
                // No fragment is open, so navigation goes back to the offline tests browse view
                // before the base back handling runs.
                App.Locator.Main.BrowseOfflineTestsCommand.Execute(null);
            }

            return base.BackPressed();
        }

        /// <summary>
        /// Called from the base class OnPause method where all
        /// subscribed event handlers and bindings should be unsubscribed.
        /// </summary>
        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();
            RemoveEventHandlers();
        }

        /// <summary>
        /// Creates subscriptions for model events
        /// </summary>
        private void CreateEventHandlers()
        {
            if (_adapter != null)
            {
                _adapter.ItemClick += OnManualUploadItemClick;
            }

            VM.StartShowPopup += VM_StartShowPopup;
        }

        /// <summary>
        /// Removes subscriptions when the activity is no longer the UI context
        /// </summary>
        private void RemoveEventHandlers()
        {
            if (_adapter != null)
            {
                _adapter.ItemClick -= OnManualUploadItemClick;
            }

            VM.StartShowPopup -= VM_StartShowPopup;
        }

        /// <summary>
        /// EventHandler fired when the View Model sends a
        /// PopupEventArgs event for this specific target
        /// </summary>
        /// <param name="sender">The object sending the message</param>
        /// <param name="e"><see cref="PopupEventArgs"/></param>
        private void VM_StartShowPopup(object sender, PopupEventArgs e)
        {
            // Only validation-error popups are handled here; the single VM.ValidationText message
            // is wrapped in a one-item list.
            if (e.Target == PopupEventArgsTarget.OfflineTestValidationErrors)
            {
                ShowValidationErrors(new List<string>() { VM.ValidationText });
            }
        }

        private void CreateViewBindings()
        {
            // Both bindings are one-way from IsBusy, so the progress bar and the fade overlay
            // always appear and disappear together.
            AddBinding(
                this.SetBinding<bool, ViewStates>(
                    () => VM.IsBusy,
                    () => Progress.Visibility, BindingMode.OneWay)
                    .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));

            AddBinding(
               this.SetBinding<bool, ViewStates>(
                   () => VM.IsBusy,
                   () => BgFade.Visibility, BindingMode.OneWay)
                   .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));
        }

        private void OnManualUploadItemClick(object sender, AdapterPositionEventArgs e)
        {
            // An out-of-range position leaves the earlier selection in place; for example, with 3
            // tests, position 3 fails the check, and the fragment can still open for the
            // previously selected test.
            if (e.Position >= 0 && VM.ManualUploadTests.Count > e.Position)
            {
                VM.SelectedManualUploadTest = VM.ManualUploadTests[e.Position];
            }

            if (VM.SelectedManualUploadTest != null)
            {
                ShowFoundLocationsFragment();
            }
        }

        /// <summary>
        /// Returns without calling the view model when no test is selected.
        /// </summary>
        private async Task UploadSelectedAsync()
        {
            if (VM.SelectedManualUploadTest == null)
            {
                return;
            }

            await VM.UploadSelectedManualUploadTestAsync();
        }

        private void ShowFoundLocationsFragment()
        {
            // Any back stack entry blocks a new fragment, so a second tap while found-locations is
            // open does nothing.
            if (_showingfoundLocationFragment || SupportFragmentManager.BackStackEntryCount > 0)
            {
                return;
            }

            _showingfoundLocationFragment = true;

            // The caller only gets here after checking that SelectedManualUploadTest is non-null.
            var fragment = new OfflineTestsFoundLocationsFragment(VM.SelectedManualUploadTest.Title);

            // Subscribed before the commit so the dismissal always reaches this activity; the
            // handler unsubscribes itself.
            fragment.Dismissed += FoundLocationsFragment_Dismissed;

            try
            {
                // Replaces the whole activity content and records the back stack entry under the
                // name that BackPressed pops; a failure is logged and not rethrown.
                SupportFragmentManager
                    .BeginTransaction()
                    .Replace(Android.Resource.Id.Content, fragment, _foundLocationsFragmentTag)
                    .AddToBackStack(_foundLocationsFragmentName)
                    .Commit();
            }
            catch (Exception ex)
            {
                App.LogDebugMessage($"{LocalClassName}.ShowFoundLocationsFragment() Error adding OfflineTestsFoundLocationsFragment - {ex.Message}");
            }

            // Cleared whether or not the transaction succeeded.
            _showingfoundLocationFragment = false;
        }

        private void FoundLocationsFragment_Dismissed(object sender, EventArgs e)
        {
            // A null sender casts to null and skips the unsubscribe, but the list is still
            // reloaded.
            var foundLocationsFragment = (OfflineTestsFoundLocationsFragment)sender;

            if(foundLocationsFragment != null)
            {
                foundLocationsFragment.Dismissed -= FoundLocationsFragment_Dismissed;
            }

            ReloadManualUploadTests();
        }

        private void ReloadManualUploadTests()
        {
            // Passes the view model's collection straight to the adapter.
            _adapter?.SetItems(VM.ManualUploadTests);
        }
    }
}
