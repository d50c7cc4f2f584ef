// Stand-in for AndroidX's ViewPager and PagerAdapter: the adapter's pages around the current one are made (their views become the pager's children) and only the current page is shown.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;

namespace AndroidX.ViewPager.Widget
{
    public partial class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> _pages = new Dictionary<int, Java.Lang.Object>();
        private PagerAdapter _adapter;
        private int _currentItem;
        private int _offscreenPageLimit = 1;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // The tab layout set up with this pager follows the current page.
        internal event Action<int> PageSelected;

        public bool SaveFromParentEnabled { get; set; } = true;

        // A new adapter replaces every page of the old one and starts at its first page.
        public PagerAdapter Adapter
        {
            get => _adapter;
            set
            {
                if (_adapter != null)
                {
                    _adapter.StartUpdate(this);
                    foreach (var page in _pages)
                        _adapter.DestroyItem(this, page.Key, page.Value);
                    _adapter.FinishUpdate(this);
                }
                // Child views left by DestroyItem stay attached here, whereas AndroidX also
                // removes every non-decor child view when the adapter changes.
                _pages.Clear();
                _adapter = value;
                _currentItem = 0;
                Populate();
            }
        }

        public int CurrentItem
        {
            get => _currentItem;
            set
            {
                // An out-of-range value is ignored here, whereas AndroidX clamps it to the first
                // or last page and moves there.
                if (_adapter == null || value < 0 || value >= _adapter.Count || value == _currentItem)
                    return;
                _currentItem = value;
                Populate();
                PageSelected?.Invoke(value);
            }
        }

        public int OffscreenPageLimit
        {
            get => _offscreenPageLimit;
            set
            {
                _offscreenPageLimit = Math.Max(1, value);
                Populate();
            }
        }

        public override void AddView(View child, int index, LayoutParams layoutParams)
        {
            base.AddView(child, index, layoutParams);
            ShowCurrentPage();
        }

        // Makes the pages within OffscreenPageLimit of the current one and destroys the others.
        private void Populate()
        {
            if (_adapter == null)
                return;
            _adapter.StartUpdate(this);
            foreach (var page in _pages.Where(p => Math.Abs(p.Key - _currentItem) > _offscreenPageLimit).ToList())
            {
                _adapter.DestroyItem(this, page.Key, page.Value);
                _pages.Remove(page.Key);
            }
            for (var position = Math.Max(0, _currentItem - _offscreenPageLimit); position <= Math.Min(_adapter.Count - 1, _currentItem + _offscreenPageLimit); position++)
            {
                if (!_pages.ContainsKey(position))
                    _pages[position] = _adapter.InstantiateItem(this, position);
            }
            _adapter.FinishUpdate(this);
            ShowCurrentPage();
        }

        private void ShowCurrentPage()
        {
            if (_adapter == null)
                return;
            _pages.TryGetValue(_currentItem, out var current);
            for (var i = 0; i < ChildCount; i++)
            {
                var child = GetChildAt(i);
                // Every page but the current one is set Gone here, whereas AndroidX keeps the
                // nearby pages laid out beside it, off screen.
                child.Visibility = current != null && _adapter.IsViewFromObject(child, current) ? ViewStates.Visible : ViewStates.Gone;
            }
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual string GetPageTitle(int position) => null;

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);
    }
}
