/*
 * Shows the activity instance's outcome and wrap-up comment and writes both straight onto the
 * instance, saving the work after every change.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>The activity's outcome: an assessor picks one of the outcomes, others give a reflection; none while a re-assessment is required.</summary>
    public class AssessmentActivityWrapUpViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;

        public AssessmentActivityWrapUpViewModel(AssessmentWork work)
        {
            _work = work;
            AssessmentInstance = work.Instance;
            // The parameter is stored exactly as given. The outcome change is raised by hand
            // because Outcome is computed and the instance does not notify.
            PickOutcomeCommand = new MvxCommand<string>(outcome =>
            {
                AssessmentInstance.Outcome = outcome;
                work.Save();
                RaisePropertyChanged(nameof(Outcome));
            });
        }

        public AssessmentInstance AssessmentInstance { get; }

        public List<string> Outcomes { get; } = new List<string> { "Competent", "Not yet competent" };

        /// <summary>
        /// Null shows a placeholder, so the label never reads as empty.
        /// </summary>
        public string Outcome => AssessmentInstance.Outcome ?? "No outcome picked";

        public string WrapUpComment
        {
            get => AssessmentInstance.WrapUpComment;
            // This setter has no inflation guard, so every value the binding writes is stored and
            // saved.
            set
            {
                AssessmentInstance.WrapUpComment = value;
                _work.Save();
            }
        }

        public IMvxCommand<string> PickOutcomeCommand { get; }
    }
}
