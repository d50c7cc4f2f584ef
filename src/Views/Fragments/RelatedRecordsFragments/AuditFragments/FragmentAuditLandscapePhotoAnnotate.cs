/*
 * Shows the landscape photo annotate layout with MvvmCross binding for
 * AuditLandscapePhotoAnnotateViewModel, named in the presentation attribute. The fragment has no
 * code of its own, so all behavior comes from the layout's bindings.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.AuditFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(AuditLandscapePhotoAnnotateViewModel))]
    public class FragmentAuditLandscapePhotoAnnotate : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_audit_annotate_landscape, null);
        }
    }
}
