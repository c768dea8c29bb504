/*
 * Holds the views of one test category row for either the grid or the list layout. A tap anywhere
 * on the row, or on its new-test button, reports the holder's LayoutPosition to the matching
 * callback supplied by the adapter.
 */
using System;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using rCloudMobile.Droid.Common;
using rCloud.Model;
using Debug = System.Diagnostics.Debug;
using Square.Picasso;
using MvvmLightAppCompat.Views;
using Android.Net;

namespace rCloudMobile.Droid
{
    public class TestCategoryViewHolder : RecyclerView.ViewHolder
    {

        private Action<int> _itemClickListener;
		Action<int> _newTestClickListener;

		public TextView TitleText { get; private set; }
        public TextView SubtitleText { get; private set; }
		public SquareImageView Image { get; private set; }
        public ImageButton NewTestButton { get; private set; }

        public TestCategoryViewHolder(View v, Action<int> itemClickListener, Action<int> newTestClickListener) : base(v) 
        {
			_itemClickListener = itemClickListener;
            _newTestClickListener = newTestClickListener;

            TitleText = v.FindViewById<TextView>(Resource.Id.CategoryTitle);
            SubtitleText = v.FindViewById<TextView>(Resource.Id.CategorySubtitle);
            Image = v.FindViewById<SquareImageView>(Resource.Id.TestLocation_ImageView);
            // attach a listener to the entire view
            v.Click += ViewClick;

            NewTestButton = v.FindViewById<ImageButton>(Resource.Id.NewTestButton);
            // Subscribed once, because the constructor runs once per holder and holders are reused
            // for different rows.
            NewTestButton.Click += NewTestButtonClick;

        }

		private void ViewClick(object sender, EventArgs e)
        {
            // LayoutPosition is the holder's position as of the latest layout pass, which is the
            // row the user saw when tapping.
            _itemClickListener(LayoutPosition);
        }

        private void NewTestButtonClick(object sender, EventArgs e)
        {
            _newTestClickListener(LayoutPosition);
        }
	}
}
