/*
 * Shows one objective's observation, comment and growth-map score, and writes each accepted edit
 * straight onto the objective before saving the whole work. The score and comment removal go
 * through dialogs. Each dialog gets a callback that raises the matching property change, so the
 * pane reads the new value once the dialog reports it is done.
 */
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.Dialogs;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance
{
    /// <summary>An objective's observation, comment and growth-map score; read-only when the objective is restricted.</summary>
    public class AssessmentActivityObjectiveDetailViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;

        public AssessmentActivityObjectiveDetailViewModel(AssessmentWork work, IMvxNavigationService navigation, AssessmentActivityHeader objective)
        {
            _work = work;
            AssessmentActivityHeader = objective;
            // The callback only raises Score; the dialog itself stores the new score on the
            // objective and saves.
            PickScoreCommand = new MvxCommand(() => _ = navigation.Navigate(new GrowthMapScoreSelectionViewModel(work, objective, () => RaisePropertyChanged(nameof(Score)))));
            RemoveCommentCommand = new MvxCommand(() => _ = navigation.Navigate(new RemoveObjectiveCommentViewModel(work, objective, () => RaisePropertyChanged(nameof(Comment)))));
        }

        public AssessmentActivityHeader AssessmentActivityHeader { get; }

        /// <summary>True while the view inflates the pane: the values the bindings write back then are not edits.</summary>
        public bool IsProcessingObjective { get; set; }

        public string Title => AssessmentActivityHeader.Title;

        public string Observation
        {
            get => AssessmentActivityHeader.Observation;
            set => Edit(() => AssessmentActivityHeader.Observation = value);
        }

        public string Comment
        {
            get => AssessmentActivityHeader.Comment;
            set => Edit(() => AssessmentActivityHeader.Comment = value);
        }

        /// <summary>
        /// Score holds a 1-based position in GrowthMap, so a score of 1 shows GrowthMap[0] and a
        /// score of 3 shows GrowthMap[2].
        /// </summary>
        public string Score => AssessmentActivityHeader.Score == null ? "Not scored" : AssessmentWork.GrowthMap[AssessmentActivityHeader.Score.Value - 1];

        public IMvxCommand PickScoreCommand { get; }

        public IMvxCommand RemoveCommentCommand { get; }

        private void Edit(System.Action change)
        {
            // Values written back by the bindings while the pane inflates are dropped here, so
            // they neither change the objective nor trigger a save.
            if (IsProcessingObjective)
                return;
            change();
            // Every accepted change saves the whole work at once, so a binding that updates on
            // each keystroke saves on each keystroke.
            _work.Save();
        }
    }
}
