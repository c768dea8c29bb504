/*
 * A CoordinatorLayout behavior that hides a floating action button while content scrolls toward
 * its end and brings it back when content scrolls toward its start. OnStartNestedScroll accepts
 * vertical nested scrolls so that CoordinatorLayout forwards them. OnNestedScroll then checks the
 * consumed vertical distance against the button's visibility. VisListener leaves a hidden button
 * Invisible, the state the show branch looks for.
 */
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.CoordinatorLayout.Widget;
using Google.Android.Material.FloatingActionButton;
using static AndroidX.CoordinatorLayout.Widget.CoordinatorLayout;

namespace rCloudMobile.Droid.Common
{
    /// <summary>
    /// The registered Java name lets layout XML attach this behavior by name. The constructor
    /// taking Context and IAttributeSet is the one used when the behavior is inflated from XML.
    /// </summary>
    [Android.Runtime.Register("rcloud.mobile.droid.FloatingActionButtonScrollBehavior")]
    public class FloatingActionButtonScrollBehavior : Behavior
    {
        public FloatingActionButtonScrollBehavior(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public override void OnNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View target, int dxConsumed, int dyConsumed, int dxUnconsumed, int dyUnconsumed, int type, int[] consumed)
        {
            base.OnNestedScroll(coordinatorLayout, child, target, dxConsumed, dyConsumed, dxUnconsumed, dyUnconsumed, type, consumed);

            // Any child other than a floating action button is ignored.
            if (!(child is FloatingActionButton)) return;
            var fab = child as FloatingActionButton;
            // A positive dyConsumed means the content moved toward its end, and a negative one
            // toward its start.
            if (fab.Visibility == ViewStates.Visible && dyConsumed > 0)
            {
                fab.Hide(new VisListener());
            }
            else if (fab.Visibility == ViewStates.Invisible && dyConsumed < 0)
            {
                fab.Show();
            }
        }
        /// <summary>
        /// Runs after the hide animation finishes and forces the button to Invisible, so the
        /// Invisible check in OnNestedScroll can match on a later scroll.
        /// </summary>
        internal class VisListener : FloatingActionButton.OnVisibilityChangedListener
        {
            public override void OnHidden(FloatingActionButton fab)
            {
                base.OnHidden(fab);
                fab.Visibility = ViewStates.Invisible;
            }
        }

        public override bool OnStartNestedScroll(CoordinatorLayout coordinatorLayout, Java.Lang.Object child, View directTargetChild, View target, int axes, int type)
        {
            // 2 is the vertical scroll axis flag; returning true for it makes CoordinatorLayout
            // deliver the following OnNestedScroll calls.
            return axes == 2 || base.OnStartNestedScroll(coordinatorLayout, child, directTargetChild, target, axes, type);
        }
        private bool IsInstanceOf<T>(object instance)
        {
            var type = instance.GetType();
            return type.IsAssignableFrom(typeof(T));
        }
    }
}
