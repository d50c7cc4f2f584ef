/*
 * Shows target details as a plain, non-dialog fragment whose layout is bound to its view model.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    [MvxFragmentPresentation(typeof(TargetDetailsViewModel))]
    public class TargetDetailsFragment : MvxFragment, IMvxBindingContextOwner
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // Passing null as root leaves the bound view unattached, and the framework adds the
            // returned view to the container.
            return this.BindingInflate(Resource.Layout.fragment_target_details, null);
        }
    }
}
