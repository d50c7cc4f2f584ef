/*
 * Displays the assessment activity master screen by inflating its layout bound to
 * AssessmentActivityMasterViewModel whenever the MvvmCross presenter shows that view model. It
 * does no other setup.
 */
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.AssessmentFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(AssessmentActivityMasterViewModel))]
    public class AssessmentActivityMasterChildFragment : MvxFragment
    {
        public override global::Android.Views.View OnCreateView(global::Android.Views.LayoutInflater inflater, global::Android.Views.ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            // The base view returned here is discarded, and only the bound layout below is used.
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_assessment_activity_master, null);
        }
    }
}
