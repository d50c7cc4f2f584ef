/*
 * Shows the checkpoint creator screen. When the MvvmCross presenter navigates to
 * AssessmentActivityCheckpointCreatorViewModel, this fragment inflates its layout bound to that
 * view model and returns it, with no other setup.
 */
using Android.Graphics.Drawables;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    /// <summary>
    /// The presenter picks this fragment whenever that view model type is shown.
    /// </summary>
    [MvxFragmentPresentation(ViewModelType = typeof(AssessmentActivityCheckpointCreatorViewModel))]
    public class AssessmentActivityCheckpointCreatorFragment : MvxFragment
    {
        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // With a null root the layout is not attached here, and the fragment manager adds the
            // returned view to the container.
            return this.BindingInflate(Resource.Layout.fragment_assessment_activity_checkpoint_creator, null);
        }
    }
}
