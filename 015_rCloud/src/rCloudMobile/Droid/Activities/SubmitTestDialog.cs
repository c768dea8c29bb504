/*
 * Dialog for naming a finished test, choosing one of its photos and starting submission through
 * TestResultsViewModel. OnCreateView inflates the layout, keeps view references, hooks the click
 * handlers, and creates MVVM Light bindings that keep the test name, progress indicators and photo
 * section in step with the view model. A photo choice sets the view model's selected picture by
 * indexing the same AutoTestImageFiles list that feeds the grid adapter. OnDestroy undoes this
 * setup: it detaches the bindings, unhooks the handlers, then disposes and clears the views.
 */
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using GalaSoft.MvvmLight.Helpers;
using LocalStorageAccess;
using rCloud.ViewModel;
using rCloudMobile.Droid.Common;

namespace rCloudMobile.Droid.Activities
{
    public class SubmitTestDialog : DialogFragment
    {
        public TestResultsViewModel VM => App.Locator.TestResults;

        /// <summary>
        /// The binding fields are kept so that OnDestroy can detach them; bindings left attached
        /// would keep updating views that are being torn down.
        /// </summary>
        private Binding<string, string> _testNameBinding;
        private Binding<bool, ViewStates> _submitProgressVisibilityBinding;
        private Binding<bool, ViewStates> _savingTextVisibilityBinding;
        private Binding<int, ViewStates> _testPhotosVisibilityBinding;

        private EditText _testNameText;
        public EditText TestNameText => _testNameText;

        private Button _cancelButton;
        public Button CancelButton => _cancelButton; 
        
        private Button _submitButton;
        public Button SubmitButton => _submitButton;

        private ProgressBar _submitProgress;
        public ProgressBar SubmitProgress => _submitProgress;

        private TextView _savingText;
        public TextView SavingText => _savingText;

        private LinearLayout _testPhotosLayout;
        public LinearLayout TestPhotosLayout => _testPhotosLayout;

        private GridView _testPhotosList;
        public GridView TestPhotosList => _testPhotosList;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The no-title feature is requested before the layout is inflated, because Android
            // accepts window features only before content is added.
            Dialog.Window.RequestFeature(WindowFeatures.NoTitle);
            View view = inflater.Inflate(Resource.Layout.submit_test_dialog, container, false);

            _testNameText = view.FindViewById<EditText>(Resource.Id.test_name_text);
            _cancelButton = view.FindViewById<Button>(Resource.Id.cancel_button);
            _submitButton = view.FindViewById<Button>(Resource.Id.submit_button);
            _submitProgress = view.FindViewById<ProgressBar>(Resource.Id.progress);
            _savingText = view.FindViewById<TextView>(Resource.Id.saving_text);
            _testPhotosLayout = view.FindViewById<LinearLayout>(Resource.Id.test_photos_layout);
            _testPhotosList = view.FindViewById<GridView>(Resource.Id.test_photos_list);

            CancelButton.Click += CancelClick;
            SubmitButton.Click += SubmitClick;
            TestPhotosList.ChoiceMode = ChoiceMode.Single;
            // The adapter receives the same AutoTestImageFiles list used in both click handlers,
            // so a row position is also an index into that list.
            TestPhotosList.Adapter = new RadioImageAdapter(Activity, Resource.Layout.radio_test_photos_row, VM.TestManager.AutoTestImageFiles, TestPhotoClick);
            TestPhotosList.ItemClick += TestPhotosList_ItemClick;

            // TwoWay means text edited in the box is written back to the selected test's
            // LocationName, and changes to the model update the box.
            _testNameBinding = this.SetBinding(() => VM.SelectedTest.LocationName, () => TestNameText.Text, BindingMode.TwoWay);
            _submitProgressVisibilityBinding = this.SetBinding(() => VM.TestUploadInProgress, () => SubmitProgress.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter);
            _savingTextVisibilityBinding = this.SetBinding(() => VM.TestUploadInProgress, () => SavingText.Visibility).ConvertSourceToTarget(Converters.BooleanToVisibilityConverter);
            // The photo section's visibility follows the number of image files through
            // HasCountToVisibleConverter, so it is driven by whether the test has any photos.
            _testPhotosVisibilityBinding = this.SetBinding(() => VM.TestManager.AutoTestImageFiles.Count, () => TestPhotosLayout.Visibility).ConvertSourceToTarget(Converters.HasCountToVisibleConverter);

            return view;
        }

        private void TestPhotosList_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            // Any tapped position maps directly into AutoTestImageFiles, so the grid rows must
            // stay in the same order as that list.
            var file = VM.TestManager.AutoTestImageFiles[e.Position];
            VM.SelectedTestPicture = file;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            // Bindings are detached before the views are disposed and set to null; after that
            // point neither the bindings nor the handlers may touch these views.
            _testNameBinding.Detach();
            _submitProgressVisibilityBinding.Detach();
            _savingTextVisibilityBinding.Detach();
            _testPhotosVisibilityBinding.Detach();

            CancelButton.Click -= CancelClick;
            SubmitButton.Click -= SubmitClick;
            TestPhotosList.ItemClick -= TestPhotosList_ItemClick;

            TestNameText.Dispose();
            _testNameText = null;
            CancelButton.Dispose();
            _cancelButton = null;
            SubmitButton.Dispose();
            _submitButton = null;
            SubmitProgress.Dispose();
            _submitProgress = null;
            SavingText.Dispose();
            _savingText = null;
            TestPhotosLayout.Dispose();
            _testPhotosLayout = null;
            TestPhotosList.Dispose();
            _testPhotosList = null;
        }

        private void CancelClick(object sender, System.EventArgs e)
        {
            Dismiss();
        }

        private async void SubmitClick(object sender, System.EventArgs e)
        {
            // The dialog closes before the upload is awaited. TestResultsActivity binds its own
            // busy overlay to the same TestUploadInProgress flag.
            Dismiss();
            await VM.SubmitTestAsync();
        }

        /// <summary>
        /// The adapter calls this when a row's radio image is tapped; it sets the same
        /// SelectedTestPicture as TestPhotosList_ItemClick, so either way of tapping picks the
        /// photo.
        /// </summary>
        private void TestPhotoClick(AdapterPositionEventArgs e)
        {
            var file = VM.TestManager.AutoTestImageFiles[e.Position];
            VM.SelectedTestPicture = file;
        }
    }
}
