/*
 * Shows the observations holder layout with MvvmCross binding for ObservationsHolderViewModel,
 * named in the presentation attribute. The fragment adds no code of its own, so its content and
 * actions come from the layout's bindings.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(ObservationsHolderViewModel))]
    public class FragmentObservationsHolder : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(Resource.Layout.fragment_observations_holder, null);
        }
    }
}
