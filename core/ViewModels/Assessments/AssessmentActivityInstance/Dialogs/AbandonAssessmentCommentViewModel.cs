/*
 * A dialog that collects the reason for abandoning. On confirm it stores the trimmed reason, marks
 * the instance Abandoned, saves and calls Finish. A blank reason leaves everything unchanged.
 */
using System;
using MvvmCross.Commands;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs
{
    /// <summary>Abandons the activity; a comment saying why is required.</summary>
    public class AbandonAssessmentCommentViewModel : AssessmentDialogViewModel
    {
        public AbandonAssessmentCommentViewModel(AssessmentWork work, Action done) : base(done)
        {
            ConfirmCommand = new MvxCommand(() =>
            {
                // A null, empty or whitespace-only comment shows the error and returns before
                // anything changes, so Finish is not called.
                if (string.IsNullOrWhiteSpace(Comment))
                {
                    ErrorMessage = "A comment is required to abandon the assessment.";
                    return;
                }
                // The comment is trimmed, so "  late  " is stored as "late".
                work.Instance.AbandonComment = Comment.Trim();
                work.Instance.AssessmentStatus = AssessmentStatus.PersonalAssessmentStatus.Abandoned;
                work.Save();
                Finish();
            });
        }

        public string Comment { get; set; }

        public IMvxCommand ConfirmCommand { get; }
    }
}
