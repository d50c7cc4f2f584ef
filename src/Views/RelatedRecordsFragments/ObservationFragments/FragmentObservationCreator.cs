/*
 * Shows the data capture page for a new observation, whose list holds one row per template field.
 * A polymorphic adapter picks each row's layout by the type of that row's field view model. It
 * looks the type up in the type-to-layout table held by this fragment.
 */
using Android.OS;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using MvvmCross.Platforms.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;
using System.Collections.Generic;
using System;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;

namespace Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObservationFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(ObservationCreatorViewModel))]
    public class FragmentObservationCreator : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.page_relatedrecordobservation_datacapture, null);
            // FindViewById returns null if the inflated layout lacks this id, and setting Adapter
            // on it would then throw.
            var list = view.FindViewById<MvxListView>(Resource.Id.observation_content);
            // The fragment's binding context is cast to the Android binding context interface that
            // PolymorphicListAdapter.Create takes.
            list.Adapter = PolymorphicListAdapter.Create(this.Activity, (IMvxAndroidBindingContext) this.BindingContext, _viewModelToLayoutMapping);
            return view;
        }
        /// <summary>
        /// Keys are view model types and values are layout resource ids. Keys must stay unique, or
        /// the initializer throws when the fragment is constructed. Values may repeat: item lists
        /// and related record lists share one layout.
        /// </summary>
        private readonly Dictionary<Type, int> _viewModelToLayoutMapping = new Dictionary<Type, int>
        {
            { typeof(DateTemplateFieldViewModel), Resource.Layout.control_relatedrecordobservation_date },
            { typeof(TitleFreeTextTemplateFieldViewModel), Resource.Layout.control_relatedrecordobservation_title_freetext },
            { typeof(TitleFixedOptionsTemplateFieldViewModel), Resource.Layout.control_relatedrecordobservation_title_fixedoptions},
            { typeof(PhotoTemplateFieldViewModel), Resource.Layout.control_relatedrecordobservation_photo },
            { typeof(TextTemplateFieldViewModel), Resource.Layout.control_relatedrecordobservation_text },
            { typeof(FixedOptionsTemplateFieldViewModel),Resource.Layout.control_relatedrecordobservation_fixedoptions },
            { typeof(ItemListTemplateFieldViewModel),Resource.Layout.control_relatedrecordobservation_itemlist },
            { typeof(RelatedRecordListTemplateViewModel),Resource.Layout.control_relatedrecordobservation_itemlist }
        };
    }
}
