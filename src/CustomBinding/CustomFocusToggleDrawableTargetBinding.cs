using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"CustomLinearLayoutDrawable": the layout's background by focus, the focused one when true, the plain one when false.</summary>
    public class CustomFocusToggleDrawableTargetBinding : MvxAndroidTargetBinding
    {
        public CustomFocusToggleDrawableTargetBinding(LinearLayout layout) : base(layout)
        {
        }

        public override Type TargetValueType => typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            ((LinearLayout)target).Background = BindingValues.Background((bool)value ? BindingValues.Focused : BindingValues.Normal);
        }
    }
}
