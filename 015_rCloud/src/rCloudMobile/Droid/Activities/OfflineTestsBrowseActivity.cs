using System;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections.Specialized;

using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Content.PM;

using AndroidX.RecyclerView.Widget;

using GalaSoft.MvvmLight.Helpers;

using rCloud;
using rCloud.ViewModel;
using rCloud.StringClasses;

using rCloudMobile.Droid.Common;
using rCloudMobile.Droid.Adapters;
using Google.Android.Material.FloatingActionButton;
using AndroidX.AppCompat.Widget;

namespace rCloudMobile.Droid.Activities
{
    [Activity(Theme = "@style/MyTheme.Base",
              ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class OfflineTestsBrowseActivity : RcloudAppCompatActivity
    {
        private CheckableListItemAdapter _adapter;
        public RecyclerView.LayoutManager _testListLayoutManager;
        private IMenuItem _deleteSelected;

        #region UI Members

        private RecyclerView _testsList;
        private FloatingActionButton _uploadAllFab;
        public ProgressBar _refreshProgress;
        public View _bgFade;
        public TextView _testsUploadedText;

        #endregion

        /// <summary>
        /// View model instance
        /// </summary>
        public OfflineTestsViewModel VM => App.Locator.OfflineTests;

        /// <summary>
        /// Offline test view strings
        /// </summary>
        public OfflineTestStrings VMStrings { get { return App.AppStrings.OfflineTests; } }

        #region UI Properties

        /// <summary>
        /// UI view for the list of offline tests
        /// </summary>
        public RecyclerView TestsList =>
           _testsList ??
           (_testsList = FindViewById<RecyclerView>(Resource.Id.TestsList));

        /// <summary>
        /// UI view for the upload all button
        /// </summary>
        public FloatingActionButton UploadAllFab =>
            _uploadAllFab ??
            (_uploadAllFab = FindViewById<FloatingActionButton>(Resource.Id.UploadAllTestsFab));

        /// <summary>
        /// UI progress view
        /// </summary>
        public ProgressBar RefreshProgress =>
            _refreshProgress ??
            (_refreshProgress = FindViewById<ProgressBar>(Resource.Id.ProgressState));

        /// <summary>
        /// UI background fade view
        /// </summary>
        public View BgFade =>
            _bgFade ??
            (_bgFade = FindViewById<View>(Resource.Id.BgFade));

        /// <summary>
        /// UI text displayed at the bottom of the list showing how many tests were uploaded to server
        /// </summary>
        public TextView TestsUploadedText =>
            _testsUploadedText ??
            (_testsUploadedText = FindViewById<TextView>(Resource.Id.TestsUploadedText));

        #endregion

        #region Activity Methods

        /// <summary>
        /// Called when the activity is first created.
        /// </summary>
        /// <param name="savedInstanceState"></param>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Title = VMStrings.OfflineTests;

            SetContentView(Resource.Layout.OfflineTestsBrowseActivity);

            using (var toolBar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.MyToolbar))
            {
                SetSupportActionBar(toolBar);
            }

            _testListLayoutManager = new LinearLayoutManager(this);
            TestsList.SetLayoutManager(_testListLayoutManager);

            var listItems = new List<CheckableListItem>();

            if (VM.OfflineTests != null)
            {
                foreach (var ot in VM.OfflineTests)
                {
                    // Each list row starts unchecked, so rebuilt rows never reflect tests already
                    // held in SelectedOfflineTests.
                    var item = new CheckableListItem(ot.Title, ot.Test.TestLocation.DisplayAddress, false);
                    listItems.Add(item);
                }

                // The list is rebuilt from scratch on every collection change; a null collection
                // at creation means no change handler and an empty list.
                VM.OfflineTests.CollectionChanged += OfflineTests_CollectionChanged;
            }

            if (_adapter == null)
            {
                _adapter = new CheckableListItemAdapter(listItems);
                _adapter.ItemClick += OnTestListItemClick;
            }

            TestsList.SetAdapter(_adapter);
            CreateClickHandlers();
        }
    

        protected override void DisposeAndNullifyViews()
        {
            RefreshProgress.Dispose();
            _refreshProgress = null;

            BgFade.Dispose();
            _bgFade = null;

            TestsUploadedText.Dispose();
            _testsUploadedText = null;

            TestsList.Dispose();
            _testsList = null;

            UploadAllFab.Dispose();
            _uploadAllFab = null;
        }

        protected override void DetachBindingsAndHandlers()
        {
            base.DetachBindingsAndHandlers();
            UploadAllFab.Click -= UploadAllClicked;
            // This assumes OfflineTests is not null here, although creation allows it to be null.
            VM.OfflineTests.CollectionChanged -= OfflineTests_CollectionChanged;

            if(_adapter != null)
            {
                _adapter.ItemClick -= OnTestListItemClick;
            }
        }

        /// <summary>
        /// Creates the UI bindings
        /// </summary>
        private void CreateViewBindings()
        {
            AddBinding(
                this.SetBinding<bool, ViewStates>(
                    () => VM.TestUploadInProgress,
                    () => RefreshProgress.Visibility, BindingMode.OneWay)
                    .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));

            AddBinding(
               this.SetBinding<bool, ViewStates>(
                   () => VM.TestUploadInProgress,
                   () => BgFade.Visibility, BindingMode.OneWay)
                   .ConvertSourceToTarget(Common.Converters.BooleanToVisibilityConverter));

            // The uploaded count text is hidden or shown from the number of offline tests left in
            // the list.
            AddBinding(
            this.SetBinding(
                () => VM.OfflineTests.Count,
                () => TestsUploadedText.Visibility, BindingMode.OneWay)
                .ConvertSourceToTarget(Common.Converters.HasCountToGoneConverter));
        }

