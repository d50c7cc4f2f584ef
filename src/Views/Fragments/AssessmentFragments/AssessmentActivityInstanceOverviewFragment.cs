/*
 * Builds the assessment instance overview screen. It inflates a bound layout, finds the list
 * inside it, and replaces that list's adapter with a PolymorphicListAdapter. The adapter gets the
 * hosting activity, this fragment's binding context and a table from item view-model types to row
 * template layouts. The list control must exist in the inflated layout under the id used below.
 */
using Zenvinex.Mobile.Fusion.Android.Adapters;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview.Templates;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using System.Collections.Generic;
using System.Linq;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(AssessmentActivityInstanceOverviewViewModel))]
    public class AssessmentActivityInstanceOverviewFragment : MvxFragment
    {
        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_assessment_activity_instance_overview, null);

            // Keys are item view-model types and values are row template layout ids, with eight
            // pairs. A key listed twice would make the collection initializer throw
            // ArgumentException each time the view is created.
            var templateMappings = new Dictionary<System.Type, int>
            {
                { typeof(AssessmentOverviewTitleViewModel), Resource.Layout.template_assessment_overview_title},
                { typeof(AssessmentInstanceOverviewPracticalRollUpViewModel), Resource.Layout.template_assessment_activity_instance_overview_practical_roll_up},
                { typeof(AssessmentOverviewPreviousOutcomeViewModel), Resource.Layout.template_assessment_overview_previous_outcome},
                { typeof(AssessmentOverviewSectionHeadingViewModel), Resource.Layout.template_assessment_overview_section_heading},
                { typeof(AssessmentOverviewSubHeadingViewModel), Resource.Layout.template_assessment_overview_sub_heading},
                { typeof(AssessmentOverviewInstanceBehaviourRollUpViewModel), Resource.Layout.template_assessment_overview_instance_behaviour_roll_up},
                { typeof(AssessmentOverviewInstanceOverallAverageRollUpViewModel), Resource.Layout.template_assessment_overview_instance_overall_average_roll_up},
                { typeof(AssessmentOverviewAbandonControlViewModel), Resource.Layout.template_assessment_overview_abandon_control}
            };

            // The id must match the list in fragment_assessment_activity_instance_overview.
            var listView = view.FindViewById<MvvmCross.Platforms.Android.Binding.Views.MvxListView>(Resource.Id.poll_progress_list);

            // ToDictionary passes a new copy of the table. The cast throws InvalidCastException if
            // the binding context is not an Android binding context, and a missing list id makes
            // FindViewById return null, so this assignment would throw NullReferenceException.
            listView.Adapter = PolymorphicListAdapter.Create(this.Activity, (IMvxAndroidBindingContext)this.BindingContext, templateMappings.ToDictionary(o => o.Key, o => o.Value));

            return view;
        }
    }
}
