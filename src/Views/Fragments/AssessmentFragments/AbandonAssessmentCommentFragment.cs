/*
 * Shows a dialog fragment for an abandon-assessment comment, inflating a bound layout over a
 * transparent window background. It closes itself when the view model handed to SetParentViewModel
 * reports that DialogVisible became false. Closing dismisses the dialog and then disposes that
 * view model, so SetParentViewModel must be called before any close.
 */
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(AbandonAssessmentCommentViewModel))]
    public class AbandonAssessmentCommentFragment : MvxDialogFragment
    {
        /// <summary>
        /// Set only through SetParentViewModel; OnCloseDialog depends on it being assigned.
        /// </summary>
        AbandonAssessmentCommentViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // Inflated with no parent, so the dialog's own window hosts the layout.
            var view = this.BindingInflate(Resource.Layout.layout_view_abandon_assessment_comment, null);

            // The transparent window background lets the layout's own shape and edges show instead
            // of the default dialog frame.
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(Color.Transparent));

            return view;
        }

        public void SetParentViewModel(AbandonAssessmentCommentViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;

            _parentViewModel.PropertyChanged += new PropertyChangedEventHandler((sender, args) =>
            {
                // Reacts only when DialogVisible changes to false; a change to true, or any other
                // property, is ignored.
                if (args.PropertyName == nameof(_parentViewModel.DialogVisible) && !_parentViewModel.DialogVisible)
                    OnCloseDialog();
            });
        }

        public void OnCloseDialog()
        {
            Dismiss();
            // The view model is disposed after the dialog is dismissed.
            _parentViewModel.Dispose();
        }

    }
}
