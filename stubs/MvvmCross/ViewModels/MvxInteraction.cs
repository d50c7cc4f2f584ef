// Stand-in for MvvmCross's MvxInteraction<T>: a view model raises, the bound view handles Requested.
using System;
using MvvmCross.Base;

namespace MvvmCross.ViewModels
{
    public partial interface IMvxInteraction<T>
    {
        event EventHandler<MvxValueEventArgs<T>> Requested;
    }

    public partial class MvxInteraction<T> : IMvxInteraction<T>
    {
        public event EventHandler<MvxValueEventArgs<T>> Requested;

        public void Raise(T request) => Requested?.Invoke(this, new MvxValueEventArgs<T>(request));
    }
}
