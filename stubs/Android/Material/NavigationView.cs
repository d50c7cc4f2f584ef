// Stand-in for Material's Google.Android.Material.Navigation.NavigationView: the drawer panel; its content comes from the layout.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Navigation
{
    public partial class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // Nothing is drawn, so there is nothing to redraw.
        public void Invalidate()
        {
        }
    }
}
