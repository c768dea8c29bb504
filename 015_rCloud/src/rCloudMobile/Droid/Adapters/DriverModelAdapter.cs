/*
 * Displays fan devices in a drop-down list with make, model and picture. FanModelDisplayItem
 * copies the displayed fields from a Device, and FanModelAdapter renders both the closed view and
 * the drop-down rows through one GetCustomView.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using Android.Widget;
using DM32SDKBase;
using Exception = System.Exception;

namespace rCloudMobile.Droid.Adapters
{
    /// <summary>
    /// Derives from Java.Lang.Object so instances can be held by the Java-backed ArrayAdapter;
    /// ImageResName is derived from the device name.
    /// </summary>
    public class FanModelDisplayItem : Java.Lang.Object
    {
        public string Make;
        public string Model;
        public string ImageResName;

        public FanModelDisplayItem(Device device)
        {
            Make = device.Make;
            Model = device.Name;
            ImageResName = DroidHelpers.GetDeviceImageResourceName(device.Name);
        }
    }

    public class FanModelAdapter : ArrayAdapter
    {
        private readonly List<FanModelDisplayItem> _items;
        private readonly int _imageSizePx;
        private readonly Context _context;

        public FanModelAdapter(Context context, int resource, List<FanModelDisplayItem> items)
            : base(context, resource, items)
        {
            _context = context;
            // A private copy is indexed by position in GetCustomView, while the base adapter
            // receives the caller's list.
            _items = new List<FanModelDisplayItem>(items);
            // Thumbnail edge length: 48 dp converted to pixels for the device density.
            _imageSizePx = DroidHelpers.DpsToPixels(context, 48);
        }

        public View GetCustomView(int position, View convertView, ViewGroup parent)
        {
            LayoutInflater vi = LayoutInflater.FromContext(Context);

            if (convertView == null)
                convertView = vi.Inflate(Resource.Layout.fan_model_item, parent, false);

            // Disposing releases only the managed wrapper; the TextView stays in the layout with
            // its text.
            using (TextView labelMake = convertView.FindViewById<TextView>(Resource.Id.fanModelItemName))
                labelMake.Text = _items[position].Make;

            using (TextView labelModel = convertView.FindViewById<TextView>(Resource.Id.fanModelItemModel))
                labelModel.Text = _items[position].Model;

            // The lowercased name is looked up among drawables. GetIdentifier returns 0 when there
            // is no match, so nothing is loaded and a reused view keeps its previous picture.
            var imageResId = _context.Resources.GetIdentifier(_items[position].ImageResName.ToLower(), "drawable",
                _context.PackageName);
            if (imageResId > 0)
            {
                using (ImageView fanImage = convertView.FindViewById<ImageView>(Resource.Id.fanModelItemImage))
                {
                    DroidHelpers.LoadImageResource(fanImage, imageResId, -1, _imageSizePx, _imageSizePx);
                }
            }

            return convertView;
        }

        public override View GetDropDownView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            return GetCustomView(position, convertView, parent);
        }
    }
}
