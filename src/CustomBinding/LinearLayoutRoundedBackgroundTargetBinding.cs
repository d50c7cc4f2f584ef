using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>
    /// "LinearLayoutRoundedBackground": the layout's rounded background in the bound colour, or for a bool the
    /// primary colour (true) or none (false). Corners are not drawn by the host, so only the colour is kept.
    /// </summary>
    public class LinearLayoutRoundedBackgroundTargetBinding : MvxAndroidTargetBinding
    {
        public LinearLayoutRoundedBackgroundTargetBinding(LinearLayout layout) : base(layout)
        {
        }

        public override Type TargetValueType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            var color = value is bool selected ? (selected ? BindingValues.Primary : BindingValues.Normal) : BindingValues.ToColor(value);
            if (color.HasValue)
                ((LinearLayout)target).Background = BindingValues.Background(color.Value);
        }
    }
}
