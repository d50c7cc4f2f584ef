/*
 * Shows the objective creator form as a dialog listing template fields, each drawn with a layout
 * chosen by its view model type. OnCreateView builds the list and keeps it in _listView. It also
 * wires an optional down arrow that jumps to the last row. SetParentViewModel adds two handlers on
 * the view model: one closes the dialog when DialogVisible turns false, the other reports back
 * whether the list can scroll when CheckScroll turns true. OnResume sizes the window from the
 * screen dimensions.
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
using Android.Widget;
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
    [MvxFragmentPresentation(ViewModelType = typeof(ObjectiveCreatorViewModel))]
    public class ObjectiveCreatorFragment : MvxDialogFragment
    {
        private ObjectiveCreatorViewModel _parentViewModel;
        /// <summary>
        /// Kept so the down arrow and the CheckScroll handler can reach the list; the CheckScroll
        /// handler needs OnCreateView to have run before it fires.
        /// </summary>
        private ListView _listView;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_objective_creator, null);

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

            _listView = listView;

            var navigateDown = view.FindViewById<ImageView>(Resource.Id.objective_creator_down);

            // The down arrow may be absent from the layout, so its handler is wired only when the
            // view is found.
            if (navigateDown != null)
            {
                navigateDown.Click += (o, e) =>
                {
                    // The count is read at click time, so rows added after creation are included;
                    // with 12 rows the selection jumps to index 11.
                    var count = listView.Adapter.Count;

                    _listView.SetSelection(count - 1);
                };
            }

            Dialog?.Window?.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            return view;
        }

        public void SetParentViewModel(ObjectiveCreatorViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            // Both handlers stay attached to the view model; closing goes through OnCloseDialog,
            // which dismisses and then disposes the view model.
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == "DialogVisible" && !_parentViewModel.DialogVisible)
                {
                    OnCloseDialog();
                }
            };
            
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                // Only a true CheckScroll is acted on. OnScrollChecked(true) is called only when
                // the list can scroll up or down; a list that fits on screen reports nothing.
                if (args.PropertyName == "CheckScroll" && _parentViewModel.CheckScroll)
                {
                    if (_listView.CanScrollVertically(1) || _listView.CanScrollVertically(-1)) //If the list view can scroll, tell the view model
                    {
                        _parentViewModel.OnScrollChecked(true);
                    }
                }
            };
        }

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

            // Tablets lose a seventh of each side: a 1400 by 2100 screen gives 1400 - 200 = 1200
            // by 2100 - 300 = 1800. Phones subtract a fixed 40 pixels from the width and 60 from
            // the height.
            if (DeviceHelper.IsTabletIdiom)
            {
                int heightMargin = height / 7;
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
