using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>Which record of a call a dialog works on: RecordId 0 makes a new one.</summary>
    public record RelatedRecordRequest(int CallId, string Type, int RecordId = 0, bool IsNew = false);

    /// <summary>
    /// Base of the record dialogs: the record (the call's copy, else the target's, else a new one), its
    /// template, and the dialog's close (DialogVisible false), dispose and reload broadcast.
    /// </summary>
    public abstract class RelatedRecordDialogViewModel : MvxViewModel<RelatedRecordRequest>
    {
        private bool _dialogVisible = true;
        private string _errorMessage;

        protected RelatedRecordDialogViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation)
        {
            Store = store;
            Messenger = messenger;
            Navigation = navigation;
            CloseCommand = new MvxCommand(() => DialogVisible = false);
        }

        protected LocalStore Store { get; }
        protected IMvxMessenger Messenger { get; }
        protected IMvxNavigationService Navigation { get; }
        protected RelatedRecordRequest Request { get; private set; }

        public CallRelatedRecord Record { get; private set; }

        /// <summary>The record as the target holds it before this call changed it; null for a new record.</summary>
        protected RelatedRecord Original { get; private set; }

        public bool DialogVisible
        {
            get => _dialogVisible;
            set => SetProperty(ref _dialogVisible, value);
        }

        /// <summary>Why the last save was refused; null when it was not.</summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            protected set => SetProperty(ref _errorMessage, value);
        }

        public IMvxCommand CloseCommand { get; }

        public override void Prepare(RelatedRecordRequest request)
        {
            Request = request;
            Original = Targets(Store, request.CallId, request.Type).FirstOrDefault(r => r.Id == request.RecordId);
            Record = LocalCallRecords.Records(Store, request.CallId, request.Type).FirstOrDefault(r => r.Id == request.RecordId)
                ?? Copy(Original, request) ?? new CallRelatedRecord { Type = request.Type, IsNew = true, Id = NextId(Store, request.CallId, request.Type) };
        }

        /// <summary>The template fields of the record's type.</summary>
        protected List<TemplateField> Template(string type) => TemplateOf(Store, type);

        protected void Save()
        {
            LocalCallRecords.Save(Store, Request.CallId, Record);
        }

        public void BroadcastReloadNewRelatedRecordData() => Messenger.Publish(new ReloadRelatedRecordsMessage(this));

        /// <summary>The dialog is gone; nothing of it is kept.</summary>
        public void Dispose()
        {
            ErrorMessage = null;
        }

        public static List<TemplateField> TemplateOf(LocalStore store, string type) =>
            store.ReadDataSet().Templates.FirstOrDefault(t => t.Type == type)?.Fields ?? new List<TemplateField>();

        /// <summary>The target's records of the type (the target of the call in the data set).</summary>
        public static List<RelatedRecord> Targets(LocalStore store, int callId, string type)
        {
            var target = store.ReadDataSet().TargetOf(callId);
            if (target == null)
                return new List<RelatedRecord>();
            return type == "Objective" ? target.Objectives : type == "Note" ? target.Notes : target.Contacts;
        }

        private static int NextId(LocalStore store, int callId, string type) =>
            Targets(store, callId, type).Select(r => r.Id).Concat(LocalCallRecords.Records(store, callId, type).Select(r => r.Id)).DefaultIfEmpty(0).Max() + 1;

        private static CallRelatedRecord Copy(RelatedRecord original, RelatedRecordRequest request)
        {
            if (original == null)
                return null;
            var copy = Newtonsoft.Json.Linq.JObject.FromObject(original).ToObject<CallRelatedRecord>();
            copy.Type = request.Type;
            return copy;
        }
    }

    /// <summary>A dialog of template fields that saves them into the record (create, edit, amend).</summary>
    public abstract class TemplateRecordDialogViewModel : RelatedRecordDialogViewModel
    {
        protected TemplateRecordDialogViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
            SaveCommand = new MvxCommand(SaveFields);
        }

        public MvxObservableCollection<Templates.TemplateFieldViewModel> Fields { get; } = new MvxObservableCollection<Templates.TemplateFieldViewModel>();

        public IMvxCommand SaveCommand { get; }

        /// <summary>True when the dialog edits a record made in this call.</summary>
        public bool EditMode => Request?.RecordId > 0;

        public override void Prepare(RelatedRecordRequest request)
        {
            base.Prepare(request);
            Fields.AddRange(Template(request.Type).Select(f => Templates.TemplateFieldViewModel.Create(f, Record.Get(f.Name))));
        }

        private void SaveFields()
        {
            ErrorMessage = Templates.TemplateFieldViewModel.FirstError(Fields);
            if (ErrorMessage != null)
                return;
            foreach (var field in Fields)
                Record.Set(field.Field.Name, field.Value?.Trim());
            Save();
            BroadcastReloadNewRelatedRecordData();
            DialogVisible = false;
        }
    }

    /// <summary>A status change with its comment (objective, note and contact status).</summary>
    public abstract class StatusDialogViewModel : RelatedRecordDialogViewModel
    {
        private string _selectedStatus;
        private string _comment;

        protected StatusDialogViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
            SelectStatusCommand = new MvxCommand<string>(status => SelectedStatus = status);
            SaveCommand = new MvxCommand(() =>
            {
                ErrorMessage = !IsStatusChange() ? "No changes detected" : CommentRequired ? "You must enter a comment before saving" : null;
                if (ErrorMessage != null)
                    return;
                UpdateStatus();
                DialogVisible = false;
            });
        }

        public List<string> StatusOptions { get; private set; }

        public string SelectedStatus
        {
            get => _selectedStatus;
            set => SetProperty(ref _selectedStatus, value);
        }

        public string Comment
        {
            get => _comment;
            set => SetProperty(ref _comment, value);
        }

        public IMvxCommand SelectStatusCommand { get; }

        public IMvxCommand SaveCommand { get; }

        public override void Prepare(RelatedRecordRequest request)
        {
            base.Prepare(request);
            StatusOptions = Template(request.Type).FirstOrDefault(f => f.Name == nameof(RelatedRecord.Status))?.Options ?? new List<string>();
            _selectedStatus = Record.Status;
        }

        /// <summary>True when the user picked another status than the record has.</summary>
        public bool IsStatusChange() => SelectedStatus != Record.Status;

        /// <summary>A status change must say why.</summary>
        public bool CommentRequired => string.IsNullOrWhiteSpace(Comment);

        protected void UpdateStatus()
        {
            Record.Status = SelectedStatus;
            Record.Comments.Add(Comment.Trim());
            Save();
        }

        /// <summary>Drops the call's status change: the record's status and comments are the target's again.</summary>
        protected void ResetStatus()
        {
            Record.Status = Original?.Status;
            Record.Comments = Original?.Comments ?? new List<string>();
            Save();
            SelectedStatus = Original?.Status;
            Comment = null;
        }
    }
}
