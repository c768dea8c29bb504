/*
 * Static conversion helpers that turn view-model values into Android view states, alpha levels,
 * booleans and display strings, and are passed to ConvertSourceToTarget in bindings such as
 * PostTestDataFragment's. The visibility helpers map a null, boolean or count input onto Visible,
 * Gone or Invisible. The string helpers format dates, or pick yes/no and pass/fail text from
 * App.AppStrings, or swap the decimal point for the current culture's separator. They keep no
 * state, so they can be called in any order from any binding.
 */
using System;
using Android.Views;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Xamarin.Essentials;
using rCloud.Common;
using GalaSoft.MvvmLight.Views;
using rCloud.StringClasses;
using rCloud.TestClasses;
using rCloud.DataManagement;
using rCloudServiceClient.DataModel;

namespace rCloudMobile.Droid.Common
{
    public static class Converters
    {
        /// <summary>
        /// Picks a phrase by testing the elapsed time against growing thresholds in order: under a
        /// minute, under an hour, under a day, under a week, then an absolute local timestamp. A
        /// value in the future gives a negative elapsed time and lands in the first branch as just
        /// now.
        /// </summary>
        public static string DateTimeToHowLongAgoConverter(DateTimeOffset value)
        {
            var valueDateTime = DateTime.MinValue;
            // The value is converted to the device's local wall-clock time, which is compared with
            // the device local time.
            valueDateTime = value.LocalDateTime;
            // Both sides are local DateTime values, so the difference is the wall-clock gap; a
            // value 90 seconds old gives 00:01:30.
            var elapsed = DateTime.Now - valueDateTime;

            if (elapsed < TimeSpan.FromMinutes(1))
                return App.AppStrings.Converter.JustNow;

            if (elapsed < TimeSpan.FromHours(1))
            {
                // Minutes is the whole-minute component, so anything from 1:00 to 1:59 gives 1 and
                // the singular phrase, while 5 min 40 s gives the numbered phrase with "5".
                if (elapsed.Minutes <= 1)
                    return App.AppStrings.Converter.OneMinuteAgo;
                return App.AppStrings.Converter.OneParameter.NumMinutesAgo(elapsed.Minutes.ToString());
            }

            if (elapsed < TimeSpan.FromDays(1))
            {
                // Within the last 24 hours, an hour gap larger than the current hour of day means
                // the value fell before midnight. At 02:00, a value from 21:30 the previous day is
                // 4 h 30 min old, and 4 > 2 gives Yesterday. The TotalDays test always holds
                // inside this branch.
                if (elapsed.TotalDays < 1 && elapsed.Hours > DateTime.Now.Hour)
                    return App.AppStrings.Converter.Yesterday;
                // From 1 h 0 min to 1 h 59 min, Hours is 1 and the singular phrase is used; 3 h 10
                // min gives "3".
                if (elapsed.Hours <= 1)
                    return App.AppStrings.Converter.OneHourAgo;
                return App.AppStrings.Converter.OneParameter.NumHoursAgo(elapsed.Hours.ToString());
            }

            if (elapsed < TimeSpan.FromDays(7))
            {
                // From one day up to just under two, Days is 1 and the singular phrase is used; 4
                // days 6 hours gives "4".
                if (elapsed.Days <= 1)
                    return App.AppStrings.Converter.OneDayAgo;
                return App.AppStrings.Converter.OneParameter.NumDaysAgo(elapsed.Days.ToString());
            }

            // A week or older shows year-month-day with an unpadded 12-hour hour, two-digit
            // minutes and the current culture's AM/PM designator.
            return valueDateTime.ToString("yyyy-MM-dd h:mm tt");
        }

        /// <summary>
        /// Shows a view only when the bound value exists; the catch branch logs through
        /// App.LogAppException and hides the view.
        /// </summary>
        public static ViewStates NullToGoneConverter(object value)
        {
            try
            {

                if (value == null)
                    return ViewStates.Gone;
                else
                    return ViewStates.Visible;
            }
            catch (Exception ex)
            {
                App.LogAppException(ex);
                return ViewStates.Gone;
            }
        }

        /// <summary>
        /// Inverse of NullToGoneConverter: a null value shows the view and anything else hides it,
        /// and the exception fallback is also Gone.
        /// </summary>
        public static ViewStates NullToVisibleConverter(object value)
        {
            try
            {

                if (value == null)
                    return ViewStates.Visible;
                else
                    return ViewStates.Gone;
            }
            catch (Exception ex)
            {
                App.LogAppException(ex);
                return ViewStates.Gone;
            }
        }

