/*
 * Shows a dialog for creating a contact, listing template fields with a row layout per field type
 * over a transparent window background. SetParentViewModel must be called to supply the view
 * model. Its PropertyChanged handler closes the dialog through OnCloseDialog when DialogVisible
 * turns false, which dismisses and disposes without broadcasting any reload. OnResume sizes the
 * window from the current display metrics on every resume.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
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
using Application = Android.App.Application;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(ContactCreatorViewModel))]
	public class FragmentContactCreator : MvxDialogFragment
	{
		/// <summary>
		/// Set only by SetParentViewModel and disposed by OnCloseDialog.
		/// </summary>
		ContactCreatorViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.fragment_contact_creator_layout, null);

			MvxListView listView = view.FindViewById<MvxListView>(Resource.Id.fragment_contact_creator_template_field_list);
			// Uses the same type-to-layout map as the amend dialog; the two item-list view-model
			// types share one row layout.
			listView.Adapter = PolymorphicListAdapter.Create(Activity, (IMvxAndroidBindingContext)BindingContext, new Dictionary<System.Type, int>
			{
				{ typeof(DateTemplateFieldViewModel), Resource.Layout.list_item_main_date
				},
				{ typeof(TitleFreeTextTemplateFieldViewModel), Resource.Layout.list_item_main_free_text_title},
				{ typeof (TitleFixedOptionsTemplateFieldViewModel), Resource.Layout.list_item_main_product_title},
				{ typeof(PhotoTemplateFieldViewModel),Resource.Layout.list_item_main_photo
				},
				{ typeof(TextTemplateFieldViewModel), Resource.Layout.list_item_main_free_text_response
				},
				{ typeof(FixedOptionsTemplateFieldViewModel), Resource.Layout.list_item_main_free_list_response
				},
				{ typeof(ItemListTemplateFieldViewModel), Resource.Layout.list_item_main_item_list
				},
				{ typeof(RelatedRecordListTemplateViewModel), Resource.Layout.list_item_main_item_list
				},
					{ typeof(CompositeDualTextTemplateFieldViewModel), Resource.Layout.list_item_main_composite_dual_text_field_main }
			});

			// Clears the window's default background so only the inflated layout draws; Dialog is
			// used here without a null check, unlike in OnResume.
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));

			return view;
        }

		public void SetParentViewModel(ContactCreatorViewModel parentViewModel)
		{
			_parentViewModel = parentViewModel;

			// Only a DialogVisible change to false acts; each call to SetParentViewModel adds
			// another handler.
			_parentViewModel.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName != nameof(_parentViewModel.DialogVisible))
				{
					return;
				}

				if (!_parentViewModel.DialogVisible)
				{
					OnCloseDialog();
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

			var outMetrics = Resources.DisplayMetrics;
			var height = outMetrics.HeightPixels;
			var width = outMetrics.WidthPixels;

			// On a tablet each side loses a seventh with integer division, so 1600 x 2560 becomes
			// 1372 x 2195. Otherwise 60 px and 40 px come off, so 1920 x 1080 becomes 1860 x 1040.
			if (DeviceHelper.IsTabletIdiom)
			{
				var heightMargin = height / 7;
				var widthMargin = width / 7;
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
