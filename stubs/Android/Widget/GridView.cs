// Stand-in for Android's Android.Widget.GridView: an adapter view whose cells (one child each) the host prints and clicks like list rows.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
    public partial class GridView : AbsListView
    {
        public GridView(Context context) : base(context)
        {
        }

        public GridView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
