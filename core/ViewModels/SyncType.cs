namespace Zenvinex.Mobile.Fusion.Core.ViewModels
{
    /// <summary>What a SyncRequestMessage asks for: a full sync, or an upload of the closed calls only.</summary>
    public enum SyncType
    {
        FullSync,
        UPLOAD
    }
}
