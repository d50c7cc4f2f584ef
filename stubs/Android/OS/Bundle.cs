// Stand-in for Android's Android.OS.Bundle: a map of saved values.
using System.Collections.Generic;

namespace Android.OS
{
    public partial class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutInt(string key, int value) => _values[key] = value;

        public int GetInt(string key) => _values.TryGetValue(key, out var value) && value is int number ? number : 0;
    }
}
