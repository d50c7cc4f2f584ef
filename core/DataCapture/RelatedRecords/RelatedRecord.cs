using System;
using System.Collections.Generic;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords
{
    /// <summary>An objective, note or contact of a target, as the data set serves it and a call keeps its new and changed ones.</summary>
    public class RelatedRecord
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Status { get; set; }
        public string Text { get; set; }
        public DateTime? DueDate { get; set; }
        public List<string> Comments { get; set; } = new List<string>();
        /// <summary>The values of the template's other fields, by field name.</summary>
        public Dictionary<string, string> Fields { get; set; } = new Dictionary<string, string>();

        /// <summary>The value of a template field, as the dialogs show it.</summary>
        public string Get(string field)
        {
            switch (field)
            {
                case nameof(Title): return Title;
                case nameof(Status): return Status;
                case nameof(Text): return Text;
                case nameof(DueDate): return DueDate?.ToString("yyyy-MM-dd");
                default: return Fields.TryGetValue(field, out var value) ? value : null;
            }
        }

        /// <summary>Keeps a template field's value (a due date already checked by the caller).</summary>
        public void Set(string field, string value)
        {
            switch (field)
            {
                case nameof(Title): Title = value; break;
                case nameof(Status): Status = value; break;
                case nameof(Text): Text = value; break;
                case nameof(DueDate): DueDate = string.IsNullOrWhiteSpace(value) ? (DateTime?)null : DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture); break;
                default: Fields[field] = value; break;
            }
        }
    }
}
