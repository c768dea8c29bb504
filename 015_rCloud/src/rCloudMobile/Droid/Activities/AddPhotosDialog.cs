/*
 * Dialog fragment for adding test photos and choosing some to remove. OnCreateView inflates the
 * layout and builds a multiple-choice checkable adapter over the test manager's
 * AutoTestImageFiles, shown in a two-column grid. It wires the add and remove buttons to
 * view-model commands and binds the remove button's visibility to the number of selected photos.
 * Changes to the image file collection reload the adapter, and item clicks keep SelectedTestPhotos
 * in step with each item's checked state. OnDestroyView undoes the event subscriptions and
 * detaches the binding, so the shared view model no longer calls into this dialog.
 */
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using AndroidX.RecyclerView.Widget;
using GalaSoft.MvvmLight.Helpers;
using rCloud.ViewModel;
using rCloudMobile.Droid.Adapters;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Activities
{
    public class AddPhotosDialog : DialogFragment
    {
        /// <summary>
        /// Read from App.Locator on every access, so this dialog works on the same TestResults view
        /// model as other screens.
        /// </summary>
        public TestResultsViewModel VM => App.Locator.TestResults;

        private CheckablePhotoAlbumAdapter _adapter;
        /// <summary>
        /// Kept so the binding can be detached in OnDestroyView; otherwise it would keep following
        /// the view model after the view is gone.
        /// </summary>
        private Binding<int, ViewStates> _removeButtonVisBinding;

        private AndroidX.RecyclerView.Widget.RecyclerView _photosRecycler;
        public AndroidX.RecyclerView.Widget.RecyclerView PhotosRecycler => _photosRecycler;

        private Button _addPhotoButton;
        public Button AddPhotoButton => _addPhotoButton;
        private Button _removePhotoButton;
        public Button RemovePhotoButton => _removePhotoButton;

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Android accepts window feature requests only before content is added, which is why
            // this runs first.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.add_photo_layout, container, false);

            _addPhotoButton = view.FindViewById<Button>(Resource.Id.add_photo_button);
            _removePhotoButton = view.FindViewById<Button>(Resource.Id.remove_photo_button);

            _photosRecycler = view.FindViewById<AndroidX.RecyclerView.Widget.RecyclerView>(Resource.Id.photos_recycler);
            // The adapter starts from the live image file collection; later changes reach it
            // through the CollectionChanged handler below.
            _adapter = new CheckablePhotoAlbumAdapter(VM.TestManager.AutoTestImageFiles, Android.Widget.ChoiceMode.Multiple);
            _adapter.ItemClick += TestPhotoClick;
            PhotosRecycler.SetAdapter(_adapter); 
            PhotosRecycler.SetLayoutManager(new GridLayoutManager(Activity, 2));
            // Spacing between grid cells is 8 dp, converted to pixels for the current screen
            // density.
            PhotosRecycler.AddItemDecoration(new ItemOffsetDecoration(view.Context.DpsToPixels(8)));
            AddPhotoButton.SetCommand("Click", VM.AddPhotoCommand);
            RemovePhotoButton.SetCommand("Click", VM.DeletePhotosCommand);
            VM.TestManager.AutoTestImageFiles.CollectionChanged += AutoTestImageFiles_CollectionChanged;

            _removeButtonVisBinding =
                this.SetBinding(() => VM.SelectedTestPhotos.Count,
                    () => RemovePhotoButton.Visibility)
                    .ConvertSourceToTarget(Converters.ZeroToInvisibleConverter);

            return view;
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            // Each subscription made in OnCreateView is removed here, so collection changes stop
            // reaching the adapter of a destroyed view.
            _adapter.ItemClick -= TestPhotoClick;
            VM.TestManager.AutoTestImageFiles.CollectionChanged -= AutoTestImageFiles_CollectionChanged;
            _removeButtonVisBinding.Detach();
        }

        private void AutoTestImageFiles_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // Any add, remove or reset reloads the full list and redraws the whole grid rather
            // than single items.
            _adapter.SetItems(VM.TestManager.AutoTestImageFiles);
            _adapter.NotifyDataSetChanged();
        }

        void TestPhotoClick(object sender, AdapterPositionEventArgs e)
        {
            if (VM.SelectedTestPhotos == null)
            {
                VM.SelectedTestPhotos.Clear();
            }

            var photoItem = _adapter.GetItem(e.Position);
            if (photoItem != null)
            {
                // The adapter item only carries an ImagePath, so the file is found by comparing
                // paths; if two files share a path, the first one is used.
                var photo = VM.TestManager.AutoTestImageFiles.FirstOrDefault(f => f.Path == photoItem.ImagePath);
                // A checked item is added and an unchecked one is removed; the Contains checks
                // mean repeated clicks never add a duplicate or remove a missing entry.
                if (photoItem.IsChecked)
                {
                    if (!VM.SelectedTestPhotos.Contains(photo))
                    {
                        VM.SelectedTestPhotos.Add(photo);
                    }
                }
                else if (VM.SelectedTestPhotos.Contains(photo))
                {
                    VM.SelectedTestPhotos.Remove(photo);
                }
            }
        }
    }
}
