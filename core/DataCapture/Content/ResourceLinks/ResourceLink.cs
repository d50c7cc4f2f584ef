namespace Zenvinex.Mobile.Fusion.Core.DataCapture.Content.ResourceLinks
{
	/// <summary>An item of the app launcher: another app (by its Android package) or a screen of this app ("SystemInfo").</summary>
	public class ResourceLink
	{
		public string ResourceCode { get; set; }
		public string LinkTitle { get; set; }
		public string PackageName { get; set; }
	}
}
