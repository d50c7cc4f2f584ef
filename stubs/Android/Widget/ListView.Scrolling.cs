// Stand-in for ListView's selection and scrolling: no pixels are laid out, so a list is as tall as its rows and never scrolls.
namespace Android.Widget
{
    public partial class ListView
    {
        public int SelectedItemPosition { get; private set; } = -1;

        public void SetSelection(int position) => SelectedItemPosition = position;

        public bool CanScrollVertically(int direction) => false;

        public int FirstVisiblePosition => 0;

        public bool ScrollingCacheEnabled { get; set; }
    }
}
