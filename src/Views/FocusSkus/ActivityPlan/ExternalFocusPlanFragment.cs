/*
 * Presents the focus plan view model as an MvvmCross fragment whose layout is inflated with
 * bindings to it.
 */
using Android.OS;
using Android.Views;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus;

namespace Zenvinex.Mobile.Fusion.Android.Views.FocusSkus.ActivityPlan
{
    /// <summary>The call landing page's Focus tab: the call's focus products, bound in the layout.</summary>
    [MvxFragmentPresentation(ViewModelType = typeof(ExternalFocusPlanViewModel))]
    public class ExternalFocusPlanFragment : MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // BindingInflate with a null root returns the layout unattached; the fragment manager
            // then adds it to the container.
            return this.BindingInflate(Resource.Layout.fragment_external_focus_plan, null);
        }
    }
}
