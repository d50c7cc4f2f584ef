/*
 * Builds the bound conversation detail view, raising the view model's IsProcessingTopic flag for
 * the length of the inflation.
 */
using Android.Content;
using Android.Content.PM;
using Android.Text;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.Services;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;

using MvvmCross.Binding.BindingContext;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  public class CoachingConversationDetailFragment : MvxFragment<CoachingConversationDetailViewModel>
  {
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);

      // Any view-model code that runs while bindings push their first values during inflation sees
      // this flag set. It is cleared as soon as the view exists.
      ViewModel.IsProcessingTopic = true;

      var newView = this.BindingInflate(Resource.Layout.CoachingConversationDetailFragment, null);

      ViewModel.IsProcessingTopic = false;

      return newView;

    }
  }
}
