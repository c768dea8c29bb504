/*
 * Extends ExpandableListView so it can act as a nested-scrolling child. Each constructor creates a
 * NestedScrollingChildHelper for this view and turns nested scrolling on. The nested-scrolling
 * members then hand every call to that helper, which exchanges the scroll and fling events with
 * the parent.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Core.View;

namespace rCloudMobile.Droid.Common
{
    /// <summary>
    /// Fixes the Java class name under which the view is known, which layout XML uses to inflate
    /// it.
    /// </summary>
    [Register("rcloud.mobile.droid.NestedScrollingExpandableListView")]
    public class NestedScrollingExpandableListView : ExpandableListView, INestedScrollingChild
    {
        private readonly NestedScrollingChildHelper _scrollingChildHelper;

        public NestedScrollingExpandableListView(Context context) : base(context)
        {
            _scrollingChildHelper = new NestedScrollingChildHelper(this);
            // The helper has to exist first, because the overridden setter below writes through
            // _scrollingChildHelper.
            NestedScrollingEnabled = true;
        }

        public NestedScrollingExpandableListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _scrollingChildHelper = new NestedScrollingChildHelper(this);
            NestedScrollingEnabled = true;
        }

        /// <summary>
        /// Used by the runtime when it wraps an existing Java instance of this view.
        /// </summary>
        public NestedScrollingExpandableListView(nint javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            _scrollingChildHelper = new NestedScrollingChildHelper(this);
            NestedScrollingEnabled = true;
        }

        public NestedScrollingExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            _scrollingChildHelper = new NestedScrollingChildHelper(this);
            NestedScrollingEnabled = true;
        }

        public NestedScrollingExpandableListView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            _scrollingChildHelper = new NestedScrollingChildHelper(this);
            NestedScrollingEnabled = true;
        }

        public override bool NestedScrollingEnabled
        {
            get => _scrollingChildHelper.NestedScrollingEnabled;
            set => _scrollingChildHelper.NestedScrollingEnabled = value;
        }

        /// <summary>
        /// The int overload serves INestedScrollingChild. The ScrollAxis overload below casts its
        /// enum to int and forwards here, so both reach the same helper call.
        /// </summary>
        public bool StartNestedScroll(int axes)
        {
            return _scrollingChildHelper.StartNestedScroll(axes);
        }

        public override bool StartNestedScroll([GeneratedEnum] ScrollAxis axes)
        {
            return StartNestedScroll((int)axes);
        }

        public override void StopNestedScroll()
        {
            _scrollingChildHelper.StopNestedScroll();
        }

        /// <summary>
        /// Comes from the helper, which tracks the parent that StartNestedScroll found until
        /// StopNestedScroll ends it.
        /// </summary>
        public override bool HasNestedScrollingParent => _scrollingChildHelper.HasNestedScrollingParent;

        public override bool DispatchNestedScroll(int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int[] offsetInWindow)
        {
            return _scrollingChildHelper.DispatchNestedScroll(dxConsumed, dyConsumed, dxUnconsumed, dyUnconsumed, offsetInWindow);
        }

        /// <summary>
        /// Pre-scroll lets the parent take part of dx and dy before this list scrolls; the consumed
        /// array receives the amounts it took.
        /// </summary>
        public override bool DispatchNestedPreScroll(int dx, int dy, int[] consumed, int[] offsetInWindow)
        {
            return _scrollingChildHelper.DispatchNestedPreScroll(dx, dy, consumed, offsetInWindow);
        }

        public override bool DispatchNestedFling(float velocityX, float velocityY, bool consumed)
        {
            return _scrollingChildHelper.DispatchNestedFling(velocityX, velocityY, consumed);
        }

        public override bool DispatchNestedPreFling(float velocityX, float velocityY)
        {
            return _scrollingChildHelper.DispatchNestedPreFling(velocityX, velocityY);
        }
    }
}
