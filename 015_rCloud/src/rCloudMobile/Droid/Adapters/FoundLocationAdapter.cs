/*
 * Lists the candidate locations found for a local fan test, each with a map image, full address,
 * elevation, floor area, volume and year built, plus an accept button. FoundLocationAdapter reads
 * rows directly from the LocalFanTest it holds and shows no rows while that test is null.
 * UpdateFoundLocation swaps the test and leaves the refresh call to the caller. Each
 * FoundLocationViewHolder reports accept taps through the AcceptClick delegate with its position.
 */
using System;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using AndroidX.Core.Content;
using Android.Graphics;
using MvvmLightAppCompat;
using Android.Net;
using Android.Graphics.Drawables;
using Android.Animation;
using static Android.Views.Animations.Animation;
using Animation = Android.Views.Animations.Animation;
using Android.Views.Animations;
using Android.Content;
using Android.OS;
using rCloud.Model;
using ZennoLia;
using Android.App;

namespace rCloudMobile.Droid.Adapters
{
    public class FoundLocationAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Passed to each holder at creation, so it must be set before rows are created.
        /// </summary>
        public Action<int> AcceptClick;
        private rCloud.Model.LocalFanTest _localFanTest;
        private Activity _context;

        public FoundLocationAdapter(Activity context, rCloud.Model.LocalFanTest localFanTest)
        {
            this._context = context;
            _localFanTest = localFanTest;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View view = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.found_location_item, parent, false);

            FoundLocationViewHolder holder = new FoundLocationViewHolder(view, AcceptClick);

            return holder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // if the local fan test isn't set, we don't have anything to do
            if (_localFanTest == null)
            {
                return;
            }

            FoundLocationViewHolder vh = holder as FoundLocationViewHolder;
            UnitConvertedFoundLocation item = null;

            // A position outside FoundLocations leaves item null, and the row keeps whatever it
            // showed before.
            if ((position >= 0) && (position < _localFanTest.FoundLocations.Count))
            {
                item = _localFanTest.FoundLocations[position];
            }

            if (item != null)
            {
                if (!string.IsNullOrWhiteSpace(item?.ImageUri))
                {
                    // check if we got an URL or a file path
                    var path = item.ImageUri;
                    if (path.StartsWith("http"))
                        // got an URL
                        DroidHelpers.LoadImageUri(vh.MapImage, MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity,
                            Android.Net.Uri.Parse(item.ImageUri));
                    else
                        // got a file path
                        DroidHelpers.LoadImageFilePath(vh.MapImage, item?.ImageUri);
                }
                // Combines the item's suite number and second address line with the address fields
                // of item.Location.Address.
                vh.AddressText.Text = AddressHelper.DisplayFullAddress(item.SuiteNumber, item.Location.Address.AddressLine, item.Address2, item.Location.Address.Locality, item.Location.Address.AdminDistrict,
                    item.Location.Address.PostalCode, item.Location.Address.CountryRegion);
                vh.ElevationText.Text = item.Elevation.ToString();

                // Floor area, volume and year built each fall back to the test's own value when
                // the found value isn't positive; for example SquareFootage 0 on the item and 1500
                // on the test shows 1500.
                if (item.SquareFootage > 0)
                {
                    vh.FloorAreaText.Text = item.SquareFootage.ToString();
                }
                else
                {
                    vh.FloorAreaText.Text = _localFanTest.Test.SquareFootage.ToString();
                }

                if (item.Volume > 0)
                {
                    vh.VolumeText.Text = item.Volume.ToString();
                }
                else
                {
                    vh.VolumeText.Text = _localFanTest.Test.Volume.ToString();
                }

                if (item.YearBuilt > 0)
                {
                    vh.YearBuiltText.Text = item.YearBuilt.ToString();
                }
                else
                {
                    // The test location's YearBuilt is nullable, so a missing year leaves the text
                    // null.
                    vh.YearBuiltText.Text = _localFanTest.Test.TestLocation.YearBuilt?.ToString();
                }
            }
        }

        /// <summary>
        /// Zero rows while no test is set.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                if (_localFanTest == null)
                {
                    return 0;
                }

                return _localFanTest.FoundLocations.Count;
            }
        }

        /// <summary>
        /// Only replaces the reference; the caller must notify the adapter for the list to show the
        /// new locations.
        /// </summary>
        public void UpdateFoundLocation(rCloud.Model.LocalFanTest localFanTest)
        {
            _localFanTest = localFanTest;
        }
    }


    public class FoundLocationViewHolder : RecyclerView.ViewHolder
    {
        internal Action<int> _acceptClickDelegate;
        /// <summary>
        /// Rotation animations are loaded from resources when the holder is created.
        /// </summary>
        internal Animation _rotAnim1;
        internal Animation _rotAnim2;

        public ImageView MapImage { get; private set; }
        public TextView AddressText { get; private set; }
        public TextView ElevationText { get; private set; }
        public TextView FloorAreaText { get; private set; }
        public TextView VolumeText { get; private set; }
        public TextView YearBuiltText { get; private set; }
        public Button AcceptButton { get; private set; }

        public FoundLocationViewHolder(View v, Action<int> acceptButtonDelegate) : base(v)
        {
            _acceptClickDelegate = acceptButtonDelegate;

            MapImage = v.FindViewById<ImageView>(Resource.Id.foundLocationMap);
            AddressText = v.FindViewById<TextView>(Resource.Id.foundLocationAddress);
            ElevationText = v.FindViewById<TextView>(Resource.Id.foundLocationElevation);
            FloorAreaText = v.FindViewById<TextView>(Resource.Id.foundLocationFloorArea);
            VolumeText = v.FindViewById<TextView>(Resource.Id.foundLocationVolume);
            YearBuiltText = v.FindViewById<TextView>(Resource.Id.foundLocationYearBuilt);
            AcceptButton = v.FindViewById<Button>(Resource.Id.acceptFoundLocation);

            _rotAnim1 = AnimationUtils.LoadAnimation(v.Context, Resource.Animation.rotation_anim1);
            _rotAnim2 = AnimationUtils.LoadAnimation(v.Context, Resource.Animation.rotation_anim2);

            // Subscribed in the constructor, which runs once per holder.
            AcceptButton.Click += AcceptButton_Click;
        }

        private void AcceptButton_Click(object sender, EventArgs e)
        {
            // Passes AbsoluteAdapterPosition, which is -1 (NoPosition) if the row is no longer
            // bound to adapter data.
            _acceptClickDelegate(this.AbsoluteAdapterPosition);
        }
    }


}
