/*
 * Builds the coaching activity's master list, keeps it up to date and uploads the activity. The
 * constructor subscribes LoadItems to the work's Changed event and runs it once, so a change made
 * on any detail screen rebuilds the list. Each item carries an action that navigates to a newly
 * built detail view model sharing the same CoachingWork. A successful upload unsubscribes and
 * closes this screen; a failed one reports the sync code and may open the sign-in screen.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance.SessionPlanning;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance
{
    /// <summary>
    /// The coaching activity's master list: the conversation (read-only once finished), each topic's form and the
    /// wrap-up, each opening its detail pane; picking a topic and planning the session lead to their own screens.
    /// </summary>
    public class CoachingActivityMasterViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;
        private readonly IMvxNavigationService _navigation;
        private List<AssessmentActivityMasterItem> _items;
        private string _session;
        private string _status;
        private bool _isBusyUploading;
        private bool _isBusyProcessingUpdates;

        public CoachingActivityMasterViewModel(CoachingWork work, IMvxNavigationService navigation)
        {
            _work = work;
            _navigation = navigation;
            // Subscribed before the first load; the subscription is removed only after a
            // successful upload.
            work.Changed += LoadItems;
            LoadItems();
            // A null item is ignored.
            SelectItemCommand = new MvxCommand<AssessmentActivityMasterItem>(item => item?.Show());
            PickTopicCommand = new MvxCommand(() => _ = navigation.Navigate<CoachingTopicPickerViewModel>());
            PlanSessionCommand = new MvxCommand(() => _ = navigation.Navigate<SessionDateTimePickerViewModel>());
        }

        public List<AssessmentActivityMasterItem> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public string Session
        {
            get => _session;
            private set => SetProperty(ref _session, value);
        }

        /// <summary>How the last upload went.</summary>
        public string Status
        {
            get => _status;
            private set => SetProperty(ref _status, value);
        }

        public bool IsBusyUploading
        {
            get => _isBusyUploading;
            private set => SetProperty(ref _isBusyUploading, value);
        }

        /// <summary>True while the list takes in a change made on another screen.</summary>
        public bool IsBusyProcessingUpdates
        {
            get => _isBusyProcessingUpdates;
            private set => SetProperty(ref _isBusyProcessingUpdates, value);
        }

        public IMvxCommand<AssessmentActivityMasterItem> SelectItemCommand { get; }

        public IMvxCommand PickTopicCommand { get; }

        public IMvxCommand PlanSessionCommand { get; }

        /// <summary>
        /// Shows the first item, the conversation, once the list has been built; while Items is
        /// null nothing happens.
        /// </summary>
        public void ShowFirstHeaderActivityItem() => Items?.FirstOrDefault()?.Show();

        /// <summary>Uploads the activity; once the web API has it, the activity's screens close.</summary>
        public async Task Upload()
        {
            IsBusyUploading = true;
            // The busy flag surrounds the await and is cleared whatever code comes back.
            var code = await _work.Upload();
            IsBusyUploading = false;
            if (code == SyncCode.Success)
            {
                // Unsubscribing first stops the closed screen from rebuilding its list on later
                // changes.
                _work.Changed -= LoadItems;
                _ = _navigation.Close(this);
                return;
            }
            // Any other code is shown in Status by its enum name; codes that
            // AssessmentWork.NeedsSignIn accepts also open the sign-in screen.
            Status = "The coaching could not be uploaded (" + code + ")";
            if (AssessmentWork.NeedsSignIn(code))
                _ = _navigation.Navigate<ReauthenticateViewModel>();
        }

        private void Show(IMvxViewModel detail) => _ = _navigation.Navigate(detail);

        /// <summary>
        /// Chosen at each call: a closed conversation opens read-only and an open one opens the
        /// editable detail, which receives ShowConversation itself, so calling it later checks
        /// ConversationClosed again.
        /// </summary>
        private void ShowConversation() => Show(_work.Activity.ConversationClosed
            ? new CoachingReadOnlyConversationDetailViewModel(_work)
            : new CoachingConversationDetailViewModel(_work, ShowConversation));

        private void LoadItems()
        {
            var activity = _work.Activity;
            // Without an activity nothing is rebuilt and Items keeps its last value, which is null
            // before the first load.
            if (activity == null)
                return;
            // Set around the rebuild so bound views can tell that a change is being taken in.
            IsBusyProcessingUpdates = true;
            // The order is fixed: Conversation first, then the topics in the activity's order,
            // then Wrap-up; e.g. two topics give four items.
            var items = new List<AssessmentActivityMasterItem> { new AssessmentActivityMasterItem("Conversation", ShowConversation) };
            // Each action captures its own topic, so every detail is built for the topic of its
            // row.
            items.AddRange(activity.Topics.Select(t => new AssessmentActivityMasterItem(t.Title, () => Show(new CoachingTopicFormDetailViewModel(_work, t)))));
            items.Add(new AssessmentActivityMasterItem("Wrap-up", () => Show(new CoachingActivityWrapUpViewModel(_work, this))));
            Items = items;
            // The invariant culture keeps day and month names in English; the pattern gives the
            // abbreviated weekday, the day without a leading zero, the abbreviated month, the year
            // and the 24-hour time.
            Session = activity.SessionDate == null ? "No session planned" : "Session: " + activity.SessionDate.Value.ToString("ddd d MMM yyyy HH:mm", CultureInfo.InvariantCulture);
            IsBusyProcessingUpdates = false;
        }
    }
}
