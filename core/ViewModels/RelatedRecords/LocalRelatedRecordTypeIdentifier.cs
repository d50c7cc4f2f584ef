namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>The record type the holder shows, and whether a note is opened as new or current (the screens' other names are aliases).</summary>
    public enum LocalRelatedRecordTypeIdentifier
    {
        RecordTypeVisitObjective,
        RecordTypeVisitNote,
        RecordTypeVisitContact,
        NewDataNote,
        CurrentDataNote,
        Objective = RecordTypeVisitObjective,
        Objectives = RecordTypeVisitObjective,
        Note = RecordTypeVisitNote,
        Notes = RecordTypeVisitNote,
        Contact = RecordTypeVisitContact,
        Contacts = RecordTypeVisitContact,
        NewNote = NewDataNote,
        CurrentNote = CurrentDataNote
    }
}
