/*
 * Binds a read-only flag to a button's background, choosing between two backgrounds that
 * BindingValues supplies.
 */
using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"CustomReadOnlyButtonDrawable": true (read-only) gives the read-only background, false the primary one.</summary>
    public class CustomReadOnlyButtonDrawableTargetBinding : MvxAndroidTargetBinding
    {
        public CustomReadOnlyButtonDrawableTargetBinding(Button button) : base(button)
        {
        }

        public override Type TargetValueType => typeof(bool);

        /// <summary>
        /// The value is unboxed straight to bool, so a null value throws instead of picking a
        /// background.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((Button)target).Background = BindingValues.Background((bool)value ? BindingValues.ReadOnly : BindingValues.Primary);
        }
    }
}
