/*
 * RecentAudit matches the JSON entries the web API returns. The page fetches the audit list each
 * time it appears, and again whenever a reauthenticated message arrives. The raw array goes to the
 * local store and a typed list goes to the binding. A report is fetched through the same Fetch
 * with the audit's id. Fetch reads the session token from the store, opens the reauthentication
 * screen on sign-in codes, and reports other failures in Message.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json.Linq;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.Assessments;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.Audit
{
    /// <summary>A recent audit as the web API lists it.</summary>
    public class RecentAudit
    {
        public string Id { get; set; }
        public string Date { get; set; }
        public int Answered { get; set; }
        public int Questions { get; set; }

        /// <summary>
        /// With Answered 3 and Questions 10, the text is the date, two spaces, then "3 of 10
        /// answered".
        /// </summary>
        public string Text => Date + "  " + Answered + " of " + Questions + " answered";
    }

    /// <summary>
    /// The user's recent audits, fetched from the web API (and kept for the dashboard's count), and the report
    /// of the one picked. A refused session asks the user to sign in again, then fetches again.
    /// </summary>
    public class AuditHistoryLandingPageViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly FusionWebApiClient _webApi;
        private readonly IMvxNavigationService _navigation;
        /// <summary>
        /// The token is kept in a field so the subscription lasts as long as the page.
        /// </summary>
        private readonly MvxSubscriptionToken _reauthenticatedToken;
        private bool _isBusy;
        private bool _isFetchingReport;
        private List<RecentAudit> _audits = new List<RecentAudit>();
        private string _report;
        private string _message;

        public AuditHistoryLandingPageViewModel(LocalStore store, FusionWebApiClient webApi, IMvxNavigationService navigation, IMvxMessenger messenger)
        {
            _store = store;
            _webApi = webApi;
            _navigation = navigation;
            ShowReportCommand = new MvxCommand<RecentAudit>(audit => _ = ShowReport(audit));
            // Any reauthentication reloads the list, whichever screen asked for the sign-in.
            _reauthenticatedToken = messenger.Subscribe<OnReauthenticatedMessage>(message => _ = LoadAudits());
        }

        public bool IsBusy
        {
            get => _isBusy;
            private set => SetProperty(ref _isBusy, value);
        }

        public bool IsFetchingReport
        {
            get => _isFetchingReport;
            private set => SetProperty(ref _isFetchingReport, value);
        }

        public List<RecentAudit> Audits
        {
            get => _audits;
            private set => SetProperty(ref _audits, value);
        }

        public string Report
        {
            get => _report;
            private set => SetProperty(ref _report, value);
        }

        /// <summary>"No recent audits", or why they could not be fetched.</summary>
        public string Message
        {
            get => _message;
            private set => SetProperty(ref _message, value);
        }

        public IMvxCommand ShowReportCommand { get; }

        /// <summary>
        /// Every appearance fetches again, so returning to the page refreshes the list.
        /// </summary>
        public override void ViewAppeared() => _ = LoadAudits();

        private async Task LoadAudits()
        {
            IsBusy = true;
            // A null id asks for the list rather than a single report.
            var (code, body) = await Fetch(null);
            IsBusy = false;
            // On failure the previous Audits stay, and Fetch has already set Message for failures
            // that are not sign-in codes.
            if (code != SyncCode.Success)
                return;
            var audits = JArray.Parse(body);
            // The raw array is written before the typed mapping, so the stored file has exactly
            // what the web API sent.
            _store.Write(LocalStore.RecentAuditFile, audits);
            Audits = audits.ToObject<List<RecentAudit>>();
            // A non-empty list clears Message, so an earlier error text goes away.
            Message = Audits.Count == 0 ? "No recent audits" : null;
        }

        private async Task ShowReport(RecentAudit audit)
        {
            IsFetchingReport = true;
            var (code, body) = await Fetch(audit.Id);
            IsFetchingReport = false;
            // Only the "report" field is shown; a failure leaves the previous report in place.
            if (code == SyncCode.Success)
                Report = (string)JObject.Parse(body)["report"];
        }

        private async Task<(SyncCode, string)> Fetch(string auditId)
        {
            // With no session file the token is null and the request is still made.
            var token = _store.Read<UserSession>(LocalStore.SessionFile)?.Token;
            var (code, body) = await _webApi.GetAudits(token, auditId);
            // The three sign-in codes open the reauthentication screen and wait for it, without
            // setting Message. The reload after signing in comes from the subscription.
            if (code == SyncCode.UNAUTHORISED || code == SyncCode.RefreshTokenNotFound || code == SyncCode.ExpiredLicense)
                await _navigation.Navigate<ReauthenticateViewModel>();
            else if (code != SyncCode.Success)
                Message = "Recent audits could not be fetched (" + code + ")";
            // The code is returned even after navigation, and both callers act only on Success.
            return (code, body);
        }
    }
}
