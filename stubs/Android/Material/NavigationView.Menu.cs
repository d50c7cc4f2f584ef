// Stand-in for NavigationView's menu: the drawer's items, built in code; the host's `menu TITLE` picks one while the drawer is open.
using Android.Views;

namespace Google.Android.Material.Navigation
{
    public partial class NavigationView
    {
        private IOnNavigationItemSelectedListener _listener;

        public IMenu Menu { get; } = new global::Android.Views.Menu();

        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => _listener = listener;

        /// <summary>Picks the item of that title; false when the menu has none.</summary>
        internal bool Pick(string title)
        {
            var item = ((global::Android.Views.Menu)Menu).Items.Find(i => i.TitleFormatted == title);
            if (item != null)
                _listener?.OnNavigationItemSelected(item);
            return item != null;
        }

        public partial interface IOnNavigationItemSelectedListener
        {
            bool OnNavigationItemSelected(IMenuItem menuItem);
        }
    }
}
