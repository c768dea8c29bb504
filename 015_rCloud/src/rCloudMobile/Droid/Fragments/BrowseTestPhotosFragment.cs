/*
 * Shows the test photo paths in a two-column grid, opens a pager at a tapped photo, and has a menu
 * action that empties the grid and asks the view model to download the photos again. The fragment
 * keeps its own copy of the paths. The adapter is built over that copy once and is then updated
 * through SetImagePaths, which the view model's ImagesLoaded event calls while the view exists.
 * Each event handler is removed before it is added in OnCreateView and removed again in
 * OnDestroyView, so a view rebuilt from the back stack never subscribes twice.
 */
using Android.OS;
using Android.Views;
using AndroidX.AppCompat.App;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;

using MvvmLightAppCompat.Views;

using rCloud.Common;
using rCloud.StringClasses;
using rCloud.ViewModel;

using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;

using System.Collections.Generic;

namespace rCloudMobile.Droid.Fragments
{
    public class BrowseTestPhotosFragment : Fragment, AndroidX.Core.View.IMenuProvider
    {
        /// <summary>
        /// The fragment's own list of paths. The adapter is built over it, and the pager gets it
        /// when a photo is tapped.
        /// </summary>
        private readonly List<string> _imagePaths;
        private PhotoAlbumAdapter _albumAdapter;

        private FanTestViewModel VM => App.Locator.FanTestVM;
        public FanTestStrings VMStrings => App.AppStrings.FanTest;

        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; private set; }

        public RecyclerView PhotosRecycler { get; private set; }


        /// <summary>
        /// Used when the system re-creates the fragment; the photos are the view model's, as the
        /// activity passes them.
        /// </summary>
        public BrowseTestPhotosFragment() : this(App.Locator.FanTestVM.TestPhotoUris)
        {
        }

        public BrowseTestPhotosFragment(List<string> imagePaths)
        {
            // Copies the list, so the Clear in SetImagePaths never empties the caller's list, such
            // as the view model's TestPhotoUris.
            _imagePaths = new List<string>(imagePaths);
        }

        private void VM_ImagesLoaded(object sender, ImagesLoadedEventArgs e)
        {
            SetImagePaths(e.ImageUris);
        }

        public void SetImagePaths(IEnumerable<string> imagePaths)
        {
            _imagePaths.Clear();
            _imagePaths.AddRange(imagePaths);

            // Before the first OnCreateView there is no adapter yet. The list update still takes
            // effect, because the adapter is later built from _imagePaths.
            if (_albumAdapter != null)
            {
                _albumAdapter.SetItems(imagePaths);
            }
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            HasOptionsMenu = true;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_fantest_browse_photos, container, false);

            // The adapter outlives the view. When the view is rebuilt from the back stack, the
            // same adapter and its items are reused.
            if(_albumAdapter == null)
            {
                _albumAdapter = new PhotoAlbumAdapter(_imagePaths);
            }
            // Removing before adding keeps exactly one handler attached, however often the view is
            // rebuilt.
            _albumAdapter.ItemClick -= OnPhotoClick;
            _albumAdapter.ItemClick += OnPhotoClick;

            PhotosRecycler = view.FindViewById<RecyclerView>(Resource.Id.photosRecycler);
            PhotosRecycler.SetAdapter(_albumAdapter);
            PhotosRecycler.SetLayoutManager(new GridLayoutManager(Context, 2));
            // Spacing of 8 dp, converted to pixels for the current screen density.
            PhotosRecycler.AddItemDecoration(new ItemOffsetDecoration(view.Context.DpsToPixels(8)));

            // Requires the host activity to be an AppCompatActivityBase; any other activity makes
            // this cast throw.
            var activity = (AppCompatActivityBase)Activity;
            Toolbar = view.FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            activity.SetSupportActionBar(Toolbar);
            activity.SupportActionBar.Title = VMStrings.TestPhotos;
            activity.SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Tied to the view's lifecycle owner, so the menu provider goes away when the view is
            // destroyed.
            activity.AddMenuProvider(this, ViewLifecycleOwner);

            VM.ImagesLoaded -= VM_ImagesLoaded;
            VM.ImagesLoaded += VM_ImagesLoaded;

            return view;
        }

        public override void OnDestroyView()
        {
            // Undoes the subscriptions from OnCreateView, so events no longer reach a view that is
            // gone.
            _albumAdapter.ItemClick -= OnPhotoClick;
            VM.ImagesLoaded -= VM_ImagesLoaded;

            PhotosRecycler.Dispose();
            Toolbar.Dispose();
            base.OnDestroyView();
        }

        public void OnCreateMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.testphotosmenu, menu);
        }

        /// <summary>
        /// Returns true for every item, unhandled ones included, so the menu treats each selection
        /// as consumed.
        /// </summary>
        public bool OnMenuItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.action_downloadFanTestPhotos:
                    ReloadImages();
                    break;

                // The toolbar's up arrow pops the top of the parent fragment back stack.
                case Android.Resource.Id.Home:
                    ParentFragmentManager.PopBackStack();
                    break;

                default:
                    break;
            }

            return true;
        }

        public override void OnPrepareOptionsMenu(IMenu menu)
        {
            // Changes the menu only while this fragment is visible. It removes the activity-level
            // settings and exceptions items and adds the download item only if the menu does not
            // already have one.
            if (IsVisible)
            {
                if (menu.FindItem(Resource.Id.action_settings) != null)
                {
                    menu.RemoveItem(Resource.Id.action_settings);
                }

                if (menu.FindItem(Resource.Id.action_showValleyExceptions) != null)
                {
                    menu.RemoveItem(Resource.Id.action_showValleyExceptions);
                }

                if (menu.FindItem(Resource.Id.action_downloadFanTestPhotos) == null)
                {
                    menu.Add(0, Resource.Id.action_downloadFanTestPhotos, 0, VMStrings.DownloadPhotos);
                }
            }

            base.OnPrepareOptionsMenu(menu);
        }

        private void OnPhotoClick(object sender, AdapterPositionEventArgs e)
        {
            var albumFragment = new ImagePagerFragment(_imagePaths, e.Position);
            // The pager is added over the activity's content view and placed on the back stack, so
            // Back returns to the grid.
            ParentFragmentManager.BeginTransaction()
                .Add(Android.Resource.Id.Content, albumFragment)
                .AddToBackStack("image_pager")
                .Commit();
        }


        private async void ReloadImages()
        {
            // When offline, a message is shown and nothing else changes.
            if (!App.IsOnline)
            {
                await App.ShowMessageAsync("An online connection is required to download photos", "Online connection required");
                return;
            }

            // Only the adapter is emptied; _imagePaths still holds the old paths. The grid stays
            // empty until ImagesLoaded delivers a new list.
            _albumAdapter?.SetItems(new List<string>());
            await VM.DownloadPhotosAsync();
        }
    }
}
