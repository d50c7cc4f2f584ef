using Android.Content;
using Android.Util;
using Android.Widget;

namespace Zenvinex.Mobile.Fusion.Android.CustomView
{
    /// <summary>
    /// A Switch whose Clickable state is bound through ClickableBinding ("Clickable" in Setup).
    /// </summary>
    public class CustomSwitch : Switch
    {
        public CustomSwitch(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
        }

        public CustomSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public CustomSwitch(Context context) : base(context)
        {
        }
    }
}
