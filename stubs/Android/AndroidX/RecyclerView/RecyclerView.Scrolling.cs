// Stand-in for AndroidX's RecyclerView layout managers and scroll listeners: nothing scrolls, so the first row is the first visible one.
using Android.Content;

namespace AndroidX.RecyclerView.Widget
{
    public partial class RecyclerView
    {
        private LayoutManager _layoutManager;

        public LayoutManager GetLayoutManager() => _layoutManager;

        public void SetLayoutManager(LayoutManager layout)
        {
            _layoutManager = layout;
            if (layout != null)
                layout.RecyclerView = this;
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView RecyclerView { get; set; }
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState)
            {
            }
        }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context)
        {
        }

        // -1 while the list is empty.
        public int FindFirstVisibleItemPosition() => RecyclerView?.ChildCount > 0 ? 0 : -1;
    }
}
