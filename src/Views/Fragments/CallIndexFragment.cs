/*
 * Hosts the call header list for CallHeaderListViewModel and, on non-phone devices, the call
 * landing page beside it. OnCreateView inflates the bound holder layout and registers with the
 * custom presenter for CallLandingPageViewModel requests. It then puts the header list child
 * fragment into the view pager section and tells the view model the view exists. Later, Show takes
 * a landing page request, finds the landing page fragment in the child fragment manager, hands it
 * the request's view model and loads its view pager. The header list fragment is kept in a field
 * and reused.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.ViewModels;
using MvvmCross.Platforms.Android.Views.Fragments;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross;
using System;
using MvvmCross.Logging;
using AndroidX.Fragment.App;
using AndroidX.ViewPager.Widget;
using Microsoft.Extensions.Logging;

namespace Zenvinex.Mobile.Fusion.Android.Views.Fragments
{
    [MvxFragmentPresentation(ViewModelType = typeof(CallHeaderListViewModel))]
	public class CallIndexFragment : MvxFragment<CallHeaderListViewModel>, IFragmentHost {
        View _callLandingPageView;
        View _view;
        FragmentCallHeaderList _callHeaderListFragment;
        FragmentCallLandingPage _callLandingPageFragment;

        public int QuestionnaireId { get; set; }
        public int CallId { get; set; }
        public int ProjectId { get; set; }

        public CallHeaderListViewModel ParentViewModel => ViewModel;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The view returned by base.OnCreateView is discarded; the binding-inflated holder
            // layout becomes this fragment's view.
            _view = this.BindingInflate(Resource.Layout.Call_Index_Holder, null);
            RegisterForDetailRequests();
            SetCallHeaderFragment();
            // Called after the header list transaction is committed; Commit only schedules it, so
            // the child fragment may not be attached yet.
            ParentViewModel.OnViewCreated();
            return _view;
        }

        private void RegisterForDetailRequests()
        {
            // Registers this fragment as the host for CallLandingPageViewModel requests, which are
            // routed to Show.
            Mvx.IoCProvider.Resolve<ICustomPresenter>().Register(typeof(CallLandingPageViewModel), this);
        }

       
        private void SetCallHeaderFragment()
        {
            // The header list fragment is created once and reused when the view is recreated,
            // always sharing this fragment's ViewModel.
            if (_callHeaderListFragment == null)
                _callHeaderListFragment = new FragmentCallHeaderList() { ViewModel = ViewModel };
            var ft = ChildFragmentManager.BeginTransaction();
            // Replace removes whatever fragment is in the view pager section before adding the
            // header list.
            ft.Replace(Resource.Id.viewPagerSection, _callHeaderListFragment);
            ft.Commit();
            if (_callLandingPageView != null)
            _callLandingPageView.Visibility = ViewStates.Invisible;
        }

        public bool Show(MvxViewModelRequest request)
        {
            // Phones decline the request with false.
            if (DeviceHelper.IsPhoneIdiom)
                return false;
           
            var viewModel = (request as MvxViewModelInstanceRequest)?.ViewModelInstance;

            if (request.ViewModelType == typeof(CallLandingPageViewModel))
            {
                if (_callLandingPageView != null)
                    _callLandingPageView.Visibility = ViewStates.Visible;
                _callLandingPageFragment = new FragmentCallLandingPage();
                // The fragment already in the callLandingPageView container is looked up and cast,
                // so that container must hold a FragmentCallLandingPage.
                _callLandingPageFragment = (FragmentCallLandingPage)ChildFragmentManager.FindFragmentById(Resource.Id.callLandingPageView);
                // The request has to be an instance request for a view model to be passed on.
                _callLandingPageFragment.ViewModel = (CallLandingPageViewModel)viewModel;                
                // LoadViewPager runs only after the view model has been assigned.
                _callLandingPageFragment.LoadViewPager();
            }

            return true;
        }
    }
}
