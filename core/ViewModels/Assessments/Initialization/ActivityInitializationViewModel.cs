/*
 * A generic base for set-up screens: the subclass supplies the start action and the master view
 * model type. On the first ViewAppeared it runs the action, then navigates to TMaster. The flag
 * keeps later appearances, such as returning to this screen, from setting up the activity again.
 */
using System;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization
{
    /// <summary>Sets up an activity (resuming a stored one) once shown, then moves on to the activity's master screen.</summary>
    public abstract class ActivityInitializationViewModel<TMaster> : MvxViewModel where TMaster : IMvxViewModel
    {
        private readonly Action _startActivity;
        private readonly IMvxNavigationService _navigation;
        private bool _isBusy;
        private bool _started;

        protected ActivityInitializationViewModel(Action startActivity, IMvxNavigationService navigation)
        {
            _startActivity = startActivity;
            _navigation = navigation;
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public override async void ViewAppeared()
        {
            // ViewAppeared fires on every appearance, so only the first one runs the set-up.
            if (_started)
                return;
            _started = true;
            IsBusy = true;
            // The start action runs synchronously before navigation, so the master screen opens
            // after the set-up has finished.
            _startActivity();
            // IsBusy stays true until the navigation task completes.
            await _navigation.Navigate<TMaster>();
            IsBusy = false;
        }
    }
}
