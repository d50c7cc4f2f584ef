using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Messenger.Message.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>A row of a record tab; RecordId is the id the row's buttons hand to the holder.</summary>
    public class RelatedRecordRowViewModel
    {
        public RelatedRecordRowViewModel(RelatedRecord record)
        {
            RecordId = record.Id.ToString();
            Title = record.Title;
            Status = record.Status;
            Text = record.Text;
            DueDate = record.DueDate?.ToString("yyyy-MM-dd");
        }

        public string RecordId { get; }
        public string Title { get; }
        public string Status { get; }
        public string Text { get; }
        public string DueDate { get; }
    }

    /// <summary>
    /// A tab of the holder: the target's records of one type as the call has them (current), or those made in
    /// the call (new). The pager hands the call id as JSON under "callid"; the lists reload on ReloadRelatedRecordsMessage.
    /// </summary>
    public abstract class RelatedRecordListViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly MvxSubscriptionToken _reloadToken;

        protected RelatedRecordListViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation, string type, bool isNew)
        {
            _store = store;
            Navigation = navigation;
            Type = type;
            IsNew = isNew;
            _reloadToken = messenger.Subscribe<ReloadRelatedRecordsMessage>(_ => Load());
            CreateCommand = new MvxCommand(Create);
            OpenCommand = new MvxCommand<RelatedRecordRowViewModel>(row => Open(int.Parse(row.RecordId)));
        }

        protected IMvxNavigationService Navigation { get; }
        protected string Type { get; }
        protected bool IsNew { get; }
        protected int CallId { get; private set; }

        public MvxObservableCollection<RelatedRecordRowViewModel> Records { get; } = new MvxObservableCollection<RelatedRecordRowViewModel>();

        /// <summary>Opens the creator (the new records' tabs).</summary>
        public IMvxCommand CreateCommand { get; }

        /// <summary>Opens a row's record (amend, on the current objectives).</summary>
        public IMvxCommand OpenCommand { get; }

        public void Init(string callid)
        {
            CallId = JsonConvert.DeserializeObject<int>(callid);
            Load();
        }

        protected virtual void Create()
        {
        }

        protected virtual void Open(int recordId)
        {
        }

        private void Load()
        {
            var kept = LocalCallRecords.Records(_store, CallId, Type);
            var records = IsNew
                ? kept.Where(r => r.IsNew).Cast<RelatedRecord>()
                : RelatedRecordDialogViewModel.Targets(_store, CallId, Type).Select(r => kept.FirstOrDefault(k => !k.IsNew && k.Id == r.Id) ?? r);
            Records.ReplaceWith(records.Select(r => new RelatedRecordRowViewModel(r)));
        }
    }
}
