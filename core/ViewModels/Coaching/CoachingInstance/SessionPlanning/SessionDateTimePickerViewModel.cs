using System;
using System.Globalization;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.SessionPlanning
{
    /// <summary>Plans the session's time of day on the session's date (today when none is planned); saving keeps it in the activity.</summary>
    public class SessionDateTimePickerViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;
        private DateTime _plannedDate;
        private bool _isBusy;

        public SessionDateTimePickerViewModel(CoachingWork work, IMvxNavigationService navigation)
        {
            _work = work;
            _plannedDate = OriginalPlannedDate ?? DateTime.Today;
            SaveCommand = new MvxCommand(() =>
            {
                IsBusy = true;
                work.Activity.SessionDate = _plannedDate;
                work.Save(true);
                IsBusy = false;
                _ = navigation.Close(this);
            });
            CloseCommand = new MvxCommand(() => _ = navigation.Close(this));
        }

        public bool IsPlannedDate => OriginalPlannedDate.HasValue;

        public DateTime? OriginalPlannedDate => _work.Activity.SessionDate;

        public string PlannedDate => _plannedDate.ToString("ddd d MMM yyyy HH:mm", CultureInfo.InvariantCulture);

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public IMvxCommand SaveCommand { get; }

        public IMvxCommand CloseCommand { get; }

        /// <summary>The picker's date part is always today: only its time of day is put on the session's date.</summary>
        public void OnTimeChange(DateTime pickerTime)
        {
            _plannedDate = (OriginalPlannedDate ?? DateTime.Today).Date + pickerTime.TimeOfDay;
            RaisePropertyChanged(nameof(PlannedDate));
        }
    }
}
