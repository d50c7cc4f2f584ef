/*
 * Presents the predefined option checkpoint creator as a dialog with a transparent window that
 * outside touches do not cancel, and ties its closing to the view model. During view creation the
 * fragment subscribes to PropertyChanged and stores the handler. A DialogVisible notification with
 * the value false calls OnCloseDialog, which dismisses the fragment and disposes the view model.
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
    [MvxFragmentPresentation(ViewModelType = typeof(PredefinedOptionCheckpointCreatorViewModel))]
    public class PredefinedOptionCheckpointCreatorFragment : MvxDialogFragment<PredefinedOptionCheckpointCreatorViewModel>
    {
        // Kept so that OnDestroyView can unhook it from the view model, which may outlive this view.
        private System.ComponentModel.PropertyChangedEventHandler _dialogVisibleChanged;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_predefined_option_checkpoint_creator, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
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
            // Detaching here, with the same delegate instance that was added, stops the view model
            // from calling back into a fragment whose view is gone.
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
