/*
 * Shows the question-by-item list for one item inside a fragment, binding a ListView through
 * QuestionControlAdapter to the fragment's binding context. OnViewCreated subscribes to
 * related-prompts-collapsed messages and starts the async load of item control view models once
 * per view lifetime, using a flag that OnDestroyView clears. OnDestroyView also removes the
 * subscription, so a recreated view subscribes again. If a new view model arrives while the view
 * exists, the controls are reloaded synchronously and the list scrolls to the top. Each collapse
 * message re-applies the current first visible row so the list does not jump.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using MvvmCross;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using MvvmCross.Presenters;
using MvvmCross.Plugin.Messenger;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(QuestionByItemItemViewModel))]
    public class QuestionByItemItemListFragment : MvxFragment
    {
        /// <summary>
        /// Each instance of this fragment keeps its own token.
        /// </summary>
        private MvxSubscriptionToken _relatedPromptsCollapsedToken;

        /// <summary>
        /// Assigned in OnCreateView. It stays null until then, which is why the position helpers
        /// check for null.
        /// </summary>
        private ListView _itemListView;
        /// <summary>
        /// Index of the first visible row, captured when related prompts collapse.
        /// </summary>
        private int _listViewPosition;
        private IMvxMessenger _messenger;
        /// <summary>
        /// True from the first OnViewCreated until OnDestroyView. It guards the one-time subscribe
        /// and load, and tells OnViewModelSet whether a view exists to refresh.
        /// </summary>
        private bool _isViewCreated;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The layout is inflated with no parent, so its bindings resolve against this
            // fragment's BindingContext.
            var view = this.BindingInflate(Resource.Layout.fragment_call_instance_question_by_item_item_list, null);
            _itemListView = view.FindViewById<ListView>(Resource.Id.call_instance_question_by_item_list);

            var adapter = new QuestionControlAdapter();
            // The adapter is built from the host activity and the fragment's binding context, so
            // its rows bind to the same view model as the fragment.
            _itemListView.Adapter = adapter.Create(Activity, BindingContext);

            // The messenger is resolved only on the first OnCreateView and reused each time the
            // view is recreated.
            if(_messenger == null)
            {
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            }

            _itemListView.ScrollingCacheEnabled = false;
            
            return view;
        }

        public override async void OnViewCreated(View view, global::Android.OS.Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            if (!_isViewCreated) { 
                // The token is kept so that OnDestroyView can unsubscribe.
                _relatedPromptsCollapsedToken = _messenger.Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed);

                // The flag is set before the await, so a second OnViewCreated during the load will
                // not subscribe twice.
                _isViewCreated = true;
                await ((QuestionByItemItemViewModel)ViewModel).LoadAndroidItemControlViewModelsAsync();
            }
        }

        private void OnRelatedPromptsCollapsed(RelatedPromptsCollapsedMessage message)
        {
            SaveListViewPosition();
        }

        /// <summary>
        /// Reads the first visible row and immediately selects it again. For example, if row 12 is
        /// at the top when prompts collapse, row 12 stays at the top after the list changes height.
        /// </summary>
        private void SaveListViewPosition()
        {
            if (_itemListView != null) { 
                _listViewPosition = _itemListView.FirstVisiblePosition;

                RestoreListViewPosition();
            }
        }

        private void RestoreListViewPosition()
        {
            _itemListView?.SetSelection(_listViewPosition);
        }

        public override void OnViewModelSet()
        {
            // Before the first view exists, OnViewCreated performs the load, so this method only
            // refreshes an existing view.
            if (_isViewCreated)
            {
                ((QuestionByItemItemViewModel)ViewModel).LoadAndroidItemControlViewModels();

                // The list jumps to the first row only if the fragment is visible and the list has
                // at least one row.
                if(!IsHidden && _itemListView != null && _itemListView.Count > 0)
                    _itemListView.SetSelection(0);
            }
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            _isViewCreated = false;

            // This pairs with the subscription made in OnViewCreated. Clearing the token also
            // stops a second unsubscribe.
            if(_relatedPromptsCollapsedToken != null)
            {
                _messenger.Unsubscribe<RelatedPromptsCollapsedMessage>(_relatedPromptsCollapsedToken);
                _relatedPromptsCollapsedToken = null;
            }
        }
    }
}
