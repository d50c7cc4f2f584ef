/*
 * Stores two text parts in a single Value string split by '|'. Each setter rebuilds the string
 * from the new part and the other part's current text, and the required check needs both parts
 * non-blank.
 */
namespace Zenvinex.Mobile.Fusion.Core.ViewModels.RelatedRecords.Templates.Contact
{
    /// <summary>Two texts in one field (e.g. first and last name), kept as "first|second".</summary>
    public class CompositeDualTextTemplateFieldViewModel : TemplateFieldViewModel
    {
        public string First
        {
            get => Part(0);
            // For example, Value "Ann|Lee" with First set to "Jo" becomes "Jo|Lee". A part that
            // contains '|' is split at that bar when read back.
            set => Value = value + "|" + Part(1);
        }

        public string Second
        {
            get => Part(1);
            set => Value = Part(0) + "|" + value;
        }

        public override string Error() => Field.Required && (string.IsNullOrWhiteSpace(First) || string.IsNullOrWhiteSpace(Second)) ? Field.Name + " is required" : null;

        private string Part(int index)
        {
            // Null reads as empty, and a missing part reads as "". So "Ann" gives First "Ann" and
            // Second "".
            var parts = (Value ?? "").Split('|');
            return parts.Length > index ? parts[index] : "";
        }
    }
}
