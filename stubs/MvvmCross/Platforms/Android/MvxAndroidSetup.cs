// Stand-in for MvvmCross's Android setup (MvxAndroidSetup<TApplication>, MvxAndroidApplication<TSetup, TApplication>) and IMvxAndroidCurrentTopActivity.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Runtime;
using Microsoft.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android
{
    public partial interface IMvxAndroidCurrentTopActivity
    {
        Activity Activity { get; }
    }

    /// <summary>The foreground activity, as the Android host tracks it.</summary>
    public partial class MvxAndroidCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        public Activity Activity => global::Android.Host.AndroidHost.Current?.TopActivity;
    }
}

namespace MvvmCross.Platforms.Android.Core
{
    /// <summary>
    /// The MvvmCross 8 start-up, run from the Application's OnCreate: IoC and core services, logging,
    /// InitializeFirstChance (registers the presenter from CreateViewPresenter), messenger, target binding
    /// factories, value converters by class name, the Core app (new, Initialize), InitializeLastChance.
    /// </summary>
    public abstract partial class MvxAndroidSetup<TApplication> where TApplication : class, IMvxApplication, new()
    {
        protected virtual IEnumerable<Assembly> AndroidViewAssemblies
            => new[] { typeof(global::Android.Views.View).Assembly, typeof(IMvxAndroidCurrentTopActivity).Assembly, GetType().Assembly };

        /// <summary>
        /// Returns null in this stub, so no logger factory is registered and MvxLogHost.Default
        /// stays unset unless a subclass overrides it; in MvvmCross 8 this method is abstract, so
        /// every setup must override it.
        /// </summary>
        protected virtual ILoggerFactory CreateLogFactory() => null;

        /// <summary>
        /// Also returns null here, so no provider is registered unless overridden, whereas
        /// MvvmCross 8 declares it abstract.
        /// </summary>
        protected virtual ILoggerProvider CreateLogProvider() => null;

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        public virtual void Initialize()
        {
            var ioc = new MvxIoCContainer();
            Mvx.IoCProvider = ioc;
            var assemblies = new[] { typeof(TApplication).Assembly }.Concat(AndroidViewAssemblies).Distinct().ToList();
            ioc.RegisterSingleton<IMvxIoCProvider>(ioc);
            ioc.RegisterSingleton<IMvxMainThreadAsyncDispatcher>(new MvxMainThreadAsyncDispatcher(SynchronizationContext.Current));
            ioc.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            ioc.RegisterSingleton<IMvxNavigationService>(new MvxNavigationService());
            ioc.RegisterSingleton(new MvxViewModelTypeFinder(assemblies));
            ioc.RegisterSingleton<IMvxAndroidCurrentTopActivity>(new MvxAndroidCurrentTopActivity());

            var logFactory = CreateLogFactory();
            if (logFactory != null)
            {
                ioc.RegisterSingleton(logFactory);
                ioc.RegisterType(typeof(ILogger<>), typeof(Logger<>));
                MvxLogHost.Default = logFactory.CreateLogger("Default");
            }
            var logProvider = CreateLogProvider();
            if (logProvider != null) ioc.RegisterSingleton(logProvider);

            InitializeFirstChance(ioc);
            ioc.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());

            var targetFactories = new MvxTargetBindingFactoryRegistry();
            ioc.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(targetFactories);
            FillTargetFactories(targetFactories);

            var converters = new MvxValueConverterRegistry();
            ioc.RegisterSingleton<IMvxValueConverterLookup>(converters);
            converters.Fill(assemblies);

            IMvxApplication app = new TApplication();
            ioc.RegisterSingleton(app);
            app.Initialize();
            InitializeLastChance(ioc);
        }

        protected virtual void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            var presenter = CreateViewPresenter();
            iocProvider.RegisterSingleton(presenter);
            iocProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
        }

        protected virtual void InitializeLastChance(IMvxIoCProvider iocProvider) { }

        /// <summary>The default Android targets (Visible, Hidden, Visibility, Click); other names fall back to properties and events.</summary>
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry) => MvxAndroidTargetBindings.RegisterDefaults(registry);
    }
}

namespace MvvmCross.Platforms.Android.Views
{
    /// <summary>The app's Application: its OnCreate runs the setup before any activity starts.</summary>
    public abstract partial class MvxAndroidApplication<TMvxAndroidSetup, TApplication> : Application
        where TMvxAndroidSetup : MvxAndroidSetup<TApplication>, new()
        where TApplication : class, IMvxApplication, new()
    {
        protected MvxAndroidApplication(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override void OnCreate()
        {
            base.OnCreate();
            new TMvxAndroidSetup().Initialize();
        }
    }
}
