/*
 * Routes each screen request of a call either to the tablet's detail frame or to a dialog. List,
 * holder and observation screens replace the fragment in the detail frame through Pane. Creator,
 * amend, status, comment and note screens open as dialogs on SupportFragmentManager. The audit is
 * layered over the survey, and photo annotation replaces the frame on the back stack. Each branch
 * gives the target fragment its ViewModel before showing it, so the fragment binds to the
 * requested view model.
 */
using AndroidX.Fragment.App;
using MvvmCross.ViewModels;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments.RelatedRecordContactFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.RelatedRecordsFragments;
using Zenvinex.Mobile.Fusion.Android.Views.Fragments.SmartLinks;
using Zenvinex.Mobile.Fusion.Core.Utils;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;

namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance
{
    /// <summary>The tablet's detail pane beside the form list: the screens Show hands on, as panes or dialogs.</summary>
    public partial class FormListView
    {
        /// <summary>
        /// Made on the first smart-link request and then kept, so later requests reuse it and its
        /// IsAdded check sees a menu that is already shown.
        /// </summary>
        private FragmentSmartLinkSelectionMenu _smartLinkSelectionMenuFragment;

        /// <summary>
        /// The viewModel must match the type its branch casts to, or an InvalidCastException is
        /// thrown; a type with no case here does nothing.
        /// </summary>
        private void DisplayFragment(FragmentType type, IMvxViewModel viewModel)
        {
            switch (type)
            {
                case FragmentType.QuestionListFragment:
                    // The four list panes take the view model untyped, so any view model is
                    // accepted.
                    _surveyViewFragment.ViewModel = viewModel;
                    Pane(_surveyViewFragment);
                    break;
                case FragmentType.GridLandingPagefragment:
                    _gridLandingPageFragment.ViewModel = viewModel;
                    Pane(_gridLandingPageFragment);
                    break;
                case FragmentType.FileListFragment:
                    _fileListFragment.ViewModel = viewModel;
                    Pane(_fileListFragment);
                    break;
                case FragmentType.PromptsListFragment:
                    _promptsListFragment.ViewModel = viewModel;
                    Pane(_promptsListFragment);
                    break;
                case FragmentType.ObjectivesHolder:
                    // A new holder is made on each request, so it never carries the previous
                    // holder's state; ParentViewModel must be non-null for SetCallId.
                    _relatedRecordsHolderFragment = new FragmentRelatedRecordsHolder();
                    _relatedRecordsHolderFragment.ViewModel = (RelatedRecordsHolderViewModel)viewModel;
                    _relatedRecordsHolderFragment.SetCallId(ParentViewModel.CallId);
                    Pane(_relatedRecordsHolderFragment);
                    break;
                case FragmentType.ObjectiveCreator:
                    // A request while this dialog is already added returns at once, leaving the
                    // shown dialog and its view model as they are.
                    if (_objectiveCreatorFragment.IsAdded) return;
                    _objectiveCreatorFragment.ViewModel = (ObjectiveCreatorViewModel)viewModel;
                    // Not cancelable, so back and outside taps leave it open.
                    _objectiveCreatorFragment.Cancelable = false;
                    _objectiveCreatorFragment.Show(SupportFragmentManager, null);
                    // The view model reaches the dialog twice: as ViewModel for binding, and
                    // through SetParentViewModel, which here comes after Show.
                    _objectiveCreatorFragment.SetParentViewModel((ObjectiveCreatorViewModel)viewModel);
                    break;
                case FragmentType.RelatedRecordComments:
                    if (_objectiveCommentsFragment.IsAdded) return;
                    _objectiveCommentsFragment.ViewModel = (RelatedRecordCommentsViewModel)viewModel;
                    // Cancelable is never set for the comments dialog here, so it keeps whatever
                    // setting the fragment already has.
                    _objectiveCommentsFragment.Show(SupportFragmentManager, null);
                    break;
                case FragmentType.ObjectiveStatus:
                    if (_objectiveStatusFragment.IsAdded) return;
                    _objectiveStatusFragment.ViewModel = (ObjectiveStatusViewModel)viewModel;
                    _objectiveStatusFragment.Cancelable = false;
                    _objectiveStatusFragment.Show(SupportFragmentManager, null);
                    _objectiveStatusFragment.SetParentViewModel((ObjectiveStatusViewModel)viewModel);
                    break;
                case FragmentType.ObjectiveAmend:
                    if (_objectiveAmendFragment.IsAdded) return;
                    _objectiveAmendFragment.ViewModel = (ObjectiveAmendViewModel)viewModel;
                    _objectiveAmendFragment.Cancelable = false;
                    _objectiveAmendFragment.Show(SupportFragmentManager, null);
                    _objectiveAmendFragment.SetParentViewModel((ObjectiveAmendViewModel)viewModel);
                    break;
                case FragmentType.NotesCreator:
                    if (_noteCreatorFragment.IsAdded) return;
                    _noteCreatorFragment.ViewModel = (NoteCreatorViewModel)viewModel;
                    _noteCreatorFragment.Cancelable = false;
                    _noteCreatorFragment.Show(SupportFragmentManager, null);
                    _noteCreatorFragment.SetParentViewModel((NoteCreatorViewModel)viewModel);
                    break;
                case FragmentType.NotesViewer:
                    if (_noteViewerFragment.IsAdded) return;
                    _noteViewerFragment.ViewModel = (NoteViewerViewModel)viewModel;
                    // The note viewer is the one dialog set cancelable, so back or an outside tap
                    // closes it.
                    _noteViewerFragment.Cancelable = true;
                    _noteViewerFragment.Show(SupportFragmentManager, null);
                    _noteViewerFragment.SetParentViewModel((NoteViewerViewModel)viewModel);
                    break;
                case FragmentType.NoteStatus:
                    if (_noteStatusFragment.IsAdded) return;
                    _noteStatusFragment.ViewModel = (NoteStatusViewModel)viewModel;
                    _noteStatusFragment.Cancelable = false;
                    _noteStatusFragment.Show(SupportFragmentManager, null);
                    _noteStatusFragment.SetParentViewModel((NoteStatusViewModel)viewModel);
                    break;
                case FragmentType.ContactCreator:
                    // From here on the dialog fields are made on first use. The fields above are
                    // used as they stand, so they must be non-null before their first request.
                    _contactCreatorFragment ??= new FragmentContactCreator();
                    if (_contactCreatorFragment.IsAdded) return;
                    _contactCreatorFragment.ViewModel = (ContactCreatorViewModel)viewModel;
                    _contactCreatorFragment.Cancelable = false;
                    _contactCreatorFragment.Show(SupportFragmentManager, null);
                    _contactCreatorFragment.SetParentViewModel((ContactCreatorViewModel)viewModel);
                    break;
                case FragmentType.ContactAmend:
                    _contactAmendFragment ??= new FragmentContactAmend();
                    if (_contactAmendFragment.IsAdded) return;
                    _contactAmendFragment.ViewModel = (ContactAmendViewModel)viewModel;
                    _contactAmendFragment.Cancelable = false;
                    _contactAmendFragment.Show(SupportFragmentManager, null);
                    _contactAmendFragment.SetParentViewModel((ContactAmendViewModel)viewModel);
                    break;
                case FragmentType.ContactStatus:
                    _contactStatusFragment ??= new FragmentContactStatus();
                    if (_contactStatusFragment.IsAdded) return;
                    _contactStatusFragment.ViewModel = (ContactStatusViewModel)viewModel;
                    _contactStatusFragment.Cancelable = false;
                    _contactStatusFragment.Show(SupportFragmentManager, null);
                    _contactStatusFragment.SetParentViewModel((ContactStatusViewModel)viewModel);
                    break;
                case FragmentType.SmartLinkMenu:
                    _smartLinkSelectionMenuFragment ??= new FragmentSmartLinkSelectionMenu();
                    if (_smartLinkSelectionMenuFragment.IsAdded) return;
                    _smartLinkSelectionMenuFragment.ViewModel = (SmartLinkSelectionMenuViewModel)viewModel;
                    // The smart-link menu gets its parent view model before Show, the reverse of
                    // the other dialogs.
                    _smartLinkSelectionMenuFragment.SetParentViewModel((SmartLinkSelectionMenuViewModel)viewModel);
                    _smartLinkSelectionMenuFragment.Cancelable = false;
                    _smartLinkSelectionMenuFragment.Show(SupportFragmentManager, null);
                    break;
                // The audit is added once and shown over the hidden survey, which keeps its state.
                case FragmentType.Audit:
                    // Set on every request, so an audit that is already added takes the new view
                    // model.
                    _auditFragment.ViewModel = (AuditViewModel)viewModel;
                    var audit = SupportFragmentManager.BeginTransaction();
                    // Adding only when absent keeps a single audit in the frame; Show then also
                    // undoes an earlier hide.
                    if (!_auditFragment.IsAdded)
                        audit.Add(Resource.Id.frame_for_detail_in_two_pane, _auditFragment);
                    audit.Show(_auditFragment);
                    // The survey is hidden, not removed, so its view and state survive. A later
                    // QuestionListFragment request goes through Pane, whose Replace removes the
                    // audit and keeps the survey, which is already added. Because the survey is
                    // hidden, Pane then shows it.
                    if (_surveyViewFragment.IsAdded)
                        audit.Hide(_surveyViewFragment);
                    // A plain Commit, unlike the CommitAllowingStateLoss used in the other
                    // branches, so this is the one transaction here that is subject to the
                    // library's saved-state check.
                    audit.Commit();
                    break;
                // The annotate screens go on the back stack under the tag OnPhotoAnnotationChange pops.
                case FragmentType.AuditPhotoAnnotateLandscape:
                    _auditLandscapePhotoAnnotateFragment.ViewModel = (AuditLandscapePhotoAnnotateViewModel)viewModel;
                    // Each request pushes its own entry. The replace removes everything in the
                    // frame, the survey and audit included, and popping the entry adds them back.
                    SupportFragmentManager.BeginTransaction().AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT)
                        .Replace(Resource.Id.frame_for_detail_in_two_pane, _auditLandscapePhotoAnnotateFragment).CommitAllowingStateLoss();
                    break;
                case FragmentType.AuditPhotoAnnotatePortrait:
                    _auditPortraitPhotoAnnotateFragment.ViewModel = (AuditPortraitPhotoAnnotateViewModel)viewModel;
                    SupportFragmentManager.BeginTransaction().AddToBackStack(Constants.PHOTO_ANNOTATE_FRAGMENT)
                        .Replace(Resource.Id.frame_for_detail_in_two_pane, _auditPortraitPhotoAnnotateFragment).CommitAllowingStateLoss();
                    break;
                case FragmentType.ObservationHolder:
                    // The observation panes go through Pane like the lists, but with a typed cast.
                    _observationsHolderFragment.ViewModel = (ObservationsHolderViewModel)viewModel;
                    Pane(_observationsHolderFragment);
                    break;
                case FragmentType.ObservationCreator:
                    _observationCreatorFragment.ViewModel = (ObservationCreatorViewModel)viewModel;
                    Pane(_observationCreatorFragment);
                    break;
            }
        }

        /// <summary>Puts the fragment in the detail pane (shown again if the audit hid it).</summary>
        private void Pane(Fragment fragment)
        {
            // Replace removes every other fragment in the frame, such as an audit over the survey,
            // but keeps this fragment if it is already there.
            var transaction = SupportFragmentManager.BeginTransaction().Replace(Resource.Id.frame_for_detail_in_two_pane, fragment);
            // A fragment hidden by the audit branch is never removed by Replace and so stays
            // hidden; without this Show it would come back invisible.
            if (fragment.IsHidden)
                transaction.Show(fragment);
            // State loss is allowed, so a request that arrives after the activity saved its state
            // still commits; that change may be lost if the activity is recreated.
            transaction.CommitAllowingStateLoss();
        }
    }
}
