// Stand-in for Android's Android.Graphics.Color: an ARGB colour value.
namespace Android.Graphics
{
    public partial struct Color
    {
        private readonly int _argb;

        public Color(int argb)
        {
            _argb = argb;
        }

        public int ToArgb() => _argb;

        public static Color Transparent => new Color(0);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));

        // Accepts "#RRGGBB" and "#AARRGGBB".
        public static Color Parse(string colorString)
        {
            // Unlike Android's parseColor, colour names such as "red" are refused here, and odd
            // hex lengths don't throw.
            var hex = colorString.TrimStart('#');
            var value = System.Convert.ToUInt32(hex, 16);
            if (hex.Length == 6)
                value |= 0xFF000000;
            return new Color(unchecked((int)value));
        }
    }
}
