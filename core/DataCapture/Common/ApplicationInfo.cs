namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Common
{
    /// <summary>The device and app, as the platform head reports them at start.</summary>
    public class ApplicationInfo
    {
        public string ApplicationName { get; set; }
        public string NativeExternalDirectory { get; set; }
        public string NativeInternalDirectory { get; set; }
        public string VersionNumber { get; set; }
        public string DeviceIdentifier { get; set; }
        public string HardwareModel { get; set; }
        public string Platform { get; set; }
        public string PlatformVersion { get; set; }
        public bool IsTablet { get; set; }
    }
}
