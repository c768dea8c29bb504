/*
 * Builds custom contents for Google Maps marker info windows. The marker's title and snippet fill
 * the first two lines, and the third line carries the same fixed text for every marker.
 */
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;

namespace rCloudMobile.Droid.Adapters
{
    public class ThreeLineInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
    {
        private readonly LayoutInflater _layoutInflater;
        private readonly string _thirdLineText;

        public ThreeLineInfoWindowAdapter(LayoutInflater layoutinflater, string thirdLineText)
        {
            _layoutInflater = layoutinflater;
            _thirdLineText = thirdLineText;
        }

        public View GetInfoContents(Marker marker)
        {
            var view = _layoutInflater.Inflate(Resource.Layout.ThreeLineWindowLayout, null);

            // The using blocks dispose only the managed TextView wrappers after their text is set;
            // the inflated view itself is still returned.
            using (var firstLine = view.FindViewById<TextView>(Resource.Id.firstLineText))
            {
                firstLine.Text = marker.Title;
            }

            using (var secondLine = view.FindViewById<TextView>(Resource.Id.secondLineText))
            {
                secondLine.Text = marker.Snippet;
            }

            using (var thirdLine = view.FindViewById<TextView>(Resource.Id.thirdLineText))
            {
                thirdLine.Text = _thirdLineText;
            }

            return view;
        }

        /// <summary>
        /// Returning null keeps the map's default window frame, and the map then calls
        /// GetInfoContents for the body.
        /// </summary>
        public Android.Views.View GetInfoWindow(Marker marker)
        {
            return null;
        }

    }
}
