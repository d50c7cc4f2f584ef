using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Connectivity;
using Plugin.Connectivity.Abstractions;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.Assessments;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>
    /// The dashboard, shown after sign-in once a data set is synced: a drawer with the data set's menu and,
    /// for the active entry, the pages the view builds (Home and Apps, or one page per content container).
    /// </summary>
    public class DashboardContentHolderViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly IMvxNavigationService _navigation;
        private readonly IDialogService _dialogService;
        private readonly Action<DashboardDataChangedMessage> _onDataChanged;
        private readonly MvxSubscriptionToken _dataChangedToken;
        private readonly object _gate = new object();
        private List<ContentMenuItem> _menuItems;
        private bool _hasLaunchableApps;
        private bool _hasSmartLinks;
        private int? _activeMenuId;
        private string _title;
        private bool _isBusy;
        private bool _isAssessmentsUpdating;
        private bool _isSmartLinksButtonVisible;
        private bool _isOffline;
        private string _dashboardStatus;
        private string _auditHistoryStatus;

        public DashboardContentHolderViewModel(LocalStore store, IMvxNavigationService navigation, IMvxMessenger messenger, IDialogService dialogService)
        {
            _store = store;
            _navigation = navigation;
            _dialogService = dialogService;
            LoadMenu();
            SelectMenuItemCommand = new MvxCommand<ContentMenuItem>(SelectMenuItem);
            CloseMenuCommand = new MvxCommand(() => MenuInteraction.Raise(new MenuInteractor()));
            ShowSmartLinksCommand = new MvxCommand(() => _ = _navigation.Navigate<SmartLinkSelectionMenuViewModel>());
            ShowAuditHistoryCommand = new MvxCommand(() => _ = _navigation.Navigate<Audit.AuditHistoryLandingPageViewModel>());
            // The messenger holds the handler weakly, so the field keeps it alive as long as the dashboard.
            _onDataChanged = OnDataChanged;
            _dataChangedToken = messenger.SubscribeOnMainThread(_onDataChanged);
        }

        /// <summary>The drawer's entries.</summary>
        public List<ContentMenuItem> MenuItems
        {
            get => _menuItems;
            private set => SetProperty(ref _menuItems, value);
        }

        /// <summary>The drawer's item click: shows the entry's pages (the view closes the drawer first).</summary>
        public IMvxCommand<ContentMenuItem> SelectMenuItemCommand { get; }

        /// <summary>Closes the drawer without a choice.</summary>
        public IMvxCommand CloseMenuCommand { get; }

        /// <summary>The toolbar's smart link button: the menu of smart links.</summary>
        public IMvxCommand ShowSmartLinksCommand { get; }

        /// <summary>The audit history status line opens the recent audits.</summary>
        public IMvxCommand ShowAuditHistoryCommand { get; }

        /// <summary>Raised on a drawer choice; bound by the view.</summary>
        public MvxInteraction<MenuInteractor> MenuInteraction { get; } = new MvxInteraction<MenuInteractor>();

        /// <summary>Raised when a sync changed the menu; the view rebuilds its pages.</summary>
        public MvxInteraction<DashboardUpdateInteractor> DashboardUpdateInteraction { get; } = new MvxInteraction<DashboardUpdateInteractor>();

        /// <summary>The active entry's title, for the toolbar.</summary>
        public string Title
        {
            get => _title;
            private set => SetProperty(ref _title, value);
        }

        /// <summary>True while the dashboard is being rebuilt after a sync.</summary>
        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        /// <summary>True while a sync's new data is being taken into the dashboard; the drawer stays shut meanwhile.</summary>
        public bool IsAssessmentsUpdating
        {
            get => _isAssessmentsUpdating;
            private set => SetProperty(ref _isAssessmentsUpdating, value);
        }

        /// <summary>Whether the toolbar shows the smart link button.</summary>
        public bool IsSmartLinksButtonVisible
        {
            get => _isSmartLinksButtonVisible;
            private set => SetProperty(ref _isSmartLinksButtonVisible, value);
        }

        /// <summary>True when the device was offline at the last check.</summary>
        public bool IsOffline
        {
            get => _isOffline;
            private set => SetProperty(ref _isOffline, value);
        }

        /// <summary>When the data set was last synced and how many closed calls wait for upload.</summary>
        public string DashboardStatus
        {
            get => _dashboardStatus;
            private set => SetProperty(ref _dashboardStatus, value);
        }

        /// <summary>How many recent audits the device holds, for the audit history indicator.</summary>
        public string AuditHistoryStatus
        {
            get => _auditHistoryStatus;
            private set => SetProperty(ref _auditHistoryStatus, value);
        }

        /// <summary>The entry shown: the one chosen last, else Home. Ends a rebuild after a sync.</summary>
        public ContentMenuItem ActiveMenuItem()
        {
            lock (_gate)
            {
                var item = MenuItems.FirstOrDefault(m => m.Id == _activeMenuId)
                    ?? MenuItems.FirstOrDefault(m => m.MenuItemType == MenuItemType.HomeScreen)
                    ?? new ContentMenuItem { MenuItemType = MenuItemType.HomeScreen, Title = "Home" };
                _activeMenuId = item.Id;
                Title = item.Title;
                RefreshConnectivity();
                IsAssessmentsUpdating = false;
                IsBusy = false;
                return item;
            }
        }

        /// <summary>Makes the entry with that id the active one (an id not on the menu keeps the current one).</summary>
        public ContentMenuItem ActiveMenuItem(int menuId)
        {
            lock (_gate)
            {
                if (MenuItems.Any(m => m.Id == menuId))
                    _activeMenuId = menuId;
                return ActiveMenuItem();
            }
        }

        /// <summary>Whether the data set links any apps (on phones they get a page of their own).</summary>
        public bool IsLaunchableApps() => _hasLaunchableApps;

        public void SetToolBarButtonVisibility(MenuItemType menuItemType)
        {
            IsSmartLinksButtonVisible = _hasSmartLinks && menuItemType != MenuItemType.CallFile;
        }

        public void ProcessDashboardStatus()
        {
            var status = _store.Exists(LocalStore.DataSetFile)
                ? "Last synced " + _store.LastWriteTimeUtc(LocalStore.DataSetFile).ToLocalTime().ToString("d MMM HH:mm")
                : "Not synced";
            var toUpload = LocalCalls.ToUploadCount(_store);
            if (toUpload > 0)
                status += ", " + toUpload + (toUpload == 1 ? " closed call" : " closed calls") + " to upload";
            DashboardStatus = status;
        }

        public void ProcessAuditHistoryStatus()
        {
            JArray audits;
            try
            {
                audits = _store.Read<JArray>(LocalStore.RecentAuditFile);
            }
            catch (JsonException)
            {
                audits = null;
            }
            var count = audits?.Count ?? 0;
            AuditHistoryStatus = count == 0 ? "No recent audits" : count + (count == 1 ? " recent audit" : " recent audits");
        }

        /// <summary>The audit history indicator as the device holds it now (the dashboard becomes visible again).</summary>
        public void SetAuditHistoryStatusUiState() => ProcessAuditHistoryStatus();

        public void ShowAssessmentUpdatingDialog()
        {
            _ = _dialogService.ShowAlertAsync("Your dashboard is being updated with the synced data. The menu opens once it is done.", "Updating dashboard", "OK", null, false);
        }

        /// <summary>While the dashboard is visible its offline indicator follows the device.</summary>
        public void AddNetworkConnectivityMonitoring()
        {
            IsMonitoringConnectivity = true;
            CrossConnectivity.Current.ConnectivityChanged += OnConnectivityChanged;
            RefreshConnectivity();
        }

        public void RemoveNetworkConnectivityMonitoring()
        {
            IsMonitoringConnectivity = false;
            CrossConnectivity.Current.ConnectivityChanged -= OnConnectivityChanged;
        }

        private void OnConnectivityChanged(object sender, ConnectivityChangedEventArgs e) => RefreshConnectivity();

        private bool IsMonitoringConnectivity { get; set; }

        private void RefreshConnectivity()
        {
            if (IsMonitoringConnectivity)
                IsOffline = !CrossConnectivity.Current.IsConnected;
        }

        /// <summary>The Assessments entry opens its own screen (the drawer closes); the others show their pages.</summary>
        private void SelectMenuItem(ContentMenuItem item)
        {
            if (item?.MenuItemType != MenuItemType.Assessments)
            {
                MenuInteraction.Raise(new MenuInteractor { MenuId = item?.Id });
                return;
            }
            MenuInteraction.Raise(new MenuInteractor());
            _ = _navigation.Navigate<AssessmentLandingPageViewModel>();
        }

        /// <summary>Reads the menu from the data set; true when it differs from the one shown.</summary>
        private bool LoadMenu()
        {
            var dataSet = _store.ReadDataSet();
            var menu = dataSet.MenuItems;
            var changed = MenuItems == null
                || JsonConvert.SerializeObject(menu) != JsonConvert.SerializeObject(MenuItems)
                || _hasLaunchableApps != dataSet.ResourceLinks.Count > 0;
            _hasLaunchableApps = dataSet.ResourceLinks.Count > 0;
            _hasSmartLinks = dataSet.SmartLinks.Count > 0;
            if (changed)
                MenuItems = menu;
            return changed;
        }

        /// <summary>A sync brought a new data set: the pages are rebuilt when the menu changed.</summary>
        private void OnDataChanged(DashboardDataChangedMessage message)
        {
            lock (_gate)
            {
                if (!LoadMenu())
                    return;
                IsBusy = true;
                IsAssessmentsUpdating = true;
            }
            DashboardUpdateInteraction.Raise(new DashboardUpdateInteractor());
        }
    }
}
