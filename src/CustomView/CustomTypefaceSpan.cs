using Android.Graphics;
using Android.Text.Style;

namespace Zenvinex.Mobile.Fusion.Android.CustomView
{
    /// <summary>Draws its text in the given typeface (the drawer titles); the text itself is left as it is.</summary>
    public class CustomTypefaceSpan : MetricAffectingSpan
    {
        public CustomTypefaceSpan(string family, Typeface typeface)
        {
            Family = family;
            Typeface = typeface;
        }

        public string Family { get; }

        public Typeface Typeface { get; }
    }
}
