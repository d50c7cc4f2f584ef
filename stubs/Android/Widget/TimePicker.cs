// Stand-in for Android's Android.Widget.TimePicker and NumberPicker: an hour and a minute spinner (in spinner mode children of the picker, the minute one under the framework id "minute"); a change tells the listener.
using System;
using Android.Content;
using Android.Host;
using Android.Util;

namespace Android.Widget
{
    public partial class TimePicker : FrameLayout
    {
        private readonly NumberPicker _hour;
        private readonly NumberPicker _minute;
        private IOnTimeChangedListener _listener;

        /// <summary>Starts at the current time, as on Android; only android:timePickerMode="spinner" shows the spinners as child views.</summary>
        public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _hour = new NumberPicker(context) { MaxValue = 23, Value = DateTime.Now.Hour };
            _minute = new NumberPicker(context) { MaxValue = 59, Value = DateTime.Now.Minute, Id = ResourceTable.MinuteId };
            if (attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "timePickerMode") == "spinner")
            {
                AddView(_hour);
                AddView(_minute);
            }
        }

        public bool Is24HourView { get; private set; }

        public void SetIs24HourView(bool is24HourView) => Is24HourView = is24HourView;

        public void SetOnTimeChangedListener(IOnTimeChangedListener listener) => _listener = listener;

        /// <summary>Setting the value the picker already has changes nothing and tells nobody, as on Android.</summary>
        public int Hour
        {
            get => _hour.Value;
            set => Set(_hour, value);
        }

        /// <summary>The minute spinner's value: an index when the app gave it other shown values.</summary>
        public int Minute
        {
            get => _minute.Value;
            set => Set(_minute, value);
        }

        /// <summary>The user turns the spinners to an hour and to the minute text the minute spinner shows; false when it shows no such minute.</summary>
        internal bool Turn(int hour, string minuteShown)
        {
            var minute = _minute.ValueOf(minuteShown);
            if (hour < 0 || hour > 23 || minute < _minute.MinValue || minute > _minute.MaxValue)
                return false;
            Hour = hour;
            Minute = minute;
            return true;
        }

        private void Set(NumberPicker spinner, int value)
        {
            if (spinner.Value == value)
                return;
            spinner.Value = value;
            _listener?.OnTimeChanged(this, Hour, Minute);
        }

        public interface IOnTimeChangedListener
        {
            void OnTimeChanged(TimePicker view, int hourOfDay, int minute);
        }
    }

    /// <summary>A value within MinValue..MaxValue, shown as its displayed value when the app set them, else as a number.</summary>
    public partial class NumberPicker : TextView
    {
        private string[] _displayed;
        private int _value;
        private int _maxValue;

        public NumberPicker(Context context) : base(context)
        {
        }

        public int MinValue { get; set; }

        /// <summary>A lower maximum moves a value above it down, as on Android.</summary>
        public int MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                Value = _value;
            }
        }

        public int Value
        {
            get => _value;
            set
            {
                _value = Math.Clamp(value, MinValue, MaxValue);
                Show();
            }
        }

        public void SetDisplayedValues(string[] displayedValues)
        {
            _displayed = displayedValues;
            Show();
        }

        /// <summary>The value showing this text; -1 when none does.</summary>
        internal int ValueOf(string shown)
        {
            if (_displayed != null)
                return Array.IndexOf(_displayed, shown) is var index && index >= 0 ? index + MinValue : -1;
            return int.TryParse(shown, out var value) ? value : -1;
        }

        private void Show()
        {
            var index = _value - MinValue;
            Text = _displayed != null && index < _displayed.Length ? _displayed[index] : _value.ToString("00");
        }
    }
}
