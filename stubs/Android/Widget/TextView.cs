// Stand-in for Android's Android.Widget.TextView, EditText and Button: hold their text and raise TextChanged when it changes.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class TextView : View
    {
        private string _text = "";

        public TextView(Context context) : base(context)
        {
        }

        public TextView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var table = context.Resources.Table;
            _text = table.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "text")) ?? "";
            Hint = table.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "hint"));
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;

        // Setting a different text raises TextChanged and AfterTextChanged, as a TextWatcher sees it.
        public string Text
        {
            get => _text;
            set
            {
                var old = _text;
                _text = value ?? "";
                // Setting the same text raises nothing in this stub, unlike Android, where setText
                // notifies text watchers even when the text is unchanged.
                if (old == _text)
                    return;
                TextChanged?.Invoke(this, new TextChangedEventArgs(_text, 0, old.Length, _text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs());
            }
        }

        public string Hint { get; set; }

        public GravityFlags Gravity { get; set; }

        public float TextSize { get; set; } = 14;

        public Typeface Typeface { get; set; }

        public int MaxLines { get; private set; } = int.MaxValue;

        // Left, top, right and bottom drawables; kept, not drawn.
        public Drawable[] CompoundDrawables { get; private set; } = new Drawable[4];

        public void SetMaxLines(int maxLines) => MaxLines = maxLines;

        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom)
        {
            CompoundDrawables = new[] { left, top, right, bottom };
        }

        public void SetTypeface(Typeface typeface, TypefaceStyle style) => Typeface = Typeface.Create(typeface, style);

        // Sizes are kept as LayoutParameters; nothing is measured.
        public void SetWidth(int pixels) => Size().Width = pixels;

        public void SetHeight(int pixels) => Size().Height = pixels;

        private ViewGroup.LayoutParams Size()
        {
            // Android's setWidth and setHeight fix the view's minimum and maximum size and leave
            // its layout params alone; here they create WrapContent params when there are none and
            // write the size into them.
            return LayoutParameters ??= new ViewGroup.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
        }
    }

    public partial class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public EditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }

        public Button(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
