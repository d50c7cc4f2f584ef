/*
 * Gives the note type its screens by handing the shared related-record base classes what they
 * need. There is a creator, a viewer, a status dialog and two lists. Both lists pass "Note"; the
 * current list passes false and the next list passes true. Only the next list overrides Create, so
 * only it opens the note creator.
 */
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using Zenvinex.Mobile.Fusion.Core.Services.Storage;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes
{
    /// <summary>Creates a note in the call, or edits one made in it.</summary>
    public class NoteCreatorViewModel : TemplateRecordDialogViewModel
    {
        public NoteCreatorViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    /// <summary>Reads a note, new or current.</summary>
    public class NoteViewerViewModel : RelatedRecordDialogViewModel
    {
        public NoteViewerViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }

        /// <summary>
        /// Joins the comments one per line on every read; ["a", "b"] gives "a\nb".
        /// </summary>
        public string Comments => string.Join("\n", Record.Comments);
    }

    /// <summary>Adds a note (comment) to a note and changes its status.</summary>
    public class NoteStatusViewModel : StatusDialogViewModel
    {
        public NoteStatusViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation)
        {
        }
    }

    public class CurrentNotesViewModel : RelatedRecordListViewModel
    {
        /// <summary>
        /// Shows the call's current notes; false is the flag that sets it apart from the next list.
        /// </summary>
        public CurrentNotesViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Note", false)
        {
        }
    }

    public class NextNotesViewModel : RelatedRecordListViewModel
    {
        public NextNotesViewModel(LocalStore store, IMvxMessenger messenger, IMvxNavigationService navigation) : base(store, messenger, navigation, "Note", true)
        {
        }

        /// <summary>
        /// The request holds the call and type but no record id. The holder's edit path adds the
        /// id, so this request opens the creator on a new note.
        /// </summary>
        protected override void Create() => Navigation.Navigate<NoteCreatorViewModel, RelatedRecordRequest>(new RelatedRecordRequest(CallId, Type));
    }
}
