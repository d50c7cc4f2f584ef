// Stand-in for MvvmCross.UI and the Color/Visibility plug-ins' converters ("NativeColor", "Visibility", "InvertedVisibility").
using System;
using System.Collections;
using System.Globalization;
using MvvmCross.Converters;
using MvvmCross.UI;

namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Collapsed,
        Hidden
    }

    public partial interface IMvxNativeColor
    {
        object ToNative(System.Drawing.Color color);
    }

    public partial interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }
}

namespace MvvmCross.Plugin.Color
{
    /// <summary>System.Drawing.Color to the platform colour, through the registered IMvxNativeColor.</summary>
    public partial class MvxNativeColorValueConverter : MvxValueConverter<System.Drawing.Color, object>
    {
        protected override object Convert(System.Drawing.Color value, Type targetType, object parameter, CultureInfo culture)
            => Mvx.IoCProvider.Resolve<IMvxNativeColor>().ToNative(value);
    }
}

namespace MvvmCross.Plugin.Visibility
{
    /// <summary>Truthy values (true, non-null, non-zero, non-empty) are Visible, others Collapsed, through IMvxNativeVisibility.</summary>
    public partial class MvxVisibilityValueConverter : MvxValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Mvx.IoCProvider.Resolve<IMvxNativeVisibility>().ToNative(Visibility(value, parameter, false));

        protected static MvxVisibility Visibility(object value, object parameter, bool invert)
        {
            bool visible = value switch
            {
                null => false,
                bool flag => flag,
                string text => text.Length > 0,
                ICollection collection => collection.Count > 0,
                IConvertible number when value.GetType().IsPrimitive || value is decimal => System.Convert.ToDouble(number, CultureInfo.InvariantCulture) != 0,
                _ => true
            };
            if (invert) visible = !visible;
            var hide = parameter is bool hidden && hidden || "hide".Equals(parameter) ? MvxVisibility.Hidden : MvxVisibility.Collapsed;
            return visible ? MvxVisibility.Visible : hide;
        }
    }

    public partial class MvxInvertedVisibilityValueConverter : MvxVisibilityValueConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => Mvx.IoCProvider.Resolve<IMvxNativeVisibility>().ToNative(Visibility(value, parameter, true));
    }
}
