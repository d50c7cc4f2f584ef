/*
 * Picks one of two observation detail layouts for an objective: the disabled one when the activity
 * header is restricted, otherwise the editable one. The chosen layout is inflated bound to the
 * view model.
 */
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    public class AssessmentActivityObjectiveDetailFragment : MvxFragment<AssessmentActivityObjectiveDetailViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The flag stays true only while the layout is inflated, so any property writes that
            // bindings make during inflation happen with it set. It is cleared once inflation
            // returns.
            ViewModel.IsProcessingObjective = true;
            View view;

            if (ViewModel.AssessmentActivityHeader.IsRestricted)
            {
               view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_observation_detail_disabled, null);
            }
            else
            {
               view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_observation_detail, null);
            }
            ViewModel.IsProcessingObjective = false;
            return view;
        }
    }
}
