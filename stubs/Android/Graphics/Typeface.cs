// Stand-in for Android's Android.Graphics.Typeface: a named font and style; glyphs are not drawn.
using Android.Content.Res;

namespace Android.Graphics
{
    public partial class Typeface : Java.Lang.Object
    {
        private Typeface(string path, TypefaceStyle style)
        {
            Path = path;
            Style = style;
        }

        public string Path { get; }

        public TypefaceStyle Style { get; }

        /// <summary>
        /// This never fails, unlike Android, which throws when the font asset cannot be found.
        /// </summary>
        public static Typeface CreateFromAsset(AssetManager assets, string path) => new Typeface(path, TypefaceStyle.Normal);

        internal static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Path, style);
    }

    public enum TypefaceStyle
    {
        Normal = 0,
        Bold = 1,
        Italic = 2,
        BoldItalic = 3
    }
}
