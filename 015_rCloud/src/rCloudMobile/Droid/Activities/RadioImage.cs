/*
 * A FrameLayout that can be checked, registered under a Java name so layout XML can use it.
 * Setting Checked refreshes the drawable state only when the value actually changes.
 * OnCreateDrawableState then merges in the platform checked state, so state-list backgrounds show
 * the checked look. Toggle flips the value through the same setter.
 */
using Android.Content;
using Android.Widget;
using Android.Util;
using Android.Runtime;

namespace rCloudMobile.Droid.Activities
{
    [Register("rcloud.mobile.droid.RadioImage")]
    public class RadioImage : FrameLayout,Android.Widget.ICheckable
    {
        private static readonly int[] CHECKED_STATE_SET = { Android.Resource.Attribute.StateChecked };
        private bool _checked;

        public RadioImage(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked != value)
                {
                    _checked = value;
                    RefreshDrawableState();
                }
            }
        }

        public void Toggle ()
        {
           Checked = !_checked;
        }

        protected override int[] OnCreateDrawableState(int extraSpace)
        {
            // Asks for one extra slot so MergeDrawableStates has room for the single checked
            // state.
            int[] drawableState = base.OnCreateDrawableState(extraSpace + 1);
            if (Checked)
            {
                MergeDrawableStates(drawableState, CHECKED_STATE_SET);
            }
            return drawableState;
        }
    }
}
