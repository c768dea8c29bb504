/*
 * Shows the current category's fan tests as an expandable list grouped like
 * VM.FanTestCategoryGroups, with a floating button bound to the new-test command and a toolbar
 * menu that filters the groups. OnCreate builds the layout, toolbar and adapter and moves the
 * group indicator to the right edge of the screen. OnResumeFragments binds the progress bar's
 * visibility to VM.LoadingTests, and OnDestroy detaches that binding and disposes the adapter. A
 * tapped child is found by group and child position in the same VM.FanTestCategoryGroups list the
 * adapter was given, then passed to VM.GoToFanTestAsync. The filter items behave as a single
 * choice, and items for empty groups are hidden each time the menu is prepared.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using GalaSoft.MvvmLight.Helpers;
using Google.Android.Material.FloatingActionButton;
using rCloud;
using rCloud.Common;
using rCloud.Model;
using rCloud.StringClasses;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace rCloudMobile.Droid.Activities
{
    /// <summary>
    /// With these ConfigurationChanges, Android does not recreate the activity on rotation,
    /// screen-size or keyboard changes, so OnCreate does not run again and the cached views and
    /// adapter are kept.
    /// </summary>
    [Activity(Theme = "@style/MyTheme.Base", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize | ConfigChanges.KeyboardHidden)]
    public class BrowseTestsActivity : RcloudAppCompatActivity
    {
        #region Widgets
        /// <summary>
        /// Each widget property looks its view up once with FindViewById and caches it in the
        /// field; DisposeAndNullifyViews clears the list, button and progress-bar fields, so a
        /// later read would search the layout again.
        /// </summary>
        private AndroidX.CoordinatorLayout.Widget.CoordinatorLayout _layoutRoot;
        public AndroidX.CoordinatorLayout.Widget.CoordinatorLayout LayoutRoot => (_layoutRoot ?? (_layoutRoot = FindViewById<AndroidX.CoordinatorLayout.Widget.CoordinatorLayout>(Resource.Id.browseTestsLayoutRoot)));
        private ExpandableListView _testsList;
        public ExpandableListView TestsList => (_testsList ?? (_testsList = FindViewById<ExpandableListView>(Resource.Id.BrowseTestsListBox)));
        private FloatingActionButton _newTestButon;
        public FloatingActionButton NewTestButton => _newTestButon ?? (_newTestButon = FindViewById<FloatingActionButton>(Resource.Id.NewTestButton));
        private ProgressBar _loadingProgressBar;
        public ProgressBar LoadingProgressBar => _loadingProgressBar ?? (_loadingProgressBar = FindViewById<ProgressBar>(Resource.Id.BrowseTestsProgress));
        #endregion

        #region ViewModel
        /// <summary>
        /// These are expression-bodied, so the locator and string tables are read on every access
        /// rather than captured once.
        /// </summary>
        public TestCategoryViewModel VM => App.Locator.TestCategoryVM;
        public FanTestViewModel FanTestVM => App.Locator.FanTestVM;
        public TestCategoryStrings VMStrings => App.AppStrings.TestCategory;
        #endregion

        #region Fields
        /// <summary>
        /// Created in OnCreate only when still null, and disposed in OnDestroy.
        /// </summary>
        public FanTestBrowserAdapter _testListAdapter;

        /// <summary>
        /// Refilled in OnPrepareOptionsMenu and read in OnOptionsItemSelected to uncheck the
        /// filters that were not chosen.
        /// </summary>
        private readonly List<IMenuItem> _menuFilterItems = new List<IMenuItem>();
        /// <summary>
        /// Kept so OnDestroy can detach the binding made in OnResumeFragments.
        /// </summary>
        private Binding<bool, ViewStates> _progressBarVisBinding;
        private const string CLASSNAME = "BrowseTestsActivity";
        #endregion

        public BrowseTestsActivity()
        {
        }

        /// <summary>
        /// Constructor the Xamarin.Android runtime uses when it wraps an existing Java instance.
        /// </summary>
        public BrowseTestsActivity(IntPtr javaRef, JniHandleOwnership owner) : base(javaRef, owner)
        {
        }

        #region ---- Lifecycle Methods ----
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Title comes from VM.CategoryTitle once, at creation; it is not bound, so later
            // changes to that value are not shown.
            Title = VM.CategoryTitle;
            SetContentView(Resource.Layout.BrowseTests);
            // Must follow SetContentView, because SetupToolbar finds the toolbar inside the
            // inflated layout.
            SetupToolbar();


            // The null check keeps a single adapter per activity instance.
            if (_testListAdapter == null)
                _testListAdapter = new FanTestBrowserAdapter(this, VM.FanTestCategoryGroups);


            TestsList.SetAdapter(_testListAdapter);
            TestsList.ChildClick += TestsList_ChildClick;

            //Fix the fact that the indicator shows up on the left instead of the right
            var displayInfo = DeviceDisplay.MainDisplayInfo;
            // Indicator bounds are measured from the full display width in pixels: they start 50
            // dp and end 10 dp before the right edge. If DpsToPixels gave 150 and 30 on a
            // 1080-pixel-wide display, the indicator would span 930 to 1050.
            int width = (int)displayInfo.Width;

            // SetIndicatorBoundsRelative exists only from API 18, so older versions use
            // SetIndicatorBounds.
            if ((int)Build.VERSION.SdkInt < 18)
                TestsList.SetIndicatorBounds(width - DroidHelpers.DpsToPixels(this, 50), width - DroidHelpers.DpsToPixels(this, 10));
            else
                TestsList.SetIndicatorBoundsRelative(width - DroidHelpers.DpsToPixels(this, 50), width - DroidHelpers.DpsToPixels(this, 10));

            // From API 21 the list scrolls as a nested-scrolling child; on older versions it gets
            // a bottom margin equal to the theme's actionBarSize instead.
            if ((int)Android.OS.Build.VERSION.SdkInt >= 21)
            {
                TestsList.NestedScrollingEnabled = true;
            }
            else
            {
                var marginLayoutParams = TestsList.LayoutParameters as ViewGroup.MarginLayoutParams;

                if (marginLayoutParams != null)
                {
                    TypedValue tv = new TypedValue();
                    // If the theme does not resolve actionBarSize, the margin stays as it was, but
                    // the parameters are still reassigned below.
                    if (Theme.ResolveAttribute(Resource.Attribute.actionBarSize, tv, true))
                    {
                        var actionbarHeight = TypedValue.ComplexToDimensionPixelSize(tv.Data, Resources.DisplayMetrics);
                        marginLayoutParams.BottomMargin = actionbarHeight;
                    }

                    // Assigning LayoutParameters again makes the view pick up the changed margin
                    // on the next layout pass.
                    TestsList.LayoutParameters = marginLayoutParams;
                }
                else
                {
                    // A failed cast is only logged; OnCreate goes on and the list keeps its
                    // original layout.
                    App.LogAppException(new Exception("BrowseTestsActivity.OnCreate() - Couldn't cast LayoutRoot.LayoutParameters to ViewGroup.MarginLayoutParams"), false);
                }
            }

            SetupUIEventHandlers();
        }

        private void SetupToolbar()
        {
            // The managed toolbar wrapper is disposed once it is set as the support action bar;
            // later calls go through SupportActionBar.
            using (var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar))
            {
                SetSupportActionBar(toolbar);
            }
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
        }
        private void SetupUIEventHandlers()
        {
            #region -- Widget Event Handlers --
            // The empty delegate does nothing when raised; taps are handled by the command bound
            // to Click on the next line.
            NewTestButton.Click += delegate { };
            NewTestButton.SetCommand("Click", VM.NewTestFromLocationCommand);
            LoadingProgressBar.SystemUiVisibilityChange += delegate { };
            #endregion
        }

        /// <summary>
        /// Each widget is read through its property before disposal, so a field that is already
        /// null is first looked up again with FindViewById.
        /// </summary>
        protected override void DisposeAndNullifyViews()
        {
            TestsList.Dispose();
            _testsList = null;
            NewTestButton.Dispose();
            _newTestButon = null;
            LoadingProgressBar.Dispose();
            _loadingProgressBar = null;
        }


        /// <summary>
        /// Runs for every child tap; the await lets the handler return to the UI loop while
        /// navigation proceeds.
        /// </summary>
        private async void TestsList_ChildClick(object sender, ExpandableListView.ChildClickEventArgs e)
        {
            // Positions come from the adapter built over VM.FanTestCategoryGroups, so this
            // indexing relies on that list having the same groups, order and children the list
            // shows.
            var groupTest = VM.FanTestCategoryGroups[e.GroupPosition];
            var fanTest = groupTest.FanTests[e.ChildPosition];
            await VM.GoToFanTestAsync(fanTest);
        }

        protected override void OnResumeFragments()
        {
            base.OnResumeFragments();
            // Runs on every resume: a new binding from VM.LoadingTests to the progress bar's
            // visibility goes through BooleanToVisibilityConverter, and the field keeps the latest
            // one.
            _progressBarVisBinding = this.SetBinding(() => VM.LoadingTests, () => LoadingProgressBar.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter);
        }

        /// <summary>
        /// Handlers and the binding are removed first, then the adapter is disposed, then the base
        /// class runs, and finally this activity's own Dispose.
        /// </summary>
        protected override void OnDestroy()
        {
            //Detach event handlers
            NewTestButton.Click -= delegate { };
            TestsList.ChildClick -= TestsList_ChildClick;
            LoadingProgressBar.SystemUiVisibilityChange -= delegate { };
            _progressBarVisBinding.Detach();

            _testListAdapter.Dispose();
            base.OnDestroy();
            Dispose();
        }
        #endregion

        #region Platform Methods
        /// <summary>
        /// Inflates the filter menu before letting the base class add its items.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.test_list_filter_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        /// <summary>
        /// Runs before the menu is shown; the list is cleared first so repeated calls do not add
        /// the same items twice.
        /// </summary>
        public override bool OnPrepareOptionsMenu(IMenu menu)
        {
            _menuFilterItems.Clear();
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_all));
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_duct));
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_sp));
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_multi));
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_rep));
            _menuFilterItems.Add(menu.FindItem(Resource.Id.menu_test_list_show_ef));

            var spMenu = menu.FindItem(Resource.Id.menu_test_list_show_sp);
            // Each filter item is visible only when its group has tests: a group with 0 tests
            // hides its item, 1 or more shows it. The show-all item is never hidden here.
            if (VM.SpGroup.FanTests.Count == 0)
            {
                spMenu.SetVisible(false);
            } else
            {
                spMenu.SetVisible(true);
            }
            var ductMenu = menu.FindItem(Resource.Id.menu_test_list_show_duct);
            if (VM.DuctGroup.FanTests.Count == 0)
            {
                ductMenu.SetVisible(false);
            } else
            {
                ductMenu.SetVisible(true);
            }
            var multiMenu = menu.FindItem(Resource.Id.menu_test_list_show_multi);
            if (VM.MultiGroup.FanTests.Count == 0)
            {
                multiMenu.SetVisible(false);
            } else
            {
                multiMenu.SetVisible(true);
            }
            var repeatedMenu = menu.FindItem(Resource.Id.menu_test_list_show_rep);
            if (VM.RepeatedGroup.FanTests.Count == 0)
            {
                repeatedMenu.SetVisible(false);
            } else
            {
                repeatedMenu.SetVisible(true);
            }
            var efMenu = menu.FindItem(Resource.Id.menu_test_list_show_ef);
            if (VM.ExhaustFanTestGroup.FanTests.Count == 0)
            {
                efMenu.SetVisible(false);
            } else
            {
                efMenu.SetVisible(true);
            }

            // Returning true lets Android display the menu.
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            bool foundMatch = false;
            switch (item.ItemId)
            {
                case Resource.Id.menu_test_list_show_all:
                    // Show-all runs its command with a null parameter; each group item instead
                    // passes that group's string from VMStrings to ToggleFanTestGroupViewCommand.
                    VM.ShowAllTestsCommand.Execute(null);
                    foundMatch = true;
                    break;
                case Resource.Id.menu_test_list_show_duct:
                    VM.ToggleFanTestGroupViewCommand.Execute(VMStrings.DuctTests);
                    foundMatch = true;
                    break;
                case Resource.Id.menu_test_list_show_sp:
                    VM.ToggleFanTestGroupViewCommand.Execute(VMStrings.SinglePointTests);
                    foundMatch = true;
                    break;
                case Resource.Id.menu_test_list_show_multi:
                    VM.ToggleFanTestGroupViewCommand.Execute(VMStrings.MultiPointTests);
                    foundMatch = true;
                    break;
                case Resource.Id.menu_test_list_show_rep:
                    VM.ToggleFanTestGroupViewCommand.Execute(VMStrings.RepeatedSinglePointTests);
                    foundMatch = true;
                    break;
                case Resource.Id.menu_test_list_show_ef:
                    VM.ToggleFanTestGroupViewCommand.Execute(VMStrings.ExhaustFanTests);
                    foundMatch = true;
                    break;
                case Android.Resource.Id.Home:
                    // Home returns straight away with the result of BackPressed, read
                    // synchronously through Result, so it skips the check-mark handling below.
                    return BackPressed().Result;
            }

            // Only the filter items reach this point: all other filters are unchecked and the
            // chosen one is checked, so at most one filter shows as checked.
            if (foundMatch)
            {
                foreach (var menuItem in _menuFilterItems)
                    if (menuItem.ItemId != item.ItemId)
                        menuItem.SetChecked(false);
                if (!item.IsChecked)
                    item.SetChecked(true);
                return true;
            }

            // Any other item id goes to the base class.
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Calls VM.GoBack, then GC.Collect(0), which collects only generation 0, before the base
        /// class's handling.
        /// </summary>
        public override System.Threading.Tasks.Task<bool> BackPressed()
        {
            VM.GoBack();
            GC.Collect(0);
            return base.BackPressed();
        }
        #endregion
    }
}
