/*
 * Builds a person's assessment overview from work.Assessment in the constructor. The roll-ups
 * average scores taken from every objective's controls. Confirm uploads a "confirmation" payload;
 * if the result needs a new sign-in, it opens the reauthentication screen and remembers the
 * refusal. After SubscribeTokens, a reauthenticated message resends the confirmation only if the
 * last attempt was refused. The view must pair SubscribeTokens with UnsubscribeTokens, and the
 * handler runs only between them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.Initialization;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview
{
    /// <summary>
    /// A person's assessment overview: roll-ups of the last scores, planned objectives, previous outcomes and the
    /// scores by section and objective. The user confirms the overview with the web API or sets up an activity.
    /// </summary>
    public class AssessmentOverviewHolderViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private readonly IMvxNavigationService _navigation;
        private readonly IMvxMessenger _messenger;
        private readonly System.Action<OnReauthenticatedMessage> _onReauthenticated;
        /// <summary>
        /// Null while unsubscribed, so ??= in SubscribeTokens never subscribes twice.
        /// </summary>
        private MvxSubscriptionToken _reauthenticatedToken;
        private bool _isBusy;
        private bool _isUploading;
        /// <summary>
        /// Recomputed after every confirmation, so it is true only when the latest attempt failed
        /// with a code that needs a sign-in.
        /// </summary>
        private bool _confirmRefused;
        private string _status;

        public AssessmentOverviewHolderViewModel(AssessmentWork work, IMvxNavigationService navigation, IMvxMessenger messenger)
        {
            _work = work;
            _navigation = navigation;
            _messenger = messenger;
            // The messenger holds the handler weakly: the field keeps it as long as the overview.
            _onReauthenticated = message =>
            {
                // The resend happens only after a refusal, so a sign-in caused elsewhere does not
                // send a confirmation on its own.
                if (_confirmRefused)
                    _ = Confirm();
            };
            // This adds the overview to the work's screen list, which a successful activity upload
            // passes to CloseScreens.
            work.Screens.Add(this);
            IsBusy = true;
            var assessment = work.Assessment;
            // Each control becomes a (Category, Score) pair taken from its objective, so the
            // roll-ups average controls, not objectives. For example, a Practical objective with
            // controls scored 2 and 4 adds both values to the Practical average.
            var controls = assessment.Objectives.SelectMany(o => o.Controls.Select(c => (o.Category, c.Score))).ToList();
            Items.Add(new AssessmentOverviewTitleViewModel { Title = assessment.PersonName, Value = assessment.Title + " | " + assessment.AssessmentStatus });
            Items.Add(new AssessmentOverviewPracticalRollUpViewModel { Title = "Practical", Value = AssessmentWork.Average(controls.Where(c => c.Category == "Practical").Select(c => c.Score)) });
            Items.Add(new AssessmentOverviewBehaviourRollUpViewModel { Title = "Behaviour", Value = AssessmentWork.Average(controls.Where(c => c.Category == "Behaviour").Select(c => c.Score)) });
            Items.Add(new AssessmentOverviewOverallAverageRollUpViewModel { Title = "Overall average", Value = AssessmentWork.Average(controls.Select(c => c.Score)) });
            // Planned objectives are listed after the roll-ups, each with the fixed value
            // "Planned".
            Items.AddRange(assessment.Objectives.Where(o => o.Planned).Select(o => new AssessmentPlannedObjectiveViewModel { Title = o.Title, Value = "Planned" }));
            Items.AddRange(assessment.PreviousOutcomes.Select(p => new AssessmentOverviewPreviousOutcomeViewModel { Title = p.Date, Value = p.Outcome }));
            // Sections keep first-seen order. Each objective's sub-heading is followed by its
            // controls, and an unscored control shows "-".
            foreach (var section in assessment.Objectives.GroupBy(o => o.Category))
            {
                Items.Add(new AssessmentOverviewSectionHeadingViewModel { Title = section.Key });
                foreach (var objective in section)
                {
                    Items.Add(new AssessmentOverviewSubHeadingViewModel { Title = objective.Title });
                    Items.AddRange(objective.Controls.Select(c => new AssessmentOverviewControlViewModel { Title = c.Title, Value = c.Score?.ToString() ?? "-" }));
                }
            }
            IsBusy = false;
            ConfirmCommand = new MvxAsyncCommand(Confirm);
            // Starting an activity does not depend on whether the overview was confirmed.
            StartActivityCommand = new MvxCommand(() => _ = navigation.Navigate<AssessmentActivityInitializationViewModel>());
        }

        public List<object> Items { get; } = new List<object>();

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        /// <summary>True while the confirmation is sent.</summary>
        public bool IsUploading
        {
            get => _isUploading;
            private set => SetProperty(ref _isUploading, value);
        }

        /// <summary>How the last confirmation went.</summary>
        public string Status
        {
            get => _status;
            private set => SetProperty(ref _status, value);
        }

        public IMvxCommand ConfirmCommand { get; }

        public IMvxCommand StartActivityCommand { get; }

        /// <summary>While the overview is visible, signing in again after a refused confirmation sends it again.</summary>
        public void SubscribeTokens()
        {
            // Delivery is on the main thread, so the resend updates bound properties from the UI
            // thread.
            _reauthenticatedToken ??= _messenger.SubscribeOnMainThread(_onReauthenticated);
        }

        public void UnsubscribeTokens()
        {
            // Disposing stops delivery, and clearing the field lets a later SubscribeTokens
            // subscribe again.
            _reauthenticatedToken?.Dispose();
            _reauthenticatedToken = null;
        }

        private async Task Confirm()
        {
            IsUploading = true;
            // The payload is an anonymous object carrying only PersonName and Title.
            var code = await _work.Upload("confirmation", new { _work.Assessment.PersonName, _work.Assessment.Title });
            IsUploading = false;
            // Success or any failure that does not need a sign-in clears the flag, so a later
            // sign-in does not resend.
            _confirmRefused = AssessmentWork.NeedsSignIn(code);
            // A failure shows the code in the text, for example "The overview could not be
            // confirmed (UNAUTHORISED)" when AssessmentWork.NeedsSignIn is false for that code.
            Status = code == SyncCode.Success ? "Overview confirmed" : "The overview could not be confirmed (" + code + ")";
            // Navigation is not awaited. The resend comes from the reauthenticated message, not
            // from this method.
            if (_confirmRefused)
                _ = _navigation.Navigate<ReauthenticateViewModel>();
        }
    }
}
