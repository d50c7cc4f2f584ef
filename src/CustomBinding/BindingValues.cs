using Android.Graphics;
using Android.Graphics.Drawables;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace Zenvinex.Mobile.Fusion.Android.CustomBinding
{
    /// <summary>Values shared by the custom target bindings: colours read from bound values, and the state backgrounds.</summary>
    internal static class BindingValues
    {
        public static readonly Color Primary = Color.Parse("#FF1565C0");
        public static readonly Color Disabled = Color.Parse("#FFBDBDBD");
        public static readonly Color ReadOnly = Color.Parse("#FFE0E0E0");
        public static readonly Color Focused = Color.Parse("#FFE3F2FD");
        public static readonly Color Normal = Color.Transparent;

        /// <summary>An Android colour, a System.Drawing colour, "#RRGGBB"/"#AARRGGBB" text or an ARGB int; null if none.</summary>
        public static Color? ToColor(object value)
        {
            switch (value)
            {
                case Color color: return color;
                case System.Drawing.Color color: return MvxAndroidColor.ToAndroidColor(color);
                case string text when text.StartsWith("#"): return Color.Parse(text);
                case int argb: return new Color(argb);
                case long argb: return new Color(unchecked((int)argb));
                default: return null;
            }
        }

        public static Drawable Background(Color color) => new ColorDrawable(color);
    }
}
