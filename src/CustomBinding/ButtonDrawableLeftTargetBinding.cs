/*
 * Binds a value to a button's left compound drawable, resolving resource ids against the button's
 * own context and clearing the other three sides.
 */
using System;
using Android.Graphics.Drawables;
using Android.Widget;
using AndroidX.Core.Content;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"DrawableLeft": the button's left compound drawable, from a drawable resource id or a Drawable; 0 or null removes it.</summary>
    public class ButtonDrawableLeftTargetBinding : MvxAndroidTargetBinding
    {
        public ButtonDrawableLeftTargetBinding(Button button) : base(button)
        {
        }

        public override Type TargetValueType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            var button = (Button)target;
            // A Drawable is used as given, and an int or long other than 0 is loaded as a resource
            // id (a long is cut to int). 0, null or any other type gives null, which removes the
            // left drawable.
            var drawable = value switch
            {
                Drawable given => given,
                int id when id != 0 => ContextCompat.GetDrawable(button.Context, id),
                long id when id != 0 => ContextCompat.GetDrawable(button.Context, (int)id),
                _ => null
            };
            button.SetCompoundDrawablesWithIntrinsicBounds(drawable, null, null, null);
        }
    }
}
