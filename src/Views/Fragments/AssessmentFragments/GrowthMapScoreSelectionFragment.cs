/*
 * Shows the growth map score selection dialog with a transparent window. Closing is driven by a
 * view model passed in through SetParentViewModel, not by a typed bound view model. When that view
 * model raises DialogVisible with the value false, the fragment dismisses itself and disposes it.
 */
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using Zenvinex.Mobile.Fusion.Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Commands;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(GrowthMapScoreSelectionViewModel))]
    public class GrowthMapScoreSelectionFragment : MvxDialogFragment
    {
        GrowthMapScoreSelectionViewModel _parentViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_growth_map_selection, null);
            Dialog.Window.SetBackgroundDrawable(new ColorDrawable(global::Android.Graphics.Color.Transparent));
            return view;
        }

        /// <summary>
        /// This must be called before OnCloseDialog runs, because OnCloseDialog disposes the stored
        /// view model and would hit a null reference without it.
        /// </summary>
        public void SetParentViewModel(GrowthMapScoreSelectionViewModel parentViewModel)
        {
            _parentViewModel = parentViewModel;
            _parentViewModel.PropertyChanged += (sender, args) =>
            {
                // The name is compared as a string, and only a false value closes the dialog, so
                // setting DialogVisible to true leaves the dialog open.
                if (args.PropertyName == "DialogVisible")
                {
                    if (!_parentViewModel.DialogVisible)
                    {
                        OnCloseDialog();
                    }
                }
            };
        }

        public void OnCloseDialog()
        {
            this.Dismiss();
            _parentViewModel.Dispose();
        }
    }
}
