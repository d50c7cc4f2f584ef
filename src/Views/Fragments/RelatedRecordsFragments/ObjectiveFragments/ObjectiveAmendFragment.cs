/*
 * Shows the objective amend form as a dialog with a list of template fields, each drawn with a
 * layout chosen by its view model type. The caller must pass the view model to SetParentViewModel;
 * that method closes the dialog once the view model reports DialogVisible as false. OnCloseDialog
 * is a second way to close it, without the reload broadcast. OnResume sizes the dialog window from
 * the screen size, giving tablets a proportional margin and phones a fixed one.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(ObjectiveAmendViewModel))]
    public class ObjectiveAmendFragment : MvxDialogFragment
    {
        /// <summary>
        /// Set only through SetParentViewModel, so both that handler and OnCloseDialog need
        /// SetParentViewModel to have been called first.
        /// </summary>
        private ObjectiveAmendViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_objective_amend, null);

            var listView = view.FindViewById<MvxListView>(Resource.Id.listview);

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
            listView.Adapter = PolymorphicListAdapter.Create(Activity, (IMvxAndroidBindingContext)BindingContext, templates);

            // A transparent window background lets the inflated layout's own shape show instead of
            // the platform dialog frame.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            return view;
        }

        public void SetParentViewModel(ObjectiveAmendViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            // When DialogVisible turns false, the handler dismisses the dialog, disposes the view
            // model and then asks it to broadcast a reload of related record data.
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "DialogVisible" && !_parentViewModel.DialogVisible)
                {
                    Dismiss();
                    _parentViewModel.Dispose();
                    _parentViewModel.BroadcastReloadNewRelatedRecordData();
                }
            };
        }

        /// <summary>
        /// Dismisses and disposes like the DialogVisible handler, but sends no reload broadcast.
        /// </summary>
        public void OnCloseDialog()
        {
            Dismiss();
            _parentViewModel.Dispose();
        }

        public override void OnResume()
        {
            base.OnResume();

            DisplayMetrics displayMetrics = Resources.DisplayMetrics;
            int height = displayMetrics.HeightPixels;
            int width = displayMetrics.WidthPixels;

            // On a tablet the margins are a tenth of the height and a seventh of the width: a 1400
            // by 2000 pixel screen gives 1400 - 200 = 1200 by 2000 - 200 = 1800. On phones 40 and
            // 60 pixels are subtracted instead. Integer division drops remainders.
            if (DeviceHelper.IsTabletIdiom)
            {
                int heightMargin = height / 10;
                int widthMargin = width / 7;

                height -= heightMargin;
                width -= widthMargin;
            }
            else
            {
                height -= 60;
                width -= 40;
            }

            Dialog?.Window?.SetLayout(width, height);
        }
    }
}
