namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Sync
{
    /// <summary>Outcome of a server check or a sync step; the web API names its answers with these names.</summary>
    public enum SyncCode
    {
        None,
        Success,
        UNKNOWN,
        ConnectionError,
        FUSION_UPGRADE_AVAILABLE,
        UNAUTHORISED,
        ExpiredLicense,
        RefreshTokenNotFound,
        AuthenticationTokenExpired,
        ServerCouldNotAuthenticateUser,
        UploadFail,
        UploadCallFail,
        UploadSignatureFail,
        FTPUploadFilesFail,
        UploadData,
        UploadMedia,
        UploadSignature,
        CallAlreadyClosed
    }
}
