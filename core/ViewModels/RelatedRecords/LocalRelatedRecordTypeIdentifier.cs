namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords
{
    /// <summary>The record type the holder shows, and whether a note is opened as new or current.</summary>
    public enum LocalRelatedRecordTypeIdentifier
    {
        RecordTypeVisitObjective,
        RecordTypeVisitNote,
        RecordTypeVisitContact,
        NewDataNote,
        CurrentDataNote
    }
}
