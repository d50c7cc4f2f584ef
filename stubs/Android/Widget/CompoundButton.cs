// Stand-in for Android's two-state widgets (CompoundButton, CheckBox, Switch, RadioButton, RadioGroup, CheckedTextView): a click toggles Checked, which raises CheckedChange.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class CompoundButton : Button
    {
        private bool _checked;

        public CompoundButton(Context context) : base(context)
        {
        }

        public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _checked = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "checked") == "true";
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value)
                    return;
                _checked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public virtual void Toggle() => Checked = !Checked;

        /// <summary>
        /// Returns true even when nothing handled the click, unlike Android, which returns what the
        /// base click handling reported.
        /// </summary>
        public override bool PerformClick()
        {
            Toggle();
            base.PerformClick();
            return true;
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked)
            {
                IsChecked = isChecked;
            }

            public bool IsChecked { get; }
        }
    }

    public partial class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CheckBox(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs)
        {
        }
    }

    public partial class Switch : CompoundButton
    {
        public Switch(Context context) : base(context)
        {
        }

        public Switch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context)
        {
        }

        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // A radio button is checked by a click, never unchecked by one.
        public override void Toggle()
        {
            Checked = true;
        }
    }

    // Keeps at most one of its RadioButton children checked.
    public partial class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context)
        {
        }

        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        private int _checkedId = NoId;

        /// <summary>
        /// Radio buttons without an id keep NoId in this stub, unlike Android, where RadioGroup
        /// gives each such child a generated id; so while nothing is checked, checking one of them
        /// changes nothing and raises no event.
        /// </summary>
        public override void AddView(View child, int index, LayoutParams layoutParams)
        {
            base.AddView(child, index, layoutParams);
            if (child is RadioButton radio)
            {
                radio.CheckedChange += (sender, e) => { if (e.IsChecked) Check(radio.Id); };
                if (radio.Checked)
                    Check(radio.Id);
            }
        }

        public void Check(int id)
        {
            if (id == _checkedId)
                return;
            _checkedId = id;
            for (var i = 0; i < ChildCount; i++)
            {
                if (GetChildAt(i) is RadioButton radio)
                    radio.Checked = radio.Id == id;
            }
            CheckedChange?.Invoke(this, new CheckedChangeEventArgs(this, id));
        }

        public partial class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(RadioGroup group, int checkedId)
            {
                Group = group;
                CheckedId = checkedId;
            }

            public RadioGroup Group { get; }

            public int CheckedId { get; }
        }
    }

    public partial class CheckedTextView : TextView
    {
        public CheckedTextView(Context context) : base(context)
        {
        }

        public CheckedTextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Checked = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "checked") == "true";
        }

        public bool Checked { get; set; }
    }
}
