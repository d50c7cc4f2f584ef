/*
 * Shows the notes page for a related record as an MvvmCross fragment, inflating its layout with
 * bindings to NextNotesViewModel.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.RelatedRecordsFragments.RelatedRecordNoteFragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(NextNotesViewModel))]
    public class NextNotesFragment : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Null is passed as the root, so the inflated view is not attached here and is
            // returned for the fragment to host.
            return this.BindingInflate(Resource.Layout.page_relatedrecordnote_notes, null);
        }
    }
}
