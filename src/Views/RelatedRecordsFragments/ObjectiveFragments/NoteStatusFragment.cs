/*
 * Presents a note status dialog on a transparent window background, resized to most of the screen
 * each time it resumes. The owner hands over the view model through SetParentViewModel. When that
 * view model's DialogVisible turns false, the fragment dismisses itself, disposes the view model
 * and has it broadcast a reload of related record data.
 */
using MvvmCross.Platforms.Android.Presenters.Attributes;
using Android.OS;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Content.Res;
using MvvmCross.Platforms.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using Android.Util;
using Zenvinex.Mobile.Fusion.Core.Utils;
using MvvmCross.Base;

namespace Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.ObjectiveFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(NoteStatusViewModel))]
    public class NoteStatusFragment : MvxDialogFragment
    {
        private NoteStatusViewModel _parentViewModel;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.dialog_add_objective_note, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));
            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            DisplayMetrics metrics = Resources.DisplayMetrics;

            // The width comes from WidthPixels and the height from HeightPixels, each less its
            // margin.
            var height = metrics.HeightPixels;
            var width = metrics.WidthPixels;

            if (DeviceHelper.IsTabletIdiom)
            {
                // Integer division takes a seventh off each dimension: a 2000 by 1200 pixel tablet
                // gives 2000 - 285 = 1715 high and 1200 - 171 = 1029 wide.
                var factorH = height / 7;
                var factorW = width / 7;

                height -= factorH;
                width -= factorW;
            }
            else
            {
                // Phones use a fixed margin instead: a 1920 by 1080 screen becomes 1860 high and
                // 1040 wide.
                height -= 60;
                width -= 40;
            }
            Dialog?.Window?.SetLayout(width, height);
        }
        public void SetParentViewModel(NoteStatusViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                // Only a change of DialogVisible to false closes the dialog; any other property
                // change, or DialogVisible turning true, returns early.
                if (args.PropertyName != nameof(NoteStatusViewModel.DialogVisible))
                    return;
                if (_parentViewModel.DialogVisible) return;
                Dismiss();
                // The view model is disposed before the reload broadcast, so that call runs on an
                // already disposed view model.
                _parentViewModel.Dispose();
                _parentViewModel.BroadcastReloadNewRelatedRecordData();
            };
        }
    }
}
