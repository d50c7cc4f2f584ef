using System;

namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Sync
{
    /// <summary>When the FieldView companion was last launched to sync (LocalStore.FieldViewFile).</summary>
    public class FieldViewSyncStatus
    {
        public DateTime LastLaunchedUtc { get; set; }
    }
}
