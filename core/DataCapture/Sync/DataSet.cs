using System;
using System.Collections.Generic;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks;
using Zenvinex.Mobile.Fusion.Core.DataCapture.Dashboard;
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
        /// <summary>The fields of the related-record, audit and observation dialogs, one template a type.</summary>
        public List<RecordTemplate> Templates { get; set; } = new List<RecordTemplate>();
    }

    /// <summary>A store or site the user visits.</summary>
    public class DataSetTarget
    {
        public int Id { get; set; }
        /// <summary>The store's reference in FieldView; empty when it has none.</summary>
        public string FieldViewStoreReference { get; set; }
        public List<RelatedRecord> Contacts { get; set; } = new List<RelatedRecord>();
        public List<RelatedRecord> Objectives { get; set; } = new List<RelatedRecord>();
        public List<RelatedRecord> Notes { get; set; } = new List<RelatedRecord>();
    }

    /// <summary>A call planned for the user.</summary>
    public class DataSetCall
    {
        public int Id { get; set; }
        /// <summary>The target (store) the call is made at.</summary>
        public int TargetId { get; set; }
        /// <summary>The day the call is planned for.</summary>
        public DateTime? PlannedDate { get; set; }
        /// <summary>The last day the call may be made; a call in progress past it no longer holds up a sync.</summary>
        public DateTime? ExpiryDate { get; set; }
    }
}
