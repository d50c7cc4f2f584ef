/*
 * Shows the question list for question-by-item mode in a fragment bound to
 * QuestionByItemViewModel, with a filter button and a reset-filter button. Taps on either button
 * go to whatever IFilterButtonClickListener the host has assigned.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using MvvmCross.Binding.Extensions;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(QuestionByItemViewModel))]
    public class QuestionByItemQuestionListFragment : MvxFragment
    {
        /// <summary>
        /// Exposed so the host can reach the buttons, but only this fragment assigns them, in
        /// SetUi.
        /// </summary>
        public Button FilterButton { get; private set; }
        public Button ResetFilterButton { get; private set; }
        /// <summary>
        /// Assigned by the host. While it is null, taps on either button do nothing because of the
        /// null-conditional calls.
        /// </summary>
        public IFilterButtonClickListener FilterButtonClickListener { get; set; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_call_instance_question_by_item_list, null);
            // SetUi must run before SetClickHandlers, because the handlers attach to the buttons
            // that SetUi finds.
            SetUi(view);
            SetClickHandlers();
            return view;
        }

        private void SetUi(View view)
        {
            FilterButton = view.FindViewById<Button>(Resource.Id.filter_button);
            ResetFilterButton = view.FindViewById<Button>(Resource.Id.reset_filter_button);
        }

        private void SetClickHandlers()
        {
            // The listener is read when the button is tapped, not when the handler is attached, so
            // a listener assigned after the view is created still receives clicks.
            FilterButton.Click += (s, arg) => {
                FilterButtonClickListener?.OnFilterButtonClicked();
            };

            // Reset goes to its own listener method, separate from the filter action.
            ResetFilterButton.Click += (s, arg) => {
                FilterButtonClickListener?.OnResetFilterButtonClicked();
            };
        }
    }
}
