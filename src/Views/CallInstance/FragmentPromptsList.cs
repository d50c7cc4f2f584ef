/*
 * Hosts the prompts list for PromptsListViewModel by inflating fragment_prompts_list through the
 * binding inflater, after the base call has set up the fragment's binding context.
 */
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(PromptsListViewModel))]
    public class FragmentPromptsList : MvxFragment
    {
        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            return this.BindingInflate(Resource.Layout.fragment_prompts_list, null);
        }
    }
}
