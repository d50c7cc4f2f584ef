/*
 * Presents a read-only note viewer dialog on a transparent background, resized on every resume to
 * most of the screen. Once the view model passed to SetParentViewModel reports DialogVisible as
 * false, OnCloseDialog dismisses the dialog and disposes that view model. Unlike the status
 * dialog, it broadcasts no reload.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.OS;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Binding.BindingContext;
using Android.Util;
using Zenvinex.Mobile.Fusion.Core.Utils;
using MvvmCross.Base;
namespace Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(NoteViewerViewModel))]
    public class NoteViewerFragment : MvxDialogFragment
    {
        private NoteViewerViewModel _parentViewModel;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.dialog_view_objective_note, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return view;
        }

        public void SetParentViewModel(NoteViewerViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName != nameof(NoteViewerViewModel.DialogVisible))
                    return;
                if (_parentViewModel.DialogVisible) return;
                // Any other property change, or DialogVisible turning true, returns early and
                // leaves the dialog shown.
                OnCloseDialog();
            };
        }

        /// <summary>
        /// This method is public, so callers can close the dialog directly. It relies on
        /// SetParentViewModel having run, because until then the view model field is null.
        /// </summary>
        public void OnCloseDialog()
        {
            Dismiss();
            _parentViewModel.Dispose();
        }

        public override void OnResume()
        {
            base.OnResume();
            DisplayMetrics metrics = Resources.DisplayMetrics;

            // As in the status dialog, the layout is the screen width and height less the margins.
            var height = metrics.HeightPixels;
            var width = metrics.WidthPixels;

            if (DeviceHelper.IsTabletIdiom)
            {
                // Tablets lose a quarter of each dimension, a wider margin than the status dialog:
                // 2000 by 1200 pixels gives 1500 high and 900 wide.
                var factorH = height / 4;
                var factorW = width / 4;

                height -= factorH;
                width -= factorW;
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
