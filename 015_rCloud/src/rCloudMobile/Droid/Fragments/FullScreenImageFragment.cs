/*
 * Shows a single image file, scaled to fit the screen. The path is kept both in a field and in the
 * fragment's Arguments bundle. A fragment re-created through the empty constructor therefore still
 * finds the path in Arguments.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using rCloudMobile.Droid.Common;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace rCloudMobile.Droid.Fragments
{
    public class FullScreenImageFragment : Fragment
    {
        private const string ImagePathKey = "image_path";
        private readonly string _imagePath;
        public ImageView Image { get; private set; }

        public FullScreenImageFragment()
        {
        }

        public FullScreenImageFragment(string imagePath)
        {
            // Stored in Arguments as well, because the field is lost when Android re-creates the
            // fragment.
            _imagePath = string.Copy(imagePath);
            var args = new Bundle();
            args.PutString(ImagePathKey, _imagePath);
            Arguments = args;
        }
        
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.fragment_full_screen_image, container, false);

            Image = view.FindViewById<ImageView>(Resource.Id.iv_image);
            Image.SetScaleType(ImageView.ScaleType.FitCenter);
            // Uses the field when it is set, and falls back to the path kept in Arguments
            // otherwise.
            DroidHelpers.LoadImageFilePath(Image, _imagePath ?? Arguments?.GetString(ImagePathKey));

            return view;
        }

        public override void OnDestroyView()
        {
            // Releases the image view's wrapper before the base class tears the view down.
            Image.Dispose();
            base.OnDestroyView();
        }
    }
}
