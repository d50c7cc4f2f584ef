/*
 * Shows a dialog for amending a contact, listing its template fields with a row layout per field
 * type, and closes itself when the parent view model's DialogVisible turns false.
 * SetParentViewModel must supply that view model before OnCloseDialog or the visibility handler
 * can run. On a false DialogVisible the handler dismisses the dialog, disposes the view model and
 * broadcasts a related-record reload, in that order. OnResume resizes the window from the current
 * display metrics every time the fragment resumes.
 */
using System.Collections.Generic;
using Android.App;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates.Contact;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(ContactAmendViewModel))]
	public class FragmentContactAmend : MvxDialogFragment
	{
		/// <summary>
		/// Set only by SetParentViewModel and used by the close paths.
		/// </summary>
		ContactAmendViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.fragment_contact_amend, null);

			MvxListView listView = view.FindViewById<MvxListView>(Resource.Id.fragment_contact_amend_template_field_list);
			// Maps each template field view-model type to the row layout handed to
			// PolymorphicListAdapter.Create; ItemListTemplateFieldViewModel and
			// RelatedRecordListTemplateViewModel share list_item_main_item_list.
			listView.Adapter = PolymorphicListAdapter.Create(Activity, (IMvxAndroidBindingContext)BindingContext, new Dictionary<System.Type, int>
			{
				{ typeof(DateTemplateFieldViewModel), Resource.Layout.list_item_main_date },
				{ typeof(TitleFreeTextTemplateFieldViewModel), Resource.Layout.list_item_main_free_text_title },
				{ typeof (TitleFixedOptionsTemplateFieldViewModel), Resource.Layout.list_item_main_product_title},
				{ typeof(PhotoTemplateFieldViewModel),Resource.Layout.list_item_main_photo },
				{ typeof(TextTemplateFieldViewModel), Resource.Layout.list_item_main_free_text_response },
				{ typeof(FixedOptionsTemplateFieldViewModel), Resource.Layout.list_item_main_free_list_response },
				{ typeof(ItemListTemplateFieldViewModel), Resource.Layout.list_item_main_item_list },
				{ typeof(RelatedRecordListTemplateViewModel), Resource.Layout.list_item_main_item_list },
				{ typeof(CompositeDualTextTemplateFieldViewModel), Resource.Layout.list_item_main_composite_dual_text_field_main }

			});

			return view;
        }

		public void SetParentViewModel(ContactAmendViewModel parentViewModel)
		{
			_parentViewModel = parentViewModel;

			// Each call adds one more handler to the view model's PropertyChanged.
			_parentViewModel.PropertyChanged += (sender, args) =>
			{
                // Other property changes are ignored, and a change of DialogVisible to true does
                // nothing.
                if (args.PropertyName != nameof(_parentViewModel.DialogVisible))
                {
                    return;
                }

                // Unlike OnCloseDialog, this path also broadcasts the reload after dismissing and
                // disposing.
                if (!_parentViewModel.DialogVisible)
                {
                   this.Dismiss();
                   _parentViewModel.Dispose();
                   _parentViewModel.BroadcastReloadNewRelatedRecordData();
                }
            };
		}

		/// <summary>
		/// Dismisses and disposes without broadcasting a reload; _parentViewModel must already be
		/// set by SetParentViewModel.
		/// </summary>
		public void OnCloseDialog()
		{
			Dismiss();
			_parentViewModel.Dispose();
		}

		public override void OnResume()
		{
			base.OnResume();

			DisplayMetrics outMetrics = Resources.DisplayMetrics;
			int height = outMetrics.HeightPixels;
			int width = outMetrics.WidthPixels;

			// On a tablet height loses a tenth and width a seventh, so 1600 x 2560 becomes 1440 x
			// 2195. Otherwise 60 px and 40 px come off, so 1920 x 1080 becomes 1860 x 1040.
			if (DeviceHelper.IsTabletIdiom)
			{
				int heightMargin = height / 10;
				int widthMargin = width / 7;
				height = height - heightMargin;
				width = width - widthMargin;
			}
			else
			{
				height = height - 60;
				width = width - 40;
			}

			Dialog?.Window?.SetLayout(width, height);
		}
	}
}
