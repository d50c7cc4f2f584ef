/*
 * Shows a dialog for picking a planned date. The picker starts at the initial date and is bounded
 * by the earliest and latest dates when they are given. OK passes the picked date to the listener
 * and closes the dialog.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using DialogFragment = AndroidX.Fragment.App.DialogFragment;

namespace Zenvinex.Mobile.Fusion.Android.Views.Dialogs.DialogFragments
{
    /// <summary>Picks a call's planned date: a date picker at the initial date, limited to the earliest and latest dates; OK reports the date to the listener.</summary>
    public class DatePickerPlannerDialogFragment : DialogFragment
    {
        private readonly DateTime _initialDate;
        private readonly DatePickerDialog.IOnDateSetListener _listener;
        private readonly DateTime? _earliest;
        private readonly DateTime? _latest;

        public DatePickerPlannerDialogFragment(Context context, DateTime initialDate, DatePickerDialog.IOnDateSetListener listener, DateTime? earliest, DateTime? latest)
        {
            _initialDate = initialDate;
            _listener = listener;
            _earliest = earliest;
            _latest = latest;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.dialog_date_picker_planner, container, false);
            var picker = view.FindViewById<DatePicker>(Resource.Id.datePicker);
            if (_earliest.HasValue)
                picker.MinDate = new DateTimeOffset(_earliest.Value.Date, TimeSpan.Zero).ToUnixTimeMilliseconds();
            if (_latest.HasValue)
                picker.MaxDate = new DateTimeOffset(_latest.Value.Date, TimeSpan.Zero).ToUnixTimeMilliseconds();
            // DatePicker months run from 0 to 11 and DateTime months from 1 to 12, hence the -1.
            // The date is set after the bounds, so a start date outside them is clamped.
            picker.UpdateDate(_initialDate.Year, _initialDate.Month - 1, _initialDate.Day);
            view.FindViewById<Button>(Resource.Id.okbtn).Click += (sender, e) =>
            {
                // picker.Month is passed on zero-based, as OnDateSet listeners receive it, so a
                // listener building a DateTime must add 1.
                _listener.OnDateSet(picker, picker.Year, picker.Month, picker.DayOfMonth);
                Dismiss();
            };
            return view;
        }
    }
}
