/*
 * Configures MvvmCross for the Android app. It sets up Serilog logging at Debug level, the custom
 * presenter, the color and visibility plugin implementations, the Android implementations of core
 * service interfaces, and custom binding names usable in layouts. MvvmCross calls these overrides
 * during startup. First-chance registration happens early in setup and last-chance registration
 * happens late. After that, core code resolving these interfaces gets the Android implementations
 * registered here.
 */
using Microsoft.Extensions.Logging;
using MvvmCross;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.IoC;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Plugin.Color.Platforms.Android;
using MvvmCross.Plugin.Visibility.Platforms.Android;
using Serilog;
using Serilog.Extensions.Logging;
using MvvmCross.Base;
using MvvmCross.Platforms.Android.Presenters;
using Zenvinex.Mobile.Fusion.Core.Services.Upgrade;
using Zenvinex.Mobile.Fusion.Android.Services.Upgrade;
using Android.Widget;
using Zenvinex.Mobile.Fusion.Android.CustomBinding;
using Zenvinex.Mobile.Fusion.Core.Services.Dashboard;
using Zenvinex.Mobile.Fusion.Android.Services.ExternalAppProvision;
using Zenvinex.Mobile.Fusion.Android.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.NativeLocation;
using Zenvinex.Mobile.Fusion.Android.Services.NativeLocation;
using Zenvinex.Mobile.Fusion.Core.Services.NativeFileReader;
using Zenvinex.Mobile.Fusion.Android.Services.FileReader;
using Zenvinex.Mobile.Fusion.Core.Services.PlatformPath;
using Zenvinex.Mobile.Fusion.Android.Services.PlatformPath;
using Zenvinex.Mobile.Fusion.Core.Services.Image;
using Zenvinex.Mobile.Fusion.Android.Services.ImageConversion;
using Zenvinex.Mobile.Fusion.Core.Services.Exif;
using Zenvinex.Mobile.Fusion.Android.Services.Exif;
using Zenvinex.Mobile.Fusion.Core.Services.Permissions;
using Zenvinex.Mobile.Fusion.Android.Services.Permissions;
using Zenvinex.Mobile.Fusion.Core.Services.MultiWindow;
using Zenvinex.Mobile.Fusion.Android.Services.MultiWindow;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class Setup : MvxAndroidSetup<Zenvinex.Mobile.Fusion.Core.App>
    {
        protected override ILoggerFactory CreateLogFactory()
        {
            // This sets the global static Serilog logger. The parameterless SerilogLoggerFactory
            // and SerilogLoggerProvider write through Log.Logger, so it must be assigned before
            // they log.
            Log.Logger = new LoggerConfiguration()
               .MinimumLevel.Debug()
               .CreateLogger();

            return new SerilogLoggerFactory();
        }

        protected override ILoggerProvider CreateLogProvider()
        {
            return new SerilogLoggerProvider();
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The same instance is returned to MvvmCross and registered as ICustomPresenter. As a
            // result, hosts registered through the interface affect the presenter that actually
            // handles navigation.
            var presenter = new CustomPresenter(AndroidViewAssemblies);
            Mvx.IoCProvider.RegisterSingleton<ICustomPresenter>(presenter);
            return presenter;
        }


        protected override void InitializeFirstChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeFirstChance(iocProvider);
            // Native color and visibility implementations used by the plugin converters are
            // registered first-chance so they exist before bindings are created.
            iocProvider.RegisterSingleton<MvvmCross.UI.IMvxNativeColor>(new MvxAndroidColor());
            iocProvider.RegisterSingleton<MvvmCross.UI.IMvxNativeVisibility>(new MvxDroidVisibility());
        }

        protected override void InitializeLastChance(IMvxIoCProvider iocProvider)
        {
            base.InitializeLastChance(iocProvider);
            // Instance registrations construct the service immediately, during setup. The lambda
            // registrations below construct their service on the first resolve and then reuse that
            // single instance.
            Mvx.IoCProvider.RegisterSingleton<IUpgradeService>(new UpgradeService());
            Mvx.IoCProvider.RegisterSingleton<IExternalAppInteractorService>(() => new ExternalAppInteractorService());
            Mvx.IoCProvider.RegisterSingleton<IExternalMobileAppService>(new ExternalMobileAppService());
            Mvx.IoCProvider.RegisterSingleton<IDialogService>(new DialogService());
            Mvx.IoCProvider.RegisterSingleton<ILocationService>(() => new LocationService());
            Mvx.IoCProvider.RegisterSingleton<INativeFileReaderService>(() => new NativeFileReaderService());
            Mvx.IoCProvider.RegisterSingleton<IPlatformPathService>(() => new PlatformPathService());
            Mvx.IoCProvider.RegisterSingleton<IImageResizer>(() => new ImageResizer());
            Mvx.IoCProvider.RegisterSingleton<IExifWriter>(() => new ExifWriter());
            Mvx.IoCProvider.RegisterSingleton<IImageOrientationCorrector>(() => new ImageOrientationCorrector());
            Mvx.IoCProvider.RegisterSingleton<IPermissionsService>(() => new PermissionsService());
            Mvx.IoCProvider.RegisterSingleton<IMultiWindowHelperService>(() => new MultiWindowHelperService());
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // The base call registers the default MvvmCross target bindings first; the custom
            // names below are added on top of them.
            base.FillTargetFactories(registry);

            // registry is of type IMvxTargetBindingFactoryRegistry
            // call various registry.RegisterCustomBindingFactory<T> 
            // to register custom factories for various android.view.View-derived types
            registry.RegisterCustomBindingFactory<ImageView>("TintColor", view => new TintColorMvxTargetBinding(view));
            registry.RegisterCustomBindingFactory<ImageView>("ImagePath", view => new ImagePathTargetBinding(view));
            registry.RegisterCustomBindingFactory<LinearLayout>("LinearLayoutRoundedBackground", view => new LinearLayoutRoundedBackgroundTargetBinding(view));
            // Registering an MvxCustomBindingFactory directly declares a name-to-binding factory
            // for a view type in the same way as the RegisterCustomBindingFactory calls.
            registry.RegisterFactory(new MvxCustomBindingFactory<Button>("CustomButtonDrawable", button => new CustomButtonDrawableTargetBinding(button)));
            registry.RegisterFactory(new MvxCustomBindingFactory<Button>("CustomReadOnlyButtonDrawable", button => new CustomReadOnlyButtonDrawableTargetBinding(button)));
            registry.RegisterCustomBindingFactory<TextView>("MaxLinesTargetBinding", textView => new MaxLinesTargetBinding(textView));
            // Registered against View, so the BackgroundWithFocus name can be used on any view
            // type.
            registry.RegisterCustomBindingFactory<global::Android.Views.View>("BackgroundWithFocus", view => new BackgroundListItemFocusBinding(view));
            registry.RegisterCustomBindingFactory<Google.Android.Material.Card.MaterialCardView>("MaterialCardViewStrokeWidth", view => new MaterialCardViewStrokeWidthBinding(view));
            registry.RegisterFactory(new MvxCustomBindingFactory<Button>("DrawableLeft", view => new ButtonDrawableLeftTargetBinding(view)));
            registry.RegisterFactory(new MvxCustomBindingFactory<LinearLayout>("CustomLinearLayoutDrawable", linearLayout => new CustomFocusToggleDrawableTargetBinding(linearLayout)));
            // The Clickable name is registered for CustomSwitch targets only, and there it uses
            // ClickableBinding with its two-way default.
            registry.RegisterCustomBindingFactory<CustomView.CustomSwitch>("Clickable", customSwitch => new ClickableBinding(customSwitch));
        }
    }
}
