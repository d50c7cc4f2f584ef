/*
 * Turns the current activity instance into a flat list of row view models, and the view picks a
 * template for each row by its type. LoadItems rebuilds the whole list from the instance. It runs
 * once in the constructor and again as the abandon dialog's done callback, so the abandon row then
 * shows the new comment.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview.Templates;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentOverview.Templates;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentInstanceOverview
{
    /// <summary>The activity's overview pane: roll-ups of the scores picked so far, previous outcomes, the objectives by section, and the abandon control.</summary>
    public class AssessmentActivityInstanceOverviewViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private List<object> _items;

        public AssessmentActivityInstanceOverviewViewModel(AssessmentWork work, IMvxNavigationService navigation)
        {
            _work = work;
            // LoadItems is handed over as the callback, so the pane rebuilds after the dialog
            // finishes.
            AbandonCommand = new MvxCommand(() => _ = navigation.Navigate(new AbandonAssessmentCommentViewModel(work, LoadItems)));
            LoadItems();
        }

        public List<object> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public IMvxCommand AbandonCommand { get; }

        private void LoadItems()
        {
            var instance = _work.Instance;
            var objectives = instance.Objectives;
            // Each roll-up passes the scores of one category, or of every objective, to
            // AssessmentWork.Average.
            var items = new List<object>
            {
                new AssessmentOverviewTitleViewModel { Title = instance.PersonName, Value = instance.Title + " | " + instance.AssessmentStatus },
                new AssessmentInstanceOverviewPracticalRollUpViewModel { Title = "Practical", Value = AssessmentWork.Average(objectives.Where(o => o.Category == "Practical").Select(o => o.Score)) },
                new AssessmentOverviewInstanceBehaviourRollUpViewModel { Title = "Behaviour", Value = AssessmentWork.Average(objectives.Where(o => o.Category == "Behaviour").Select(o => o.Score)) },
                new AssessmentOverviewInstanceOverallAverageRollUpViewModel { Title = "Overall average", Value = AssessmentWork.Average(objectives.Select(o => o.Score)) }
            };
            // Previous outcomes come from the selected assessment, not from the activity instance.
            items.AddRange(_work.Assessment.PreviousOutcomes.Select(p => new AssessmentOverviewPreviousOutcomeViewModel { Title = p.Date, Value = p.Outcome }));
            // GroupBy keeps the categories in the order they first appear and keeps each section's
            // objectives in their stored order.
            foreach (var section in objectives.GroupBy(o => o.Category))
            {
                items.Add(new AssessmentOverviewSectionHeadingViewModel { Title = section.Key });
                // An unscored objective shows "-".
                items.AddRange(section.Select(o => new AssessmentOverviewSubHeadingViewModel { Title = o.Title, Value = o.Score?.ToString() ?? "-" }));
            }
            // Once an abandon comment exists, the row's title shows that comment instead of the
            // prompt.
            items.Add(new AssessmentOverviewAbandonControlViewModel { Title = instance.AbandonComment == null ? "Abandon this assessment" : "Abandoned: " + instance.AbandonComment, Command = AbandonCommand });
            // A new list is assigned rather than the old one changed, so SetProperty raises a
            // change and the view rebinds.
            Items = items;
        }
    }
}
