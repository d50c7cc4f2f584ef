using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Modules.Filter;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>
    /// The dashboard's Call File page: the user's calls from the synced data set, grouped and filtered by
    /// attribute, with the full sync and upload-only of the Home page.
    /// </summary>
    public class CallHeaderListViewModel : DataSyncViewModel
    {
        private readonly GroupingProperties _grouping = new GroupingProperties();
        private readonly IMvxMessenger _messenger;
        private List<CallHeader> _calls = new List<CallHeader>();
        private bool _hasCalls;
        private string _callListSummary;
        private string _attributeFilter;
        private string _availableAttributes;

        public CallHeaderListViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation, IDialogService dialogService, IMvxMessenger messenger)
            : base(store, webApi, navigation, dialogService)
        {
            _messenger = messenger;
            GroupByCommand = new MvxCommand<string>(key =>
            {
                _grouping.GroupBy = key;
                LoadCallList();
            });
            ResetCallFilterCommand = new MvxCommand(() =>
            {
                _grouping.Attribute = null;
                LoadCallList();
            });
            SelectCallCommand = new MvxCommand<CallHeader>(call => _ = Navigation.Navigate<CallLandingPageViewModel, int>(call.CallId));
            CancelAttributeFilterCommand = new MvxCommand(() => messenger.Publish(new DismissDialogMessage(this)));
            LoadCallList();
        }

        /// <summary>The calls shown, in their groups' order; each knows its group's title.</summary>
        public List<CallHeader> Calls
        {
            get => _calls;
            private set => SetProperty(ref _calls, value);
        }

        /// <summary>How many calls are shown, and the filter when one is set.</summary>
        public string CallListSummary
        {
            get => _callListSummary;
            private set => SetProperty(ref _callListSummary, value);
        }

        /// <summary>Regroups the list by a key: PlannedStart, EarliestDate, Status, PostalArea or Project.</summary>
        public IMvxCommand<string> GroupByCommand { get; }

        /// <summary>The phone layout's grouping: the same regrouping.</summary>
        public IMvxCommand<string> MobileGroupByCommand => GroupByCommand;

        public IMvxCommand ResetCallFilterCommand { get; }

        /// <summary>Opens the call's landing page.</summary>
        public IMvxCommand<CallHeader> SelectCallCommand { get; }

        /// <summary>Closes the filter dialog and keeps the filter as it was.</summary>
        public IMvxCommand CancelAttributeFilterCommand { get; }

        /// <summary>The attribute being edited in the filter dialog.</summary>
        public string AttributeFilter
        {
            get => _attributeFilter;
            set => SetProperty(ref _attributeFilter, value);
        }

        /// <summary>The attributes the data set's calls have, for the filter dialog.</summary>
        public string AvailableAttributes
        {
            get => _availableAttributes;
            private set => SetProperty(ref _availableAttributes, value);
        }

        /// <summary>Back on the list, it shows the calls as they are now (planned, started).</summary>
        public override void ViewAppearing() => LoadCallList();

        public GroupingProperties GlobalGroupingProperties() => _grouping;

        /// <summary>Whether the data set holds calls.</summary>
        public bool IsCall() => _hasCalls;

        /// <summary>Tablets open the first call in the pane once the page's views are in place.</summary>
        public async void OnViewCreated()
        {
            if (!DeviceHelper.IsTabletIdiom)
                return;
            await Task.Yield();
            ShowFirstCall();
        }

        public void ShowFirstCall()
        {
            var first = Calls.FirstOrDefault();
            if (first != null)
                _ = Navigation.Navigate<CallLandingPageViewModel, int>(first.CallId);
        }

        /// <summary>The filter dialog starts from the filter in force.</summary>
        public void InitialFilterHydration()
        {
            AttributeFilter = _grouping.Attribute;
            var attributes = Store.ReadDataSet().Calls.SelectMany(c => c.Attributes).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(a => a);
            AvailableAttributes = string.Join(", ", attributes);
        }

        /// <summary>Applies the attribute edited in the filter dialog.</summary>
        public void FlushAttributeFilter()
        {
            _grouping.Attribute = AttributeFilter?.Trim();
            LoadCallList();
            _messenger.Publish(new DismissDialogMessage(this));
        }

        public override SyncCode UpgradeResponseRequest(bool isNewApplicationInstall) => ScreenCode(base.UpgradeResponseRequest(isNewApplicationInstall));

        public override async Task<SyncLog> SyncData() => ScreenLog(await base.SyncData());

        public override async Task<SyncLog> UploadOnly(bool isRetry) => ScreenLog(await base.UploadOnly(isRetry));

        private static SyncLog ScreenLog(SyncLog log)
        {
            log.SyncCode = ScreenCode(log.SyncCode);
            return log;
        }

        /// <summary>The Call File reads a refused session as AuthenticationTokenExpired and a failed call upload as UploadData.</summary>
        private static SyncCode ScreenCode(SyncCode code) => code switch
        {
            SyncCode.UNAUTHORISED or SyncCode.RefreshTokenNotFound => SyncCode.AuthenticationTokenExpired,
            SyncCode.UploadFail => SyncCode.UploadData,
            _ => code
        };

        /// <summary>Reads the calls from the data set, filters and groups them.</summary>
        public void LoadCallList()
        {
            var dataSet = Store.ReadDataSet();
            _hasCalls = dataSet.Calls.Count > 0;
            var calls = dataSet.Calls
                .Where(c => !_grouping.IsFilterSet || c.Attributes.Contains(_grouping.Attribute, StringComparer.OrdinalIgnoreCase))
                .Select(c => new CallHeader(c, dataSet.Targets.FirstOrDefault(t => t.Id == c.TargetId), LocalCalls.IsOpen(Store, c.Id)))
                .ToList();
            Func<CallHeader, string> group = _grouping.GroupBy switch
            {
                "EarliestDate" => c => "Earliest " + CallHeader.Day(c.EarliestDate),
                "Status" => c => c.Status ?? "No status",
                "PostalArea" => c => c.PostalArea ?? "No postal area",
                "Project" => c => c.Project ?? "No project",
                _ => c => "Planned " + CallHeader.Day(c.PlannedStart)
            };
            Func<CallHeader, object> order = _grouping.GroupBy switch
            {
                "EarliestDate" => c => c.EarliestDate ?? DateTime.MaxValue,
                "Status" or "PostalArea" or "Project" => group,
                _ => c => c.PlannedStart ?? DateTime.MaxValue
            };
            calls.ForEach(c => c.GroupName = group(c));
            Calls = calls.OrderBy(order).ThenBy(c => c.PlannedStart ?? DateTime.MaxValue).ThenBy(c => c.CallId).ToList();
            CallListSummary = Calls.Count + (Calls.Count == 1 ? " call" : " calls") + (_grouping.IsFilterSet ? " with " + _grouping.Attribute : "");
        }
    }
}
