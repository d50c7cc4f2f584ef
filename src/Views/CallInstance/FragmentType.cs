/*
 * Picks the branch of FormListView.DisplayFragment, and so whether a screen fills the detail pane,
 * opens as a dialog or goes on the back stack.
 */
namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>The panes and dialogs a call screen shows its side screens in.</summary>
    public enum FragmentType
    {
        /// <summary>
        /// Values are numbered from 0 in order, so inserting a member shifts the numbers of all
        /// later members.
        /// </summary>
        QuestionListFragment,
        GridLandingPagefragment,
        ItemListFragment,
        FileListFragment,
        PromptsListFragment,
        ObjectivesHolder,
        ObjectiveCreator,
        RelatedRecordComments,
        ObjectiveStatus,
        ObjectiveAmend,
        NotesCreator,
        NotesViewer,
        NoteStatus,
        Audit,
        AuditPhotoAnnotateLandscape,
        AuditPhotoAnnotatePortrait,
        ObservationHolder,
        ObservationCreator,
        ContactCreator,
        ContactAmend,
        ContactStatus,
        SmartLinkMenu
    }
}
