/*
 * Built by MvvmCross navigation with the shared AssessmentWork. The list is computed once at
 * construction, and picking an entry appends its header to the instance, saves the work and closes
 * this screen.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>The assessment's optional objectives not yet in the activity; choosing one adds it and returns to the master.</summary>
    public class AssessmentActivityAddObjectiveViewModel : MvxViewModel
    {
        public AssessmentActivityAddObjectiveViewModel(AssessmentWork work, IMvxNavigationService navigation)
        {
            // Matching is by title: an optional objective is hidden when any objective already in
            // the instance has the same Title. Example: optional A, B and C with B present leaves
            // A and C.
            Objectives = work.Assessment.OptionalObjectives.Where(o => work.Instance.Objectives.All(h => h.Title != o.Title)).ToList();
            AddObjectiveCommand = new MvxCommand<AssessmentObjective>(objective =>
            {
                work.Instance.Objectives.Add(AssessmentWork.Header(objective));
                work.Save();
                _ = navigation.Close(this);
            });
            CloseCommand = new MvxCommand(() => _ = navigation.Close(this));
        }

        public List<AssessmentObjective> Objectives { get; }

        public IMvxCommand<AssessmentObjective> AddObjectiveCommand { get; }

        public IMvxCommand CloseCommand { get; }
    }
}
