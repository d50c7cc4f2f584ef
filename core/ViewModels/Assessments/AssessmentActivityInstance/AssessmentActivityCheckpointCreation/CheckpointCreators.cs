/*
 * Dialogs that add or edit one checkpoint in the shared AssessmentWork instance. Each takes a done
 * action handed to the AssessmentDialogViewModel base. After a successful change, each calls
 * work.Save and then Finish; a failed check sets ErrorMessage and leaves the dialog open. New
 * checkpoints record their origin in Source as "Manual", "Option" or "QR", which the checkpoint
 * list uses to choose an editor.
 */
using System;
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments.AssessmentActivityInstance.AssessmentActivityCheckpointCreation
{
    /// <summary>A checkpoint typed in: a title is required, the detail is optional.</summary>
    public class ManualCheckpointCreatorViewModel : AssessmentDialogViewModel
    {
        public ManualCheckpointCreatorViewModel(AssessmentWork work, Action done) : base(done)
        {
            SaveCommand = new MvxCommand(() =>
            {
                // Whitespace-only titles are refused; the title is trimmed when stored, while the
                // detail is kept as typed and may be null.
                if (string.IsNullOrWhiteSpace(Title))
                {
                    ErrorMessage = "A checkpoint needs a title.";
                    return;
                }
                // Appended at the end, so it shows last in the rebuilt checkpoint list.
                work.Instance.Checkpoints.Add(new AssessmentCheckpoint { Title = Title.Trim(), Detail = Detail, Source = "Manual" });
                work.Save();
                Finish();
            });
        }

        public string Title { get; set; }

        public string Detail { get; set; }

        public IMvxCommand SaveCommand { get; }
    }

    /// <summary>A checkpoint picked from the assessment's predefined options.</summary>
    public class PredefinedOptionCheckpointCreatorViewModel : AssessmentDialogViewModel
    {
        public PredefinedOptionCheckpointCreatorViewModel(AssessmentWork work, Action done) : base(done)
        {
            // The assessment's option list is shown as it is, with no check against existing
            // checkpoints, so an option can be added more than once.
            Options = work.Assessment.CheckpointOptions;
            PickOptionCommand = new MvxCommand<string>(option =>
            {
                // The option text becomes the title unchanged, with no detail.
                work.Instance.Checkpoints.Add(new AssessmentCheckpoint { Title = option, Source = "Option" });
                work.Save();
                Finish();
            });
        }

        public List<string> Options { get; }

        public IMvxCommand<string> PickOptionCommand { get; }
    }

    /// <summary>Raised to make the view scan a QR code.</summary>
    public class ScannerInteraction
    {
    }

    /// <summary>A checkpoint from a scanned QR code: the scan button raises Interaction, the view hands the text to ProcessScanResult.</summary>
    public class QrScanCheckpointCreatorViewModel : AssessmentDialogViewModel
    {
        private readonly AssessmentWork _work;

        public QrScanCheckpointCreatorViewModel(AssessmentWork work, Action done) : base(done)
        {
            _work = work;
            ScanCommand = new MvxCommand(() => Interaction.Raise(new ScannerInteraction()));
        }

        /// <summary>
        /// Created once per dialog; the view subscribes to it to receive each scan request.
        /// </summary>
        public MvxInteraction<ScannerInteraction> Interaction { get; } = new MvxInteraction<ScannerInteraction>();

        public IMvxCommand ScanCommand { get; }

        /// <summary>
        /// Empty or whitespace scan text keeps the dialog open with an error; otherwise the trimmed
        /// text becomes the title, with no detail.
        /// </summary>
        public void ProcessScanResult(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
            {
                ErrorMessage = "The QR code holds no text.";
                return;
            }
            _work.Instance.Checkpoints.Add(new AssessmentCheckpoint { Title = text.Trim(), Source = "QR" });
            _work.Save();
            Finish();
        }
    }

    /// <summary>Edits a checkpoint's title, detail and whether it is checked.</summary>
    public class EditAssessmentCheckpointDetailsViewModel : AssessmentDialogViewModel
    {
        public EditAssessmentCheckpointDetailsViewModel(AssessmentWork work, AssessmentCheckpoint checkpoint, Action done) : base(done)
        {
            // The fields are copies, so typing does not touch the checkpoint; it changes only when
            // Save passes the title check.
            Title = checkpoint.Title;
            Detail = checkpoint.Detail;
            IsChecked = checkpoint.IsChecked;
            SaveCommand = new MvxCommand(() =>
            {
                if (string.IsNullOrWhiteSpace(Title))
                {
                    ErrorMessage = "A checkpoint needs a title.";
                    return;
                }
                checkpoint.Title = Title.Trim();
                checkpoint.Detail = Detail;
                checkpoint.IsChecked = IsChecked;
                // The checkpoint is the same object held in work.Instance.Checkpoints, so saving
                // the work stores the edit.
                work.Save();
                Finish();
            });
        }

        public string Title { get; set; }

        public string Detail { get; set; }

        public bool IsChecked { get; set; }

        public IMvxCommand SaveCommand { get; }
    }

    /// <summary>Edits a predefined-option checkpoint: another option, and whether it is checked.</summary>
    public class EditPredefinedOptionsCheckpointDetailsViewModel : AssessmentDialogViewModel
    {
        private string _option;

        public EditPredefinedOptionsCheckpointDetailsViewModel(AssessmentWork work, AssessmentCheckpoint checkpoint, Action done) : base(done)
        {
            Options = work.Assessment.CheckpointOptions;
            // The current title starts as the selected option, so saving without picking keeps it.
            _option = checkpoint.Title;
            IsChecked = checkpoint.IsChecked;
            // Picking only changes the selection and notifies the view; nothing is stored until
            // Save.
            PickOptionCommand = new MvxCommand<string>(option => Option = option);
            SaveCommand = new MvxCommand(() =>
            {
                // There is no title check here, since the option list supplies the title.
                checkpoint.Title = Option;
                checkpoint.IsChecked = IsChecked;
                work.Save();
                Finish();
            });
        }

        public List<string> Options { get; }

        public string Option
        {
            get => _option;
            private set => SetProperty(ref _option, value);
        }

        public bool IsChecked { get; set; }

        public IMvxCommand<string> PickOptionCommand { get; }

        public IMvxCommand SaveCommand { get; }
    }
}
