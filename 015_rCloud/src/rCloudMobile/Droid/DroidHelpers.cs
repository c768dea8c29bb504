/*
 * Maps device and range names to drawable resource ids through reflection, converts between dp and
 * pixels, greys views out, animates view heights and floating action buttons, loads images into
 * ImageViews, and moves tasks onto the Android synchronization context held by DM32Manager. The
 * name lookups build a drawable name string and pass it to GetDrawableResourceId, which returns -1
 * for anything it cannot resolve. Local and remote images are loaded either by sampling bitmaps by
 * hand or through Picasso. Remote Picasso loads take two steps: a background Fetch fills Picasso's
 * cache, then PicassoFetchCallback loads the same URI into the view on the UI thread. The methods
 * keep no state of their own between calls, except that AnimateHideFab marks the button's Tag
 * while it hides.
 */
using System;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using DM32SDK.Droid;
using DM32SDKBase;
using Google.Android.Material.FloatingActionButton;
using Google.Android.Material.TextField;
using MvvmLightAppCompat.Views;
using Java.IO;
using Java.Net;
using Square.Picasso;
using System.Threading;

namespace rCloudMobile.Droid
{
    /// <summary>
    /// Static helpers with no instance state; the extension methods here are called as members on
    /// Context, View, ImageView, Toolbar, FloatingActionButton, Activity and TextInputLayout.
    /// </summary>
    public static class DroidHelpers
    {
        /// <summary>
        /// Prefix for this class's log messages, as used by the DispatchToUIAsync overloads.
        /// </summary>
        public const string CLASSNAME = "DroidHelpers";

        /// <summary>
        /// Resolves a drawable name to its generated resource id by reading the static field of
        /// that name on Resource.Drawable through reflection. Every name-to-image lookup in this
        /// class ends here, so -1 is the shared "no image" result.
        /// </summary>
        public static int GetDrawableResourceId(string name)
        {
            // Null or empty names return -1 without touching reflection.
            if (string.IsNullOrEmpty(name))
            {
                return -1;
            }
            try
            {
                // GetField returns null for an unknown name, so GetValue throws and the catch
                // turns that into -1. A name resolves only if a drawable with exactly that
                // identifier exists, and the match is case-sensitive.
                return (int)typeof(Resource.Drawable).GetField(name).GetValue(null);
            }
            catch
            {
                // Any failure, including a missing field, yields -1 rather than an exception, so
                // callers must test for -1 before using the id.
                return -1;
            }
        }

        /// <summary>
        /// Maps a device name to its drawable id. GetDeviceImageResourceName repeats the same
        /// mapping word for word, so the two must be changed together or the name and the id will
        /// disagree.
        /// </summary>
        public static int GetDeviceImageResourceId(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return -1;
            }
            
            // If not exact anomaly, derive drawable name from device name
            string imgName = "";
            // The substring tests run first and the first match wins, so names that carry these
            // fragments anywhere, for example with a suffix, share one image. Only names that
            // match none of them reach the exact-name switch.
            if (deviceName.Contains("MN 3") || deviceName.Contains("MN 4"))
                imgName = "MN_Model";
            else if (deviceName.Contains("MN DB"))
                imgName = "MN_DB";
            else if (deviceName.Contains("Exhaust"))
                imgName = "Exhaust";
            else if (deviceName.Contains("TrueFlow"))
                imgName = "TrueFlow";
            else if (deviceName.Contains("Hole Flow"))
                imgName = "Hole_Flow";
            else
            {
                // Two exact names are remapped to drawables with a different numeric prefix. Every
                // other name gets an "RT_" prefix with spaces turned into underscores, so "A B"
                // becomes "RT_A_B". Other characters are kept, so a name containing a dash
                // produces a string that cannot be a field name, and the lookup returns -1.
                switch (deviceName)
                {
                    case "1000/2000":
                        imgName = "RT_1000";
                        break;
                    case "360":
                        imgName = "RT_350";
                        break;
                    default:
                        imgName = "RT_" + deviceName.Replace(" ", "_");
                        break;
                }
            }

            return GetDrawableResourceId(imgName);
        }

        /// <summary>
        /// Returns the drawable name that GetDeviceImageResourceId would look up, without resolving
        /// it, so callers get a string even when no such drawable exists. Empty input returns an
        /// empty string, not null.
        /// </summary>
        public static string GetDeviceImageResourceName(string deviceName)
        {
            if (string.IsNullOrEmpty(deviceName))
            {
                return "";
            }

            // If not exact anomaly, derive drawable name from device name
            string imgName = "";
            if (deviceName.Contains("MN 3") || deviceName.Contains("MN 4"))
                imgName = "MN_Model";
            else if (deviceName.Contains("MN DB"))
                imgName = "MN_DB";
            else if (deviceName.Contains("Exhaust"))
                imgName = "Exhaust";
            else if (deviceName.Contains("TrueFlow"))
                imgName = "TrueFlow";
            else if (deviceName.Contains("Hole Flow"))
                imgName = "Hole_Flow";
            else
            {
                switch (deviceName)
                {
                    case "1000/2000":
                        imgName = "RT_1000";
                        break;
                    case "360":
                        imgName = "RT_350";
                        break;
                    default:
                        imgName = "RT_" + deviceName.Replace(" ", "_");
                        break;
                }
            }

            return imgName;
        }

        /// <summary>
        /// Range overload: strips trailing 'D' characters from the range name, then delegates to
        /// the string overload. A null range, an empty name or an empty device name returns -1.
        /// </summary>
        public static int GetRangeImageResourceId(DM32SDKBase.Range range, bool forDM32X)
        {
            if (range == null || string.IsNullOrEmpty(range.Name) || string.IsNullOrEmpty(range.DeviceName))
            {
                return -1;
            }
            string devName = range.DeviceName;
            string rangeName = "";
            // The length check keeps a range named just "D" unchanged. TrimEnd removes every
            // trailing 'D', so "12D" becomes "12" and "12DD" also becomes "12".
            if (range.Name.Length > 1 && range.Name.EndsWith("D"))
            {
                rangeName = range.Name.TrimEnd(new char[] { 'D' });
            }
            else
            {
                 rangeName = range.Name;
            }


            return GetRangeImageResourceId(devName, rangeName, forDM32X);
        }


