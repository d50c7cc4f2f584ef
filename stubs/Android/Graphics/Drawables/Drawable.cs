// Stand-in for Android's Android.Graphics.Drawables.Drawable and ColorDrawable: plain values, nothing is drawn.
using Android.Graphics;

namespace Android.Graphics.Drawables
{
    public partial class Drawable
    {
    }

    public partial class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }
}
