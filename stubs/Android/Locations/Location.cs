// Stand-in for Android's Android.Locations.Location: one position fix (Time in ms since the Unix epoch, UTC).
namespace Android.Locations
{
	public partial class Location
	{
		private float _accuracy;

		public Location(string provider)
		{
			Provider = provider;
		}

		public string Provider { get; }
		public double Latitude { get; set; }
		public double Longitude { get; set; }
		public long Time { get; set; }
		public bool HasAccuracy { get; private set; }

		public float Accuracy
		{
			get => _accuracy;
			set { _accuracy = value; HasAccuracy = true; }
		}
	}
}
