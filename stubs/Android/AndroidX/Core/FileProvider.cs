// Stand-in for AndroidX.Core's FileProvider: content URIs for the app's files under an authority the manifest declares.
using System;
using System.Linq;
using Android.Content;
using Uri = Android.Net.Uri;
using static System.Uri;

namespace AndroidX.Core.Content
{
	public partial class FileProvider
	{
		/// <summary>content://AUTHORITY/root/ABSOLUTE_PATH. An empty authority fails as an undeclared one does on Android.</summary>
		public static Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			if (string.IsNullOrEmpty(authority))
				throw new ArgumentException("Couldn't find meta-data for provider with authority " + authority);
			return Uri.Parse("content://" + authority + "/root" + string.Join("/", file.AbsolutePath.Split('/').Select(EscapeDataString)));
		}
	}
}