        /// <summary>
        /// Builds "&lt;device prefix&gt;_&lt;range&gt;" drawable names. Branches that concatenate
        /// append the range name unchanged, so a range containing a space yields a name that cannot
        /// be a field, and the result is -1.
        /// </summary>
        public static int GetRangeImageResourceId(string deviceName, string rangeName, bool forDM32X)
        {
            // Whitespace-only names are rejected here as well, unlike the null-or-empty checks in
            // the other lookups.
            if (string.IsNullOrWhiteSpace(deviceName) || string.IsNullOrWhiteSpace(rangeName))
            {
                return -1;
            }
            // If not exact anomaly, derive drawable name from device name
            string imgName = "";
            if (deviceName.Contains("MN 3") || deviceName.Contains("MN 4"))
                 imgName = "MN_Model_" + rangeName; 
            else if (deviceName.Contains("MN DB"))
            {
                imgName = "MN_DB_" + rangeName;
                // Only the three ring ranges get their own images. Every other range maps to the
                // open image, so the assignment just before this switch is always replaced.
                switch (rangeName)
                {
                    case "Ring 1":
                         imgName = "MN_DB_Ring_1"; 
                        break;
                    case "Ring 2":
                         imgName = "MN_DB_Ring_2"; 
                        break;
                    case "Ring 3":
                         imgName = "MN_DB_Ring_3"; 
                        break;
                    default:
                            imgName = "MN_DB_Open"; 
                    break;
                }
            }
            else if (deviceName.Contains("Exhaust"))
                 imgName = "Exhaust_" + rangeName; 
            else if (deviceName.Contains("TrueFlow"))
                 imgName = "TrueFlow_" + rangeName; 
            else if (deviceName.Contains("Hole Flow"))
                 imgName = "Hole_Flow"; 
            else
            {
                // Two exact device names are remapped to other numeric prefixes, as in the device
                // lookup. One device has a range-specific table. The rest use the "RT_" prefix,
                // with spaces replaced in the device name only.
                switch (deviceName)
                {
                    case "1000/2000":
                        imgName =  "RT_1000_" + rangeName; 
                        break;
                    case "360":
                        imgName =  "RT_350_" + rangeName; 
                        break;
                    // For this device, the non-DM32X path uses the generic pattern. The DM32X path
                    // maps only the listed ranges, so "Open-3" becomes "RT_<device>_3". Any other
                    // range leaves imgName empty, and GetDrawableResourceId then returns -1.
                    case "FlowBox":
                        if (!forDM32X)
                        {
                            imgName = "RT_" + deviceName.Replace(" ", "_") + "_" + rangeName;
                            // This break leaves the outer switch, so the DM32X table below is
                            // skipped.
                            break;
                        }
                        switch (rangeName)
                        {
                            case "Open-4":
                                imgName = "RT_" + deviceName + "_4";
                                break;
                            case "Open-3":
                                imgName = "RT_" + deviceName + "_3";
                                break;
                            case "Open-2":
                                imgName = "RT_" + deviceName + "_2";
                                break;
                            case "Open-1":
                                imgName = "RT_" + deviceName + "_1";
                                break;
                            case "Range 74":
                                imgName = "RT_" + deviceName + "_74";
                                break;
                        }
                        break;
                    // The drawable prefix differs from the device name: range "1" gives
                    // "RT_3300SR_1".
                    case "3000SR":
                        imgName = "RT_3300SR_" + rangeName;
                        break;
                    default:
                        imgName =  "RT_" + deviceName.Replace(" ", "_") + "_" + rangeName;
                        break;
                }
            }
            return GetDrawableResourceId(imgName);
        }

        /// <summary>
        /// Builds the drawable name for a range without resolving it. It trims trailing 'D's like
        /// the id overload, but its branches differ. MN DB ranges become "MN_DB_" plus the range
        /// with spaces as underscores, so "Ring 2" gives "MN_DB_Ring_2" and other ranges are not
        /// folded into the open image. There is no DM32X table, so every device takes the generic
        /// or remapped pattern.
        /// </summary>
        public static string GetRangeImageName(DM32SDKBase.Range range)
        {
            // The range itself must be non-null; only its two strings are checked, and empty ones
            // return an empty name.
            if (string.IsNullOrEmpty(range.Name) || string.IsNullOrEmpty(range.DeviceName))
            {
                return "";
            }

            // If not exact anomaly, derive drawable name from device name
            string imgName = "";
            string rangeName = "";
            // 2020-10-22: For 3000 D ranges - images are for WITHOUT the D!
            if (range.Name.Length > 1 && range.Name.EndsWith("D"))
            {
                rangeName = range.Name.TrimEnd(new char[] { 'D' });
            }
            else
            {
    rangeName = range.Name;
            }

            // Same first-match substring order as the other three lookups. Keep all four in this
            // order so that names and ids agree.
            if (range.DeviceName.Contains("MN 3") || range.DeviceName.Contains("MN 4"))
                imgName = "MN_Model_" + rangeName; 
            else if (range.DeviceName.Contains("MN DB"))
                imgName = "MN_DB_" + rangeName.Replace(" ", "_"); 
            else if (range.DeviceName.Contains("Exhaust"))
                imgName = "Exhaust_" + rangeName; 
            else if (range.DeviceName.Contains("TrueFlow"))
                imgName = "TrueFlow_" + rangeName; 
            else if (range.DeviceName.Contains("Hole Flow"))
                imgName = "Hole_Flow"; 
            else
            {
                // Exact-name fallbacks; the order of the case labels does not matter here, unlike
                // the substring chain above.
                switch (range.DeviceName)
                {
                    case "1000/2000":
                        imgName =  "RT_1000_" + rangeName;
                        break;
                    case "3000SR":
                        imgName =  "RT_3300SR_" + rangeName; 
                        break;
                    case "360":
                        imgName =  "RT_350_" + rangeName; 
                        break;
                    default:
                        imgName =  "RT_" + range.DeviceName.Replace(" ", "_") + "_" + rangeName;
                        break;
                }
            }
            return imgName;
        }