        /// <summary>
        /// Creates the UI event handlers
        /// </summary>
        private void CreateClickHandlers()
        {
            UploadAllFab.Click += UploadAllClicked;
        }

        /// <summary>
        /// EventHandler fire when the upload all FAB is clicked
        /// </summary>
        /// <param name="sender">Object sending the message</param>
        /// <param name="e">event args</param>
        private async void UploadAllClicked(object sender, EventArgs e)
        {
            await UploadSelectedAsync();
        }
        #endregion

        #region List Adapter Methods

        private void OnTestListItemClick(object sender, AdapterPositionEventArgs e)
        {
            // Positions outside 0 to Count minus 1 are ignored, e.g. position 3 with 3 tests
            // returns.
            if (e.Position < 0 || e.Position > VM.OfflineTests.Count - 1)
            {
                return;
            }

            var offlineTest = VM.OfflineTests[e.Position];

            // The adapter toggles the item's checked state before raising the click, so the new
            // state decides whether to add or remove.
            if(_adapter.GetItemAt(e.Position).IsChecked)
            {
                //Need to select
                if (!VM.SelectedOfflineTests.Contains(offlineTest))
                {
                    VM.SelectedOfflineTests.Add(offlineTest);
                }
            }
            else
            {
                //Need to deselect
                VM.SelectedOfflineTests.Remove(offlineTest);
            }

            // The FAB and delete item are updated from the selection count after every tap so both
            // track the current selection.
            SetUploadFabVisibility();
            SetDeleteVisibility();
        }

        private void OfflineTests_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Selection state in the rows is lost on rebuild while SelectedOfflineTests keeps its
            // entries.
            var listItems = new List<CheckableListItem>();

            foreach (var ot in VM.OfflineTests)
            {
                var item = new CheckableListItem(ot.Title, ot.Test.TestLocation.DisplayAddress, false);
                listItems.Add(item);
            }

