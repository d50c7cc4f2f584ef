using System;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments
{
    /// <summary>
    /// A dialog of the assessment activity: the tablet's view dismisses it when DialogVisible turns false and then
    /// calls Dispose; a phone's is closed through navigation. Done runs after the dialog changed the activity, so the
    /// pane behind it can refresh.
    /// </summary>
    public abstract class AssessmentDialogViewModel : MvxViewModel
    {
        private bool _dialogVisible = true;
        private string _errorMessage;

        protected AssessmentDialogViewModel(Action done)
        {
            Done = done;
            CloseCommand = new MvxCommand(Close);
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
            Close();
        }

        private void Close()
        {
            DialogVisible = false;
            if (DeviceHelper.IsPhoneIdiom)
                _ = Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
        }

        public void Dispose() => Done = null;
    }
}
