// Stand-in for Android's adapter views (AdapterView, AbsListView, ListView) and adapters: the rows an adapter gives are kept as child views and rebuilt when its data changes.
using System;
using Android.Content;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public partial interface IListAdapter : IAdapter
    {
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        internal event EventHandler DataSetChanged;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        /// <summary>
        /// Subscribed adapter views rebuild all their rows inside this call, unlike Android, where
        /// the data set observer only requests a new layout.
        /// </summary>
        public virtual void NotifyDataSetChanged() => DataSetChanged?.Invoke(this, EventArgs.Empty);
    }

    public abstract partial class AdapterView : ViewGroup
    {
        private IAdapter _adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public int Count => _adapter?.Count ?? 0;

        private protected IAdapter CurrentAdapter
        {
            get => _adapter;
            set
            {
                if (_adapter is BaseAdapter oldAdapter)
                    oldAdapter.DataSetChanged -= OnDataSetChanged;
                _adapter = value;
                if (_adapter is BaseAdapter newAdapter)
                    newAdapter.DataSetChanged += OnDataSetChanged;
                FillRows();
            }
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            ItemClick?.Invoke(this, new ItemClickEventArgs(this, view, position, id));
            return ItemClick != null;
        }

        private void OnDataSetChanged(object sender, EventArgs e) => FillRows();

        // One child per row, each row view offered back to the adapter for reuse.
        private void FillRows()
        {
            var old = new View[ChildCount];
            for (var i = 0; i < old.Length; i++)
                old[i] = GetChildAt(i);
            RemoveAllViews();
            // Every position gets a child view at once, unlike Android's ListView, which makes
            // views only for the rows on screen and recycles them as it scrolls.
            for (var position = 0; position < Count; position++)
                AddView(_adapter.GetView(position, position < old.Length ? old[position] : null, this));
        }

        public partial class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }

            public View View { get; }

            public int Position { get; }

            public long Id { get; }
        }
    }

    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public virtual T Adapter
        {
            get => (T)CurrentAdapter;
            set => CurrentAdapter = value;
        }
    }

    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        public AbsListView(Context context) : base(context)
        {
        }

        public AbsListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class ListView : AbsListView
    {
        public ListView(Context context) : base(context)
        {
        }

        public ListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
