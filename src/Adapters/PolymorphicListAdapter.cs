using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>A bound list whose rows take the layout mapped to each item's runtime type.</summary>
    public class PolymorphicListAdapter : MvxAdapter
    {
        private readonly Context _context;
        private readonly Dictionary<Type, int> _itemTypeToLayout;

        private PolymorphicListAdapter(Context context, Dictionary<Type, int> itemTypeToLayout) : base(context)
        {
            _context = context;
            _itemTypeToLayout = itemTypeToLayout;
        }

        public static PolymorphicListAdapter Create(Context context, IMvxBindingContext bindingContext, Dictionary<Type, int> itemTypeToLayout) =>
            new PolymorphicListAdapter(context, itemTypeToLayout);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetRawItem(position);
            var layout = _itemTypeToLayout[item.GetType()];
            if (convertView is MvxListItemView row && row.TemplateId == layout)
            {
                row.DataContext = item;
                return row;
            }
            return new MvxListItemView(_context, layout, item);
        }
    }
}
