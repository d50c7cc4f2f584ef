// Stand-in for MvvmCross.Commands' MvxCommand<T>: a command whose Execute gets the bound parameter (e.g. a list's clicked item).
using System;

namespace MvvmCross.Commands
{
    public partial interface IMvxCommand<T> : IMvxCommand
    {
        void Execute(T parameter);
    }

    public partial class MvxCommand<T> : MvxCommandBase, IMvxCommand<T>
    {
        private readonly Action<T> _execute;
        private readonly Func<T, bool> _canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        /// <summary>
        /// A parameter that is not a T becomes default(T) in this stub, unlike MvvmCross, which
        /// converts it with MakeSafeValue.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute == null || _canExecute(parameter is T value ? value : default);
        public bool CanExecute() => CanExecute(null);
        public void Execute(object parameter) { if (CanExecute(parameter)) _execute(parameter is T value ? value : default); }
        public void Execute(T parameter) => Execute((object)parameter);
        public void Execute() => Execute(null);
    }
}
