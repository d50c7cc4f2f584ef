/*
 * Shows the question controls for ItemByQuestionQuestionViewModel in a list. OnCreateView builds
 * the list and adapter and resolves the messenger once per instance. The first OnViewCreated per
 * view subscribes to RelatedPromptsCollapsedMessage, which reapplies the top visible row, and
 * awaits the first load. OnViewModelSet reloads synchronously when a view exists and scrolls a
 * visible, non-empty list to the top. OnDestroyView clears the flag and removes the subscription.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.Extensions;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(ItemByQuestionQuestionViewModel))]
    public class ItemByQuestionQuestionListFragment : MvxFragment
    {
        /// <summary>
        /// Static, so every instance shares one token slot: each OnViewCreated overwrites it, and
        /// any instance's OnDestroyView unsubscribes the token stored last.
        /// </summary>
        private static MvxSubscriptionToken _relatedPromptsCollapsedToken;
        public ListView _questionListView;

        private int _listViewPosition;
        private bool _isViewCreated;

        private IMvxMessenger _messenger;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            var view = this.BindingInflate(Resource.Layout.fragment_item_by_question_question_list, null);

            _questionListView = view.FindViewById<ListView>(Resource.Id.lstView_QuestionControls);

            var adapter = new QuestionControlAdapter();
            _questionListView.Adapter = adapter.Create(Activity, BindingContext);

            // The messenger outlives OnDestroyView, so a recreated view reuses the one resolved
            // earlier.
            if (_messenger is null)
            {
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            }
            
            _questionListView.ScrollingCacheEnabled = false;

            return view;
        }

        public override async void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Runs once per view; the method returns to Android at the await, and the load
            // finishes later with no caller to observe a failure.
            if (!_isViewCreated)
            {
                _relatedPromptsCollapsedToken = _messenger.Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed);
                _isViewCreated = true;
                await (ViewModel as ItemByQuestionQuestionViewModel)!.LoadAndroidQuestionControlViewModelsAsync();    
            }

        }

        private void OnRelatedPromptsCollapsed(RelatedPromptsCollapsedMessage message)
        {
            SaveListViewPosition();
        }

        private void SaveListViewPosition()
        {
            if (_questionListView is not null)
            {
                // Reads the top visible row and reapplies it at once; with row 4 at the top,
                // SetSelection(4) keeps row 4 at the top.
                _listViewPosition = _questionListView.FirstVisiblePosition;
                RestoreListViewPosition();
            }
        }
        
        private void RestoreListViewPosition()
        {
            _questionListView?.SetSelection(_listViewPosition);
        }

        public override void OnViewModelSet()
        {
            // With a view present, the synchronous load runs and a visible list with at least one
            // row jumps to row 0; hidden or empty lists keep their position.
            if (_isViewCreated)
            {
                (ViewModel as ItemByQuestionQuestionViewModel)!.LoadAndroidQuestionControlViewModels();
                if (!IsHidden && _questionListView != null && _questionListView.Count > 0)
                {
                    _questionListView.SetSelection(0);
                }
            }

        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _isViewCreated = false;
            
            // Nulling the token makes a repeated OnDestroyView skip the unsubscribe.
            if (_relatedPromptsCollapsedToken is not null)
            {
                _messenger.Unsubscribe<RelatedPromptsCollapsedMessage>(_relatedPromptsCollapsedToken);
                _relatedPromptsCollapsedToken = null;
            }
        }
    }
}
