/*
 * Sets a MaterialCardView's stroke width from the bound value: a bool picks a fixed width or none,
 * null clears it, and anything else is converted to int pixels.
 */
using System;
using Google.Android.Material.Card;
using MvvmCross.Platforms.Android.Binding.Target;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>"MaterialCardViewStrokeWidth": the card's stroke width in pixels, or for a bool a selected stroke (true) or none.</summary>
    public class MaterialCardViewStrokeWidthBinding : MvxAndroidTargetBinding
    {
        private const int SelectedStrokeWidth = 4;

        public MaterialCardViewStrokeWidthBinding(MaterialCardView cardView) : base(cardView)
        {
        }

        public override Type TargetValueType => typeof(object);

        /// <summary>
        /// For example, true gives 4, false or null gives 0, and "3" gives 3; a non-numeric string
        /// throws FormatException.
        /// </summary>
        protected override void SetValueImpl(object target, object value)
        {
            ((MaterialCardView)target).StrokeWidth = value switch
            {
                bool selected => selected ? SelectedStrokeWidth : 0,
                null => 0,
                _ => Convert.ToInt32(value)
            };
        }
    }
}
