using MvvmCross.Navigation;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes
{
    /// <summary>A call's Notes tab: the notes of the call's target.</summary>
    public class TargetNoteDetailsViewModel : TargetRecordsViewModel
    {
        public TargetNoteDetailsViewModel(LocalStore store, IMvxNavigationService navigation) : base(store, navigation, target => target.Notes)
        {
        }
    }
}
