/*
 * Shows the survey's question controls in a list and keeps its scroll position when a
 * RelatedPromptsCollapsedMessage arrives. OnCreateView builds the list and adapter and resolves
 * the messenger once per fragment instance. OnViewCreated subscribes and starts loading the
 * question control view models, once per view because of _isViewCreated. OnViewModelSet reloads
 * only when a view already exists. OnDestroyView resets the flag and drops the subscription so
 * that a later view can subscribe again.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces;
using Zenvinex.Mobile.Fusion.Android.Views.TemplateSelectors;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Extensions;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Platforms.Android.Views.Fragments;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    [MvxFragmentPresentation(ViewModelType = typeof(SurveyViewModel))]
    public class FragmentSurvey : MvxFragment
    {
        /// <summary>
        /// True from the first OnViewCreated until OnDestroyView; it prevents a second subscription
        /// on the same view and tells OnViewModelSet whether there is a view to reload into.
        /// </summary>
        private bool _isViewCreated;
        /// <summary>
        /// Each instance keeps its own token; OnDestroyView clears it.
        /// </summary>
        private MvxSubscriptionToken _relatedPromptsCollapsedToken;
        private ListView _questionListView;
        private int _listViewPosition;
        private IMvxMessenger _messenger;

        public override global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            var view = this.BindingInflate(Resource.Layout.fragment_survey, null);
            _questionListView = view.FindViewById<ListView>(Resource.Id.lstView_QuestionControls);
            var adapter = new QuestionControlAdapter();

            _questionListView.Adapter = adapter.Create(Activity, BindingContext);

            // The messenger outlives OnDestroyView, so a recreated view reuses the instance
            // resolved earlier.
            if (_messenger is null)
            {
                _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            }
            
            _questionListView.ScrollingCacheEnabled = false;

            return view;
        }

        public override void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);
            // Subscribes and starts the load without awaiting it, so this method returns before
            // the question controls are loaded.
            if (!_isViewCreated)
            {
                _relatedPromptsCollapsedToken = _messenger.Subscribe<RelatedPromptsCollapsedMessage>(OnRelatedPromptsCollapsed);
                _isViewCreated = true;

                (ViewModel as SurveyViewModel)!.LoadAndroidQuestionControlViewModelsAsync();
            }
        }

        public override void OnViewModelSet()
        {
            // Before the view exists nothing is loaded here, and OnViewCreated does the first load
            // instead.
            if (_isViewCreated)
            {
                (ViewModel as SurveyViewModel)!.LoadAndroidQuestionControlViewModelsAsync();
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
                // Reads the top visible row and sets the list back to it at once; with row 7 at
                // the top, SetSelection(7) puts row 7 at the top again.
                _listViewPosition = _questionListView.FirstVisiblePosition;
                RestoreListViewPosition();
            }
        }
        
        private void RestoreListViewPosition()
        {
            _questionListView?.SetSelection(_listViewPosition);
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
