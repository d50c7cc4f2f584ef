/*
 * Hosts one call's related records of a single type. Prepare takes the call id and record type
 * from a RelatedRecordsTab, looks the call up in the stored data set and builds the header. The
 * Allow flags then check whether the call is closed and what it enables. Every Show method goes
 * through Open, which sends the call id, a type string and the record id to the matching dialog
 * view model. Delete and reload act on the same call's local records and the messenger.
 */
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Service = Zenvinex.Mobile.Fusion.Core.Services.RelatedRecordsService.RelatedRecordsService;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>Opens the holder on a call's records of one type.</summary>
    public record RelatedRecordsTab(int CallId, LocalRelatedRecordTypeIdentifier RecordType);

    /// <summary>The call and target whose records the holder shows.</summary>
    public class RelatedRecordsCallHeader
    {
        public int CallId { get; set; }
        public int TargetId { get; set; }
    }

    /// <summary>
    /// A call's related records of one type in "Current" and (while the call is open) "New" tabs, and the
    /// dialogs the rows open.
    /// </summary>
    public class RelatedRecordsHolderViewModel : MvxViewModel<RelatedRecordsTab>
    {
        private readonly LocalStore _store;
        private readonly IMvxMessenger _messenger;
        private readonly IMvxNavigationService _navigation;
        private DataSetCall _call;

        public RelatedRecordsHolderViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation)
        {
            _store = store;
            _messenger = messenger;
            _navigation = navigation;
        }

        public LocalRelatedRecordTypeIdentifier LocalRelatedRecordTypeIdentifier { get; set; }

        public int CallId { get; private set; }

        public RelatedRecordsCallHeader CallHeader { get; private set; }

        /// <summary>
        /// Objectives need an open call and the call's own objective-creation flag. If Prepare
        /// found no call, this is false.
        /// </summary>
        public bool AllowObjectiveCreation => AllowNoteCreation && _call?.EnableRelatedRecordObjectiveCreation == true;
        /// <summary>
        /// This reads the store on every access, so it changes as soon as the call is closed.
        /// </summary>
        public bool AllowNoteCreation => !LocalCallRecords.IsClosed(_store, CallId);
        public bool AllowContactCreation => AllowNoteCreation;

        public override void Prepare(RelatedRecordsTab tab)
        {
            CallId = tab.CallId;
            LocalRelatedRecordTypeIdentifier = tab.RecordType;
            // The data set is read again on each Prepare. An id that is not in it leaves _call
            // null and the header's TargetId at 0.
            _call = _store.ReadDataSet().Calls.FirstOrDefault(c => c.Id == CallId);
            CallHeader = new RelatedRecordsCallHeader { CallId = CallId, TargetId = _call?.TargetId ?? 0 };
        }

        /// <summary>The type titles of the menu: those the call at the target enables and the data set has a template for.</summary>
        public IEnumerable<string> RelatedRecordsTypeList(int targetId, int callId)
        {
            var dataSet = _store.ReadDataSet();
            // Both ids have to match here, unlike Prepare, which matches the call id only.
            var call = dataSet.Calls.FirstOrDefault(c => c.Id == callId && c.TargetId == targetId);
            // The three flags line up by index with the three titles below. If no call is found,
            // all three are false and the result is empty.
            var enabled = new[] { call?.EnableRelatedRecordObjectives == true, call?.EnableRelatedRecordNotes == true, call?.EnableRelatedRecordContacts == true };
            var types = dataSet.Templates.Select(t => t.Type).ToList();
            // A title is kept only when its flag is set and the data set has a template of the
            // type TypeOf gives for it. For example, notes enabled with a template and objectives
            // enabled without one give only the note title. The sequence is lazy, so it is
            // filtered on each enumeration.
            return new[] { Service.OBJECTIVE, Service.NOTE, Service.CONTACT }.Where((title, i) => enabled[i] && types.Contains(Service.TypeOf(title)));
        }

        public void ShowEditorModeObjectivesCreatorScreen(int recordId) => Open<ObjectiveCreatorViewModel>("Objective", recordId);
        public void ShowObjectiveStatusViewModel(int recordId) => Open<ObjectiveStatusViewModel>("Objective", recordId);

        public void ShowObjectiveCommentsScreen(int recordId)
        {
            // Looks first in records made in this call, then in those Targets returns for the
            // call. An id found in neither opens nothing.
            var record = LocalCallRecords.Records(_store, CallId, "Objective").FirstOrDefault(r => r.Id == recordId)
                ?? RelatedRecordDialogViewModel.Targets(_store, CallId, "Objective").FirstOrDefault(r => r.Id == recordId);
            if (record != null)
                _navigation.Navigate<RelatedRecordCommentsViewModel, DataCapture.RelatedRecords.RelatedRecord>(record);
        }

        public void ShowEditorModeNoteCreatorScreen(int recordId) => Open<NoteCreatorViewModel>("Note", recordId);
        public void ShowNoteViewerScreen(int recordId, LocalRelatedRecordTypeIdentifier newOrCurrent) => Open<NoteViewerViewModel>("Note", recordId);
        public void ShowObjectiveNoteViewModel(int recordId) => Open<NoteStatusViewModel>("Note", recordId);

        public void ShowEditorModeContactCreatorScreen(int recordId) => Open<ContactCreatorViewModel>("Contact", recordId);
        public void ShowContactAmendScreen(int recordId) => Open<ContactAmendViewModel>("Contact", recordId);
        public void ShowContactStatusViewModel(int recordId) => Open<ContactStatusViewModel>("Contact", recordId);

        /// <summary>Deletes a record made in this call, of the type on screen.</summary>
        public void DeleteNewRelatedRecordData(int recordId)
        {
            // Maps the screen's type to a record type string. Any identifier other than visit note
            // or visit contact is treated as an objective.
            var type = LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitNote ? "Note"
                : LocalRelatedRecordTypeIdentifier == LocalRelatedRecordTypeIdentifier.RecordTypeVisitContact ? "Contact" : "Objective";
            LocalCallRecords.Delete(_store, CallId, type, recordId);
        }

        /// <summary>
        /// Every ReloadRelatedRecordsMessage subscriber reacts, whatever call it shows; the
        /// observations holder is one.
        /// </summary>
        public void BroadcastReloadNewRelatedRecordData() => _messenger.Publish(new ReloadRelatedRecordsMessage(this));

        /// <summary>
        /// The constraint allows only dialog view models, which take a RelatedRecordRequest. CallId
        /// must be set by Prepare first, or the request carries 0.
        /// </summary>
        private void Open<TViewModel>(string type, int recordId) where TViewModel : RelatedRecordDialogViewModel =>
            _navigation.Navigate<TViewModel, RelatedRecordRequest>(new RelatedRecordRequest(CallId, type, recordId));
    }
}
