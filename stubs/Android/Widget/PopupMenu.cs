// Stand-in for Android's PopupMenu (and the IMenu / IMenuItem it holds): titled items shown over an anchor view; the host's `menu TITLE` picks one.
using System;
using Android.Content;
using Android.Views;

namespace Android.Views
{
    public partial interface IMenuItem
    {
        string TitleFormatted { get; }
    }

    public partial interface IMenu
    {
        IMenuItem Add(string title);
    }
}

namespace Android.Widget
{
    public partial class PopupMenu
    {
        public PopupMenu(Context context, View anchor)
        {
        }

        public event EventHandler<MenuItemClickEventArgs> MenuItemClick;

        public IMenu Menu { get; } = new Views.Menu();

        public void Show() => Host.AndroidHost.Current.OpenPopup = this;

        /// <summary>Picks the item of that title; false when the menu has none.</summary>
        internal bool Pick(string title)
        {
            var item = ((Views.Menu)Menu).Items.Find(i => i.TitleFormatted == title);
            if (item != null)
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            return item != null;
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) => Item = item;

            public IMenuItem Item { get; }
        }
    }
}
