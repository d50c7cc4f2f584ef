/*
 * Shows the current contacts list as a bound fragment, presented by MvvmCross for
 * CurrentContactsViewModel and used as the first contacts tab of the related-records holder pager.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments
{
	[MvxFragmentPresentation(ViewModelType = typeof(CurrentContactsViewModel))]
	public class CurrentContactsFragment : MvxFragment
	{
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			base.OnCreateView(inflater, container, savedInstanceState);

			// The binding inflate ties the layout to this fragment's view model, and the base
			// call's view is discarded.
			return this.BindingInflate(Resource.Layout.fragment_current_contacts, null);
		}
	}
}
