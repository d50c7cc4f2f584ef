/*
 * Converts a bound boolean into an Android view state for MvvmCross bindings. True makes the view
 * Visible, and false makes it Gone, which also removes it from layout.
 */
using MvvmCross.Converters;
using System;
using System.Globalization;
using Android.Views;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class BooleanToVisibiltyValueConverter : MvxValueConverter<bool, ViewStates>
    {
        protected override ViewStates Convert(bool value, Type targetType, object parameter, CultureInfo culture)
        {
            return value ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
