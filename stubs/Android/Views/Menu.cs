// Stand-in for Android's menus (IMenu / IMenuItem): titled items in the order added, each with an icon resource.
using System.Collections.Generic;

namespace Android.Views
{
    public partial interface IMenuItem
    {
        IMenuItem SetIcon(int iconRes);
        IMenuItem SetTitle(Java.Lang.ICharSequence title);
    }

    public partial interface IMenu
    {
        IMenuItem GetItem(int index);
    }

    internal class Menu : IMenu
    {
        public List<MenuItem> Items { get; } = new List<MenuItem>();

        public IMenuItem Add(string title)
        {
            var item = new MenuItem { TitleFormatted = title };
            Items.Add(item);
            return item;
        }

        public IMenuItem GetItem(int index) => Items[index];
    }

    internal class MenuItem : IMenuItem
    {
        public string TitleFormatted { get; set; }

        public int IconRes { get; private set; }

        public IMenuItem SetIcon(int iconRes)
        {
            IconRes = iconRes;
            return this;
        }

        public IMenuItem SetTitle(Java.Lang.ICharSequence title)
        {
            // Keeps only the plain text, dropping any SpannableString spans; Android keeps the
            // given CharSequence, spans included, as the title.
            TitleFormatted = title.ToString();
            return this;
        }
    }
}

namespace Java.Lang
{
    public partial interface ICharSequence
    {
    }
}
