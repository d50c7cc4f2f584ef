// Stand-in for MvvmCross's MvxListView and MvxAdapter: a list whose rows are its MvxItemTemplate layout (or its adapter's) bound to each item of ItemsSource; ItemClick runs a command with the item.
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.Views
{
    public partial class MvxListView : ListView
    {
        public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue(MvxAndroidBindingResource.ResAutoNamespace, "MvxItemTemplate");
            Adapter = new MvxAdapter(context) { ItemTemplateId = context.Resources.GetIdentifier(template, "layout", null) };
            base.ItemClick += (sender, e) =>
            {
                var item = ItemsAdapter.GetRawItem(e.Position);
                if (ItemClick != null && ItemClick.CanExecute(item))
                    ItemClick.Execute(item);
            };
        }

        public IEnumerable ItemsSource
        {
            get => ItemsAdapter.ItemsSource;
            set => ItemsAdapter.ItemsSource = value;
        }

        public new ICommand ItemClick { get; set; }

        /// <summary>A new bound adapter takes over the items (and the template, unless it has its own) of the one it replaces.</summary>
        public override IListAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                if (value is IMvxAdapter next && base.Adapter is IMvxAdapter previous)
                {
                    next.ItemsSource ??= previous.ItemsSource;
                    if (next.ItemTemplateId == 0)
                        next.ItemTemplateId = previous.ItemTemplateId;
                }
                base.Adapter = value;
            }
        }

        private MvxAdapter ItemsAdapter => (MvxAdapter)Adapter;
    }

    /// <summary>Rows follow the items (a collection that reports changes updates them); a row is reused for another item by rebinding it.</summary>
    public partial class MvxAdapter : BaseAdapter, IMvxAdapter
    {
        private readonly Context _context;
        private IEnumerable _itemsSource;

        public MvxAdapter(Context context)
        {
            _context = context;
        }

        public int ItemTemplateId { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (_itemsSource is INotifyCollectionChanged oldItems)
                    oldItems.CollectionChanged -= OnCollectionChanged;
                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newItems)
                    newItems.CollectionChanged += OnCollectionChanged;
                NotifyDataSetChanged();
            }
        }

        /// <summary>No rows until there is a layout to make them with (the list's adapter may be replaced by one that has its own).</summary>
        public override int Count => HasTemplates ? _itemsSource?.Cast<object>().Count() ?? 0 : 0;

        protected virtual bool HasTemplates => ItemTemplateId != 0;

        public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        // The items are managed objects: GetRawItem gives them.
        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            if (convertView is MvxListItemView row && row.TemplateId == ItemTemplateId)
            {
                row.DataContext = GetRawItem(position);
                return row;
            }
            return new MvxListItemView(_context, ItemTemplateId, GetRawItem(position));
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
    }

    /// <summary>A row: the item template inflated into it and bound to its item.</summary>
    public partial class MvxListItemView : FrameLayout, IMvxBindingContextOwner
    {
        public MvxListItemView(Context context, int templateId, object source) : base(context)
        {
            TemplateId = templateId;
            var bindingContext = new MvxAndroidBindingContext(context, source);
            BindingContext = bindingContext;
            bindingContext.BindingInflate(templateId, this, true);
        }

        public int TemplateId { get; }

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }
}
