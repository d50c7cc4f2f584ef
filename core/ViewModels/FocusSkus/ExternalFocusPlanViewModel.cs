using System.Collections.Generic;
using System.Linq;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus
{
    /// <summary>A call's Focus tab: the products the call focuses on.</summary>
    public class ExternalFocusPlanViewModel : MvxViewModel
    {
        private readonly LocalStore _store;

        public ExternalFocusPlanViewModel(LocalStore store)
        {
            _store = store;
        }

        public List<string> FocusSkus { get; private set; } = new List<string>();

        /// <summary>The tab's bundle holds the call id under "callId".</summary>
        public void Init(int callId)
        {
            FocusSkus = _store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == callId)?.FocusSkus ?? FocusSkus;
        }
    }
}
