/*
 * Hosts the form list for FormListViewModel by inflating fragment_form_list through the binding
 * inflater, which binds the layout to the view model; the base call runs first so the MvvmCross
 * fragment has its binding context ready.
 */
using Android.Content.PM;
using Android.OS;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(FormListViewModel))]
    public class FragmentFormList : MvxFragment
    {
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(Resource.Layout.fragment_form_list, null);
        }
    }
}
