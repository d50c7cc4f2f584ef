/*
 * Shows a note creation dialog over a transparent window, sized to the screen each time it
 * resumes. SetParentViewModel must supply the NoteCreatorViewModel before any close path runs. Its
 * handler calls OnCloseDialog when DialogVisible turns false, which dismisses and disposes without
 * broadcasting a reload.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Views;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;
using Application = Android.App.Application;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(NoteCreatorViewModel))]
	public class NoteCreatorFragment : MvxDialogFragment
	{
		/// <summary>
		/// Set only by SetParentViewModel and disposed by OnCloseDialog.
		/// </summary>
		NoteCreatorViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            View view = this.BindingInflate(Resource.Layout.fragment_note_creator_layout, null);
            // Clears the default window background so only the inflated layout draws.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));

            return view;
        }

        public void SetParentViewModel(NoteCreatorViewModel parentViewModel)
		{
			_parentViewModel = parentViewModel;

			_parentViewModel.PropertyChanged += (sender, args) =>
			{
				// Only a DialogVisible change to false closes the dialog; each call to
				// SetParentViewModel adds another handler.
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

            // this block of code sizes the dialog box relative to the screen.
			DisplayMetrics outMetrics = Resources.DisplayMetrics;
			int height = outMetrics.HeightPixels;
			int width = outMetrics.WidthPixels;

			// On a tablet each side loses a seventh with integer division, so 1600 x 2560 becomes
			// 1372 x 2195. Otherwise 60 px and 40 px come off, so 1920 x 1080 becomes 1860 x 1040.
			if (DeviceHelper.IsTabletIdiom)
			{
				int heightMargin = height / 7;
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
