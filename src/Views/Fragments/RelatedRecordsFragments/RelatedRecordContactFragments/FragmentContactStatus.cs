/*
 * Shows a contact status dialog bound to ContactStatusViewModel over a transparent window, sized
 * to the screen in OnResume. Closing is driven only by the view model, since there is no
 * OnCloseDialog. SetParentViewModel subscribes to PropertyChanged, and when DialogVisible turns
 * false the handler dismisses, disposes and broadcasts a related-record reload.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(ContactStatusViewModel))]
	public class FragmentContactStatus : MvxDialogFragment
	{
		ContactStatusViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

			View view = this.BindingInflate(Resource.Layout.fragment_account_status_layout, null);

			// Transparent window background so only the inflated layout draws.
			Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));

			return view;
        }

		public override void OnResume()
		{
			base.OnResume();

			var outMetrics = Resources.DisplayMetrics;
			var height = outMetrics.HeightPixels;
			var width = outMetrics.WidthPixels;

			// On a tablet a seventh comes off each side, so 1600 x 2560 becomes 1372 x 2195;
			// otherwise 1920 x 1080 becomes 1860 x 1040.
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

		public void SetParentViewModel(ContactStatusViewModel parentViewModel)
		{
			_parentViewModel = parentViewModel;

			// Ignores every property but DialogVisible, and acts only when it becomes false.
			_parentViewModel.PropertyChanged += (sender, args) =>
			{
				if (args.PropertyName != nameof(_parentViewModel.DialogVisible))
				{
					return;
				} 

				if (!_parentViewModel.DialogVisible)
				{
					this.Dismiss();
					_parentViewModel.Dispose();
					_parentViewModel.BroadcastReloadNewRelatedRecordData();
				}
			};
		}
	}
}
