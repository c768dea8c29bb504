using Android.Content;
using Android.Content.Res;
using Java.Util;

namespace LocalizationHelper.Droid
{
    /// <summary>
    /// Applies the app's display language to a context's resources, so a layout inflated after
    /// it resolves its resources in that language rather than the device one.
    /// </summary>
    public static class LocalizationHelper
    {
        public static void SetLocale(Context context, string twoLetterLanguage)
        {
            Locale locale = new Locale(twoLetterLanguage);
            Configuration config = context.Resources.Configuration;
            config.SetLocale(locale);
            context.Resources.UpdateConfiguration(config, context.Resources.DisplayMetrics);
        }
    }
}
