// Stand-in for Android's Android.Webkit.MimeTypeMap: file extension (without the dot) to MIME type for the common attachment types.
using System.Collections.Generic;

namespace Android.Webkit
{
	public partial class MimeTypeMap
	{
		private static readonly Dictionary<string, string> Types = new Dictionary<string, string>
		{
			["pdf"] = "application/pdf", ["jpg"] = "image/jpeg", ["jpeg"] = "image/jpeg", ["png"] = "image/png",
			["gif"] = "image/gif", ["txt"] = "text/plain", ["csv"] = "text/csv", ["html"] = "text/html", ["htm"] = "text/html",
			["doc"] = "application/msword", ["docx"] = "application/vnd.openxmlformats-officedocument.wordprocessingml.document",
			["xls"] = "application/vnd.ms-excel", ["xlsx"] = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet",
			["ppt"] = "application/vnd.ms-powerpoint", ["pptx"] = "application/vnd.openxmlformats-officedocument.presentationml.presentation",
			["mp4"] = "video/mp4", ["mp3"] = "audio/mpeg", ["zip"] = "application/zip"
		};

		public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

		/// <summary>Null for an unknown extension (or one given with its dot, as on Android).</summary>
		public string GetMimeTypeFromExtension(string extension)
		{
			return extension != null && Types.TryGetValue(extension.ToLowerInvariant(), out var type) ? type : null;
		}
	}
}
