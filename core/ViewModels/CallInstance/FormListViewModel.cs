using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.Prompts;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.RelatedRecordsService;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance
{
    /// <summary>Opens a form of a call: the parameter of the survey and grid screens.</summary>
    public record FormRequest(int CallId, int FormId);

    /// <summary>A row of the form list: the form and how far the call has answered it.</summary>
    public record FormListItem(int FormId, string Name, string Progress);

    /// <summary>A started call's forms (the parameter is the call id), and saving or leaving the call.</summary>
    public class FormListViewModel : BaseCallInstanceViewModel, IMvxViewModel<int>
    {
        public enum FormState
        {
            Completed,
            InProgressAllRequestedQuestionsAnswered,
            Incomplete
        }

        private MvxSubscriptionToken _reloadToken;
        private MvxSubscriptionToken _answerToken;

        public FormListViewModel(LocalStore store) : base(store)
        {
        }

        public DataSetCall CurrentCall { get; private set; }

        public MvxObservableCollection<FormListItem> Forms { get; } = new MvxObservableCollection<FormListItem>();

        public IMvxCommand<FormListItem> OpenFormCommand => new MvxCommand<FormListItem>(item => EnterForm(item.FormId));

        public IMvxCommand SetFirstFormCommand => new MvxCommand(() =>
        {
            if (Forms.Count > 0)
                EnterForm(Forms[0].FormId);
        });

        public bool IsTombstoneRestoreInProgress { get; set; }

        public void Prepare(int callId)
        {
            SetCall(callId);
            CurrentCall = Store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == callId) ?? new DataSetCall { Id = callId };
            LoadForms();
        }

        public override void ViewAppearing() => LoadForms();

        /// <summary>(Re-)enters a form: a plain form's survey, or a grid's landing page.</summary>
        public void EnterForm(int formId)
        {
            var request = new FormRequest(CallId, formId);
            if (Store.ReadDataSet().Forms.FirstOrDefault(f => f.Id == formId)?.IsGrid == true)
                Navigation.Navigate<GridLandingPageViewModel, FormRequest>(request);
            else
                Navigation.Navigate<SurveyViewModel, FormRequest>(request);
        }

        /// <summary>The target's prompts open before anything else.</summary>
        public bool DisplayTargetPrompts() => Target()?.Prompts.Count > 0;

        public void ShowPromptsView(PromptLevel level, int targetId) => Navigation.Navigate<PromptsListViewModel, int>(CallId);

        /// <summary>The form list follows the related records a screen of the call reloads, and each saved answer.</summary>
        public void ManageSubscriptions()
        {
            _reloadToken ??= Messenger().Subscribe<ReloadRelatedRecordsMessage>(_ => LoadForms(), MvxReference.Strong);
            _answerToken ??= Messenger().Subscribe<AnswerSavedMessage>(_ => LoadForms(), MvxReference.Strong);
        }

        public void OpenCallSummaryPageFromToolbar() => OpenCallSummaryPage();

        public void RefreshAuditAnnotations(SurveyViewModel survey, int formId, int questionId, bool isAudited) =>
            survey?.RefreshAuditData(formId, questionId, isAudited);

        public void BroadcastReloadNewRelatedRecordData() => Messenger().Publish(new ReloadRelatedRecordsMessage(this));

        public bool InRetainedState() => LocalCalls.IsRetained(Store, CallId);

        /// <summary>The state of the target's objectives, with the call's changes to them.</summary>
        public RelatedRecordsService.RelatedRecordUpdateState RelatedRecordObjectivesUpdated(int targetId, int projectId)
        {
            var changed = LocalCallRecords.Records(Store, CallId, "Objective");
            var overdue = Store.ReadDataSet().Targets.FirstOrDefault(t => t.Id == targetId)?.Objectives
                .Where(o => o.DueDate?.Date <= DateTime.Today).ToList() ?? new();
            foreach (var objective in overdue)
            {
                var change = changed.FirstOrDefault(c => c.Id == objective.Id && !c.IsNew);
                if (change == null && objective.Status == "Open")
                    return RelatedRecordsService.RelatedRecordUpdateState.NoDataUpdated;
                if (change?.Status == "Open")
                    return RelatedRecordsService.RelatedRecordUpdateState.StatusUpdateNeeded;
            }
            return RelatedRecordsService.RelatedRecordUpdateState.DataUpdated;
        }

        /// <summary>Completed when every question is answered (a grid's for each item), else whether the requested ones are.</summary>
        public FormState FormsComplete()
        {
            var asked = Store.ReadDataSet().Forms.SelectMany(Asked).ToList();
            var answered = asked.Where(Answered).ToList();
            if (answered.Count == asked.Count)
                return FormState.Completed;
            return asked.Where(q => q.Question.Required).All(answered.Contains) ? FormState.InProgressAllRequestedQuestionsAnswered : FormState.Incomplete;
        }

        /// <summary>The outcome of the objective check, when it applies to the call.</summary>
        public bool ObjectivesBlockSave() =>
            CurrentCall.EnableRelatedRecordObjectiveCreation && CurrentCall.CallType != CallType.Quote
            && RelatedRecordObjectivesUpdated(CurrentCall.TargetId, CurrentCall.ProjectId) != RelatedRecordsService.RelatedRecordUpdateState.DataUpdated;

        /// <summary>The three checks of saving: not retained, objectives up to date, the requested questions answered.</summary>
        public bool CanSaveCall() => !InRetainedState() && !ObjectivesBlockSave() && FormsComplete() != FormState.Incomplete;

        /// <summary>Closes the call for upload and goes back to the dashboard.</summary>
        public void SaveCall()
        {
            if (!CanSaveCall())
                return;
            LocalCalls.Close(Store, CallId, DateTime.Now);
            GoToDashboard();
        }

        public void ShowReviewObjectives() => Navigation.Navigate<ReviewObjectivesViewModel, int>(CallId);

        /// <summary>Leaves the call incomplete (retained until an answer changes) and goes back to the dashboard.</summary>
        public void OnCallIncompleteDashboardHome()
        {
            LocalCalls.Retain(Store, CallId);
            GoToDashboard();
        }

        public void Dispose()
        {
            _reloadToken?.Dispose();
            _answerToken?.Dispose();
            _reloadToken = _answerToken = null;
        }

        private void GoToDashboard()
        {
            Dispose();
            Navigation.Navigate<DashboardContentHolderViewModel>();
            Navigation.Close(this);
        }

        private void LoadForms()
        {
            Forms.ReplaceWith(Store.ReadDataSet().Forms.Select(f =>
            {
                var asked = Asked(f).ToList();
                return new FormListItem(f.Id, f.Name, asked.Count(Answered) + " of " + asked.Count + " answered");
            }));
        }

        private static IEnumerable<(Form Form, FormQuestion Question, int? Item)> Asked(Form form) => form.Asked().Select(a => (form, a.Question, a.ItemId));

        private bool Answered((Form Form, FormQuestion Question, int? Item) asked) =>
            !string.IsNullOrEmpty((string)LocalAnswers.Find(Store, CallId, asked.Form.Id, asked.Question.Id, asked.Item)?["value"]);

        private DataSetTarget Target() => Store.ReadDataSet().Targets.FirstOrDefault(t => t.Id == TargetId);

        private static IMvxMessenger Messenger() => MvvmCross.Mvx.IoCProvider.Resolve<IMvxMessenger>();
    }
}
