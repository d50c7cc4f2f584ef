/*
 * Shows the target objective details layout with MvvmCross binding when
 * TargetObjectiveDetailsViewModel is presented, as named in the presentation attribute. The
 * fragment has no state or handlers, so its content and actions depend on the layout's bindings to
 * that view model.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.ObjectiveFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(TargetObjectiveDetailsViewModel))]
    public class TargetObjectiveDetailsFragment : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_target_objective_details, null);
        }
    }
}
