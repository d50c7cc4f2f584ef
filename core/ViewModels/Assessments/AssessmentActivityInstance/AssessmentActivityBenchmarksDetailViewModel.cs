/*
 * Shows the current activity's list from the assessment, picked once at construction; the choice
 * does not follow later changes to IsAssessorAssessmentActivity.
 */
using System.Collections.Generic;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>The assessment's benchmarks for an assessor's activity, else its actions.</summary>
    public class AssessmentActivityBenchmarksDetailViewModel : MvxViewModel
    {
        public AssessmentActivityBenchmarksDetailViewModel(AssessmentWork work)
        {
            AssessmentInstance = work.Instance;
            // Items is the assessment's own list, not a copy, so changes made to it show here.
            Items = AssessmentInstance.IsAssessorAssessmentActivity ? work.Assessment.Benchmarks : work.Assessment.Actions;
        }

        public AssessmentInstance AssessmentInstance { get; }

        public List<string> Items { get; }
    }
}
