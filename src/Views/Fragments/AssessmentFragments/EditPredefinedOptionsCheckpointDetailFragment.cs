/*
 * Presents the predefined-options checkpoint editor as a dialog with a transparent window and ties
 * its lifetime to the view model. The handler registered during view creation acts on any
 * DialogVisible notification whose value is false. It calls OnCloseDialog, which dismisses the
 * fragment and then disposes the view model, and OnDestroyView detaches the handler through the
 * saved field.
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
    [MvxFragmentPresentation(ViewModelType = typeof(EditPredefinedOptionsCheckpointDetailsViewModel))]
    public class EditPredefinedOptionsCheckpointDetailFragment : MvxDialogFragment<EditPredefinedOptionsCheckpointDetailsViewModel>
    {
        // Kept so that OnDestroyView can unhook it from the view model, which may outlive this view.
        private System.ComponentModel.PropertyChangedEventHandler _dialogVisibleChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_edit_predefined_options_checkpoint_details, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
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
            // The saved field is used here because a new lambda would not match the subscribed
            // delegate and would leave that delegate attached.
            ViewModel.PropertyChanged -= _dialogVisibleChanged;
            base.OnDestroyView();
        }

        public void OnCloseDialog()
        {
            // Dismiss runs before Dispose, so the fragment must not use the view model after this
            // call.
            this.Dismiss();
            ViewModel.Dispose();
        }
    }
}
