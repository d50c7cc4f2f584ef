/*
 * Inflates and binds the read-only conversation detail layout with no further setup. The
 * presentation attribute ties this fragment to the read-only conversation view model, which the
 * master view also shows in its detail pane.
 */
using Android.OS;
using Android.Runtime;
using Android.Views;
using Zenvinex.Mobile.Fusion.Core.Services;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  [MvxFragmentPresentation(ViewModelType = typeof(CoachingReadOnlyConversationDetailViewModel))]
  public class CoachingReadOnlyConversationDetailFragment : MvxFragment
  {
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      return this.BindingInflate(Resource.Layout.CoachingReadOnlyConversationDetailFragment, null);

    }
  }
}
