/*
 * Inflates and binds the wrap-up layout for a coaching activity. The presentation attribute ties
 * the fragment to the wrap-up view model type, which the master view also places in its detail
 * pane.
 */
using System.Linq.Expressions;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;

using MvvmCross.Binding.BindingContext;

using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  [MvxFragmentPresentation(ViewModelType = typeof(CoachingActivityWrapUpViewModel))]
  public class CoachingActivityWrapUpFragment : MvxFragment
  {
    public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
    {
      base.OnCreateView(inflater, container, savedInstanceState);
      // Inflating with no parent leaves attaching the view to the fragment manager.
      return this.BindingInflate(Resource.Layout.CoachingActivityWrapUpFragment, null);
    }
  }
}
