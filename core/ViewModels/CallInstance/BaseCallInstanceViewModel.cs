using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Authentication;
using Zenvinex.Mobile.Fusion.Core.Services.DialogService;
using Zenvinex.Mobile.Fusion.Core.Services.FusionWebApi;
using Zenvinex.Mobile.Fusion.Core.Services.NativeFileReader;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.FocusSkus;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>Base of the screens of a call at a target: the call's features and the side screens they open.</summary>
    public abstract class BaseCallInstanceViewModel : MvxViewModel
    {
        protected BaseCallInstanceViewModel(LocalStore store)
        {
            Store = store;
        }

        protected LocalStore Store { get; }

        protected IMvxNavigationService Navigation => Mvx.IoCProvider.Resolve<IMvxNavigationService>();

        public int CallId { get; private set; }

        /// <summary>The call's target (store).</summary>
        public int TargetId { get; private set; }

        /// <summary>The target's store reference in FieldView; "" when it has none.</summary>
        public string FieldviewStoreReference(int targetId)
        {
            var target = Store.Read<DataSet>(LocalStore.DataSetFile)?.Targets?.FirstOrDefault(t => t.Id == targetId);
            return target?.FieldViewStoreReference ?? "";
        }

        /// <summary>The call's enabled features in the drawer's order: title (a Constants *_FEATURE) to icon drawable name.</summary>
        public Dictionary<string, string> ActiveCallFeatureList()
        {
            var dataSet = Store.ReadDataSet();
            var call = dataSet.Calls.FirstOrDefault(c => c.Id == CallId);
            var features = new Dictionary<string, string>
            {
                [Constants.DRIVE_FEATURE] = "ic_drive",
                [Constants.ONEDRIVE_FEATURE] = "ic_onedrive",
                [Constants.EMAIL_FEATURE] = "ic_email",
                [Constants.FILES_FEATURE] = "ic_files",
                [Constants.PROMPT_FEATURE] = "ic_prompts"
            };
            if (call?.EnableRelatedRecordNotes == true)
                features[Constants.RELATED_RECORD_FEATURE_NOTE] = "ic_notes";
            if (call?.EnableRelatedRecordObjectives == true)
                features[Constants.RELATED_RECORD_FEATURE_OBJECTIVE] = "ic_objectives";
            if (call?.EnableRelatedRecordContacts == true)
                features[Constants.RELATED_RECORD_FEATURE_CONTACTS] = "ic_contacts";
            if (FieldviewStoreReference(TargetId) != "")
                features[Constants.FIELDVIEW_FEATURE] = "ic_fieldview";
            if (dataSet.TargetReports.Any(r => r.TargetId == TargetId))
                features[Constants.USER_TARGET_REPORTS] = "ic_reports";
            features[Constants.CALL_SUMMARY] = "ic_summary";
            if (call?.IsFocusSkusEnabled == true)
                features[Constants.CALL_FOCUS] = "ic_focus";
            return features;
        }

        public void OpenRelatedRecordTab(LocalRelatedRecordTypeIdentifier type) =>
            Navigation.Navigate<RelatedRecordsHolderViewModel, RelatedRecordsTab>(new RelatedRecordsTab(CallId, type));

        /// <summary>
        /// Downloads the user's report on the call's target (a PDF) into the app's folder and opens it in the
        /// device's PDF viewer; the web API's refusal is shown instead.
        /// </summary>
        public async Task OnUserTargetReportButtonClick()
        {
            var report = Store.ReadDataSet().TargetReports.FirstOrDefault(r => r.TargetId == TargetId);
            if (report == null)
                return;
            var token = Store.Read<UserSession>(LocalStore.SessionFile)?.Token;
            var (code, pdf) = await Mvx.IoCProvider.Resolve<FusionWebApiClient>().DownloadReport(token, report.File);
            if (code != SyncCode.Success)
            {
                await Mvx.IoCProvider.Resolve<IDialogService>().ShowAlertAsync("The report could not be downloaded (" + code + ").", "Target report", "OK", null, false);
                return;
            }
            var path = Path.Combine(Store.Folder, "reports", Path.GetFileName(report.File));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, pdf);
            Mvx.IoCProvider.Resolve<INativeFileReaderService>().OpenPDFFile(path, Constants.FILE_PROVIDER);
        }

        public void OpenCallSummaryPage() => Navigation.Navigate<CallCompletionSummaryViewModel, int>(CallId);

        public void ShowInternalFocusPlanViewModel(bool isScore) => Navigation.Navigate<InternalFocusPlanViewModel, int>(CallId);

        public void DisplayPromptsScreen() => Navigation.Navigate<PromptsListViewModel, int>(CallId);

        /// <summary>Whether the toolbar shows the smart link button: the data set has smart links.</summary>
        public bool IsSmartLinksButtonVisible => Store.ReadDataSet().SmartLinks.Count > 0;

        /// <summary>The toolbar's smart link button: the menu of smart links.</summary>
        public IMvxCommand ShowSmartLinksCommand => new MvxCommand(() => _ = Navigation.Navigate<SmartLinkSelectionMenuViewModel>());

        public void OpenFilesPage(string path) => Navigation.Navigate<FileListViewModel, FilesRequest>(new FilesRequest(CallId, path));

        /// <summary>Opens the call's audit; once it is saved, marks the answer audited in the call and tells the screens.</summary>
        public void ShowAuditScreen(OnAuditAnswerMessage message)
        {
            var audit = Mvx.IoCProvider.IoCConstruct<AuditViewModel>();
            audit.Prepare(CallId);
            audit.Audited = () =>
            {
                LocalAnswers.Save(Store, CallId, message.FormId, message.QuestionId, message.ItemId, "audited", true);
                Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new OnAnnotationChangeMessage(this)
                {
                    FormId = message.FormId, Questionid = message.QuestionId, ItemId = message.ItemId, IsAudited = true
                });
            };
            Navigation.Navigate(audit);
        }

        /// <summary>Sets the call the screen works on, and its target.</summary>
        protected void SetCall(int callId)
        {
            CallId = callId;
            TargetId = Store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == callId)?.TargetId ?? 0;
        }
    }
}
