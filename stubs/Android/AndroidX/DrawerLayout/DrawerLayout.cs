// Stand-in for AndroidX's DrawerLayout: its first child is the content, every later child a drawer, shown only while open.
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.DrawerLayout.Widget
{
    public partial class DrawerLayout : ViewGroup
    {
        public DrawerLayout(Context context) : base(context)
        {
        }

        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public override void AddView(View child, int index, LayoutParams layoutParams)
        {
            base.AddView(child, index, layoutParams);
            if (ChildCount > 1 && GetChildAt(0) != child)
                child.Visibility = ViewStates.Gone;
        }

        public void OpenDrawer(View drawerView)
        {
            // A view that is not a drawer is ignored here, unlike AndroidX, which throws that it
            // is not a sliding drawer.
            if (drawerView.Parent == this && GetChildAt(0) != drawerView)
                drawerView.Visibility = ViewStates.Visible;
        }

        public void CloseDrawers()
        {
            for (var i = 1; i < ChildCount; i++)
                GetChildAt(i).Visibility = ViewStates.Gone;
        }
    }
}
