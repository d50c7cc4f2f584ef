/*
 * Inflates the dashboard layout with MvvmCross binding so its controls bind to
 * DashboardContentViewModel; the view from the base OnCreateView call is ignored and the bound
 * view is returned.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments.Dashboard
{
    public class DashboardContentFragment : MvxFragment<DashboardContentViewModel>
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            return this.BindingInflate(Resource.Layout.fragment_dashboard, null);
        }
    }
}
