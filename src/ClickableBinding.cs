/*
 * Binds a boolean to the Clickable property of a CustomSwitch, which Setup registers under the
 * binding name Clickable. The binding defaults to two-way.
 */
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.CustomView;
using MvvmCross.Binding;
using MvvmCross.Platforms.Android.Binding.Target;
using System;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class ClickableBinding : MvxAndroidTargetBinding
    {
        /// <summary>
        /// Hides the base Control and casts Target to Switch; the cast throws if the target is not
        /// a Switch.
        /// </summary>
        protected new Switch Control => (Switch)Target;

        public ClickableBinding(CustomSwitch control) : base(control)
        {
        }

        public override MvxBindingMode DefaultMode
        {
            get { return MvxBindingMode.TwoWay; }
        }

        protected override void SetValueImpl(object target, object value)
        {
            CustomSwitch switchClickable = (CustomSwitch)target;

            // Null and non-bool values are ignored, so the switch keeps its current clickability.
            if (switchClickable != null && value is bool)
            {
                switchClickable.Clickable = (bool)value;
            }
        }

        public override Type TargetValueType => typeof(bool);
    }
}
