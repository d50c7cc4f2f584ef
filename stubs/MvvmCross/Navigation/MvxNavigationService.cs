// Stand-in for MvvmCross's IMvxNavigationService: creates and starts the view model, then asks the presenter to show it.
using System;
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Base;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public partial interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel;
        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>;
        Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default);
        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// Every navigation reaches the presenter as an MvxViewModelInstanceRequest holding the started view model.
    /// Loading and showing run on the UI thread, whichever thread navigates.
    /// </summary>
    public partial class MvxNavigationService : IMvxNavigationService
    {
        private static IMvxViewModelLoader Loader => Mvx.IoCProvider.Resolve<IMvxViewModelLoader>();

        public Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel), presentationBundle);
            return Show(request, () => request.ViewModelInstance = Loader.LoadViewModel(request, null));
        }

        public Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default) where TViewModel : IMvxViewModel<TParameter>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel), presentationBundle);
            return Show(request, () => request.ViewModelInstance = Loader.LoadViewModel(request, param, null));
        }

        public Task<bool> Navigate(IMvxViewModel viewModel, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
        {
            var request = new MvxViewModelInstanceRequest(viewModel, presentationBundle);
            return Show(request, () => Loader.RunViewModelLifecycle(viewModel, request, null));
        }

        public Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => OnMainThread(() => Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Close(viewModel));

        private static Task<bool> Show(MvxViewModelRequest request, Action load)
            => OnMainThread(() =>
            {
                load();
                return Mvx.IoCProvider.Resolve<IMvxViewPresenter>().Show(request);
            });

        private static async Task<bool> OnMainThread(Func<Task<bool>> action)
        {
            var dispatcher = MvxMainThreadAsyncDispatcher.Instance;
            if (dispatcher == null) return await action();
            bool result = false;
            await dispatcher.ExecuteOnMainThreadAsync(async () => result = await action(), maskExceptions: false);
            return result;
        }
    }
}

namespace MvvmCross.Presenters
{
    public partial interface IMvxViewPresenter
    {
        Task<bool> Show(MvxViewModelRequest request);
        Task<bool> Close(IMvxViewModel viewModel);
    }
}
