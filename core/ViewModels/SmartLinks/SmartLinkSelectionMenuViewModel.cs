using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.Services.Dashboard;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks
{
    /// <summary>The menu of the data set's smart links: choosing one opens its app. A dialog on tablets, a screen on phones.</summary>
    public class SmartLinkSelectionMenuViewModel : MvxViewModel
    {
        private readonly IExternalMobileAppService _externalApps;
        private readonly IDialogService _dialogService;
        private readonly IMvxNavigationService _navigation;
        private bool _dialogVisible = true;

        public SmartLinkSelectionMenuViewModel(LocalStore store, IExternalMobileAppService externalApps, IDialogService dialogService, IMvxNavigationService navigation)
        {
            _externalApps = externalApps;
            _dialogService = dialogService;
            _navigation = navigation;
            SmartLinks = store.ReadDataSet().SmartLinks;
            SelectSmartLinkCommand = new MvxCommand<ResourceLink>(Open);
            CloseCommand = new MvxCommand(Close);
        }

        public List<ResourceLink> SmartLinks { get; }

        /// <summary>The list's item click: opens the link's app, or tells that it is not installed.</summary>
        public IMvxCommand<ResourceLink> SelectSmartLinkCommand { get; }

        public IMvxCommand CloseCommand { get; }

        /// <summary>False closes the dialog.</summary>
        public bool DialogVisible
        {
            get => _dialogVisible;
            private set => SetProperty(ref _dialogVisible, value);
        }

        /// <summary>The dialog is gone.</summary>
        public void Dispose()
        {
        }

        private void Open(ResourceLink link)
        {
            if (link == null)
                return;
            if (string.IsNullOrEmpty(link.PackageName) || !_externalApps.IsAppAvailable(link.PackageName))
            {
                _dialogService.ShowLongToast(link.LinkTitle + " is not installed on this device");
                return;
            }
            _externalApps.OpenApp(link.PackageName);
            Close();
        }

        /// <summary>The tablet dialog closes on DialogVisible; the phone screen is closed through navigation.</summary>
        private void Close()
        {
            DialogVisible = false;
            if (DeviceHelper.IsPhoneIdiom)
                _ = _navigation.Close(this);
        }
    }
}
