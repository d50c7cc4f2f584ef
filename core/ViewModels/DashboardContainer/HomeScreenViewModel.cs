using System;
using System.Collections.Generic;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>The dashboard's Home page: a full sync or an upload of the closed calls, today's call plan and, on tablets, the app launcher.</summary>
    public class HomeScreenViewModel : DataSyncViewModel
    {
        private readonly IMvxMessenger _messenger;
        private DateTime _dataSetWrittenUtc;
        private string _todayCallPlan;

        public HomeScreenViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation, IDialogService dialogService, IMvxMessenger messenger)
            : base(store, webApi, navigation, dialogService)
        {
            _messenger = messenger;
            _dataSetWrittenUtc = store.LastWriteTimeUtc(LocalStore.DataSetFile);
            SetTodayCallPlan();
        }

        /// <summary>How many calls the data set plans for today.</summary>
        public string TodayCallPlan
        {
            get => _todayCallPlan;
            private set => SetProperty(ref _todayCallPlan, value);
        }

        /// <summary>The app launcher's items (the data set's resource links).</summary>
        public ICollection<ResourceLink> AppLauncherProfile() => Store.ReadDataSet().ResourceLinks;

        public void ShowSystemInfoPage()
        {
            _ = Navigation.Navigate<SystemInfoViewModel>();
        }

        public void SetTodayCallPlan()
        {
            var today = DateTime.Today;
            var count = Store.ReadDataSet().Calls.FindAll(c => c.PlannedStart?.Date == today).Count;
            TodayCallPlan = count == 0 ? "No calls planned for today" : count + (count == 1 ? " call" : " calls") + " planned for today";
        }

        /// <summary>After a sync: a new data set is handed on to the dashboard, which takes in its menu and content.</summary>
        public void ProcessAssessmentData()
        {
            var written = Store.LastWriteTimeUtc(LocalStore.DataSetFile);
            if (written == _dataSetWrittenUtc)
                return;
            _dataSetWrittenUtc = written;
            _messenger.Publish(new DashboardDataChangedMessage(this));
        }
    }
}
