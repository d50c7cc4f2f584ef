/*
 * Picks each row's layout from a map of item runtime type to layout id. A recycled row is reused
 * only when it came from the same layout, and an item of an unmapped type throws.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>A bound list adapter whose row layout is chosen by each item's runtime type.</summary>
    public class PolymorphicListAdapter : MvxAdapter
    {
        private readonly Context _context;
        private readonly Dictionary<Type, int> _templates;

        private PolymorphicListAdapter(Context context, Dictionary<Type, int> templates) : base(context)
        {
            _context = context;
            _templates = templates;
        }

        /// <summary>
        /// Instances are made only through this factory, because the constructor is private.
        /// </summary>
        public static PolymorphicListAdapter Create(Context context, IMvxBindingContext bindingContext, Dictionary<Type, int> templates)
            => new PolymorphicListAdapter(context, templates);

        protected override bool HasTemplates => true;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var item = GetRawItem(position);
            // The lookup is on the exact runtime type, so a subclass of a mapped type has no entry
            // and throws.
            if (!_templates.TryGetValue(item.GetType(), out var templateId))
                throw new InvalidOperationException("No row layout for " + item.GetType().Name);
            // A recycled row is rebound only when its layout matches. Otherwise it is dropped, so
            // a row never shows an item of another layout.
            if (convertView is MvxListItemView row && row.TemplateId == templateId)
            {
                row.DataContext = item;
                return row;
            }
            // A new row is built from the item's layout and bound to the item.
            return new MvxListItemView(_context, templateId, item);
        }
    }
}
