/*
 * Hosts the landing page for GridLandingPageViewModel by inflating fragment_landing_page through
 * the binding inflater. The base call runs first so the fragment's binding context exists, and the
 * null root leaves attaching the view to the fragment manager.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using  MvvmCross.Binding.BindingContext;
using Fragment = AndroidX.Fragment.App.Fragment;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(GridLandingPageViewModel))]
    public class GridItemLandingPageFragment : MvxFragment
    {

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            
            return this.BindingInflate(Resource.Layout.fragment_landing_page, null);
        }
    }
}
