/*
 * Feeds an Android expandable list with fan test history. Each TestTypeGroup in a caller-owned
 * observable collection becomes a group row titled with its name and test count. Each FanTest in
 * that group's FanTests becomes a child row showing date, export id, title, subheading and a
 * thumbnail. The adapter subscribes to the collection's change event and asks the list to rebind
 * on the UI thread, so callers only need to mutate the collection. Row views are inflated once and
 * then recycled through view holders kept in each view's Tag, and Dispose removes the
 * subscription.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using BingMapsVerification;
using GalaSoft.MvvmLight.Helpers;
using rCloud.Model;
using rCloud.StringClasses;
using AndroidNative = Android;

namespace rCloudMobile.Droid
{
    public class FanTestBrowserAdapter : BaseExpandableListAdapter
    {
        /// <summary>
        /// Supplies the ExportId label used as the prefix of each child row's export id text, read
        /// from App.AppStrings on every access.
        /// </summary>
        public FanTestStrings VMStrings => App.AppStrings.FanTest;
        /// <summary>
        /// The constructor overwrites this with the caller's collection. The adapter reads and
        /// subscribes to that same instance, so the caller's later edits show up here.
        /// </summary>
        private readonly ObservableCollection<TestTypeGroup> _items = new ObservableCollection<TestTypeGroup>();
        /// <summary>
        /// Scratch reference to the header holder being bound. It is reassigned on every
        /// GetGroupView call, so no state carries between calls.
        /// </summary>
        private FanTestGroupHeaderViewHolder _ftGroupViewHolder;
        /// <summary>
        /// Scratch reference to the child holder being bound. It is reassigned on every
        /// GetChildView call.
        /// </summary>
        private FanTestViewHolder _ftViewHolder;
        /// <summary>
        /// Parsed once per adapter and reused for every child whose ImagePath is null, empty or
        /// whitespace.
        /// </summary>
        private Android.Net.Uri _bingMapsDefaultUri = Android.Net.Uri.Parse(BingMapsAddressVerification.GetBingMapsStaticDefaultMapUri());
        /// <summary>
        /// Pixel value DroidHelpers.DpsToPixels gives for 80 dp. It is passed as both width and
        /// height when thumbnails are loaded from a URI.
        /// </summary>
        private readonly int _imageSizePx;

        /// <summary>
        /// A null items argument throws at the subscription line. The context is used only to
        /// compute the thumbnail size.
        /// </summary>
        public FanTestBrowserAdapter(Activity context, ObservableCollection<TestTypeGroup> items)
        {
            _items = items;
            _imageSizePx = DroidHelpers.DpsToPixels(context, 80.0f);
            _items.CollectionChanged += CollectionChanged;
        }

        /// <summary>
        /// Any change kind (add, remove, replace, move or reset) triggers a full
        /// NotifyDataSetChanged. Posting through RunOnUiThread on
        /// AppCompatActivityBase.CurrentActivity keeps the refresh on the UI thread even when the
        /// event is raised on another thread.
        /// </summary>
        private void CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity.RunOnUiThread(NotifyDataSetChanged);
        }

        #region BaseExpandableListAdapter overrides
        public override int GroupCount => _items.Count;

        /// <summary>
        /// Ids are plain positions (see GetGroupId and GetChildId) and shift when items move, so
        /// stable ids are not claimed.
        /// </summary>
        public override bool HasStableIds => false;

        /// <summary>
        /// Child data is reached as a FanTest through GetFanTest rather than as a Java object.
        /// </summary>
        public override Java.Lang.Object GetChild(int groupPosition, int childPosition) => null;

        /// <summary>
        /// The collection's event holds a delegate to this adapter. Without the unsubscribe, the
        /// collection keeps the adapter reachable and keeps calling NotifyDataSetChanged on it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _items.CollectionChanged -= CollectionChanged;
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Typed lookup for callers such as click handlers. Positions outside the group or test
        /// lists throw an index exception.
        /// </summary>
        public FanTest GetFanTest(int groupPosition, int childPosition)
        {
            return _items[groupPosition].FanTests[childPosition];
        }

        public override long GetChildId(int groupPosition, int childPosition)
        {
            return childPosition;
        }

        public override int GetChildrenCount(int groupPosition)
        {
            return _items[groupPosition].FanTests.Count;
        }

        public override View GetChildView(int groupPosition, int childPosition, bool isLastChild, View convertView, ViewGroup parent)
        {
            // A null convertView means no row is available for reuse. The template is inflated and
            // a new holder is stored in Tag, so later reuse skips the FindViewById lookups. The
            // holder gets no click callback, so it registers no click listener on the row.
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context)
                   .Inflate(Resource.Layout.history_test_template, parent, false);
                _ftViewHolder = new FanTestViewHolder(convertView, null);
                convertView.Tag = _ftViewHolder;
            }
            else
            {
                _ftViewHolder = convertView.Tag as FanTestViewHolder;
            }

            // The format gives year-month-day, then 12-hour time with the AM/PM designator of the
            // current culture.
            _ftViewHolder.TestDateText.Text = _items[groupPosition].FanTests[childPosition].Test.TestDate.ToString("yyyy-MM-dd h:mm tt");
            // The label and id are joined with a colon and space, e.g. label "Export Id" and id 42
            // produce "Export Id: 42".
            _ftViewHolder.TestExportId.Text = VMStrings.ExportId + ": " + _items[groupPosition].FanTests[childPosition].Test.ExportId;
            _ftViewHolder.TestTitleText.Text = _items[groupPosition].FanTests[childPosition].Title;
            _ftViewHolder.TestTypeText.Text = _items[groupPosition].FanTests[childPosition].SubHeading2;

            // The thumbnail source depends on ImagePath. A non-blank path containing "http"
            // anywhere is loaded as a URI at the thumbnail size, with the bingmaps drawable
            // argument. Other non-blank paths go to the file-path loader.
            if (!string.IsNullOrWhiteSpace(_items[groupPosition].FanTests[childPosition].ImagePath))
            {
                if (_items[groupPosition].FanTests[childPosition].ImagePath.Contains("http"))
                {
                    var myUri = Android.Net.Uri.Parse(_items[groupPosition].FanTests[childPosition].ImagePath);
                    DroidHelpers.LoadImageUri(_ftViewHolder.TestImage, MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity, myUri, Resource.Drawable.bingmaps, _imageSizePx, _imageSizePx);
                }
                else
                {
                    string imagePath = _items[groupPosition].FanTests[childPosition].ImagePath;
                    if(imagePath.StartsWith("http"))
                    {
                        DroidHelpers.LoadImageUri(_ftViewHolder.TestImage, MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity, Android.Net.Uri.Parse(imagePath));
                    }
                    else
                    {
                        // Loads the image from the local file system by path.
                        DroidHelpers.LoadImageFilePath(_ftViewHolder.TestImage, imagePath);
                    }
                }
            }
            else
            {
                // Uses the same loader arguments as the http branch; only the URI differs.
                DroidHelpers.LoadImageUri(_ftViewHolder.TestImage, MvvmLightAppCompat.Views.AppCompatActivityBase.CurrentActivity, _bingMapsDefaultUri, Resource.Drawable.bingmaps, _imageSizePx, _imageSizePx);
            }

            return convertView;
        }

        public override Java.Lang.Object GetGroup(int groupPosition)
        {
            return null;
        }

        public TestTypeGroup GetTestTypeGroup(int groupPosition)
        {
            return _items[groupPosition];
        }

        public override long GetGroupId(int groupPosition)
        {
            return groupPosition;
        }

        /// <summary>
        /// Uses the platform's SimpleExpandableListItem1 layout, whose single text view has the id
        /// Text1.
        /// </summary>
        public override View GetGroupView(int groupPosition, bool isExpanded, View convertView, ViewGroup parent)
        {
            if (convertView == null)
            {
                convertView = LayoutInflater.From(parent.Context).Inflate(Android.Resource.Layout.SimpleExpandableListItem1, parent, false);
                _ftGroupViewHolder = new FanTestGroupHeaderViewHolder(convertView);
                convertView.Tag = _ftGroupViewHolder;
            }
            else
            {
                _ftGroupViewHolder = convertView.Tag as FanTestGroupHeaderViewHolder;
            }

            // The title is the group name followed by its child count in parentheses, e.g. a group
            // named Duct holding 3 tests reads "Duct (3)".
            _ftGroupViewHolder.GroupTitleText.Text = $"{_items[groupPosition].Name} ({GetChildrenCount(groupPosition)})";

            return convertView;
        }

        /// <summary>
        /// Returning true lets the ExpandableListView report clicks on child rows. With false,
        /// children could not be clicked.
        /// </summary>
        public override bool IsChildSelectable(int groupPosition, int childPosition)
        {
            return true;
        }
    }

    /// <summary>
    /// Caches a child row's views so a recycled row is rebound without repeated lookups. Click
    /// handling is opt-in: the row listens for clicks only when a callback is supplied.
    /// </summary>
    public class FanTestViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder, View.IOnClickListener
    {
        /// <summary>
        /// Assigned only together with registering this holder as the row's click listener.
        /// </summary>
        private Func<int, Task> _itemClick;

        public TextView TestTitleText { get; private set; }

        public TextView TestDateText { get; private set; }

        public TextView TestTypeText { get; private set; }

        public TextView TestExportId { get; private set; }
        public SquareImageView TestImage { get; private set; }

        public FanTestViewHolder(View v, Func<int, Task> itemClickCallback) : base(v)
        {
            TestTitleText = v.FindViewById<TextView>(Resource.Id.FanTestTitleText);
            TestDateText = v.FindViewById<TextView>(Resource.Id.FanTestDateText);
            TestTypeText = v.FindViewById<TextView>(Resource.Id.FanTestTypeText);
            TestExportId = v.FindViewById<TextView>(Resource.Id.FanTestExportIdText);
            TestImage = v.FindViewById<SquareImageView>(Resource.Id.FanTestImage);

            if(null != itemClickCallback)
            {
                _itemClick = itemClickCallback;
                v.SetOnClickListener(this);
            }
        }

        /// <summary>
        /// Passes the holder's LayoutPosition to the stored callback and awaits it. As an async
        /// void listener, the click handler returns before the callback finishes.
        /// </summary>
        public async void OnClick(View v)
        {
            var index = LayoutPosition;
            await _itemClick(index);
        }
    }

    /// <summary>
    /// Binds the platform Text1 view of a group header row so GetGroupView can set its title.
    /// </summary>
    public class FanTestGroupHeaderViewHolder : AndroidX.RecyclerView.Widget.RecyclerView.ViewHolder
    {
        public TextView GroupTitleText { get; set; }

        public FanTestGroupHeaderViewHolder (View v) : base(v)
        {
            GroupTitleText = v.FindViewById<TextView>(AndroidNative.Resource.Id.Text1);
        }
    }
}
