/*
 * Spinner adapter that shows the Display string of each UnitInfo, with the platform's simple
 * spinner item layout for the closed view and its drop-down item layout for the list.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using CommonCalcApp;

namespace rCloudMobile.Droid.Activities
{
    public class UnitInfoAdapter : ArrayAdapter<string>
    {
        private readonly List<string> _items = new List<string>();

        /// <summary>
        /// The Display strings are built twice: once for the base adapter's drop-down rows and once
        /// into _items, which GetView reads.
        /// </summary>
        public UnitInfoAdapter(Context context, IList<UnitInfo> items) : base(context, Android.Resource.Layout.SimpleSpinnerDropDownItem, items.Select(i => i.Display).ToList())
        {
            _items = items.Select(i => i.Display).ToList();
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A recycled convertView is reused; a new row is inflated only when none is given.
            var view = convertView ?? LayoutInflater.FromContext(Context).Inflate(Android.Resource.Layout.SimpleSpinnerItem, parent, false);
            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = _items[position];
            return view;
        }
    }
}
