/*
 * Routes navigation requests to fragment hosts registered for each view-model type, and uses the
 * standard MvvmCross Android presenter for everything else. Setup creates this instance and
 * registers it as ICustomPresenter so that other code can add hosts through Register.
 */
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace Zenvinex.Mobile.Fusion.Android
{
    public class CustomPresenter : MvxAndroidViewPresenter, ICustomPresenter
    {
        private readonly Dictionary<Type, IFragmentHost> _hosts = new Dictionary<Type, IFragmentHost>();

        public CustomPresenter(IEnumerable<Assembly> androidViewAssemblies) : base(androidViewAssemblies)
        {
        }

        /// <summary>
        /// Registering a host again for the same type replaces the earlier host.
        /// </summary>
        public void Register(Type viewModelType, IFragmentHost host) => _hosts[viewModelType] = host;

        public override Task<bool> Show(MvxViewModelRequest request)
        {
            // The request goes on to base.Show when it has no view-model type, when no host is
            // registered for that type, or when the host's Show returns false.
            if (request.ViewModelType != null && _hosts.TryGetValue(request.ViewModelType, out var host) && host.Show(request))
                return Task.FromResult(true);

            return base.Show(request);
        }
    }
}
