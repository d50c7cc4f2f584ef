using System.Linq;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>A call's Details tab: its target (store) and the call's dates, status and project.</summary>
    public class TargetDetailsViewModel : MvxViewModel
    {
        private readonly LocalStore _store;

        public TargetDetailsViewModel(LocalStore store)
        {
            _store = store;
        }

        public CallHeader Call { get; private set; }

        /// <summary>The tab's bundle holds the call id under "callid".</summary>
        public void Init(int callid)
        {
            var dataSet = _store.ReadDataSet();
            var call = dataSet.Calls.FirstOrDefault(c => c.Id == callid);
            if (call != null)
                Call = new CallHeader(call, dataSet.Targets.FirstOrDefault(t => t.Id == call.TargetId), LocalCalls.IsOpen(_store, callid));
        }
    }
}
