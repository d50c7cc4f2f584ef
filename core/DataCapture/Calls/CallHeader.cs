using System;
using System.Globalization;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Sync;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Calls
{
    /// <summary>A call as the calls list and the landing page show it: the call, its target and its state on the device.</summary>
    public class CallHeader
    {
        public CallHeader(DataSetCall call, DataSetTarget target, bool inProgress)
        {
            CallId = call.Id;
            TargetId = call.TargetId;
            TargetName = target?.Name ?? "Target " + call.TargetId;
            Address = target?.Address;
            PostalArea = target?.PostalArea;
            PlannedStart = call.PlannedStart;
            EarliestDate = call.EarliestDate;
            LatestDate = call.LatestDate;
            Status = inProgress ? "In progress" : call.Status;
            Project = call.Project;
        }

        public int CallId { get; }
        public int TargetId { get; }
        public string TargetName { get; }
        public string Address { get; }
        public string PostalArea { get; }
        public DateTime? PlannedStart { get; }
        public DateTime? EarliestDate { get; }
        public DateTime? LatestDate { get; }
        public string Status { get; }
        public string Project { get; }
        /// <summary>The title of the group the calls list shows the call in.</summary>
        public string GroupName { get; set; }

        public string PlannedStartText => "Planned " + Day(PlannedStart);
        public string DateRangeText => "Between " + Day(EarliestDate) + " and " + Day(LatestDate);

        public static string Day(DateTime? date) => date?.ToString("ddd dd MMM yyyy", CultureInfo.InvariantCulture) ?? "-";
    }
}
