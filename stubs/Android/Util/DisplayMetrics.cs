// Stand-in for Android's Android.Util.DisplayMetrics, TypedValue and ComplexUnitType: the screen of the host's phone or tablet profile.
namespace Android.Util
{
    public partial class DisplayMetrics
    {
        public float Density { get; set; }
        public int WidthPixels { get; set; }
        public int HeightPixels { get; set; }
        public float Xdpi { get; set; }
        public float Ydpi { get; set; }

        // A 6.1 inch phone or a 9.4 inch tablet, as AppInfo.IsTabletDevice measures them.
        internal static DisplayMetrics For(bool tablet)
        {
            return tablet
                ? new DisplayMetrics { Density = 2f, WidthPixels = 2560, HeightPixels = 1600, Xdpi = 320, Ydpi = 320 }
                : new DisplayMetrics { Density = 2.625f, WidthPixels = 1080, HeightPixels = 2340, Xdpi = 420, Ydpi = 420 };
        }
    }

    public enum ComplexUnitType
    {
        Dip = 1,
        Sp = 2
    }

    public partial class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            return value * metrics.Density;
        }
    }
}
