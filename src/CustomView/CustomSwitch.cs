using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;

namespace Zenvinex.Mobile.Fusion.Android.CustomView
{
    /// <summary>
    /// A Switch in the app's font (Montserrat, as CustomCheckbox). Its Clickable state is bound through
    /// ClickableBinding ("Clickable" in Setup).
    /// </summary>
    public class CustomSwitch : Switch
    {
        public CustomSwitch(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs)
        {
            SetCustomFont();
        }

        public CustomSwitch(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetCustomFont();
        }

        public CustomSwitch(Context context) : base(context)
        {
            SetCustomFont();
        }

        /// <summary>Without the font asset the platform typeface stays.</summary>
        public void SetCustomFont()
        {
            Typeface typeface;

            try
            {
                typeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/Montserrat-Regular.otf");
            }
            catch (Exception)
            {
                return;
            }

            if (typeface == null) return;

            SetTypeface(typeface, Typeface?.Style ?? TypefaceStyle.Normal);
        }
    }
}
