namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Modules.Filter
{
    /// <summary>How the calls list is grouped and filtered.</summary>
    public class GroupingProperties
    {
        /// <summary>The grouping key: PlannedStart, EarliestDate, Status, PostalArea or Project.</summary>
        public string GroupBy { get; set; } = "PlannedStart";
        /// <summary>The attribute the calls must have; empty for all calls.</summary>
        public string Attribute { get; set; }
        public bool IsFilterSet => !string.IsNullOrWhiteSpace(Attribute);
    }
}