        #region Handle Sizes

        /// <summary>
        /// Converts density-independent pixels to physical pixels, rounding to the nearest pixel.
        /// For example, 16dp at density 2.75 gives 44 + 0.5 = 44.5, cast to 44, and 10dp at density
        /// 1.5 gives 15.5, cast to 15. A null context falls back to the application context.
        /// </summary>
        public static int DpsToPixels(this Context context, float dps)
        {
            if (context == null)
            {
                context = Android.App.Application.Context;
            }
            float density;
            try
            {
                density = context.Resources.DisplayMetrics.Density;
            }
            catch
            {
                // If the metrics cannot be read, the value is computed as if the screen had
                // density 1, so dps and pixels come out equal.
                density = 1;
            } 
            // Adding 0.5 before the int cast rounds positive values to the nearest pixel; the cast
            // itself truncates toward zero.
            return (int) (dps * density + 0.5f);
        }

        /// <summary>
        /// Inverse conversion, with the same null-context and density-1 fallbacks as DpsToPixels.
        /// Unlike DpsToPixels, it is not an extension method.
        /// </summary>
        public static int PixelsToDps(Context context, int pixels)
        {
            if (context == null)
            {
                context = Android.App.Application.Context;
            }
            float density;
            try
            {
                density = context.Resources.DisplayMetrics.Density;
            }
            catch
            {
                density = 1;
            }
            return (int) ((pixels - 0.5f) / density);
        }
        #endregion

        /// <summary>
        /// Greys out and disables a view on the UI thread. The view's Context must be an
        /// AppCompatActivityBase, or the cast throws before anything is posted.
        /// </summary>
        public static void DisableClickableView(View view)
        {
            ((AppCompatActivityBase) view.Context).RunOnUiThread(() =>
            {
                view.Clickable = false;
                // A zero-length alpha animation from 0.6 to 0.6 with FillAfter keeps the view
                // drawn at 60% opacity while its Alpha property stays untouched.
                // EnableClickableView replaces it with a 1-to-1 animation to restore full opacity.
                AlphaAnimation alpha = new AlphaAnimation(0.6f, 0.6f);
                alpha.Duration = 0; // Make animation instant
                alpha.FillAfter = true; // Tell it to persist after the animation ends
                view.StartAnimation(alpha);
            });
        }

        /// <summary>
        /// Reverses DisableClickableView, with the same requirement that view.Context be an
        /// AppCompatActivityBase.
        /// </summary>
        public static void EnableClickableView(View view)
        {
            ((AppCompatActivityBase) view.Context).RunOnUiThread(() =>
            {
                view.Clickable = true;
                // Starting a new held animation replaces the 60% one, so the view draws at full
                // opacity again.
                AlphaAnimation alpha = new AlphaAnimation(1, 1);
                alpha.Duration = 0; // Make animation instant
                alpha.FillAfter = true; // Tell it to persist after the animation ends
                view.StartAnimation(alpha);
            });
        }

        #region Animations

        /// <summary>
        /// Reveals a collapsed view by animating its height from about zero up to its measured
        /// content height. It returns the duration in milliseconds so callers can wait for the
        /// animation to finish.
        /// </summary>
        public static long StartExpandAnimation(this View v)
        {
            // Measures at the parent's width with unbounded height to get the content height
            // before the view is shown.
            int widthSpec = v.Parent is View parent ? View.MeasureSpec.MakeMeasureSpec(parent.Width, MeasureSpecMode.Exactly) : View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            // Height is measured unspecified, so targetHeight is the full content height at the
            // parent's width. With no View parent, the width is unconstrained too.
            v.Measure(widthSpec, View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            int targetHeight = v.MeasuredHeight;

            // Older versions of android (pre API 21) cancel animations for views with a height of 0.
            v.LayoutParameters.Height = 1;
            v.Visibility = ViewStates.Visible;
            ExpandAnimation a = new ExpandAnimation(v, targetHeight);
            // The duration is one millisecond per dp of height: 300 px at density 2 gives 150 ms,
            // so taller views take longer.
            a.Duration = (int) (targetHeight / v.Context.Resources.DisplayMetrics.Density);
            v.StartAnimation(a);
            return a.Duration;
        }

        /// <summary>
        /// Hides a view by animating its height from its measured content height down to zero,
        /// ending with the view Gone. It returns the duration in milliseconds, computed as in
        /// StartExpandAnimation.
        /// </summary>
        public static long StartCollapseAnimation(this View v)
        {
            int widthSpec = v.Parent is View parent ? View.MeasureSpec.MakeMeasureSpec(parent.Width, MeasureSpecMode.Exactly) : View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            v.Measure(widthSpec, View.MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified));
            int initialHeight = v.MeasuredHeight;

            // MatchParent applies only until the first frame; ApplyTransformation then overwrites
            // it with an explicit height on every frame.
            v.LayoutParameters.Height = ViewGroup.LayoutParams.MatchParent;
            v.Visibility = ViewStates.Visible;
            CollapseAnimation a = new CollapseAnimation(v, initialHeight);
            a.Duration = (int) (initialHeight / v.Context.Resources.DisplayMetrics.Density);
            v.StartAnimation(a);
            return a.Duration;
        }

        /// <summary>
        /// Per-frame height animation that writes the view's layout height directly and requests a
        /// new layout on every frame.
        /// </summary>
        internal class ExpandAnimation : Animation
        {
            private View _view;
            private int _targetHeight;
            internal ExpandAnimation(View view, int targetHeight)
            {
                _view = view;
                _targetHeight = targetHeight;
            }

