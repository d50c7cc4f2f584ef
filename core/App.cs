/*
 * Sets up the Core dependency container and picks the first screen. MvvmCross calls Initialize,
 * which registers the shared services and then makes the sign-in view model the start.
 */
using MvvmCross;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataStore.Interfaces;
using Zenvinex.Mobile.Fusion.Core.Services.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Repository;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core
{
    /// <summary>The shared application: registers the Core services and starts at the sign-in screen.</summary>
    public class App : MvxApplication
    {
        public override void Initialize()
        {
            Mvx.IoCProvider.RegisterSingleton(new LocalStore());
            Mvx.IoCProvider.RegisterSingleton(new FusionWebApiClient());
            // Given as a factory, so the repository is built when it is first resolved rather than
            // here.
            Mvx.IoCProvider.RegisterSingleton<IRepository>(() => new JsonFileRepository());
            // Order matters: AssessmentWork resolves LocalStore and the web client, and
            // CoachingWork then resolves AssessmentWork, so each must already be registered.
            Mvx.IoCProvider.RegisterSingleton(new AssessmentWork(Mvx.IoCProvider.Resolve<LocalStore>(), Mvx.IoCProvider.Resolve<FusionWebApiClient>()));
            Mvx.IoCProvider.RegisterSingleton(new CoachingWork(Mvx.IoCProvider.Resolve<LocalStore>(), Mvx.IoCProvider.Resolve<AssessmentWork>()));
            RegisterAppStart<LoginViewModel>();
        }
    }
}
