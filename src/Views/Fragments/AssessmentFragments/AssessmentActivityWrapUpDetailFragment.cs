/*
 * Chooses the wrap-up detail layout for an assessment instance from its status and its assessor
 * flag, then inflates it bound to the wrap-up view model.
 */
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    public class AssessmentActivityWrapUpDetailFragment : MvxFragment<AssessmentActivityWrapUpViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            View view;

            // Status is checked first. When re-assessment is required, the prevent layout is shown
            // even for an assessor activity, so the assessor flag only matters for other statuses.
            if (ViewModel.AssessmentInstance.AssessmentStatus == AssessmentStatus.PersonalAssessmentStatus.ReAssessmentRequired)
            {
               view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_wrap_up_detail_prevent, null);
            }
            else
            {
                // Assessor activities get the assessor outcome layout, and all others get the
                // general outcome layout.
                if (ViewModel.AssessmentInstance.IsAssessorAssessmentActivity)
                {
                    view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_wrap_up_detail_outcome_assessor, null);
                }
                else
                {
                    view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_wrap_up_detail_outcome, null);
                }
            }

            return view;
        }
    }
}
