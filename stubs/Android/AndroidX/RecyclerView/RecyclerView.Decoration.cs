// Stand-in for AndroidX's RecyclerView item decorations: the divider between rows (drawing is not done here).
using Android.Content;
using Android.Graphics.Drawables;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        private readonly System.Collections.Generic.List<ItemDecoration> _decorations = new System.Collections.Generic.List<ItemDecoration>();

        public void AddItemDecoration(ItemDecoration decoration) => _decorations.Add(decoration);

        public abstract partial class ItemDecoration : Java.Lang.Object
        {
        }
    }

    public partial class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        /// <summary>
        /// The context is ignored, so Drawable stays null until set, whereas AndroidX loads the
        /// theme's list divider from it.
        /// </summary>
        public DividerItemDecoration(Context context, int orientation)
        {
            Orientation = orientation;
        }

        public int Orientation { get; }

        public Drawable Drawable { get; set; }
    }

    public partial class LinearLayoutManager
    {
        public const int Vertical = 1;
    }
}
