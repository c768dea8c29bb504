/*
 * An ImageView registered under a fixed Java class name so layouts can reference it, whose height
 * always equals its measured width. OnMeasure lets the base class measure first, then replaces the
 * height with MeasuredWidth.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace rCloudMobile.Droid
{
    [Android.Runtime.Register("rcloud.mobile.droid.SquareImageView")]
    public class SquareImageView : ImageView
    {
        public SquareImageView(Context context) : base(context)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public SquareImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// Used by the runtime when it wraps an existing Java instance.
        /// </summary>
        public SquareImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
            SetMeasuredDimension(MeasuredWidth, MeasuredWidth);
        }
    }
}
