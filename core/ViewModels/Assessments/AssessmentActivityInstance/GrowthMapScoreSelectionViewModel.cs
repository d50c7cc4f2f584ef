/*
 * Offers the GrowthMap entries as choices and stores the picked one as its 1-based position on the
 * objective. It then saves and calls Finish.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>Picks an objective's growth-map score.</summary>
    public class GrowthMapScoreSelectionViewModel : AssessmentDialogViewModel
    {
        public GrowthMapScoreSelectionViewModel(AssessmentWork work, AssessmentActivityHeader objective, Action done) : base(done)
        {
            Title = objective.Title;
            PickScoreCommand = new MvxCommand<string>(option =>
            {
                // Positions start at 1, so picking the second entry stores 2, which the detail
                // pane maps back with GrowthMap[Score - 1].
                objective.Score = AssessmentWork.GrowthMap.IndexOf(option) + 1;
                work.Save();
                Finish();
            });
        }

        public string Title { get; }

        public List<string> Scores => AssessmentWork.GrowthMap;

        public IMvxCommand<string> PickScoreCommand { get; }
    }
}
