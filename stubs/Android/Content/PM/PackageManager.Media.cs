// Stand-in for Android's Android.Content.PM.PackageManager: the app's own package info (from its manifest) and the host's installed apps.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Host;

namespace Android.Content.PM
{
	public partial class PackageManager
	{
		private static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

		/// <summary>The start intent of an installed app, or null when it is not installed.</summary>
		public Intent GetLaunchIntentForPackage(string packageName)
		{
			if (packageName == null || !AndroidHost.Current.IsInstalled(packageName))
				return null;
			return new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).SetPackage(packageName)
				.SetComponent(new ComponentName(packageName, packageName + ".MainActivity"));
		}

		/// <summary>
		/// The handler of an intent: an explicit component, or an installed app named by the intent's package,
		/// its MIME type (e.g. "application/pdf"), its URI scheme (e.g. "stayinfronttouch") or a category (e.g.
		/// "android.intent.category.APP_EMAIL").
		/// </summary>
		internal ComponentName ResolveActivity(Intent intent)
		{
			if (intent.Component != null)
				return intent.Component.Type != null || AndroidHost.Current.IsInstalled(intent.Component.PackageName) ? intent.Component : null;
			var host = AndroidHost.Current;
			var scheme = intent.Data?.Scheme;
			var handler = intent.Package ?? new[] { intent.Type, scheme == "content" || scheme == "file" ? null : scheme }.Concat(intent.Categories)
				.FirstOrDefault(name => name != null && host.IsInstalled(name));
			return handler != null && host.IsInstalled(handler) ? new ComponentName(handler, handler + ".MainActivity") : null;
		}

		/// <summary>Only this app's own package is known: its version and label come from its AndroidManifest.xml.</summary>
		public PackageInfo GetPackageInfo(string packageName, int flags)
		{
			var manifest = ReadManifest();
			if (manifest == null || (string)manifest.Attribute("package") != packageName)
				throw new NameNotFoundException(packageName);
			return new PackageInfo
			{
				PackageName = packageName,
				VersionName = (string)manifest.Attribute(AndroidNs + "versionName"),
				ApplicationInfo = new ApplicationInfo((string)manifest.Element("application")?.Attribute(AndroidNs + "label") ?? packageName)
			};
		}

		// The manifest beside the app, or the head's Properties/AndroidManifest.xml found up from the output folder.
		internal static XElement ReadManifest()
		{
			for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
			{
				foreach (var path in new[] { Path.Combine(dir.FullName, "AndroidManifest.xml"), Path.Combine(dir.FullName, "Properties", "AndroidManifest.xml"), Path.Combine(dir.FullName, "src", "Properties", "AndroidManifest.xml") })
				{
					if (File.Exists(path))
						return XDocument.Load(path).Root;
				}
			}
			return null;
		}

		public partial class NameNotFoundException : Exception
		{
			public NameNotFoundException(string name) : base(name)
			{
			}
		}
	}

	public partial class PackageInfo
	{
		public string PackageName { get; set; }
		public string VersionName { get; set; }
		public ApplicationInfo ApplicationInfo { get; set; }
	}

	public partial class ApplicationInfo
	{
		private readonly string _label;

		public ApplicationInfo(string label)
		{
			_label = label;
		}

		public string LoadLabel(PackageManager pm) => _label;
	}
}
