/*
 * Binds a bool to any view's background: true sets a new ColorDrawable in BindingValues' focused
 * colour, false one in its transparent normal colour.
 */
using System;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"BackgroundWithFocus" (any view): true gives the focused list-item background, false the plain one.</summary>
    public class BackgroundListItemFocusBinding : MvxAndroidTargetBinding
    {
        public BackgroundListItemFocusBinding(View view) : base(view)
        {
        }

        public override Type TargetValueType => typeof(bool);

        /// <summary>
        /// A null or non-bool value throws at the unboxing cast.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((View)target).Background = BindingValues.Background((bool)value ? BindingValues.Focused : BindingValues.Normal);
        }
    }
}
