// Stand-in for MvvmCross.Base: the main-thread dispatcher (posting to the UI SynchronizationContext), MvxValueEventArgs and IMvxApplicable.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>Something made up first and then applied, as a binding set.</summary>
    public partial interface IMvxApplicable
    {
        void Apply();
    }

    public partial interface IMvxMainThreadAsyncDispatcher
    {
        bool IsOnMainThread { get; }
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);
        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }

    /// <summary>
    /// Runs work on the UI thread: inline when already there, else posted to the UI SynchronizationContext
    /// captured when setup ran (the Android host installs it before the Application is created).
    /// </summary>
    public partial class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly SynchronizationContext _context;

        public MvxMainThreadAsyncDispatcher(SynchronizationContext context)
        {
            _context = context;
            Instance = this;
        }

        public static MvxMainThreadAsyncDispatcher Instance { get; private set; }

        public bool IsOnMainThread => _context == null || SynchronizationContext.Current == _context;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
            => ExecuteOnMainThreadAsync(() => { action(); return Task.CompletedTask; }, maskExceptions);

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            if (IsOnMainThread)
            {
                await Guard(action, maskExceptions);
                return;
            }
            var started = new TaskCompletionSource<Task>();
            _context.Post(_ => started.SetResult(Guard(action, maskExceptions)), null);
            await await started.Task;
        }

        private static async Task Guard(Func<Task> action, bool maskExceptions)
        {
            try { await action(); }
            catch (Exception e) when (maskExceptions) { Logging.MvxLogHost.Error("Exception on the main thread", e); }
        }

        /// <summary>Runs the action on the UI thread without waiting (inline when already there).</summary>
        public static void Run(Action action)
        {
            if (Instance == null || Instance.IsOnMainThread) action();
            else Instance.ExecuteOnMainThreadAsync(action);
        }
    }

    public partial class MvxValueEventArgs<T> : EventArgs
    {
        public MvxValueEventArgs(T value) { Value = value; }
        public T Value { get; private set; }
    }
}
