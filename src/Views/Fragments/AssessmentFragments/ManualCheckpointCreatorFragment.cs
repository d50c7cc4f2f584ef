/*
 * Hosts the manual checkpoint creator in a dialog with a transparent window that touches outside
 * it do not cancel. A PropertyChanged subscription made at view creation watches DialogVisible.
 * When it reports false, the dialog is dismissed and the view model is disposed, and OnDestroyView
 * unhooks the subscription through the stored delegate.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(ManualCheckpointCreatorViewModel))]
    public class ManualCheckpointCreatorFragment : MvxDialogFragment<ManualCheckpointCreatorViewModel>
    {
        // Kept so that OnDestroyView can unhook it from the view model, which may outlive this view.
        private System.ComponentModel.PropertyChangedEventHandler _dialogVisibleChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_manual_checkpoint_creator, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            // Without this, a tap outside the dialog would cancel it without going through
            // OnCloseDialog, and the view model would not be disposed. The back key is not
            // affected by this call.
            this.Dialog.SetCanceledOnTouchOutside(false);

            ViewModel.PropertyChanged += _dialogVisibleChanged = (sender, args) =>
            {
                if (args.PropertyName == "DialogVisible")
                {
                    if (!ViewModel.DialogVisible)
                    {
                        OnCloseDialog();
                    }
                }
            };
            return view;
        }

        public override void OnDestroyView()
        {
            ViewModel.PropertyChanged -= _dialogVisibleChanged;
            base.OnDestroyView();
        }

        public void OnCloseDialog()
        {
            this.Dismiss();
            ViewModel.Dispose();
        }
    }
}
