/*
 * Shows an audit as a list of template fields, each drawn with a layout picked by its view model
 * type. The presentation attribute makes MvvmCross show this fragment for AuditViewModel.
 * OnCreateView inflates the bound layout and builds the type-to-layout table. It then gives the
 * table and the fragment's binding context to PolymorphicListAdapter for the list view.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using System;
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(AuditViewModel))]
    public class FragmentAudit : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_audit, null);

            // Keys are item view model types and values are layout resource ids, and
            // ItemListTemplateFieldViewModel and RelatedRecordListTemplateViewModel share one
            // layout. The objective amend and creator fragments build the same table, so a new
            // field type has to be added in each.
            var templates = new Dictionary<Type, int>()
            {
                {typeof(DateTemplateFieldViewModel), Resource.Layout.list_template_date_with_photo_item},
                {typeof(TitleFreeTextTemplateFieldViewModel), Resource.Layout.list_template_title_text_with_photo_item},
                {typeof(TitleFixedOptionsTemplateFieldViewModel), Resource.Layout.list_template_title_fixed_options_with_photo_item},
                {typeof(PhotoTemplateFieldViewModel), Resource.Layout.list_template_photo_dialog},
                {typeof(TextTemplateFieldViewModel), Resource.Layout.list_template_text_with_photo_item},
                {typeof(FixedOptionsTemplateFieldViewModel), Resource.Layout.list_template_fixed_options_with_photo_item},
                {typeof(ItemListTemplateFieldViewModel), Resource.Layout.list_template_item_list_dialog},
                {typeof(RelatedRecordListTemplateViewModel), Resource.Layout.list_template_item_list_dialog}
            };
            
            var listView = view.FindViewById<MvxListView>(Resource.Id.radioGroupListView);
            // The cast needs BindingContext to be an Android binding context, which the adapter
            // uses to bind each row.
            listView.Adapter = PolymorphicListAdapter.Create(Activity, (IMvxAndroidBindingContext)BindingContext, templates);

            return view;
        }
    }
}
