using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"CustomButtonDrawable": the button's background for its state, primary when true and disabled-grey when false.</summary>
    public class CustomButtonDrawableTargetBinding : MvxAndroidTargetBinding
    {
        public CustomButtonDrawableTargetBinding(Button button) : base(button)
        {
        }

        public override Type TargetValueType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            ((Button)target).Background = BindingValues.Background((bool)value ? BindingValues.Primary : BindingValues.Disabled);
        }
    }
}
