using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives
{
    /// <summary>Creates an objective in the call, or edits one made in it (EditMode).</summary>
    public class ObjectiveCreatorViewModel : TemplateRecordDialogViewModel
    {
        private bool _checkScroll;
        private bool _canScroll;

        public ObjectiveCreatorViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }

        /// <summary>Asks the view whether the field list scrolls, once it is shown.</summary>
        public bool CheckScroll
        {
            get => _checkScroll;
            set => SetProperty(ref _checkScroll, value);
        }

        /// <summary>True when the field list is longer than the dialog (the down arrow is offered).</summary>
        public bool CanScroll
        {
            get => _canScroll;
            private set => SetProperty(ref _canScroll, value);
        }

        public override void ViewAppeared() => CheckScroll = true;

        public void OnScrollChecked(bool canScroll)
        {
            CanScroll = canScroll;
            CheckScroll = false;
        }
    }

    /// <summary>Amends an objective of the target; the change is kept in the call.</summary>
    public class ObjectiveAmendViewModel : TemplateRecordDialogViewModel
    {
        public ObjectiveAmendViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    /// <summary>Changes an objective's status, with the comment the change needs.</summary>
    public class ObjectiveStatusViewModel : StatusDialogViewModel
    {
        public ObjectiveStatusViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }

        public void UpdateObjectiveStatus() => UpdateStatus();

        public void ResetObjectiveStatus() => ResetStatus();
    }

    public class CurrentObjectivesViewModel : RelatedRecordListViewModel
    {
        public CurrentObjectivesViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Objective", false)
        {
        }

        protected override void Open(int recordId) => Navigation.Navigate<ObjectiveAmendViewModel, RelatedRecordRequest>(new RelatedRecordRequest(CallId, Type, recordId));
    }

    public class NextObjectivesViewModel : RelatedRecordListViewModel
    {
        public NextObjectivesViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Objective", true)
        {
        }

        protected override void Create() => Navigation.Navigate<ObjectiveCreatorViewModel, RelatedRecordRequest>(new RelatedRecordRequest(CallId, Type));
    }
}
