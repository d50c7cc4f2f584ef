// Stand-in for Android's ImageView.SetImageResource: the drawable resource shown is kept; no pixels are drawn.
namespace Android.Widget
{
    public partial class ImageView
    {
        public int ImageResource { get; private set; }

        public void SetImageResource(int resId) => ImageResource = resId;
    }
}
