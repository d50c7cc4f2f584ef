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
    }
}
