using MvvmCross.Navigation;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives
{
    /// <summary>A call's Objectives tab: the objectives of the call's target.</summary>
    public class TargetObjectiveDetailsViewModel : TargetRecordsViewModel
    {
        public TargetObjectiveDetailsViewModel(LocalStore store, IMvxNavigationService navigation) : base(store, navigation, target => target.Objectives)
        {
        }
    }
}