            async private void ExpandAnimation_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
            {
                e.Animation.AnimationEnd -= ExpandAnimation_AnimationEnd;
                await Task.Delay(1000);
                _view.Post(() =>
                {
                    _view.LayoutParameters.Height = _targetHeight;
                    _view.RequestLayout();
                });
            }

            /// <summary>
            /// interpolatedTime runs from 0 to 1, and the height is the target times that fraction,
            /// truncated: 301 px at 0.5 gives 150. The final frame assigns the target height
            /// directly.
            /// </summary>
            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                if (interpolatedTime == 1)
                {
                    _view.LayoutParameters.Height = _targetHeight;
                }
                else
                {
                    _view.LayoutParameters.Height = (int) (_targetHeight * interpolatedTime);
                }
                _view.RequestLayout();
            }

            /// <summary>
            /// Reports that this animation changes the animated view's bounds.
            /// </summary>
            public override bool WillChangeBounds()
            {
                return true;
            }
        }

        /// <summary>
        /// Mirror of ExpandAnimation: shrinks the layout height toward zero, then hides the view.
        /// </summary>
        internal class CollapseAnimation : Animation
        {
            private View _view;
            private int _initialHeight;
            internal CollapseAnimation(View view, int initialHeight)
            {
                _view = view;
                _initialHeight = initialHeight;
            }

            async private void CollapseAnimation_AnimationEnd(object sender, Animation.AnimationEndEventArgs e)
            {
                e.Animation.AnimationEnd -= CollapseAnimation_AnimationEnd;
                await Task.Delay(1000);
                _view.Post(() =>
                {
                    _view.LayoutParameters.Height = 0;
                    _view.Visibility = ViewStates.Gone;
                    _view.RequestLayout();
                });
            }

            protected override void ApplyTransformation(float interpolatedTime, Transformation t)
            {
                // On the last frame the view also becomes Gone, so it takes no space once its
                // height is zero.
                if (interpolatedTime == 1)
                {
                    _view.LayoutParameters.Height = 0;
                    _view.Visibility = ViewStates.Gone;
                }
                else
                {
                    // The truncated product is subtracted, so 301 px at 0.5 gives 301 - 150 = 151.
                    _view.LayoutParameters.Height = _initialHeight - (int) (_initialHeight * interpolatedTime);
                }
                _view.RequestLayout();
            }

            public override bool WillChangeBounds()
            {
                return true;
            }


        }
        #endregion
        /// <summary>
        /// Renders an HTML string into the TextView and makes its links tappable.
        /// </summary>
        internal static void InsertTextViewHyperLink(TextView textView, string linkText)
        {
            Android.Text.ISpanned i;
            // From API 24 the overload with flags is used, in legacy mode; older versions only
            // offer the single-argument FromHtml.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.N)
            {
                i = Android.Text.Html.FromHtml(linkText, Android.Text.FromHtmlOptions.ModeLegacy);
            }
            else
            {
                i = Android.Text.Html.FromHtml(linkText);
            }
            textView.SetText(i, TextView.BufferType.Spannable);
            // LinkMovementMethod routes taps on URL spans to their links; without it the links
            // show but do nothing.
            textView.MovementMethod = Android.Text.Method.LinkMovementMethod.Instance;
        }

        /// <summary>
        /// Finds the toolbar's navigation button by scanning its children for the ImageButton whose
        /// drawable is the toolbar's navigation icon. Returns null when no child matches.
        /// </summary>
        public static ImageButton GetNavigationButton(this AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            for (int i = 0; i < toolbar.ChildCount; i++)
            {
                var v = toolbar.GetChildAt(i) as ImageButton;
                if (v != null && v.Drawable == toolbar.NavigationIcon)
                {
                    return v;
                }
            }
            return null;
        }

        #region Set Image Functions
        /// <summary>
        /// Loads a local file or a remote image into the ImageView, scaled down to the given dp
        /// bounds. The method returns at once: decoding runs on the thread pool, and the bitmap is
        /// set later on the UI thread.
        /// </summary>
        public static void SetImagePath(this ImageView image, string imagePath, int maxWidthDp, int maxHeightDp)
        {
            if (string.IsNullOrWhiteSpace(imagePath))
            {
                return;
            }
            try
            {
                var bmp = null as Bitmap;
                Context context = Android.App.Application.Context;
                // The bounds are converted to pixels on the calling thread, using the application
                // context.
                int maxWidthPxls = DpsToPixels(context, maxWidthDp);
                int maxHeightPxls = DpsToPixels(context, maxHeightDp);
                Task.Run(() =>
                {
                    
                    // Any path containing "http" anywhere is read as a URL; everything else is
                    // treated as a file path.
                    if (imagePath.Contains("http"))
                    {
                        bmp = DecodeScaledStream(imagePath, maxWidthPxls, maxHeightPxls);
                    }
                    else
                    {
                        bmp = DecodeScaledFile(imagePath, maxWidthPxls, maxHeightPxls);
                    }
                    // Either decoder returns null on failure, and the image is then left
                    // unchanged.
                    if (image != null && bmp != null)
                    {
                        // The bitmap is posted through the current activity, which must be
                        // non-null when the decode finishes.
                        AppCompatActivityBase.CurrentActivity.RunOnUiThread(() =>
                        {
                            image.SetImageBitmap(bmp);
                        });
                    }
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Decodes an image file subsampled by a power of two and returns null on any exception.
        /// </summary>
        public static Bitmap DecodeScaledFile(string filePath, int widthMax, int heightMax)
        {
            try
            {
                // setting InJustDecodeBounds to true allows decoding without the bitmap being loaded into memory
                var options = new BitmapFactory.Options();
                options.InJustDecodeBounds = true;
                // With InJustDecodeBounds set, DecodeFile only fills OutWidth and OutHeight and
                // returns no bitmap. The file is therefore read twice: once for its size, once for
                // its pixels.
                BitmapFactory.DecodeFile(filePath, options);
                int sourceHeight = options.OutHeight;
                int sourceWidth = options.OutWidth;
                int inSampleSize = 1;
                // Take a 4000×3000 file with maxima of 500×500. The halves are 2000×1500, and both
                // exceed 500, so the sample doubles to 2, then to 4 at 1000 and 750. It stops
                // because 2000/4 = 500 is not above 500, so the image decodes at 1000×750. Both
                // halves must exceed the maxima, so an image too large in only one dimension keeps
                // a sample size of 1.
                if (sourceHeight > heightMax || sourceWidth > widthMax)
                {
                    int halfHeight = sourceHeight / 2;
                    int halfWidth = sourceWidth / 2;
                    while ((halfHeight / inSampleSize) > heightMax && (halfWidth / inSampleSize) > widthMax)
                    {
                        inSampleSize *= 2;
                    }
                }

                // Send back the decoded image with a smaller sample size (to fit the required region size)
                var outOptions = new BitmapFactory.Options();
                outOptions.InSampleSize = inSampleSize;

                // A fresh options object leaves InJustDecodeBounds false, so real pixels are
                // decoded at the chosen sample size.
                return BitmapFactory.DecodeFile(filePath, outOptions);
            }
            catch (Exception)
            {
                return null;
            }
        }

        // Load each image from streams
        public static Bitmap DecodeScaledStream(string filePath, int widthMax, int heightMax)
        {
            // Applies the same sampling rule as DecodeScaledFile to an image at a URL, and returns
            // null on any exception.
            System.IO.Stream inputStream = null;

            try{
                // determining the sample size from the image size
                var options = new BitmapFactory.Options();
                options.InJustDecodeBounds = true;

                // A URL stream can only be read once, so the bounds pass and the pixel pass each
                // open their own connection, and the image is downloaded twice.
                var url = new URL(filePath);
                inputStream = url.OpenStream();
                BitmapFactory.DecodeStream(inputStream, null, options);
                int sourceHeight = options.OutHeight;
                int sourceWidth = options.OutWidth;
                int inSampleSize = 1;
                if (sourceHeight > heightMax || sourceWidth > widthMax)
                {
                    int halfHeight = sourceHeight / 2;
                    int halfWidth = sourceWidth / 2;
                    while ((halfHeight / inSampleSize) > heightMax && (halfWidth / inSampleSize) > widthMax)
                    {
                        inSampleSize *= 2;
                    }
                }

                // Send back the decoded image with a smaller sample size (to fit the required region size)
                var outOptions = new BitmapFactory.Options();
                outOptions.InSampleSize = inSampleSize;

                inputStream = url.OpenStream();
                return BitmapFactory.DecodeStream(inputStream, null, outOptions);
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                if (inputStream != null)
                {
                    inputStream.Close();
                }
            }
        }
        #endregion

        #region Picasso File Path
        /// <summary>
        /// Loads a local file into the ImageView through Picasso, showing a placeholder while it
        /// loads and on error. Callers must use LoadImageUri for remote images.
        /// </summary>
        public static void LoadImageFilePath(this ImageView imageView, string path, int customPlaceholder = -1, int? customWidth = null, int? customHeight = null)
        {
            // -1 means "not given"; it is replaced by a fixed drawable id that serves as the
            // default placeholder and error image.
            if (customPlaceholder == -1)
            {
                customPlaceholder = 2131165726;
            }
            // Any path starting with "http" throws ArgumentException instead of loading.
            if (path != null && path.StartsWith("http"))
            {
                throw new ArgumentException("This method is for file paths. Call LoadImageUri instead.", nameof(path));
            }
            if (!string.IsNullOrWhiteSpace(path))
            {
                var file = new File(path);
                // Resize is used only when both width and height are given; either one alone falls
                // back to Fit. OnlyScaleDown leaves images that are smaller than the target at
                // their own size instead of enlarging them.
                if (customHeight.HasValue && customWidth.HasValue)
                {
                    Picasso.Get().Load(file)
                          .Resize(customWidth.Value, customHeight.Value)
                        .CenterCrop()
                        .OnlyScaleDown()
                        .Error(customPlaceholder)
                        .Placeholder(customPlaceholder)
                        .Into(imageView);
                }
                else
                {
                    // Fit waits until the ImageView has been measured, then scales to its size.
                    // Picasso does not allow Fit together with Resize, so each branch uses one of
                    // them.
                    Picasso.Get().Load(file)
                        .Fit()
                        .CenterCrop()
                        .Error(customPlaceholder)
                        .Placeholder(customPlaceholder)
                        .Into(imageView);
                }
            }
            else
            {
                // A null or blank path loads the placeholder itself, so the view shows the
                // placeholder rather than whatever it held before.
                Picasso.Get().Load(customPlaceholder)
                    .Fit()
                    .CenterCrop()
                    .Error(customPlaceholder)
                    .Placeholder(customPlaceholder)
                    .Into(imageView);
            }
        }

        /// <summary>
        /// Second stage of LoadImageUri. Picasso calls it after Fetch has downloaded the image into
        /// its cache without a target. OnSuccess then loads the same URI into the ImageView on the
        /// activity's UI thread, where Picasso can serve it from that cache. The fields hold
        /// everything that second request needs.
        /// </summary>
        public class PicassoFetchCallback: Java.Lang.Object, ICallback
        {
            private Activity _context;
            private Android.Net.Uri _uri;
            private ImageView _imageView;
            private int _customPlaceholder;
            private int _customWidthPx;
            private int _customHeightPx;

            public PicassoFetchCallback(Activity context, Android.Net.Uri uri, ImageView imageView, int customPlaceholder, int customWidth, int customHeight)
            {
               
                _context = context;
                _uri = uri;
                _imageView = imageView;
                _customPlaceholder = customPlaceholder;
                _customWidthPx = customWidth;
                _customHeightPx = customHeight;
            }

            /// <summary>
            /// Both error overloads only log; no placeholder is applied to the view in that case.
            /// </summary>
            public void OnError()
            {
                App.LogDebugMessage("Failed to load uri image");
            }

            public void OnError(Java.Lang.Exception p0)
            {
                App.LogAppException(p0, false);
            }

            public void OnSuccess()
            {
                try
                {
                    // A Handle of IntPtr.Zero means the Java peer has been disposed, so the
                    // activity or view can no longer be used, and the callback returns after
                    // logging.
                    if (_context == null || _context.Handle == IntPtr.Zero)
                    {
                        App.LogDebugMessage("PicassoFetchCallback.OnSuccess - _context is null. Aborting.");
                        return;
                    }

                    if (_imageView == null || _imageView.Handle == IntPtr.Zero)
                    {
                        App.LogDebugMessage("PicassoFetchCallback.OnSuccess - _imageView is null. Aborting.");
                        return;
                    }

                    // A width and height of 0 are how LoadImageUri signals that no size was given;
                    // the load then uses Fit instead of Resize.
                    if (_customWidthPx > 0 && _customHeightPx > 0)
                    {
                        // Picasso's Into must be called on the main thread, so both loads are
                        // posted to the activity.
                        _context.RunOnUiThread(() =>
                        {
                            Picasso.Get().Load(_uri)
                                        .Resize(_customWidthPx, _customHeightPx)
                                        .CenterCrop()
                                        .OnlyScaleDown()
                                        .Error(_customPlaceholder)
                                        .Placeholder(_customPlaceholder)
                                        .Into(_imageView);
                        });
                    }
                    else
                    {
                        _context.RunOnUiThread(() =>
                        {
                            Picasso.Get().Load(_uri)
                                        .Error(_customPlaceholder)
                                        .Placeholder(_customPlaceholder)
                                        .Fit()
                                        .Into(_imageView);
                        });
                    }
                }
                catch (Java.Lang.Exception ex)
                {
                    App.LogDebugMessage("PicassoFetchCallback.OnSuccess - EXCEPTION CAUGHT: " + ex.ToString());
                }
            }
        }
        #endregion

        #region Picasso Uri

        /// <summary>
        /// Loads a remote image into the ImageView in two steps: a background Fetch fills Picasso's
        /// cache, then PicassoFetchCallback loads the image into the view on the UI thread. The uri
        /// must not be null, because it is converted to a string before any check.
        /// </summary>
        public static void LoadImageUri(this ImageView imageView, Activity context, Android.Net.Uri uri, int customPlaceholder = -1, int? customWidth = null, int? customHeight = null)
        {
            if (customPlaceholder == -1)
            {
                customPlaceholder = 2131165726;
            }
            var uriStr = uri.ToString();
            // Every "http:" in the URI text becomes "https:", so a URI beginning with "http:" is
            // requested over "https:". URIs that already use https do not contain "http:" and are
            // left alone.
            if (uriStr.Contains("http:"))
            {
                var newUriStr = uriStr.Replace("http:", "https:");
                uri = Android.Net.Uri.Parse(newUriStr);
            }

            try
            {
                // The requested size travels into the callback, so the second load repeats the
                // same Resize, CenterCrop and OnlyScaleDown settings.
                if (customHeight.HasValue && customWidth.HasValue)
                {
                    // Building and starting the Fetch on the thread pool means this method returns
                    // without waiting for the download.
                    Task.Run(() =>
                    {
                        Picasso.Get().Load(uri)
                    .Resize(customWidth.Value, customHeight.Value)
                    .CenterCrop()
                    .OnlyScaleDown()
                    .Fetch(new PicassoFetchCallback(context, uri, imageView, customPlaceholder, customWidth.Value, customHeight.Value));
                    });

                }
                else
                {
                    // Without both dimensions the callback receives 0 × 0, which selects its Fit
                    // branch.
                    Task.Run(() =>
                    {
                        Picasso.Get().Load(uri)
                    .Fetch(new PicassoFetchCallback(context, uri, imageView, customPlaceholder, 0, 0));
                    });

                }
            }
            catch (Exception ex)
            {
                App.LogDebugMessage("DroidHelpers.LoadImagePath - EXCEPTION CAUGHT: " + ex.ToString());
            }
        }
        #endregion

        #region Picasso Resource Id
        /// <summary>
        /// Loads a drawable resource through Picasso with the same placeholder default and size
        /// rules as LoadImageFilePath. There is no id check, so any value is passed straight to
        /// Picasso.
        /// </summary>
        public static void LoadImageResource(this ImageView imageView, int resourceId, int customPlaceholder = -1, int? customWidth = null, int? customHeight = null)
        {
            if (customPlaceholder == -1)
            {
                customPlaceholder = 2131165726;
            }
            if (customHeight.HasValue && customWidth.HasValue)
            {
                Picasso.Get().Load(resourceId)
                    .Resize(customWidth.Value, customHeight.Value)
                    .CenterCrop()
                    .OnlyScaleDown()
                    .Error(customPlaceholder)
                    .Placeholder(customPlaceholder)
                    .Into(imageView);
            }
            else
            {
                Picasso.Get().Load(resourceId)
                    .Fit()
                    .CenterCrop()
                    .Error(customPlaceholder)
                    .Placeholder(customPlaceholder)
                    .Fit()
                    .Into(imageView);
            }
        }
        #endregion

        #region Animations
        /// <summary>
        /// Builds, but does not start, a show animation for a floating action button; the caller
        /// must start it. On API 21 and later it is a circular reveal, otherwise a scale-up.
        /// </summary>
        public static Animator CreateShowFabAnimation(this FloatingActionButton fab)
        {
            if ((int)Build.VERSION.SdkInt >= ((int)BuildVersionCodes.Lollipop))
            {
                // Get the center for the clipping circle.
                var cx = fab.Width / 2;
                // The width is used for both center coordinates, so the button is treated as
                // square: a 56 px button reveals from (28, 28). The radius grows to the full
                // width, which is more than the 39.6 px half-diagonal, so the whole button is
                // uncovered before the end.
                int cy = cx;

                // Get the final radius for the clipping circle.
                var finalRadius = fab.Width;

                //create the reveal animation
                Animator show = ViewAnimationUtils.CreateCircularReveal(fab, cx, cy, 0, finalRadius);
                // The button is made visible when the reveal starts, so a button that was
                // Invisible appears as the circle grows.
                show.AnimationStart += (s, e) =>
                {
                    if (fab.Visibility != ViewStates.Visible)
                    {
                        fab.Visibility = ViewStates.Visible;
                    }
                };
                return show;
            }
            else
            {

                //first create the scale up in the x direction animation
                var scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 1f);

                //create the scale up in the Y direction animation
                var scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 1f);

                //create a set of those animations
                var scale = new AnimatorSet();

                //set the sync sequence animated to play together(synchronously)
                scale.PlayTogether(scaleX, scaleY);

                // Below API 21 only scaleX and scaleY are animated to 1 and visibility is not
                // changed, so a button that is not visible stays hidden.
                return scale;

            }
        }
        /// <summary>
        /// Counterpart of CreateShowFabAnimation, also returned unstarted. On API 21 and later the
        /// circle shrinks from the full width to zero, and the button becomes Invisible at the end,
        /// keeping its layout space.
        /// </summary>
        public static Animator CreateHideFabAnimation(this FloatingActionButton fab)
        {
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop)
            {
                // Get the center for the clipping circle.
                int cx = fab.Width / 2;
                int cy = cx;

                // Get the final radius for the clipping circle.
                var finalRadius = fab.Width;

                //create the reveal animation
                Animator hide = ViewAnimationUtils.CreateCircularReveal(fab, cx, cy, finalRadius, 0);
                hide.AnimationEnd += (s, e) => {
                    if (fab.Visibility != ViewStates.Invisible)
                    {
                        fab.Visibility = ViewStates.Invisible;
                    }
                };


                return hide;
            }
            else
            {

                //first create the scale up in the x direction animation
                ObjectAnimator scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 0f);


                //create the scale up in the Y direction animation
                ObjectAnimator scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 0f);

                //create a set of those animations
                AnimatorSet scale = new AnimatorSet();

                //set the sync sequence animated to play together(synchronously)
                scale.PlayTogether(scaleX, scaleY);

                // Below API 21 the button is scaled to 0, and its visibility stays as it was.
                return scale;
            }

        }


        #region AnimatorSets
        /// <summary>
        /// Scale-only show animation on every API level, returned unstarted. Unlike the methods
        /// above, it never touches visibility.
        /// </summary>
        public static AnimatorSet CreateShowFabAnimatorSet(this FloatingActionButton fab)
        {
            // first create the scale up in the x direction animation
            var scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 1f);

            //create the scale up in the Y direction animation
            var scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 1f);

            //create a set of those animations
            var scale = new AnimatorSet();

            //set the sync sequence animated to play together(synchronously)
            scale.PlayTogether(scaleX, scaleY);


            return scale;
        }

        /// <summary>
        /// Scale-only hide animation to 0 on every API level, returned unstarted with visibility
        /// unchanged.
        /// </summary>
        public static AnimatorSet CreateHideFabAnimatorSet(this FloatingActionButton fab)
        {
            // first create the scale up in the x direction animation
            var scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 0f);

            //create the scale up in the Y direction animation
            var scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 0f);

            //create a set of those animations
            var scale = new AnimatorSet();

            //set the sync sequence animated to play together(synchronously)
            scale.PlayTogether(scaleX, scaleY);

            return scale;

        }
        #endregion


        /// <summary>
        /// Builds and immediately starts a hide animation. While it runs, the button's Tag holds
        /// the string "Animating", and it is reset to an empty string at the end, so other code can
        /// tell that a hide is in progress by checking Tag.
        /// </summary>
        public static void AnimateHideFab(this FloatingActionButton fab)
        {
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Lollipop)
            {
                int cx = fab.Width / 2;

                var finalRadius = fab.Width; //applies to x

                // The center and radii match CreateHideFabAnimation: the circle shrinks from the
                // full width to zero around (width/2, width/2).
                Animator hide = ViewAnimationUtils.CreateCircularReveal(fab, cx, cx, finalRadius, 0);
                hide.AnimationStart += (s, e) => {
                    // "Animating" string indicates we are currently hiding the fab.
                    fab.Tag = "Animating";
                };
                hide.AnimationEnd += (s, e) => {

                    if (fab.Visibility != ViewStates.Invisible)
                    {
                        fab.Visibility = ViewStates.Invisible;
                    }
                    fab.Tag = string.Empty;
                };
                hide.Start();
            }
            else
            {
                // Below API 21 the scale-down follows the same Tag and visibility steps as the
                // reveal branch, so the button ends Invisible here too.
                ObjectAnimator scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 0f);
                ObjectAnimator scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 0f);
                AnimatorSet scaleSet = new AnimatorSet();
                scaleSet.PlayTogether(scaleX, scaleY);

                scaleSet.AnimationStart += (s, e) => {
                    // "Animating" string indicates we are currently hiding the fab.
                    fab.Tag = "Animating";

                };
                scaleSet.AnimationEnd += (s, e) => {

                    if (fab.Visibility != ViewStates.Invisible)
                    {
                        fab.Visibility = ViewStates.Invisible;
                    }
                    fab.Tag = string.Empty;

                };

                scaleSet.Start();
            }
        }

        /// <summary>
        /// Builds and starts a show animation at once. Unlike AnimateHideFab it does not set the
        /// Tag, so code watching Tag sees no marker while the button is showing.
        /// </summary>
        public static void AnimateShowFab(this FloatingActionButton fab)
        {
            if ((int)Build.VERSION.SdkInt >= ((int)BuildVersionCodes.Lollipop))
            {
                var cx = fab.Width / 2;
                var cy = cx;

                var finalRadius = fab.Width; //applies to x

                Animator show = ViewAnimationUtils.CreateCircularReveal(fab, cx, cy, 0, finalRadius);
                show.AnimationStart += (s, e) => {
                    if (fab.Visibility != ViewStates.Visible)
                    {
                        fab.Visibility = ViewStates.Visible;
                    }
                };
                show.Start();
            }
            else
            {
                ObjectAnimator scaleX = ObjectAnimator.OfFloat(fab, "scaleX", 1f);
                ObjectAnimator scaleY = ObjectAnimator.OfFloat(fab, "scaleY", 1f);
                AnimatorSet scaleSet = new AnimatorSet();
                scaleSet.PlayTogether(scaleX, scaleY);

                // In this scale branch the button is also made visible on start, unlike the
                // pre-API 21 path of CreateShowFabAnimation.
                scaleSet.AnimationStart += (s, e) => {
                    if (fab.Visibility != ViewStates.Visible)
                    {
                        fab.Visibility = ViewStates.Visible;
                    }
                };
                scaleSet.Start();
            }
        }
        #endregion

        #region Screen Size

        /// <summary>
        /// Screen width in dp from the display metrics: 1080 px at density 2.625 gives about 411.4.
        /// A null context falls back to the application context, and ArgumentNullException is
        /// thrown only if that is also null.
        /// </summary>
        public static float GetScreenWidthDp(Context context)
        {
            if (context == null)
            {
                context = Android.App.Application.Context;
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            float widthDp = metrics.WidthPixels / metrics.Density;
            return widthDp;
        }

        /// <summary>
        /// Same conversion and fallbacks as GetScreenWidthDp, applied to HeightPixels.
        /// </summary>
        public static float GetScreenHeightDp(Context context)
        {
            if (context == null)
            {
                context = Android.App.Application.Context;
            }
            if (context == null)
            {
                throw new ArgumentNullException("context");
            }
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            float heightDp = metrics.HeightPixels / metrics.Density;
            return heightDp;
        }
        #endregion

        #region Layout Misc
        /// <summary>
        /// Returns the part of LocalClassName after its last dot, so "ui.MainActivity" gives
        /// "MainActivity". With no dot, LastIndexOf yields -1, the start index becomes 0, and the
        /// whole name is returned.
        /// </summary>
        public static string GetClassName(this Activity activity)
        {
            return activity.LocalClassName.Substring(activity.LocalClassName.LastIndexOf('.') + 1);
        }

        /// <summary>
        /// Prefixes a field's error with its hint for display, so hint "Email" and error "Required"
        /// give "Email - Required". Returns null when there is no error text, so callers can skip
        /// fields without errors.
        /// </summary>
        public static string GetErrorForDisplay(this TextInputLayout textInputLayout)
        {
            if (string.IsNullOrEmpty(textInputLayout.Error))
            {
                return null;
            }
            return textInputLayout.Hint + " - " + textInputLayout.Error;
        }

        // Used to dispatch an async task system to the UI thread, properly
        #region thread dispatching
        public static Task DispatchToUIAsync(Task task)
        {
            // Returns a task that completes on the Android synchronization context held by
            // DM32Manager once the given task completes. A null task yields an already completed
            // task, so callers can await the result unconditionally.
            if (task == null)
            {
                return Task.FromResult(true); //no-op
            }
            App.LogDebugMessage($"{CLASSNAME}.DispatchToUIAsync(task:{task.Id})");
            // When already on that context, the task is returned as is, with no wrapping and no
            // extra hop through the queue.
            if (DM32Manager.Instance.AndroidSyncContext == SynchronizationContext.Current)
            {
                return task; // we don't need to dispatch, we are where we need to be

            }
            // The returned task is separate from the posted callback and finishes only after the
            // callback's await has resumed on the UI context. A canceled input task throws on
            // await and is passed on through SetException, so the returned task ends faulted
            // rather than canceled.
            var completion = new TaskCompletionSource<object>();
            // The second argument is the state object handed to the callback as d; the callback
            // does not use it.
            DM32Manager.Instance.AndroidSyncContext.Post(
                new SendOrPostCallback(
                async delegate(object d)
                {
                    try
                    {
                        // The posted callback awaits the given task on the Android sync context;
                        // the returned task finishes when the given task finishes, and its
                        // exceptions are passed on through the completion source.
                        await task;
                        completion.SetResult(true);
                    }
                    catch (Exception ex)
                    {
                        completion.SetException(ex);
                    }
                }), true);
            return completion.Task;
        }

        /// <summary>
        /// Generic form of DispatchToUIAsync: it follows the same path and passes the task's result
        /// through the completion source. A null task completes with default(T), such as null for
        /// reference types or 0 for numbers.
        /// </summary>
        public static Task<T> DispatchToUIAsync<T>(Task<T> task)
        {
            if (task == null)
            {
                return Task.FromResult(default(T)); //no-op
            }
            App.LogDebugMessage($"{CLASSNAME}.DispatchToUIAsync<T>(task:{task.Id})");
            
            // Same shortcut as the non-generic overload: on the Android context the original task
            // is returned unchanged.
            if (DM32Manager.Instance.AndroidSyncContext == SynchronizationContext.Current)
            {
                return task; // we don't need to dispatch, we are where we need to be
            }
            
            var completion = new TaskCompletionSource<T>();
            DM32Manager.Instance.AndroidSyncContext.Post(new SendOrPostCallback(async delegate (object d)
            {
                try
                {
                    // Awaits the task without blocking the UI thread; a fault surfaces here as
                    // an exception and is passed on through the completion source.
                    var t = await task;
                    completion.SetResult(t);
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }), true);
            return completion.Task;
        }
        #endregion

        
        //This is a class reference that the compiler can understand, now possible to do some new/cast/instanceof etc castings
        public static Java.Lang.Class drawable = Java.Lang.Class.FromType(typeof(Android.Graphics.Drawables.Drawable));

        #endregion
    }
}
