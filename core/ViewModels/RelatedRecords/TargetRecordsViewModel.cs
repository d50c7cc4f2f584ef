using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>A call landing page tab listing one kind of the call's target's records; a record's comments open on a tap.</summary>
    public abstract class TargetRecordsViewModel : MvxViewModel
    {
        private readonly LocalStore _store;
        private readonly Func<DataSetTarget, List<RelatedRecord>> _records;

        protected TargetRecordsViewModel(LocalStore store, IMvxNavigationService navigation, Func<DataSetTarget, List<RelatedRecord>> records)
        {
            _store = store;
            _records = records;
            ShowCommentsCommand = new MvxCommand<RelatedRecord>(record => _ = navigation.Navigate<RelatedRecordCommentsViewModel, RelatedRecord>(record));
        }

        public List<RelatedRecord> Records { get; private set; } = new List<RelatedRecord>();

        public IMvxCommand<RelatedRecord> ShowCommentsCommand { get; }

        /// <summary>The tab's bundle holds the call id under "callid".</summary>
        public void Init(int callid)
        {
            var target = _store.ReadDataSet().TargetOf(callid);
            if (target != null)
                Records = _records(target);
        }
    }
}
