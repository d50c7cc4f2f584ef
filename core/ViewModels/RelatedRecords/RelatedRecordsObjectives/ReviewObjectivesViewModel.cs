using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives
{
    /// <summary>An objective to review: its title, and its status and due day as the call leaves them.</summary>
    public record ObjectiveReviewItem(string Title, string State);

    /// <summary>The review of the call target's objectives (the parameter is the call id), with the call's changes.</summary>
    public class ReviewObjectivesViewModel : MvxViewModel<int>
    {
        private readonly LocalStore _store;

        public ReviewObjectivesViewModel(LocalStore store)
        {
            _store = store;
        }

        public List<ObjectiveReviewItem> Objectives { get; private set; }

        public IMvxCommand CloseCommand => new MvxCommand(() => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this));

        public override void Prepare(int callId)
        {
            var changed = LocalCallRecords.Records(_store, callId, "Objective");
            var objectives = (_store.ReadDataSet().TargetOf(callId)?.Objectives ?? new())
                .Select(o => (Core.DataCapture.RelatedRecords.RelatedRecord)changed.FirstOrDefault(c => c.Id == o.Id && !c.IsNew) ?? o);
            Objectives = objectives.Select(o => new ObjectiveReviewItem(o.Title, o.Status
                + (o.DueDate == null ? "" : ", due " + o.DueDate.Value.ToString("yyyy-MM-dd") + (o.DueDate.Value.Date <= DateTime.Today && o.Status == "Open" ? " (overdue)" : "")))).ToList();
        }
    }
}
