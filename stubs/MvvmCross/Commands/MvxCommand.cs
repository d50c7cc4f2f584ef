// Stand-in for MvvmCross.Commands: MvxCommand and MvxAsyncCommand.
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross.Base;

namespace MvvmCross.Commands
{
    public partial interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
        bool CanExecute();
    }

    public abstract partial class MvxCommandBase
    {
        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged() => MvxMainThreadAsyncDispatcher.Run(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
    }

    public partial class MvxCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        public MvxCommand(Action execute, Func<bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter) => _canExecute == null || _canExecute();
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter) { if (CanExecute(parameter)) _execute(); }
        public void Execute() => Execute(null);
    }

    /// <summary>Runs a Task; unless concurrent executions are allowed, CanExecute is false while it runs.</summary>
    public partial class MvxAsyncCommand : MvxCommandBase, IMvxCommand
    {
        private readonly Func<Task> _execute;
        private readonly Func<bool> _canExecute;
        private readonly bool _allowConcurrentExecutions;
        private int _running;

        public MvxAsyncCommand(Func<Task> execute, Func<bool> canExecute = null, bool allowConcurrentExecutions = false)
        {
            _execute = execute;
            _canExecute = canExecute;
            _allowConcurrentExecutions = allowConcurrentExecutions;
        }

        public bool IsRunning => _running > 0;

        public bool CanExecute(object parameter) => (_allowConcurrentExecutions || !IsRunning) && (_canExecute == null || _canExecute());
        public bool CanExecute() => CanExecute(null);

        public async void Execute(object parameter)
        {
            try { await ExecuteAsync(parameter); }
            catch (Exception e) { Logging.MvxLogHost.Error("Async command failed", e); }
        }

        public void Execute() => Execute(null);

        public async Task ExecuteAsync(object parameter = null)
        {
            if (!CanExecute(parameter)) return;
            _running++;
            RaiseCanExecuteChanged();
            try { await _execute(); }
            finally
            {
                _running--;
                RaiseCanExecuteChanged();
            }
        }
    }
}
