/*
 * Holds two lists of allowed view model types. Each method answers true only when the given Type
 * equals one of its 21 listed types exactly. The lists share 19 types: only the survey list admits
 * SurveyViewModel and GridLandingPageViewModel, and only the grid list admits
 * ItemByQuestionQuestionViewModel and QuestionByItemItemViewModel.
 */
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Grid;
using Zenvinex.Mobile.Fusion.Core.ViewModels.CallInstance.Prompts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordAudit;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordContacts;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordNotes;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordObservations;
using Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.RelatedRecordsObjectives;
using Zenvinex.Mobile.Fusion.Core.ViewModels.SmartLinks;
using System;

namespace Zenvinex.Mobile.Fusion.Android.Utilities
{
    public class ViewModelRequestTypeValidator
    {
        /// <summary>
        /// Types are compared by exact identity, so a subclass of a listed view model returns
        /// false. A null type also returns false, because it differs from every entry.
        /// </summary>
        public static bool ValidSurveyViewViewModelType(Type type)
        {
            // A type matching none of the 21 entries reaches false; adding a view model here means
            // appending one more inequality to this chain.
            if (type != typeof(SurveyViewModel) && type != typeof(GridLandingPageViewModel) &&
                type != typeof(FileListViewModel) && type != typeof(PromptsListViewModel) &&
                type != typeof(RelatedRecordsHolderViewModel) && type != typeof(ObjectiveCreatorViewModel) &&
                type != typeof(RelatedRecordCommentsViewModel) && type != typeof(ObjectiveStatusViewModel) &&
                type != typeof(NoteCreatorViewModel) && type != typeof(NoteViewerViewModel) &&
                type != typeof(NoteStatusViewModel) && type != typeof(ObjectiveAmendViewModel) &&
                type != typeof(AuditViewModel) && type != typeof(AuditLandscapePhotoAnnotateViewModel) &&
                type != typeof(AuditPortraitPhotoAnnotateViewModel) && type != typeof(ObservationsHolderViewModel) &&
                type != typeof(ObservationCreatorViewModel) && type != typeof(ContactCreatorViewModel) &&
                type != typeof(ContactAmendViewModel) && type != typeof(ContactStatusViewModel) &&
                type != typeof(SmartLinkSelectionMenuViewModel))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same exact-match rule as the survey check. A type allowed in only one list,
        /// such as SurveyViewModel, gets different answers from the two methods.
        /// </summary>
        public static bool ValidGridViewViewModelType(Type type)
        {
            // To let a view model appear in both contexts, it must be added to this chain and to
            // the survey chain separately.
            if (type != typeof(ItemByQuestionQuestionViewModel) && type != typeof(QuestionByItemItemViewModel) &&
                type != typeof(FileListViewModel) && type != typeof(RelatedRecordsHolderViewModel) &&
                type != typeof(ObjectiveCreatorViewModel) && type != typeof(PromptsListViewModel) &&
                type != typeof(RelatedRecordCommentsViewModel) && type != typeof(ObjectiveStatusViewModel) &&
                type != typeof(NoteCreatorViewModel) && type != typeof(NoteViewerViewModel) &&
                type != typeof(NoteStatusViewModel) && type != typeof(ObjectiveAmendViewModel) &&
                type != typeof(AuditViewModel) && type != typeof(AuditLandscapePhotoAnnotateViewModel) &&
                type != typeof(AuditPortraitPhotoAnnotateViewModel) && type != typeof(ObservationsHolderViewModel) &&
                type != typeof(ObservationCreatorViewModel) && type != typeof(ContactCreatorViewModel) &&
                type != typeof(ContactAmendViewModel) && type != typeof(ContactStatusViewModel) &&
                type != typeof(SmartLinkSelectionMenuViewModel))
            {
                return false;
            }
            return true;
        }

    }
}
