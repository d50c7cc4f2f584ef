/*
 * A checkbox that applies a font from the app's assets in every constructor, so instances inflated
 * from XML and instances created in code look the same. SetCustomFont keeps the view's current
 * style, such as bold or italic, when it swaps the face. If the font cannot be loaded, the default
 * font stays in place.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Widget;
using System;

namespace Zenvinex.Mobile.Fusion.Android.CustomView
{

    /// <summary>
    /// This gives the Java class name that XML layouts use to refer to this view.
    /// </summary>
    [global::Android.Runtime.Register("zenvinex.mobile.fusion.android.customView.customcheckbox")]
    public class CustomCheckbox : CheckBox
    {
        public CustomCheckbox(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            SetCustomFont();
        }

        public CustomCheckbox(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SetCustomFont();
        }

        public CustomCheckbox(Context context) : base(context)
        {
            SetCustomFont();
        }

        public void SetCustomFont()
        {
            Typeface typeface;

            try
            {
                // The font is loaded from the application context's assets, so the result does not
                // depend on the context passed to the constructor.
                typeface = Typeface.CreateFromAsset(Application.Context.Assets, "fonts/Montserrat-Regular.otf");
            }
            catch (Exception)
            {
                return;
                // Return if the font not found
            }

            if (typeface == null) return;

            // Uses Normal when the view has no typeface yet; otherwise the existing style carries
            // over to the new face.
            TypefaceStyle typefaceStyle = TypefaceStyle.Normal;
            if (Typeface != null)
                typefaceStyle = Typeface.Style;

            SetTypeface(typeface, typefaceStyle);

        }
    }
}