            _adapter.SetItems(listItems);
        }
        #endregion

        #region OptionsMenu Methods
        /// <summary>
        /// Action bar option menu setup
        /// </summary>
        /// <param name="menu">Action bar menu</param>
        /// <returns>>true display the menu</returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.DeleteSelectedTests, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Action bar last mile view option menu setup called before menu is displayed
        /// </summary>
        /// <param name="menu">Actionbar menu</param>
        /// <returns>true to display options menu</returns>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {

            // The menu item is cached here so later taps can change its visibility without
            // rebuilding the menu; before the menu is prepared the cache is null and
            // SetDeleteVisibility does nothing.
            _deleteSelected = menu.FindItem(Resource.Id.DeleteSelectedTests);

            if (VM.SelectedOfflineTests.Count == 0)
            {
                _deleteSelected.SetVisible(false);
            }
            else
            {
                _deleteSelected.SetVisible(true);
            }

            return true;
        }

        /// <summary>
        /// Success/Failure callback for the user selecting an action bar menu item
        /// </summary>
        /// <param name="item">Andrdoid menu item object</param>
        /// <returns>true on success</returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.DeleteSelectedTests)
            {
                DeleteSelectedTests();
            }

            return base.OnOptionsItemSelected(item);
        }
        #endregion

        #region Android Lifecycle Methods
        /// <summary>
        /// Called after onPause when the activity is being re-presented
        /// to the user. 
        /// <para/>Happens before onResume
        /// </summary>
        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            CreateViewBindings();
        }

        protected override async void OnPostResume()
        {
            base.OnPostResume();

            // The view model load runs after the activity is fully resumed; being async void, any
            // exception it throws is not returned to a caller.
            await VM.OnNavigateToBrowseViewAsync();
        }

        /// <summary>
        /// Called when the hardware back button is pressed. Allow the VM to 
        /// determine what path the user should take.
        /// </summary>
        /// <returns>true is handled</returns>
        public override Task<bool> BackPressed()
        {
            VM.GoBack();
            return base.BackPressed();
        }
        #endregion

        /// <summary>
        /// Deletes any selected tests from the SQLite database
        /// </summary>
        private async void DeleteSelectedTests()
        {
            await VM.DeleteSelectedTestsAsync();
        }

        /// <summary>
        /// Sets the visibility of the upload FAB
        /// </summary>
        private void SetUploadFabVisibility()
        {
            if (VM.SelectedOfflineTests.Count > 0)
            {
                // The FAB is only animated when its state actually changes, so repeated taps with
                // the same count do not restart the animation.
                if (UploadAllFab.Visibility == ViewStates.Invisible)
                {
                    ShowUploadFab();
                }
            }
            else
            {
                if (UploadAllFab.Visibility == ViewStates.Visible)
                {
                    HideUploadFab();
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the delete action bar menu item
        /// </summary>
        private void SetDeleteVisibility()
        {
            if (_deleteSelected != null)
            {
                if (VM.SelectedOfflineTests.Count == 0)
                {
                    _deleteSelected.SetVisible(false);
                }
                else
                {
                    _deleteSelected.SetVisible(true);
                }
            }
        }

        /// <summary>
        /// Hides the upload all FAB.
        /// </summary>
        private void HideUploadFab()
        {
            DroidHelpers.AnimateHideFab(UploadAllFab);
        }

        /// <summary>
        /// Shows the upload all FAB.
        /// </summary>
        private void ShowUploadFab()
        {
            DroidHelpers.AnimateShowFab(UploadAllFab);
        }

        /// <summary>
        /// Uploads the selected tests
        /// </summary>
        /// <returns>task</returns>
        private async Task UploadSelectedAsync()
        {
            // With nothing selected the upload call is skipped, so a tap on a visible FAB with an
            // empty selection does nothing.
            if (VM.SelectedOfflineTests.Count < 1)
            {
                return;
            }

            await VM.UploadSelectedOfflineTestsAsync();
            // The FAB is rechecked after upload since the upload may clear the selection.
            SetUploadFabVisibility();
        }
    }
}
