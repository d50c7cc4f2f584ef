using System;
using System.Collections.Generic;
using System.Linq;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Assessments;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Calls;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Forms;
using Zenvinex.Mobile.Fusion.Core.DataCapture.RelatedRecords;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Sync
{
    /// <summary>A user's data set as the web API serves it and the app keeps it (LocalStore.DataSetFile).</summary>
    public class DataSet
    {
        /// <summary>The user the data set was served to; another user signing in must sync before uploading.</summary>
        public string UserName { get; set; }
        /// <summary>Whether the user works with the FieldView companion app, which then syncs after each data sync.</summary>
        public bool FieldViewSync { get; set; }
        /// <summary>The dashboard's menu; the dashboard opens on the HomeScreen entry.</summary>
        public List<ContentMenuItem> MenuItems { get; set; } = new List<ContentMenuItem>();
        /// <summary>The app launcher's items: other apps, and "SystemInfo" for this app's system info page.</summary>
        public List<ResourceLink> ResourceLinks { get; set; } = new List<ResourceLink>();
        /// <summary>The apps the smart link menu offers.</summary>
        public List<ResourceLink> SmartLinks { get; set; } = new List<ResourceLink>();
        public List<DataSetTarget> Targets { get; set; } = new List<DataSetTarget>();
        /// <summary>The calls planned for the user.</summary>
        public List<DataSetCall> Calls { get; set; } = new List<DataSetCall>();

        /// <summary>The target the call is made at; null when the data set holds no such call or target.</summary>
        public DataSetTarget TargetOf(int callId)
        {
            var targetId = Calls.FirstOrDefault(c => c.Id == callId)?.TargetId;
            return Targets.FirstOrDefault(t => t.Id == targetId);
        }
        /// <summary>The assessments and coaching items of the user's assessment work.</summary>
        public List<PersonalAssessment> Assessments { get; set; } = new List<PersonalAssessment>();
        public List<CoachingItem> Coaching { get; set; } = new List<CoachingItem>();
        /// <summary>The fields of the related-record, audit and observation dialogs, one template a type.</summary>
        public List<RecordTemplate> Templates { get; set; } = new List<RecordTemplate>();
        /// <summary>The questionnaires answered in each call.</summary>
        public List<Form> Forms { get; set; } = new List<Form>();
        /// <summary>The user's reports on targets, PDFs the web API serves by file name.</summary>
        public List<TargetReport> TargetReports { get; set; } = new List<TargetReport>();
    }

    public class TargetReport
    {
        public int TargetId { get; set; }
        public string File { get; set; }
    }

    /// <summary>A web page a call links to.</summary>
    public class CallLink
    {
        public string Name { get; set; }
        public string Url { get; set; }
    }

    /// <summary>A store or site the user visits.</summary>
    public class DataSetTarget
    {
        public int Id { get; set; }
        /// <summary>The store's reference in FieldView; empty when it has none.</summary>
        public string FieldViewStoreReference { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        /// <summary>The postal area the calls list groups by (e.g. LS1).</summary>
        public string PostalArea { get; set; }
        public List<RelatedRecord> Contacts { get; set; } = new List<RelatedRecord>();
        public List<RelatedRecord> Objectives { get; set; } = new List<RelatedRecord>();
        public List<RelatedRecord> Notes { get; set; } = new List<RelatedRecord>();
        /// <summary>What the user is reminded of when a call at the target starts.</summary>
        public List<string> Prompts { get; set; } = new List<string>();
    }

    /// <summary>A call planned for the user.</summary>
    public class DataSetCall
    {
        public int Id { get; set; }
        /// <summary>The target (store) the call is made at.</summary>
        public int TargetId { get; set; }
        /// <summary>The day the call is planned for; the user may move it within EarliestDate and LatestDate.</summary>
        public DateTime? PlannedStart { get; set; }
        /// <summary>The first day the call may be made.</summary>
        public DateTime? EarliestDate { get; set; }
        /// <summary>The last day the call may be made: past it the call has expired (it can't start, and in progress no longer holds up a sync).</summary>
        public DateTime? LatestDate { get; set; }
        /// <summary>The call's status as served; a call started on the device shows as in progress.</summary>
        public string Status { get; set; }
        public string Project { get; set; }
        /// <summary>The call's attributes (e.g. its channel), which the calls list filters by.</summary>
        public List<string> Attributes { get; set; } = new List<string>();
        /// <summary>The products the call focuses on (its Focus tab).</summary>
        public List<string> FocusSkus { get; set; } = new List<string>();
        /// <summary>The landing page's optional tabs.</summary>
        public bool IsFocusSkusEnabled { get; set; }
        public bool EnableRelatedRecordContacts { get; set; }
        public bool EnableRelatedRecordObjectives { get; set; }
        public bool EnableRelatedRecordNotes { get; set; }
        public CallType CallType { get; set; }
        public int ProjectId { get; set; }
        /// <summary>The target's objectives must be up to date before the call is saved (unless it is a quote).</summary>
        public bool EnableRelatedRecordObjectiveCreation { get; set; }
        /// <summary>The web pages the call's files page offers.</summary>
        public List<CallLink> Links { get; set; } = new List<CallLink>();
    }
}
