/*
 * Binds a file path to an image view by decoding the file into a bitmap each time the value
 * changes.
 */
using System;
using Android.Graphics;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"ImagePath": shows the picture file; no file shows none.</summary>
    public class ImagePathTargetBinding : MvxAndroidTargetBinding
    {
        public ImagePathTargetBinding(ImageView imageView) : base(imageView)
        {
        }

        public override Type TargetValueType => typeof(string);

        /// <summary>
        /// A missing or undecodable file gives a null bitmap, which clears the image.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((ImageView)target).SetImageBitmap(BitmapFactory.DecodeFile((string)value));
        }
    }
}
