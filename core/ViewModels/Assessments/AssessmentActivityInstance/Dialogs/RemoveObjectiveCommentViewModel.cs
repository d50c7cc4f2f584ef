/*
 * A confirmation dialog whose message names the objective. On confirm it clears that objective's
 * comment, saves the work and calls Finish.
 */
using System;
using MvvmCross.Commands;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs
{
    /// <summary>Asks before removing an objective's comment.</summary>
    public class RemoveObjectiveCommentViewModel : AssessmentDialogViewModel
    {
        public RemoveObjectiveCommentViewModel(AssessmentWork work, AssessmentActivityHeader objective, Action done) : base(done)
        {
            Message = "Remove the comment on " + objective.Title + "?";
            ConfirmCommand = new MvxCommand(() =>
            {
                // The comment is set to null rather than emptied, so the detail pane's Comment
                // then reads null.
                objective.Comment = null;
                work.Save();
                Finish();
            });
        }

        public string Message { get; }

        public IMvxCommand ConfirmCommand { get; }
    }
}
