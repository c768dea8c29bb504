/*
 * Binds fan test location categories from an observable collection into RecyclerView rows that all
 * share one view type. SetViewType picks the grid or list layout and the image size. A URI list
 * parallel to the items is rebuilt on construction and on every collection change; an item without
 * an ImagePath maps to the default static Bing Maps image. Row taps and new-test taps come back
 * from the view holder as positions and are passed to the public ItemClick and NewTestClick
 * actions.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using BingMapsVerification;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using MvvmLightAppCompat.Views;
using rCloud.Model;
using rCloud.StringClasses;
using rCloudMobile.Droid.Adapters;
using Fragment = AndroidX.Fragment.App.Fragment;
using Debug = System.Diagnostics.Debug;


namespace rCloudMobile.Droid
{
    public class TestCategoryAdapter : ObservableCollectionRecyclerViewAdapter<FanTestLocationCategory>
    {
        /// <summary>
        /// Must be assigned before any row or new-test button is tapped, because OnClick and
        /// OnNewTestClick call them directly.
        /// </summary>
        public Action<int> ItemClick;
        public Action<int> NewTestClick;

       	/// <summary>
       	/// Starts at 0, which is GRIDVIEWTYPE, until SetViewType is called.
       	/// </summary>
       	int _viewType;
        public const int GRIDVIEWTYPE = 0;
        public const int LISTVIEWTYPE = 1;

		Android.Net.Uri _bingMapsDefultUri;
        Context _context;

		public TestCategoryStrings VMStrings => App.AppStrings.TestCategory;
        /// <summary>
        /// Starts as a raw pixel value; SetViewType replaces it with a density-converted one.
        /// </summary>
        private int _imageWidthPx = 350;
        readonly List<Android.Net.Uri> _imageUris = new List<Android.Net.Uri>();


		public TestCategoryAdapter(Context c, ObservableCollection<FanTestLocationCategory> items) : base(c, items)
        {
            _context = c;
            // The default map URL is parsed once here and reused for every item without its own
            // image.
            string defaultUrl = BingMapsAddressVerification.GetBingMapsStaticDefaultMapUri();
            _bingMapsDefultUri = Android.Net.Uri.Parse(defaultUrl);
            GetImageUris();
        }

        /// <summary>
        /// The URIs are rebuilt before the base handler runs, so they already match the items when
        /// the base class handles the change.
        /// </summary>
        protected override void ItemsChanged(NotifyCollectionChangedEventArgs e)
        {
            GetImageUris();
            base.ItemsChanged(e);
        }

        void GetImageUris()
        {
            // One entry per item in the same order, so _imageUris[i] belongs to _items[i]; a null
            // ImagePath yields the default map URI.
            var uniqueListingUrls = _items.Select(x => x.ImagePath?.OriginalString);
            _imageUris.Clear();
            foreach (var url in uniqueListingUrls)
                _imageUris.Add(url != null ? Android.Net.Uri.Parse(url) : _bingMapsDefultUri);
        }

		/// <summary>
		/// GRIDVIEWTYPE sizes images at 350 dp and any other value at 60 dp, both converted to
		/// pixels for the current density.
		/// </summary>
		public void SetViewType(int viewType)
        {
			_viewType = viewType;
            if (_viewType == GRIDVIEWTYPE)
            {
                _imageWidthPx = DroidHelpers.DpsToPixels(_context, 350);
            }
            else
            {
                _imageWidthPx = DroidHelpers.DpsToPixels(_context, 60);
            }
        }

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            // A position past the last item is logged as a non-fatal exception and the row is left
            // unbound.
            if (position > _items.Count - 1) 
            {
                App.LogAppException(new IndexOutOfRangeException($"TestCategoryAdapter.OnBindViewHolder - position {position} invalid for _items[{_items.Count}]"), false);
                return;
            }

            TestCategoryViewHolder h = holder as TestCategoryViewHolder;

	        h.TitleText.Text = _items[position].Title;
			// DateTimeOffset.MinValue marks a category with no recent test and gives an empty
			// subtitle; a null result from the converter also becomes "".
			h.SubtitleText.Text = _items[position].MostRecent == DateTimeOffset.MinValue ? "" : Common.Converters.DateTimeToHowLongAgoConverter(_items[position].MostRecent) ?? "";

            // The client should supply a Bing map image for the category.
            Android.Net.Uri imageUri;

            // Use the prepared image uri if we have one for this index
            if (position < _imageUris.Count)
            {
                // This is the usual case, since the URI list is rebuilt to match the items on
                // every change.
                imageUri = _imageUris[position];
            }
            else
            {
                // Otherwise use the item's own image path, or the default map
                if (position > (_imageUris.Count - 1))
                {
                    // With no prepared entry, the URI is built from the item's own ImagePath, or
                    // falls back to the default map when that is null.
                    if (_items[position].ImagePath?.OriginalString != null)
                    {
                        imageUri = Android.Net.Uri.Parse(_items[position].ImagePath?.OriginalString);
                    }
                    else
                    {
                        imageUri = _bingMapsDefultUri;
                    }
                }
                else
                {
                    imageUri = _bingMapsDefultUri;
                }
            }

            // Loads the image square, at _imageWidthPx for both sides, with
            // no_image_available_icon as the drawable resource.
            DroidHelpers.LoadImageUri(h.Image, AppCompatActivityBase.CurrentActivity, imageUri, Resource.Drawable.no_image_available_icon, _imageWidthPx, _imageWidthPx);
        }

		/// <summary>
		/// viewType comes from GetItemViewType and chooses between the grid and list item layouts.
		/// </summary>
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View v = null;
            if (viewType == GRIDVIEWTYPE)
            {
                v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.TestCategoryGridItemView, parent, false);
            }
            else if (viewType == LISTVIEWTYPE)
            {
                v = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.TestCategoryListItemView, parent, false);
            }

			TestCategoryViewHolder vh = new TestCategoryViewHolder(v, OnClick, OnNewTestClick);

            return vh;
        }

		/// <summary>
		/// Every position reports the same type, so all rows share whichever layout SetViewType
		/// last chose.
		/// </summary>
		public override int GetItemViewType(int position)
		{
            return _viewType;
		}

		void OnClick(int position)
		{
            ItemClick(position);
		}

        void OnNewTestClick(int position)
        {
            NewTestClick(position);
        }

    }
}
