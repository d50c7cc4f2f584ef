using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords
{
    /// <summary>The fields the dialogs of one record type ask for ("Objective", "Note", "Contact", "Audit", "Observation").</summary>
    public class RecordTemplate
    {
        public string Type { get; set; }
        public List<TemplateField> Fields { get; set; } = new List<TemplateField>();
    }

    /// <summary>
    /// A field of a template. Kind names its control: Date, TitleFreeText, TitleFixedOptions, Photo, Text,
    /// FixedOptions, ItemList, RelatedRecordList or CompositeDualText. Title, Status, Text and DueDate fill the
    /// record's own members; other names are kept in RelatedRecord.Fields.
    /// </summary>
    public class TemplateField
    {
        public string Name { get; set; }
        public string Kind { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public bool Required { get; set; }
    }
}
