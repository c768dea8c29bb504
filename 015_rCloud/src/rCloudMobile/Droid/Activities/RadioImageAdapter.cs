/*
 * Array adapter that shows each file as an image inside a RadioImage row. The constructor copies
 * the given list twice, once for the base adapter and once into _items, which GetView reads.
 * Because of these copies, later changes to the caller's list are not seen. GetView reuses a
 * recycled row when one is passed in and otherwise inflates a new one. It then loads the image
 * from a URI when the path starts with http, or from a local file path otherwise.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using rCloud.Common;
using System;
using LocalStorageAccess;
using Android.Widget;
using System.Collections.Generic;
using rCloudMobile.Droid.Common;
using System.Linq;
using Xamarin.Essentials;
using MvvmLightAppCompat.Views;

namespace rCloudMobile.Droid.Activities
{
    public class RadioImageAdapter : ArrayAdapter<ICrossFileInfo>
    {
        private readonly List<ICrossFileInfo> _items;
        private readonly Action<AdapterPositionEventArgs> _itemClick;

        /// <summary>
        /// Handle constructor that Xamarin uses when it wraps an instance created on the Java side.
        /// </summary>
        public RadioImageAdapter(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public RadioImageAdapter(Context context, int resource, IList<ICrossFileInfo> items, Action<AdapterPositionEventArgs> itemClick) : base(context, resource, items.ToList()) 
        {
            _items = items.ToList();
            _itemClick = itemClick;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var asset = _items[position];

            // Create inflater
            var inflater = LayoutInflater.FromContext(Context);

            // Identify our view to use
            if (convertView == null)
            {
                convertView = inflater.Inflate(Resource.Layout.RadioImage, parent, false);
            }

            using (var i = convertView.FindViewById<SquareImageView>(Resource.Id.imageView))
            {
                var localPath = asset.Path;
                if (localPath.StartsWith("http"))
                {
                    i.LoadImageUri(AppCompatActivityBase.CurrentActivity, Android.Net.Uri.Parse(localPath), -1);
                }
                else
                {
                    i.LoadImageFilePath(localPath, -1);
                }
            }

            return convertView;
        }
    }
}
