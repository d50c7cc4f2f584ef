/*
 * Shows a target note's details as a bound fragment that MvvmCross presents whenever
 * TargetNoteDetailsViewModel is navigated to.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordNoteFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(TargetNoteDetailsViewModel))]
	public class TargetNoteDetailsFragment : MvxFragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// The binding inflate ties the layout to this fragment's view model, and the base
			// call's view is discarded.
			return this.BindingInflate(Resource.Layout.fragment_target_note_details, null);
		}
	}
}
