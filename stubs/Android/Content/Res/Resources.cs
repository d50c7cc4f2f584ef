// Stand-in for Android's Android.Content.Res.Resources and AssetManager: strings from the app's values/strings.xml, the profile's display metrics.
using System;
using Android.Host;
using Android.Util;

namespace Android.Content.Res
{
    public partial class Resources : Java.Lang.Object
    {
        private readonly ResourceTable _table;

        internal Resources(ResourceTable table, DisplayMetrics displayMetrics)
        {
            _table = table;
            DisplayMetrics = displayMetrics;
        }

        public DisplayMetrics DisplayMetrics { get; }

        /// <summary>
        /// This AssetManager has no members, unlike Android's, which opens files packaged in the
        /// app's assets.
        /// </summary>
        internal AssetManager Assets { get; } = new AssetManager();

        internal ResourceTable Table => _table;

        public string GetString(int id)
        {
            var name = _table.NameOf("String", id);
            var text = name == null ? null : _table.StringNamed(name);
            return text ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
        }

        public partial class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }
    }

    public partial class AssetManager : Java.Lang.Object
    {
    }
}
