/*
 * Picks one of two bound layouts for an assessment activity's detail screen, based on whether the
 * view model's assessment instance is an assessor assessment activity.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    public class AssessmentActivityBenchmarksDetailFragment : MvxFragment<AssessmentActivityBenchmarksDetailViewModel>
    {
		
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			// The base call's result is discarded; the view returned is the one inflated below.
			base.OnCreateView(inflater, container, savedInstanceState);

			View view;

			// ViewModel and its AssessmentInstance must already be set here; true selects the
			// benchmarks layout, false the actions layout.
			if(ViewModel.AssessmentInstance.IsAssessorAssessmentActivity)
				view = this.BindingInflate(Resource.Layout.assessment_activity_benchmarks_detail, null);
			else
				view = this.BindingInflate(Resource.Layout.assessment_activity_actions_detail, null);

			return view;
		}

	}
}
