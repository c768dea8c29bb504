/*
 * Shows a date picker that opens on today's date and passes the chosen date, converted to a
 * DateTime, to the callback given to NewInstance.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using AndroidX.Fragment.App;
using System;

namespace rCloudMobile.Droid.Fragments
{
    public class DatePickerFragment : AndroidX.Fragment.App.DialogFragment, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// A no-op default, so OnDateSet does not fail on an instance created without NewInstance,
        /// for example one the system rebuilds.
        /// </summary>
        Action<DateTime> _dateSelectedHandler = delegate { };

        public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
        {
            var frag = new DatePickerFragment();
            frag._dateSelectedHandler = onDateSelected;
            return frag;
        }

        public override Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            var dt = DateTime.Now;

            // Instantiate a new DatePickerDialog and return it
            return new DatePickerDialog(Activity, this, dt.Year, dt.Month - 1, dt.Day);
        }

        public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
        {
            // Adds the month offset back: monthOfYear 0 with day 15 becomes January 15.
            var selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
            _dateSelectedHandler(selectedDate);
        }
    }
}
