using System;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>Starts a call (the parameter is its id): checks it can start, opens it on the device and goes on to its forms.</summary>
    public class InitializingCallLandingPageViewModel : BaseCallInstanceViewModel, IMvxViewModel<int>
    {
        private readonly IMvxNavigationService _navigation;
        private int _callId;
        private bool _isInitialized;

        public InitializingCallLandingPageViewModel(LocalStore store, IMvxNavigationService navigation) : base(store)
        {
            _navigation = navigation;
        }

        /// <summary>True once the call is open on the device.</summary>
        public bool IsInitialized
        {
            get => _isInitialized;
            private set => SetProperty(ref _isInitialized, value);
        }

        public void Prepare(int callId)
        {
            _callId = callId;
            SetCall(callId);
        }

        /// <summary>Opens the call: its record in the open calls marks it in progress. Throws, with the reason, when it can't start.</summary>
        public async Task ProcessCall()
        {
            var call = Store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == _callId)
                ?? throw new InvalidOperationException("The call is no longer in your data set.");
            if (call.LatestDate?.Date < DateTime.Today)
                throw new InvalidOperationException("The call expired on " + CallHeader.Day(call.LatestDate) + ".");
            LocalCalls.Open(Store, _callId);
            IsInitialized = true;
            await _navigation.Navigate<FormListViewModel, int>(_callId);
            await _navigation.Close(this);
        }

        public void Close()
        {
            _ = _navigation.Close(this);
        }
    }
}
