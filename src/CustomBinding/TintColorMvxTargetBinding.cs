using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"TintColor": tints the image with the bound colour (see BindingValues.ToColor); no colour leaves it as it is.</summary>
    public class TintColorMvxTargetBinding : MvxAndroidTargetBinding
    {
        public TintColorMvxTargetBinding(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetValueType => typeof(object);

        protected override void SetValueImpl(object target, object value)
        {
            var color = BindingValues.ToColor(value);
            if (color.HasValue)
                ((ImageView)target).SetColorFilter(color.Value);
        }
    }
}
