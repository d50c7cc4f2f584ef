/*
 * Shows a dialog from the fragment_objective_remove_dialog layout whose view model is handed over
 * through SetParentViewModel rather than bound by type. When that view model's DialogVisible turns
 * false, the dialog dismisses itself and disposes the view model.
 */
using Android.Views;
using Android.Runtime;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(RemoveObjectiveCommentViewModel))]
    public class RemoveObjectiveCommentFragment : MvxDialogFragment
    {
        /// <summary>
        /// Set only by SetParentViewModel; no view model is taken from the MvvmCross ViewModel
        /// property here.
        /// </summary>
        private RemoveObjectiveCommentViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_objective_remove_dialog, null);
            
            //As stated in the adddialog style this has to be called to get rid of the annoying 
            //white boarder
            Dialog.Window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(global::Android.Graphics.Color.Transparent));

            return view;
        }

        /// <summary>
        /// Must be called before the dialog can close itself. Each call adds a PropertyChanged
        /// handler that this class never removes.
        /// </summary>
        public void SetParentViewModel(RemoveObjectiveCommentViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(_parentViewModel.DialogVisible) && !_parentViewModel.DialogVisible)
                {
                    OnCloseDialog();
                }
            };
        }

        /// <summary>
        /// Requires SetParentViewModel first; without it Dismiss runs and then Dispose is called on
        /// null.
        /// </summary>
        public void OnCloseDialog()
        {
            this.Dismiss();
            _parentViewModel.Dispose();
        }
    }
}
