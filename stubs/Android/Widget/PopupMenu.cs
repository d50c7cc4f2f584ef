// Stand-in for Android's PopupMenu (and the IMenu / IMenuItem it holds): titled items shown over an anchor view; the host's `menu TITLE` picks one.
using System;
using System.Collections.Generic;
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

        public IMenu Menu { get; } = new ItemMenu();

        public void Show() => Host.AndroidHost.Current.OpenPopup = this;

        /// <summary>Picks the item of that title; false when the menu has none.</summary>
        internal bool Pick(string title)
        {
            var item = ((ItemMenu)Menu).Items.Find(i => i.TitleFormatted == title);
            if (item != null)
                MenuItemClick?.Invoke(this, new MenuItemClickEventArgs(item));
            return item != null;
        }

        public partial class MenuItemClickEventArgs : EventArgs
        {
            public MenuItemClickEventArgs(IMenuItem item) => Item = item;

            public IMenuItem Item { get; }
        }

        private class ItemMenu : IMenu
        {
            public List<MenuItem> Items { get; } = new List<MenuItem>();

            public IMenuItem Add(string title)
            {
                var item = new MenuItem(title);
                Items.Add(item);
                return item;
            }
        }

        private record MenuItem(string TitleFormatted) : IMenuItem;
    }
}
