// Stand-in for MvvmCross's MvxListView and MvxAdapter: a list whose rows are its MvxItemTemplate layout bound to each item of ItemsSource; ItemClick runs a command with the item.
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
                var item = ItemsSource?.Cast<object>().ElementAtOrDefault(e.Position);
                if (ItemClick != null && ItemClick.CanExecute(item))
                    ItemClick.Execute(item);
            };
        }

        public IEnumerable ItemsSource
        {
            get => (Adapter as IMvxAdapter)?.ItemsSource;
            set => ((IMvxAdapter)Adapter).ItemsSource = value;
        }

        /// <summary>A new adapter takes over the items of the one before.</summary>
        public override IListAdapter Adapter
        {
            get => base.Adapter;
            set
            {
                var items = ItemsSource;
                base.Adapter = value;
                if (items != null && value is IMvxAdapter adapter)
                    adapter.ItemsSource = items;
            }
        }

        public new ICommand ItemClick { get; set; }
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

        public override int Count => _itemsSource?.Cast<object>().Count() ?? 0;

        public object GetRawItem(int position) => _itemsSource?.Cast<object>().ElementAtOrDefault(position);

        // The items are managed objects: GetRawItem gives them.
        public override Java.Lang.Object GetItem(int position) => null;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // A list without an item template shows blank rows until the view sets its own adapter.
            if (ItemTemplateId == 0)
                return new View(_context);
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
