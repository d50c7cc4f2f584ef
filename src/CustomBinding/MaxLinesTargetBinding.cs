/*
 * Binds an integer to a text view's maximum line count.
 */
using System;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"MaxLinesTargetBinding": the text view's MaxLines; zero or less means no limit.</summary>
    public class MaxLinesTargetBinding : MvxAndroidTargetBinding
    {
        public MaxLinesTargetBinding(TextView textView) : base(textView)
        {
        }

        public override Type TargetValueType => typeof(int);

        protected override void SetValueImpl(object target, object value)
        {
            // 3 allows at most three lines; 0 or -1 becomes int.MaxValue, which in effect lifts
            // the limit.
            var lines = (int)value;
            ((TextView)target).SetMaxLines(lines > 0 ? lines : int.MaxValue);
        }
    }
}
