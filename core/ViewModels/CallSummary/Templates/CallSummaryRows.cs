namespace Zenvinex.Mobile.Fusion.Core.ViewModels.CallSummary.Templates
{
    /// <summary>The rows of the call completion summary, one layout a type.</summary>
    public record CallSummarySectionHeadingViewModel(string Title);

    public record CallSummaryTargetViewModel(string Name, string Address);

    /// <summary>A form and how much of it the call answered.</summary>
    public record CallSummaryResultViewModel(string Name, string Result);

    /// <summary>A grid item attribute: its mark (see the legend) and the answers given for its items.</summary>
    public record CallSummaryAttributeResultViewModel(string Attribute, string Mark, string Result);

    public record AttributeResultLegendViewModel(string Text);
}
