// Stand-in for MvvmCross's MvxObservableCollection<T>: ObservableCollection with range operations.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace MvvmCross.ViewModels
{
    public partial class MvxObservableCollection<T> : ObservableCollection<T>
    {
        public MvxObservableCollection() { }

        public MvxObservableCollection(IEnumerable<T> items) : base(items) { }

        /// <summary>Adds the items and raises one Reset.</summary>
        public void AddRange(IEnumerable<T> items)
        {
            foreach (var item in items) Items.Add(item);
            RaiseReset();
        }

        /// <summary>Holds just the items, with one Reset.</summary>
        public void ReplaceWith(IEnumerable<T> items)
        {
            Items.Clear();
            AddRange(items);
        }

        private void RaiseReset()
        {
            OnPropertyChanged(new PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }
}
