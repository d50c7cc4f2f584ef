// Stand-in for Android's Android.Widget.DatePicker and the listener of Android.App.DatePickerDialog: a date (zero-based month) kept within MinDate and MaxDate, shown as text.
using System;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Widget
{
    public partial class DatePicker : FrameLayout
    {
        private readonly TextView _text;
        private DateTime _date = DateTime.Today;

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _text = new TextView(context);
            AddView(_text);
            Show();
        }

        public int Year => _date.Year;

        public int Month => _date.Month - 1;

        public int DayOfMonth => _date.Day;

        /// <summary>Milliseconds since 1970 (UTC), as Android keeps them; 0 for no limit.</summary>
        public long MinDate { get; set; }

        public long MaxDate { get; set; }

        /// <summary>As on Android, a date outside MinDate..MaxDate is moved to the nearer limit.</summary>
        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            var date = new DateTime(year, month + 1, dayOfMonth);
            if (MinDate != 0 && date < Day(MinDate))
                date = Day(MinDate);
            if (MaxDate != 0 && date > Day(MaxDate))
                date = Day(MaxDate);
            _date = date;
            Show();
        }

        private static DateTime Day(long milliseconds) => DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).UtcDateTime.Date;

        private void Show() => _text.Text = _date.ToString("yyyy-MM-dd");
    }
}

namespace Android.App
{
    // Only its listener is used: the app's own dialog fragment holds the picker.
    public partial class DatePickerDialog
    {
        public partial interface IOnDateSetListener
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}
