/*
 * A fragment presented for CoachingActivityMasterViewModel that inflates the master grading level
 * layout with MvvmCross bindings.
 */
using Microsoft.Extensions.Logging;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Android.OS;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using Android.Widget;
using MvvmCross.Platforms.Android.Views.ViewPager;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
    [MvxFragmentPresentation(ViewModelType = typeof(CoachingActivityMasterViewModel))]
    public class CoachingActivityMasterChildFragment :
        MvxFragment
    {
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // BindingInflate resolves the layout's bindings against this fragment's view model. A
            // null root leaves the new view unattached, and the fragment manager attaches it.
            return this.BindingInflate(Resource.Layout.fragment_coaching_activity_master_grading_level, null);
        }
    }
}
