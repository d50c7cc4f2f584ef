// Stand-in for Material's Google.Android.Material.Tabs.TabLayout: one tab per page of a ViewPager (a strip of tab views, each with its title), the current page's tab checked; picking a tab turns the pager.
using Android.Content;
using Android.Util;
using Android.Widget;
using AndroidX.ViewPager.Widget;

namespace Google.Android.Material.Tabs
{
    public partial class TabLayout : FrameLayout
    {
        private readonly LinearLayout _strip;
        private ViewPager _viewPager;

        public TabLayout(Context context) : base(context)
        {
            _strip = AddStrip(context);
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            _strip = AddStrip(context);
        }

        // Makes a tab for each page of the pager's adapter, titled by the adapter, and follows the pager.
        public void SetupWithViewPager(ViewPager viewPager)
        {
            if (_viewPager != null)
                _viewPager.PageSelected -= MarkSelected;
            _viewPager = viewPager;
            _strip.RemoveAllViews();
            var adapter = viewPager?.Adapter;
            for (var position = 0; position < (adapter?.Count ?? 0); position++)
            {
                var tab = new LinearLayout(Context);
                tab.AddView(new TabTextView(Context) { Text = adapter.GetPageTitle(position) ?? "" });
                var page = position;
                tab.Click += (sender, e) => viewPager.CurrentItem = page;
                _strip.AddView(tab);
            }
            if (viewPager != null)
            {
                viewPager.PageSelected += MarkSelected;
                MarkSelected(viewPager.CurrentItem);
            }
        }

        // The user taps tab N (the host's `tab N`); false when there is no such tab.
        internal bool SelectTab(int position)
        {
            var tab = _strip.GetChildAt(position);
            return tab != null && tab.PerformClick();
        }

        private LinearLayout AddStrip(Context context)
        {
            var strip = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            AddView(strip);
            return strip;
        }

        private void MarkSelected(int position)
        {
            for (var i = 0; i < _strip.ChildCount; i++)
                ((TabTextView)((LinearLayout)_strip.GetChildAt(i)).GetChildAt(0)).Checked = i == position;
        }

        // A tab's title; the selected tab's is checked.
        public partial class TabTextView : CheckedTextView
        {
            public TabTextView(Context context) : base(context)
            {
            }
        }
    }
}
