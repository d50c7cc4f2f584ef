// Stand-in for MvvmCross's MvxApplication, IMvxAppStart and the view model loader that creates and starts view models.
using System;
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public partial interface IMvxApplication
    {
        void Initialize();
    }

    public partial interface IMvxAppStart
    {
        Task StartAsync(object hint = null);
    }

    public partial class MvxApplication : IMvxApplication
    {
        public virtual void Initialize() { }

        protected void RegisterAppStart<TViewModel>() where TViewModel : IMvxViewModel
            => Mvx.IoCProvider.RegisterSingleton<IMvxAppStart>(new MvxAppStart<TViewModel>());
    }

    /// <summary>Navigates to the first view model (the Android launcher activity usually makes this unnecessary).</summary>
    public partial class MvxAppStart<TViewModel> : IMvxAppStart where TViewModel : IMvxViewModel
    {
        public Task StartAsync(object hint = null) => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>();
    }

    public partial interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState);
        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState);
        void RunViewModelLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState);
    }

    /// <summary>
    /// Creates view models by constructor injection, calls Prepare (then Prepare(parameter)) and starts
    /// Initialize, kept in InitializeTask. An instance request returns its instance untouched.
    /// </summary>
    public partial class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState)
        {
            if (request is MvxViewModelInstanceRequest instance && instance.ViewModelInstance != null) return instance.ViewModelInstance;
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            RunViewModelLifecycle(viewModel, request, savedState);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState)
        {
            var viewModel = (IMvxViewModel<TParameter>)Mvx.IoCProvider.IoCConstruct(request.ViewModelType);
            viewModel.Prepare();
            viewModel.Prepare(param);
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
            return viewModel;
        }

        public void RunViewModelLifecycle(IMvxViewModel viewModel, MvxViewModelRequest request, IMvxBundle savedState)
        {
            viewModel.Prepare();
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
        }
    }

    /// <summary>Watches a task started without await, so that its failure is logged instead of lost.</summary>
    public partial class MvxNotifyTask
    {
        private MvxNotifyTask(Task task) { Task = task; }

        public Task Task { get; private set; }

        public static MvxNotifyTask Create(Func<Task> start)
        {
            Task task;
            try { task = start() ?? Task.CompletedTask; }
            catch (Exception e) { task = Task.FromException(e); }
            task.ContinueWith(t => Logging.MvxLogHost.Error("Task failed", t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
            return new MvxNotifyTask(task);
        }
    }
}
