// Stand-in for Android's Android.Content.Intent: data URI, MIME type, target package, URI parsing and resolving against the host's installed apps.
using Android.Content.PM;
using Uri = Android.Net.Uri;

namespace Android.Content
{
	public enum IntentUriType
	{
		None = 0,
		Scheme = 1
	}

	public partial class Intent
	{
		public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";
		public const string CategoryAppEmail = "android.intent.category.APP_EMAIL";

		public Intent(string action, Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Uri Data { get; private set; }

		/// <summary>The MIME type of the data.</summary>
		public string Type { get; private set; }

		/// <summary>The app the intent is limited to.</summary>
		public string Package { get; private set; }

		/// <summary>A view intent for the URI (an "intent:" URI is not needed by the app).</summary>
		public static Intent ParseUri(string uri, IntentUriType flags)
		{
			return new Intent(ActionView, Uri.Parse(uri));
		}

		public Intent SetDataAndType(Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent SetPackage(string packageName)
		{
			Package = packageName;
			return this;
		}

		/// <summary>The activity that would handle the intent, or null when no installed app does.</summary>
		public ComponentName ResolveActivity(PackageManager pm)
		{
			return pm.ResolveActivity(this);
		}
	}
}
