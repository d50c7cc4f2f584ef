using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts
{
    /// <summary>Creates a contact in the call, or edits one made in it.</summary>
    public class ContactCreatorViewModel : TemplateRecordDialogViewModel
    {
        public ContactCreatorViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    /// <summary>Amends a contact of the target; the change is kept in the call.</summary>
    public class ContactAmendViewModel : TemplateRecordDialogViewModel
    {
        public ContactAmendViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    /// <summary>Changes a contact's status, with the comment the change needs.</summary>
    public class ContactStatusViewModel : StatusDialogViewModel
    {
        public ContactStatusViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    public class CurrentContactsViewModel : RelatedRecordListViewModel
    {
        public CurrentContactsViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Contact", false)
        {
        }
    }

    public class NextContactsViewModel : RelatedRecordListViewModel
    {
        public NextContactsViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Contact", true)
        {
        }

        protected override void Create() => Navigation.Navigate<ContactCreatorViewModel, RelatedRecordRequest>(new RelatedRecordRequest(CallId, Type));
    }
}
