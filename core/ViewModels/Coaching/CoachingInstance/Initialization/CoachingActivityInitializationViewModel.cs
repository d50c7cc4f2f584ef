using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.Initialization
{
    /// <summary>Sets up the chosen coaching item's activity (resuming a stored one) once shown, then moves on to the activity's master screen.</summary>
    public class CoachingActivityInitializationViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;
        private readonly IMvxNavigationService _navigation;
        private bool _isBusy;
        private bool _started;

        public CoachingActivityInitializationViewModel(CoachingWork work, IMvxNavigationService navigation)
        {
            _work = work;
            _navigation = navigation;
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public override async void ViewAppeared()
        {
            if (_started)
                return;
            _started = true;
            IsBusy = true;
            _work.StartActivity();
            await _navigation.Navigate<CoachingActivityMasterViewModel>();
            IsBusy = false;
        }
    }
}
