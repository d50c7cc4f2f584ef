/*
 * Holds the Details tab's CallHeader for one call. It is built from the stored data set's call and
 * target, plus whether the call is open locally, and rebuilt when a CallPlannedMessage arrives.
 */
using System.Linq;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>A call's Details tab: its target (store) and the call's dates, status and project.</summary>
    public class TargetDetailsViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly MvxSubscriptionToken _plannedToken;
        private CallHeader _call;
        private int _callId;

        public TargetDetailsViewModel(LocalStore store, IMvxMessenger messenger)
        {
            _store = store;
            // The token is kept so the weak subscription lasts as long as this view model. The
            // rebuild uses the id last given to Init, which is 0 before the first call.
            _plannedToken = messenger.Subscribe<CallPlannedMessage>(_ => Init(_callId));
        }

        public CallHeader Call
        {
            get => _call;
            private set => SetProperty(ref _call, value);
        }

        /// <summary>The tab's bundle holds the call id under "callid".</summary>
        public void Init(int callid)
        {
            _callId = callid;
            var dataSet = _store.ReadDataSet();
            var call = dataSet.Calls.FirstOrDefault(c => c.Id == callid);
            // An unknown call id leaves the previous Call as it was. A missing target is passed on
            // as null.
            if (call != null)
                Call = new CallHeader(call, dataSet.Targets.FirstOrDefault(t => t.Id == call.TargetId), LocalCalls.IsOpen(_store, callid));
        }
    }
}
