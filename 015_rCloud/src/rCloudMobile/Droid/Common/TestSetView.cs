/*
 * Wraps an inflated layout, identified by IdTag, and hands out its child text views and tables by
 * resource id. Each child accessor looks the view up in _view on first use and caches it. Dispose
 * releases the wrappers of the cached children. Equals and GetHashCode both use IdTag, so views
 * can be matched by tag in collections.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;

namespace rCloudMobile.Droid.Common
{
    public class TestSetView : View, IEquatable<TestSetView>
    {
        /// <summary>
        /// Only the (View, string) constructor sets _view. With any other constructor the child
        /// accessors have no layout to search and will throw.
        /// </summary>
        private View _view;
        private string _idTag;

        private TextView _testSetTitle;
        private TextView _pretestBaselineTitle;
        private TableLayout _pretestBaselineTable;
        private TextView _posttestBaselineTitle;
        private TableLayout _posttestBaselineTable;
        private TextView _pressureTargetsTitle;
        private TableLayout _pressureTargetsTable;

        /// <summary>
        /// The wrapper takes the context of baseView, the layout it searches.
        /// </summary>
        public TestSetView(View baseView, string idTag) : base(baseView.Context)
        {
            IdTag = idTag;
            _view = baseView;
        }

        public TestSetView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public TestSetView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public TestSetView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        public TestSetView(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public string IdTag
        {
            get => _idTag;
            set => _idTag = value;
        }

        public TextView TestSetTitle
        {
            get
            {
                // The result is cached only when the lookup finds the view; a null result is
                // looked up again on the next access.
                return _testSetTitle ?? (_testSetTitle = _view.FindViewById<TextView>(Resource.Id.testSetTitle));
            }
        }

        public TextView PreTestBaselineTitle
        {
            get
            {
                return _pretestBaselineTitle ?? (_pretestBaselineTitle = _view.FindViewById<TextView>(Resource.Id.pretestBaselineText));
            }
        }

        public TableLayout PreTestBaselineTable
        {
            get
            {
                return _pretestBaselineTable ?? (_pretestBaselineTable = _view.FindViewById<TableLayout>(Resource.Id.pretestBaselineValues));
            }
        }

        public TextView PosttestBaselineTitle
        {
            get
            {
                return _posttestBaselineTitle ?? (_posttestBaselineTitle = _view.FindViewById<TextView>(Resource.Id.posttestBaselineText));
            }
        }

        public TableLayout PostTestBaselineTable
        {
            get
            {
                return _posttestBaselineTable ?? (_posttestBaselineTable = _view.FindViewById<TableLayout>(Resource.Id.posttestBaselineValues));
            }
        }

        public TextView PressureTargetsTitle
        {
            get
            {
                return _pressureTargetsTitle ?? (_pressureTargetsTitle = _view.FindViewById<TextView>(Resource.Id.pressureTargetsTitleText));
            }
        }

        public TableLayout PressureTargetsTable
        {
            get
            {
                return _pressureTargetsTable ?? (_pressureTargetsTable = _view.FindViewById<TableLayout>(Resource.Id.pressureTargetsTableValues));
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Children are disposed only on an explicit dispose; a finalizer run, with disposing
            // false, goes straight to the base.
            if (disposing && _view != null)
            {
                // Each accessor may run a lookup here. A child missing from the layout is skipped.
                PreTestBaselineTitle?.Dispose();
                PreTestBaselineTable?.Dispose();
                PosttestBaselineTitle?.Dispose();
                PressureTargetsTitle?.Dispose();
                PressureTargetsTable?.Dispose();
                TestSetTitle?.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Equality and the hash both use only IdTag.
        /// </summary>
        public override bool Equals(object obj)
        {
            return Equals(obj as TestSetView);
        }

        public bool Equals(TestSetView other)
        {
            // Two instances are equal when their IdTag strings match, even if they wrap different
            // layouts; two null tags also count as equal.
            return other != null &&
                   IdTag == other.IdTag;
        }

        public override int GetHashCode()
        {
            // The hash varies only with IdTag, which keeps it consistent with Equals, and
            // unchecked lets the constant product wrap around. A null IdTag hashes as 0 plus the
            // constant.
            return unchecked((1304362902 * -1521134295) + EqualityComparer<string>.Default.GetHashCode(IdTag));
        }
    }
}
