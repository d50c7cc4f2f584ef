using System;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>One call's landing page (the parameter is the call id): its header, its tabs, planning its date and starting it.</summary>
    public class CallLandingPageViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;
        private readonly IMvxNavigationService _navigation;
        private readonly IMvxMessenger _messenger;
        private CallHeader _activeCallHeader;

        public CallLandingPageViewModel(LocalStore store, IMvxNavigationService navigation, IMvxMessenger messenger)
        {
            _store = store;
            _navigation = navigation;
            _messenger = messenger;
            StartCallCommand = new MvxCommand(() => _ = _navigation.Navigate<InitializingCallLandingPageViewModel, int>(ActiveCallHeader.CallId));
        }

        /// <summary>The call as the data set holds it (its flags choose the tabs); null when there is none.</summary>
        public DataSetCall CurrentCall { get; private set; }

        public CallHeader ActiveCallHeader
        {
            get => _activeCallHeader;
            private set => SetProperty(ref _activeCallHeader, value);
        }

        public IMvxCommand StartCallCommand { get; }

        public override void Prepare(int callId) => Load(callId);

        public CallHeader GetActiveCallHeader() => ActiveCallHeader;

        /// <summary>Plans the call for that day when it lies within the call's earliest and latest dates.</summary>
        public void UpdatePlannedStart(DateTime date)
        {
            if (date.Date < ActiveCallHeader.EarliestDate?.Date || date.Date > ActiveCallHeader.LatestDate?.Date)
                return;
            LocalCalls.SetPlannedStart(_store, ActiveCallHeader.CallId, date.Date);
            Load(ActiveCallHeader.CallId);
            _messenger.Publish(new CallPlannedMessage(this));
        }

        /// <summary>Back to the calls list.</summary>
        public void ShowCallsScreen()
        {
            _ = _navigation.Close(this);
        }

        private void Load(int callId)
        {
            var dataSet = _store.ReadDataSet();
            CurrentCall = dataSet.Calls.FirstOrDefault(c => c.Id == callId);
            if (CurrentCall != null)
                ActiveCallHeader = new CallHeader(CurrentCall, dataSet.Targets.FirstOrDefault(t => t.Id == CurrentCall.TargetId), LocalCalls.IsOpen(_store, callId));
        }
    }
}
