using MvvmCross.Navigation;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts
{
    /// <summary>A call's Contacts tab: the contacts of the call's target.</summary>
    public class TargetContactDetailsViewModel : TargetRecordsViewModel
    {
        public TargetContactDetailsViewModel(LocalStore store, IMvxNavigationService navigation) : base(store, navigation, target => target.Contacts)
        {
        }
    }
}
