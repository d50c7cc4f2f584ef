// Stand-in for MvvmCross's MvxNotifyPropertyChanged: INotifyPropertyChanged raised on the UI thread.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public abstract partial class MvxMainThreadDispatchingObject
    {
        protected Task InvokeOnMainThreadAsync(Action action, bool maskExceptions = true)
            => MvxMainThreadAsyncDispatcher.Instance?.ExecuteOnMainThreadAsync(action, maskExceptions) ?? Inline(action);


        private static Task Inline(Action action)
        {
            action();
            return Task.CompletedTask;
        }
    }

    public abstract partial class MvxNotifyPropertyChanged : MvxMainThreadDispatchingObject, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>When true (the default) PropertyChanged is raised on the UI thread, as bindings touch views.</summary>
        public bool ShouldAlwaysRaiseInpcOnUserInterfaceThread { get; set; } = true;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value)) return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        public Task RaisePropertyChanged([CallerMemberName] string whichProperty = "") => RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));


        /// <summary>
        /// This stub raises the event without asking any property-change interceptor first.
        /// MvvmCross first lets a registered IMvxInpcInterceptor decide whether to raise it.
        /// </summary>
        public virtual Task RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            if (ShouldAlwaysRaiseInpcOnUserInterfaceThread)
                return InvokeOnMainThreadAsync(() => PropertyChanged?.Invoke(this, changedArgs));
            PropertyChanged?.Invoke(this, changedArgs);
            return Task.CompletedTask;
        }
    }
}
