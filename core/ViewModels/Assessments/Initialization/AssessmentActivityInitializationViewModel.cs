using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization
{
    /// <summary>Sets up the chosen assessment's activity (resuming a stored one) once shown, then moves on to the activity's master screen.</summary>
    public class AssessmentActivityInitializationViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private readonly IMvxNavigationService _navigation;
        private bool _isBusy;
        private bool _started;

        public AssessmentActivityInitializationViewModel(AssessmentWork work, IMvxNavigationService navigation)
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
            await _navigation.Navigate<AssessmentActivityMasterViewModel>();
            IsBusy = false;
        }
    }
}
