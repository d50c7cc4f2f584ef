/*
 * Shows the checkpoint detail editor as a dialog with a transparent window and closes it when the
 * view model turns DialogVisible off. OnCreateView subscribes to the view model's PropertyChanged.
 * The handler dismisses the dialog and disposes the view model, and OnDestroyView removes the
 * subscription through the stored delegate.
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
    [MvxFragmentPresentation(ViewModelType = typeof(EditAssessmentCheckpointDetailsViewModel))]
    public class EditAssessmentCheckpointDetailsFragment : MvxDialogFragment<EditAssessmentCheckpointDetailsViewModel>
    {
        // Kept so that OnDestroyView can unhook it from the view model, which may outlive this view.
        private System.ComponentModel.PropertyChangedEventHandler _dialogVisibleChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_edit_assessment_checkpoint_details, null);
            // Replaces the default dialog window background with a transparent one so that only
            // the inflated layout is drawn.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            ViewModel.PropertyChanged += _dialogVisibleChanged = (sender, args) =>
            {
                // The property is matched by its string name, so renaming it on the view model
                // would stop the dialog from closing. A notification with DialogVisible true does
                // nothing here.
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
