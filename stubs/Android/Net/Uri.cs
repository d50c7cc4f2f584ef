// Stand-in for Android's Android.Net.Uri: an immutable URI string with its scheme.
namespace Android.Net
{
	public partial class Uri
	{
		private readonly string _text;

		private Uri(string text)
		{
			_text = text;
		}

		public static Uri Parse(string uriString)
		{
			return new Uri(uriString);
		}

		/// <summary>The part before the first ':', or null for a relative URI.</summary>
		public string Scheme
		{
			get
			{
				var colon = _text.IndexOf(':');
				var slash = _text.IndexOf('/');
				return colon > 0 && (slash < 0 || colon < slash) ? _text.Substring(0, colon) : null;
			}
		}

		public override string ToString() => _text;
	}
}
