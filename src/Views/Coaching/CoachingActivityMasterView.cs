/*
 * Hosts a coaching activity made of a master list fragment that shares the activity's view model
 * and, on non-phone devices, a detail pane whose fragment is swapped by view model type. The
 * activity registers itself with the custom presenter for the detail and sign-in view model types,
 * and matching requests arrive at Show. Registration and the progress-dialog bindings are set up
 * before ShowFirstHeaderActivityItem runs, so any request that call raises already finds this host
 * and its bindings in place. Two progress dialogs follow the view model's upload and
 * update-processing flags.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Views;
using Android.OS;
using AndroidX.Fragment.App;
using Zenvinex.Mobile.Fusion.Android.Views.Dialogs;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.SessionPlanning;

using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding.BindingContext;
using MvvmCross.ViewModels;
using Newtonsoft.Json;

namespace Zenvinex.Mobile.Fusion.Android.Views.Coaching
{
  [Activity(ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, WindowSoftInputMode = SoftInput.AdjustPan, Theme = "@style/AppTheme")]
  public class CoachingActivityMasterView : BaseActivity, IFragmentHost
  {
    GenericProgressDialog _assessmentProcessingDialog;
    GenericProgressDialog _assessmentUploadDialog;
    /// <summary>
    /// Kept so SetMasterView reuses the same master fragment instead of building a new one.
    /// </summary>
    CoachingActivityMasterChildFragment _activityMasterFragment;
    CoachingConversationDetailFragment _conversationDetailFragment;
    public CoachingActivityMasterViewModel ParentViewModel => (CoachingActivityMasterViewModel)ViewModel;

    protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
    {
      // Saved state is not passed on, so the base starts fresh and the master fragment is added
      // again below.
      base.OnCreate(null);

      // Phones run in portrait and other devices in landscape.
      RequestedOrientation = DeviceHelper.IsPhoneIdiom ? ScreenOrientation.Portrait : ScreenOrientation.Landscape;

      SetContentView(Resource.Layout.CoachingActivityMasterView);

      SetMasterView();

      RegisterForDetailsRequest();
      BindProgressDialog();

      ParentViewModel.ShowFirstHeaderActivityItem();
    }

    /// <summary>
    /// The session planner opened from here registers for the sign-in dialog too, so this host
    /// registers again whenever it is back on top.
    /// </summary>
    protected override void OnResume()
    {
      base.OnResume();
      RegisterForDetailsRequest();
    }

    private void SetMasterView()
    {
      if (_activityMasterFragment == null)
      {
        _activityMasterFragment = new CoachingActivityMasterChildFragment();
      }

      // The master fragment binds to the activity's own view model, so both work on the same
      // state.
      _activityMasterFragment.ViewModel = ViewModel;

      var transaction = SupportFragmentManager.BeginTransaction();
      transaction.Replace(Resource.Id.CoachingActivityMasterFragmentContainer, _activityMasterFragment);
      transaction.Commit();
    }

    private void RegisterForDetailsRequest()
    {
      var presenter = Mvx.IoCProvider.Resolve<ICustomPresenter>();
      presenter.Register(typeof(CoachingConversationDetailViewModel), this);
      presenter.Register(typeof(CoachingReadOnlyConversationDetailViewModel), this);
      presenter.Register(typeof(CoachingTopicFormDetailViewModel), this);
      presenter.Register(typeof(CoachingActivityWrapUpViewModel), this);
      presenter.Register(typeof(ReauthenticateViewModel), this);
    }

    /// <summary>
    /// The custom presenter calls this for registered types. True means the request was handled
    /// here and false reports it as not handled. On phones every request is declined at once.
    /// </summary>
    public bool Show(MvxViewModelRequest request)
    {
      if (DeviceHelper.IsPhoneIdiom) return false;

      // Only instance requests carry a ready view model; for other request kinds this is null.
      var viewModelInstance = (request as MvvmCross.ViewModels.MvxViewModelInstanceRequest)?.ViewModelInstance;

      if (request.ViewModelType == typeof(CoachingConversationDetailViewModel))
      {
        _conversationDetailFragment = new CoachingConversationDetailFragment();

        var viewModel = viewModelInstance as CoachingConversationDetailViewModel;
        _conversationDetailFragment.ViewModel = viewModel;

        var transaction = SupportFragmentManager.BeginTransaction();

        transaction.Replace(Resource.Id.CoachingActivityDetailFragmentContainer, _conversationDetailFragment);
        // CommitAllowingStateLoss lets the swap go through even after the activity has saved its
        // state, accepting that the change may be lost if the activity is restored.
        transaction.CommitAllowingStateLoss();

      }
      else if (request.ViewModelType == typeof(CoachingReadOnlyConversationDetailViewModel))
      {
        var readOnlyFragment = new CoachingReadOnlyConversationDetailFragment();

        var viewModel = viewModelInstance as CoachingReadOnlyConversationDetailViewModel;
        readOnlyFragment.ViewModel = viewModel;

        var transaction = SupportFragmentManager.BeginTransaction();

        transaction.Replace(Resource.Id.CoachingActivityDetailFragmentContainer, readOnlyFragment);
        transaction.CommitAllowingStateLoss();
      }
      else if (request.ViewModelType == typeof(CoachingTopicFormDetailViewModel))
      {
        var topicDetailFragment = new CoachingTopicFormDetailFragment();

        var viewModel = viewModelInstance as CoachingTopicFormDetailViewModel;
        topicDetailFragment.ViewModel = viewModel;

        var transaction = SupportFragmentManager.BeginTransaction();

        transaction.Replace(Resource.Id.CoachingActivityDetailFragmentContainer, topicDetailFragment);
        transaction.CommitAllowingStateLoss();
      }
      else if (request.ViewModelType == typeof(CoachingActivityWrapUpViewModel))
      {
        var wrapUpFragment = new CoachingActivityWrapUpFragment();

        var viewModel = viewModelInstance as CoachingActivityWrapUpViewModel;
        wrapUpFragment.ViewModel = viewModel;

        var transaction = SupportFragmentManager.BeginTransaction();

        transaction.Replace(Resource.Id.CoachingActivityDetailFragmentContainer, wrapUpFragment);
        transaction.CommitAllowingStateLoss();
      }
      else if (request.ViewModelType == typeof(ReauthenticateViewModel))
      {
        var dlgFragment = new ReauthenticateFragment();
        var viewModel = (ReauthenticateViewModel)viewModelInstance;
        dlgFragment.ViewModel = viewModel;
        // Not cancelable, so back or an outside tap cannot dismiss the sign-in dialog.
        dlgFragment.Cancelable = false;
        dlgFragment.Show(SupportFragmentManager, null);

        dlgFragment.SetParentViewModel((ReauthenticateViewModel)viewModelInstance);

        return true;
      }
      else if (request.ViewModelType == typeof(SessionDateTimePickerViewModel))
      {
        // The date-time picker is declined, so it is not placed inside this activity.
        return false;
      }

      // Every other type reaches here, including the four detail types above and any unlisted
      // type, and is reported as handled.
      return true;
    }

    private void BindProgressDialog()
    {
      var set = this.CreateBindingSet<CoachingActivityMasterView, CoachingActivityMasterViewModel>();
      // Each dialog's Visible follows its own view model flag, so upload and update processing
      // show separate messages.
      _assessmentUploadDialog = new GenericProgressDialog(this, "Uploading data , please wait...");
      set.Bind(_assessmentUploadDialog).For(d => d.Visible).To(vm => vm.IsBusyUploading);
      _assessmentProcessingDialog = new GenericProgressDialog(this, "Processing updates , please wait...");
      set.Bind(_assessmentProcessingDialog).For(d => d.Visible).To(vm => vm.IsBusyProcessingUpdates);

      set.Apply();
    }
  }
}