        /// <summary>
        /// True gives Visible and false gives Gone, so a hidden view takes no layout space;
        /// PostTestDataFragment binds its busy views through this.
        /// </summary>
        public static ViewStates BooleanToVisibilityConverter(bool value)
        {
            try
            {

                if (value)
                    return ViewStates.Visible;
                else
                    return ViewStates.Gone;
            }
            catch (Exception ex)
            {
                App.LogAppException(ex);
                return ViewStates.Gone;
            }
        }

        /// <summary>
        /// Unlike BooleanToVisibilityConverter, false gives Invisible, which hides the view but
        /// keeps its space in the layout.
        /// </summary>
        public static ViewStates BooleanFalseToInvisibleConverter(bool value)
        {
            if (!value)
                return ViewStates.Invisible;
            else
                return ViewStates.Visible;
        }

        /// <summary>
        /// Reverse of BooleanToVisibilityConverter: true hides the view as Gone and false shows it.
        /// </summary>
        public static ViewStates BooleanToOppositeVisibilityConverter(bool value)
        {
            try
            {
                if (value)
                    return ViewStates.Gone;
                else
                    return ViewStates.Visible;
            }
            catch (Exception ex)
            {
                App.LogAppException(ex);
                return ViewStates.Gone;
            }
        }

        public static bool BooleanToOppositeConverter(bool value)
        {
            return !value;
        }

        /// <summary>
        /// Any count at or below zero hides the view, so a negative count is treated like an empty
        /// one.
        /// </summary>
        public static ViewStates HasCountToVisibleConverter(int value)
        {
            if (value <= 0)
                return ViewStates.Gone;
            else
                return ViewStates.Visible;
        }

        /// <summary>
        /// Only exactly zero hides, and as Invisible so the layout does not shift; a negative value
        /// stays Visible.
        /// </summary>
        public static ViewStates ZeroToInvisibleConverter(int value)
        {
            if (value != 0)
                return ViewStates.Visible;
            else
                return ViewStates.Invisible;
        }

        /// <summary>
        /// Mirror of HasCountToVisibleConverter: the view is visible only when the count is zero or
        /// negative.
        /// </summary>
        public static ViewStates HasCountToGoneConverter(int value)
        {
            if (value <= 0)
                return ViewStates.Visible;
            else
                return ViewStates.Gone;
        }

        /// <summary>
        /// Unlike the fallback in DateTimeToHowLongAgoConverter, the "m" specifier writes minutes
        /// without padding, so 9:05 AM comes out as 9:5 AM.
        /// </summary>
        public static string DateTimeToString(DateTime value)
        {
            return value.ToString("yyyy-MM-dd h:m tt");
        }

        /// <summary>
        /// Formats the offset's own clock time without converting it to local time; minutes are
        /// unpadded as in DateTimeToString.
        /// </summary>
        public static string DateTimeOffsetToString(DateTimeOffset value)
        {
            return value.ToString("yyyy-MM-dd h:m tt");
        }

        /// <summary>
        /// False dims the view to 70% opacity; true leaves it fully opaque.
        /// </summary>
        public static float BoolToAlphaConverter(bool value)
        {
            if (!value)
                return .7f;
            else
                return 1.0f;
        }

        public static string BoolToYesNoConverter(bool value)
        {
            if (!value)
                return App.AppStrings.Converter.No;
            else
                return App.AppStrings.Converter.Yes;
        }

        /// <summary>
        /// Expects a dot as the decimal point. When the current translation culture uses another
        /// separator, every dot is replaced, so "12.5" becomes "12,5" under a comma culture. The
        /// value must not be null in that case.
        /// </summary>
        public static string GaugeDisplayCultureConverter(string value)
        {
            if (TranslationManager.CurrentCulture.NumberFormat.NumberDecimalSeparator != ".")
                return value.Replace(".", TranslationManager.CurrentCulture.NumberFormat.NumberDecimalSeparator);

            return value;
        }

        /// <summary>
        /// Pass/fail text comes from the AutoTest strings rather than the Converter strings used by
        /// BoolToYesNoConverter.
        /// </summary>
        public static string BoolToPassFailConverter(bool value)
        {
            if (!value)
                return App.AppStrings.AutoTest.FAIL;
            else
                return App.AppStrings.AutoTest.PASS;
        }

    }
}
