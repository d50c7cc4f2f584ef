/*
 * Shows the ItemByQuestionViewModel layout and forwards clicks on its filter and reset buttons to
 * a listener set from outside. OnCreateView inflates the bound layout, then SetUi stores both
 * buttons and SetClickHandlers hooks them. That order is required because the handlers attach to
 * the buttons SetUi stores.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;
using Button = Android.Widget.Button;
using Object = Java.Lang.Object;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(ItemByQuestionViewModel))]
    class ItemByQuestionItemListFragment : MvxFragment
    {
        /// <summary>
        /// Set by the host; while it is null, clicks do nothing because the handlers use
        /// null-conditional calls.
        /// </summary>
        public IFilterButtonClickListener FilterButtonClickListener { get; set; }
        public Button FilterButton { get; private set; }
        public Button ResetFilterButton { get; private set; }


        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_item_by_question_item, null);
            SetUi(view);
            SetClickHandlers();

            return view;
        }

        private void SetUi(global::Android.Views.View view)
        {
            FilterButton = view.FindViewById<Button>(Resource.Id.btn_SearchCaption);

            ResetFilterButton = view.FindViewById<Button>(Resource.Id.btnReset);
        }

        private void SetClickHandlers()
        {
            // Each handler reads the listener at click time rather than at hook-up time, so
            // changing the listener later takes effect without rehooking.
            FilterButton.Click += (s, arg) => { FilterButtonClickListener?.OnFilterButtonClicked(); };
            ResetFilterButton.Click += (s, arg) => { FilterButtonClickListener?.OnResetFilterButtonClicked(); };
        }
    }
}
