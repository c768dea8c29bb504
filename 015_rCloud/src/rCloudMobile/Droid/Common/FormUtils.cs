using Android.Content;
using Android.Views;
using Android.Views.InputMethods;

namespace rCloudMobile.Droid.Common
{
    public static class FormUtils
    {
        /// <summary>
        /// Moves the focus to the view (so the field being edited loses it and commits its value)
        /// and hides the soft keyboard. A null view is ignored.
        /// </summary>
        public static void FocusAndHideKeyboard(View view)
        {
            if (view == null)
            {
                return;
            }

            view.RequestFocus();
            InputMethodManager imm = (InputMethodManager)view.Context.GetSystemService(Context.InputMethodService);
            imm?.HideSoftInputFromWindow(view.WindowToken, HideSoftInputFlags.None);
        }
    }
}
