using System.Collections.Generic;
using System.Linq;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Forms
{
    /// <summary>A questionnaire of the data set: a plain form, or a grid whose questions are answered for each item.</summary>
    public class Form
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsGrid { get; set; }
        public List<FormQuestion> Questions { get; set; } = new List<FormQuestion>();
        /// <summary>A grid's items.</summary>
        public List<GridItem> Items { get; set; } = new List<GridItem>();

        /// <summary>The questions the form asks the user (not the read-only ones), a grid's once for each item.</summary>
        public IEnumerable<(FormQuestion Question, int? ItemId)> Asked() =>
            Questions.Where(q => q.Mode != "ReadOnly" && q.Mode != "Audit")
                .SelectMany(q => (IsGrid ? Items.Select(i => (int?)i.Id) : new int?[] { null }).Select(i => (q, i)));
    }

    public class FormQuestion
    {
        public int Id { get; set; }
        public string Text { get; set; }
        /// <summary>Text, Numeric, YesNo, SingleChoice, MultipleChoice, Date, DateTime, Time, Signature or Photo.</summary>
        public string Kind { get; set; }
        /// <summary>Empty (editable), Focus, ReadOnly or Audit (read-only with its audit state).</summary>
        public string Mode { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        /// <summary>The answer a read-only question shows until the call holds one.</summary>
        public string Answer { get; set; }
        /// <summary>A requested question: the call is saved only once it is answered.</summary>
        public bool Required { get; set; }
    }

    /// <summary>A product or fixture a grid asks its questions about.</summary>
    public class GridItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Barcode { get; set; }
        public List<string> Attributes { get; set; } = new List<string>();
    }
}
