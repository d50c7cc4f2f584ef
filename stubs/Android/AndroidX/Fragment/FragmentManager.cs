// Stand-in for AndroidX's FragmentManager and FragmentTransaction: adds, replaces, removes, shows and hides fragments in container views, keeps a back stack, and moves each fragment to its host's lifecycle state.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace AndroidX.Fragment.App
{
    public partial class FragmentManager : Java.Lang.Object
    {
        private readonly List<Fragment> _added = new List<Fragment>();
        private readonly List<BackStackRecord> _backStack = new List<BackStackRecord>();
        private readonly List<FragmentTransaction> _pending = new List<FragmentTransaction>();
        private int _nextBackStackId;
        private bool _executing;

        internal FragmentManager(FragmentActivity activity)
        {
            Activity = activity;
        }

        // A child manager starts in its fragment's state, as it may be made after the fragment came up.
        internal FragmentManager(Fragment parent)
        {
            Parent = parent;
            State = parent.State;
        }

        internal FragmentActivity Activity { get; }

        internal Fragment Parent { get; }

        internal FragmentActivity HostActivity => Activity ?? Parent.Activity;

        // The state the host is in, which added fragments follow (see Fragment.State).
        internal int State { get; private set; }

        public int BackStackEntryCount => _backStack.Count;

        public IBackStackEntry GetBackStackEntryAt(int index) => _backStack[index];

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        public Fragment FindFragmentById(int id) => _added.LastOrDefault(f => f.ContainerId == id);


        public bool ExecutePendingTransactions()
        {
            // A call made while transactions are already running returns false and runs nothing,
            // unlike AndroidX, which throws an IllegalStateException.
            if (_executing)
                return false;
            var ran = false;
            _executing = true;
            try
            {
                while (_pending.Count > 0)
                {
                    var transaction = _pending[0];
                    _pending.RemoveAt(0);
                    Execute(transaction);
                    ran = true;
                }
            }
            finally
            {
                _executing = false;
            }
            return ran;
        }

        public void PopBackStack() => Post(() => PopBackStackNow(null, -1, 0));

        public void PopBackStack(string name, int flags) => Post(() => PopBackStackNow(name, -1, flags));

        public void PopBackStack(int id, int flags) => Post(() => PopBackStackNow(null, id, flags));

        internal int Enqueue(FragmentTransaction transaction)
        {
            var id = transaction.AddedToBackStack ? _nextBackStackId++ : -1;
            transaction.BackStackId = id;
            _pending.Add(transaction);
            Post(() => ExecutePendingTransactions());
            return id;
        }

        // Moves this manager's fragments (and theirs) to a new host state.
        internal void DispatchState(int state)
        {
            State = state;
            foreach (var fragment in _added.Concat(_backStack.SelectMany(r => r.Ops).Select(op => op.Fragment)).Distinct().ToList())
                MoveToState(fragment, TargetState(fragment));
        }

        private static void Post(Action action) => Android.Host.AndroidHost.Current.Post(action);

        private int TargetState(Fragment fragment) => fragment.Added ? State : Math.Min(State, fragment.InBackStack ? 1 : 0);

        private void Execute(FragmentTransaction transaction)
        {
            var done = new List<FragmentTransaction.Op>();
            foreach (var op in transaction.Ops)
            {
                if (op.Command == FragmentTransaction.Command.Replace)
                {
                    foreach (var old in _added.Where(f => f.ContainerId == op.ContainerId && f != op.Fragment).ToList())
                        done.Add(Apply(new FragmentTransaction.Op(FragmentTransaction.Command.Remove, old, old.ContainerId, old.Tag), transaction.AddedToBackStack));
                    done.Add(Apply(new FragmentTransaction.Op(FragmentTransaction.Command.Add, op.Fragment, op.ContainerId, op.Tag), transaction.AddedToBackStack));
                }
                else
                {
                    done.Add(Apply(op, transaction.AddedToBackStack));
                }
            }
            if (transaction.AddedToBackStack)
                _backStack.Add(new BackStackRecord(transaction.BackStackId, transaction.BackStackName, done));
        }

        private FragmentTransaction.Op Apply(FragmentTransaction.Op op, bool inBackStack)
        {
            var fragment = op.Fragment;
            switch (op.Command)
            {
                case FragmentTransaction.Command.Add:
                    // Adding a fragment that is already added is skipped here, unlike AndroidX,
                    // which throws that the fragment is already added.
                    if (fragment.Added)
                        break;
                    // Checked only when the transaction runs, unlike AndroidX, which throws as
                    // soon as the op is put into the transaction.
                    if (fragment.ParentFragmentManager != null && fragment.ParentFragmentManager != this)
                        throw new InvalidOperationException("Fragment " + fragment.GetType().Name + " is already attached to another FragmentManager");
                    fragment.ContainerId = op.ContainerId;
                    fragment.Tag = op.Tag ?? fragment.Tag;
                    fragment.Added = true;
                    _added.Add(fragment);
                    MoveToState(fragment, State);
                    break;
                case FragmentTransaction.Command.Remove:
                    if (!_added.Remove(fragment))
                        break;
                    fragment.Added = false;
                    fragment.InBackStack = inBackStack;
                    MoveToState(fragment, TargetState(fragment));
                    break;
                case FragmentTransaction.Command.Show:
                case FragmentTransaction.Command.Hide:
                    var hidden = op.Command == FragmentTransaction.Command.Hide;
                    if (fragment.IsHidden == hidden)
                        break;
                    // OnHiddenChanged is never called, unlike AndroidX, which calls it when a
                    // fragment is shown or hidden.
                    fragment.IsHidden = hidden;
                    if (fragment.View != null)
                        fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
                    break;
            }
            return op;
        }

        private void PopBackStackNow(string name, int id, int flags)
        {
            ExecutePendingTransactions();
            var index = _backStack.Count - 1;
            if (name != null || id >= 0)
            {
                index = _backStack.FindLastIndex(r => name != null ? r.Name == name : r.Id == id);
                if (index < 0)
                    return;
                if ((flags & 1) == 0)
                    index++;
            }
            for (var i = _backStack.Count - 1; i >= Math.Max(index, 0); i--)
            {
                var record = _backStack[i];
                _backStack.RemoveAt(i);
                foreach (var op in Enumerable.Reverse(record.Ops))
                    Apply(op.Reversed(), false);
            }
        }

        // Fragment states: 0 none, 1 created, 2 view created, 3 started, 4 resumed.
        internal void MoveToState(Fragment fragment, int target)
        {
            while (fragment.State < target)
            {
                switch (fragment.State)
                {
                    // There is no OnAttach before OnCreate and no OnDetach after OnDestroy, unlike
                    // AndroidX. OnCreate always gets a null bundle, even where AndroidX would pass
                    // saved state.
                    case 0:
                        fragment.ParentFragmentManager = this;
                        fragment.Activity = HostActivity;
                        fragment.State = 1;
                        fragment.OnCreate(null);
                        fragment.ChildManagerOrNull?.DispatchState(1);
                        break;
                    case 1:
                        CreateView(fragment);
                        fragment.State = 2;
                        fragment.ChildManagerOrNull?.DispatchState(2);
                        break;
                    case 2:
                        fragment.State = 3;
                        fragment.PerformStart();
                        fragment.ChildManagerOrNull?.DispatchState(3);
                        break;
                    case 3:
                        fragment.State = 4;
                        fragment.OnResume();
                        fragment.ChildManagerOrNull?.DispatchState(4);
                        break;
                }
            }
            while (fragment.State > target)
            {
                switch (fragment.State)
                {
                    case 4:
                        fragment.ChildManagerOrNull?.DispatchState(3);
                        fragment.OnPause();
                        fragment.State = 3;
                        break;
                    case 3:
                        fragment.ChildManagerOrNull?.DispatchState(2);
                        fragment.OnStop();
                        fragment.State = 2;
                        break;
                    case 2:
                        fragment.ChildManagerOrNull?.DispatchState(1);
                        fragment.PerformDestroyView();
                        (fragment.View?.Parent as ViewGroup)?.RemoveView(fragment.View);
                        fragment.View = null;
                        fragment.State = 1;
                        break;
                    case 1:
                        fragment.ChildManagerOrNull?.DispatchState(0);
                        fragment.OnDestroy();
                        fragment.State = 0;
                        fragment.ParentFragmentManager = null;
                        fragment.Activity = null;
                        fragment.InBackStack = false;
                        break;
                }
            }
        }

        private void CreateView(Fragment fragment)
        {
            var container = fragment.LayoutContainer;
            if (container == null && fragment.ContainerId != 0)
            {
                var root = Parent != null ? Parent.View : HostActivity.Window.Content;
                container = root?.FindViewById(fragment.ContainerId) as ViewGroup
                    ?? throw new InvalidOperationException("No view found for id " + HostActivity.Resources.Table.NameOf("Id", fragment.ContainerId) + " for fragment " + fragment.GetType().Name);
            }
            var inflater = fragment.PerformGetLayoutInflater();
            var outer = CreatingViewOf;
            CreatingViewOf = fragment;
            try
            {
                fragment.View = fragment.OnCreateView(inflater, container, null);
            }
            finally
            {
                CreatingViewOf = outer;
            }
            if (fragment.View == null)
                return;
            if (container != null && fragment.View.Parent == null)
                container.AddView(fragment.View);
            if (fragment.IsHidden)
                fragment.View.Visibility = ViewStates.Gone;
            fragment.PerformViewCreated();
            fragment.OnViewCreated(fragment.View, null);
        }

        public partial interface IBackStackEntry
        {
            int Id { get; }

            string Name { get; }
        }

        private sealed class BackStackRecord : Java.Lang.Object, IBackStackEntry
        {
            public BackStackRecord(int id, string name, List<FragmentTransaction.Op> ops)
            {
                Id = id;
                Name = name;
                Ops = ops;
            }

            public int Id { get; }

            public string Name { get; }

            public List<FragmentTransaction.Op> Ops { get; }
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        private readonly FragmentManager _manager;
        private bool _committed;

        internal FragmentTransaction(FragmentManager manager)
        {
            _manager = manager;
        }

        internal enum Command { Add, Replace, Remove, Show, Hide }

        internal List<Op> Ops { get; } = new List<Op>();

        internal bool AddedToBackStack { get; private set; }

        internal string BackStackName { get; private set; }

        internal int BackStackId { get; set; } = -1;

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);

        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => With(Command.Add, fragment, containerViewId, tag);

        public FragmentTransaction Add(Fragment fragment, string tag) => With(Command.Add, fragment, 0, tag);

        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);

        /// <summary>
        /// A zero container id is accepted here, unlike AndroidX, which throws for a Replace
        /// without a non-zero container id.
        /// </summary>
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => With(Command.Replace, fragment, containerViewId, tag);

        public FragmentTransaction Remove(Fragment fragment) => With(Command.Remove, fragment, fragment.ContainerId, fragment.Tag);

        public FragmentTransaction Show(Fragment fragment) => With(Command.Show, fragment, fragment.ContainerId, fragment.Tag);

        public FragmentTransaction Hide(Fragment fragment) => With(Command.Hide, fragment, fragment.ContainerId, fragment.Tag);

        public FragmentTransaction AddToBackStack(string name)
        {
            AddedToBackStack = true;
            BackStackName = name;
            return this;
        }

        // Runs on the UI queue, or at the next ExecutePendingTransactions; returns the back stack entry id, else -1.
        public int Commit()
        {
            // There is no saved-state check, so Commit never throws after the activity saved its
            // state, unlike AndroidX; CommitAllowingStateLoss is therefore the same call here.
            if (_committed)
                throw new InvalidOperationException("commit already called");
            _committed = true;
            return _manager.Enqueue(this);
        }

        public int CommitAllowingStateLoss() => Commit();

        // An added fragment belongs to this manager from now on, so a dismiss before the commit runs removes it.
        private FragmentTransaction With(Command command, Fragment fragment, int containerId, string tag)
        {
            if (command is Command.Add or Command.Replace && fragment.ParentFragmentManager == null)
                fragment.ParentFragmentManager = _manager;
            Ops.Add(new Op(command, fragment, containerId, tag));
            return this;
        }

        internal sealed class Op
        {
            public Op(Command command, Fragment fragment, int containerId, string tag)
            {
                Command = command;
                Fragment = fragment;
                ContainerId = containerId;
                Tag = tag;
            }

            public Command Command { get; }

            public Fragment Fragment { get; }

            public int ContainerId { get; }

            public string Tag { get; }

            public Op Reversed() => new Op(Command switch
            {
                Command.Add => Command.Remove,
                Command.Remove => Command.Add,
                Command.Show => Command.Hide,
                _ => Command.Show
            }, Fragment, ContainerId, Tag);
        }
    }
}
