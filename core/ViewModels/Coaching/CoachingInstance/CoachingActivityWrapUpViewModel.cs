/*
 * Backs the coaching activity's wrap-up screen: it builds a one-line summary once from the
 * activity, writes the closing comment straight into the shared CoachingWork and saves it on every
 * change, and sends upload to the master view model's Upload.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Coaching.CoachingInstance
{
    /// <summary>The activity's wrap-up: what it covered, a closing comment, and the upload.</summary>
    public class CoachingActivityWrapUpViewModel : MvxViewModel
    {
        private readonly CoachingWork _work;

        public CoachingActivityWrapUpViewModel(CoachingWork work, CoachingActivityMasterViewModel master)
        {
            _work = work;
            var activity = work.Activity;
            // The summary is built only in the constructor, so later topic or conversation changes
            // do not update it. For example, 3 topics with the conversation closed give "3 topics
            // | conversation finished".
            Summary = activity.Topics.Count + " topics | conversation " + (activity.ConversationClosed ? "finished" : "open");
            UploadCommand = new MvxAsyncCommand(master.Upload);
        }

        public string Summary { get; }

        public string WrapUpComment
        {
            get => _work.Activity.WrapUpComment;
            set
            {
                _work.Activity.WrapUpComment = value;
                // Every set saves the whole work, including an unchanged value.
                _work.Save();
            }
        }

        public IMvxCommand UploadCommand { get; }
    }
}
