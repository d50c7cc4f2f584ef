/*
 * Builds a fixed list once in the constructor: a heading, one row per objective, a wrap-up row and
 * an upload row. Later edits are not reflected. The screen adds itself to work.Screens; after a
 * successful upload, CloseScreens is handed the navigation service and the screen lists nothing
 * further. Back removes the screen from that list before closing it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceReview
{
    /// <summary>The activity as it will be uploaded; the footer uploads it and, once the web API has it, leaves for the dashboard.</summary>
    public class AssessmentReviewScreenViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private readonly IMvxNavigationService _navigation;
        
        private bool _isBusy;

        public AssessmentReviewScreenViewModel(AssessmentWork work, IMvxNavigationService navigation)
        {
            _work = work;
            _navigation = navigation;
            // This adds the screen to the work's screen list, which CloseScreens is given after a
            // successful upload.
            work.Screens.Add(this);
            var instance = work.Instance;
            Items.Add(new AssessmentReviewHeadingViewModel { Title = instance.PersonName, Value = instance.Title + " | " + instance.AssessmentStatus });
            Items.AddRange(instance.Objectives.Select(o => new AssessmentReviewObjectiveItemViewModel
            {
                Title = o.Title + " | " + (o.Score?.ToString() ?? "-"),
                Value = o.Observation
            }));
            // Abandoning takes precedence: the title is "Abandoned" and the value is the abandon
            // comment. Otherwise the row shows the outcome, or "No outcome", with the wrap-up
            // comment.
            Items.Add(new AssessmentReviewWrapUpItemViewModel
            {
                Title = instance.AbandonComment != null ? "Abandoned" : instance.Outcome ?? "No outcome",
                Value = instance.AbandonComment ?? instance.WrapUpComment
            });
            // The row shows the number of checkpoints, and its button runs Upload as an async
            // command.
            Items.Add(new AssessmentReviewUploadControlViewModel { Title = instance.Checkpoints.Count + " checkpoints", Command = new MvxAsyncCommand(Upload) });
            BackCommand = new MvxCommand(() =>
            {
                // The screen is removed from the list before closing, so CloseScreens no longer
                // has it in the list.
                work.Screens.Remove(this);
                _ = navigation.Close(this);
            });
        }

        public List<object> Items { get; } = new List<object>();

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        /// <summary>Back to the activity (the device's Back does nothing here).</summary>
        public IMvxCommand BackCommand { get; }

        private string _status;

        /// <summary>How the last upload went.</summary>
        public string Status
        {
            get => _status;
            private set => SetProperty(ref _status, value);
        }

        private async Task Upload()
        {
            IsBusy = true;
            // The whole instance is sent under the "activity" label.
            var code = await _work.Upload("activity", _work.Instance);
            IsBusy = false;
            if (code == SyncCode.Success)
            {
                // On success Status is not set; CloseScreens is called with the navigation service
                // and the method returns.
                _work.CloseScreens(_navigation);
                return;
            }
            Status = "The assessment could not be uploaded (" + code + ")";
            // Codes that need a new sign-in also open the reauthentication screen. The failure
            // status stays, and the upload must be started again by hand.
            if (AssessmentWork.NeedsSignIn(code))
                _ = _navigation.Navigate<ReauthenticateViewModel>();
        }
    }
}
