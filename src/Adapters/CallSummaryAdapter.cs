using System;
using System.Collections.Generic;
using Android.Content;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Zenvinex.Mobile.Fusion.Android.Adapters
{
    /// <summary>The call summary's list adapter: a row layout by each row's type.</summary>
    public static class CallSummaryAdapter
    {
        public static IMvxAdapter Create(Context context, IMvxAndroidBindingContext bindingContext, Dictionary<Type, int> templates) =>
            PolymorphicListAdapter.Create(context, bindingContext, templates);
    }
}
