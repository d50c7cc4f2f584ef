// Stand-in for Android's Android.Widget.PopupWindow and ImageButton: the popup shows its content in a window over the activity (the host prints and taps it; `back` closes a focusable one).
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class PopupWindow : Java.Lang.Object
    {
        private readonly View _contentView;
        private Dialog _window;

        public PopupWindow(View contentView, int width, int height)
        {
            _contentView = contentView;
        }

        public bool OutsideTouchable { get; set; }

        public bool Focusable { get; set; }

        public void SetBackgroundDrawable(Drawable background)
        {
        }

        public void ShowAsDropDown(View anchor, int xoff, int yoff)
        {
            if (_window == null)
            {
                _window = new Dialog(anchor.Context);
                _window.SetContentView(_contentView);
            }
            _window.SetCancelable(Focusable);
            _window.Show();
        }

        public void Dismiss() => _window?.Dismiss();
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
