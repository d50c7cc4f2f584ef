using System;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments
{
    /// <summary>
    /// A dialog of the assessment activity: the view dismisses it when DialogVisible turns false and then
    /// calls Dispose. Done runs after the dialog changed the activity, so the pane behind it can refresh.
    /// </summary>
    public abstract class AssessmentDialogViewModel : MvxViewModel
    {
        private bool _dialogVisible = true;
        private string _errorMessage;

        protected AssessmentDialogViewModel(Action done)
        {
            Done = done;
            CloseCommand = new MvxCommand(() => DialogVisible = false);
        }

        protected Action Done { get; private set; }

        public bool DialogVisible
        {
            get => _dialogVisible;
            protected set => SetProperty(ref _dialogVisible, value);
        }

        /// <summary>Why the last confirm was refused.</summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            protected set => SetProperty(ref _errorMessage, value);
        }

        public IMvxCommand CloseCommand { get; }

        /// <summary>Ends the dialog after its change: the pane behind refreshes and the dialog closes.</summary>
        protected void Finish()
        {
            Done?.Invoke();
            DialogVisible = false;
        }

        public void Dispose() => Done = null;
    }
}
