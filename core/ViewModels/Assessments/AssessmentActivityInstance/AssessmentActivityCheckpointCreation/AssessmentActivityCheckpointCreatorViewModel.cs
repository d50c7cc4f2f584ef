/*
 * Lists the activity's checkpoints as text rows and opens a creator or editor dialog for each
 * action. Every dialog gets LoadCheckpoints as its done callback, so when a dialog finishes, the
 * rows are rebuilt from the instance's current checkpoints. Rows wrap the live checkpoint objects,
 * so editors change them in place.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation
{
    /// <summary>The activity's checkpoints: made by hand, from the predefined options or by a QR scan; choosing one edits it.</summary>
    public class AssessmentActivityCheckpointCreatorViewModel : MvxViewModel
    {
        private readonly AssessmentWork _work;
        private List<CheckpointRow> _checkpoints;

        public AssessmentActivityCheckpointCreatorViewModel(AssessmentWork work, IMvxNavigationService navigation)
        {
            _work = work;
            LoadCheckpoints();
            ManualCommand = new MvxCommand(() => _ = navigation.Navigate(new ManualCheckpointCreatorViewModel(work, LoadCheckpoints)));
            OptionsCommand = new MvxCommand(() => _ = navigation.Navigate(new PredefinedOptionCheckpointCreatorViewModel(work, LoadCheckpoints)));
            ScanCommand = new MvxCommand(() => _ = navigation.Navigate(new QrScanCheckpointCreatorViewModel(work, LoadCheckpoints)));
            // Checkpoints that came from the predefined options, marked with Source "Option", open
            // the option-picker editor; manual and QR checkpoints open the free-text editor.
            EditCommand = new MvxCommand<CheckpointRow>(row => _ = navigation.Navigate(row.Checkpoint.Source == "Option"
                ? new EditPredefinedOptionsCheckpointDetailsViewModel(work, row.Checkpoint, LoadCheckpoints)
                : new EditAssessmentCheckpointDetailsViewModel(work, row.Checkpoint, LoadCheckpoints)));
        }

        public List<CheckpointRow> Checkpoints
        {
            get => _checkpoints;
            private set => SetProperty(ref _checkpoints, value);
        }

        public IMvxCommand ManualCommand { get; }

        public IMvxCommand OptionsCommand { get; }

        public IMvxCommand ScanCommand { get; }

        public IMvxCommand<CheckpointRow> EditCommand { get; }

        /// <summary>
        /// Builds a new list each time so SetProperty sees a different reference and notifies the
        /// view; the checkpoints themselves change in place and would not notify.
        /// </summary>
        private void LoadCheckpoints() => Checkpoints = _work.Instance.Checkpoints.Select(c => new CheckpointRow(c)).ToList();
    }

    public class CheckpointRow
    {
        public CheckpointRow(AssessmentCheckpoint checkpoint) => Checkpoint = checkpoint;

        public AssessmentCheckpoint Checkpoint { get; }

        /// <summary>
        /// Example: a checked manual checkpoint titled Gate with detail North reads "[x] Gate |
        /// North (Manual)"; with no detail, the " | " part is left out.
        /// </summary>
        public string Text => (Checkpoint.IsChecked ? "[x] " : "[ ] ") + Checkpoint.Title + (string.IsNullOrEmpty(Checkpoint.Detail) ? "" : " | " + Checkpoint.Detail) + " (" + Checkpoint.Source + ")";
    }
}
