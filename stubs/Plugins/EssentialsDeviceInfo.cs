// Stand-in for Xamarin.Essentials' DeviceInfo.Idiom: phone or tablet, as the Android host's device profile says.
using System;
using Android.Host;

namespace Xamarin.Essentials
{
    public static partial class DeviceInfo
    {
        /// <summary>Tablet when the host runs as a tablet, else phone (also with no host running).</summary>
        public static DeviceIdiom Idiom => AndroidHost.Current?.IsTablet == true ? DeviceIdiom.Tablet : DeviceIdiom.Phone;
    }

    public readonly partial struct DeviceIdiom : IEquatable<DeviceIdiom>
    {
        private readonly string _name;

        private DeviceIdiom(string name) { _name = name; }

        public static DeviceIdiom Phone { get; } = new DeviceIdiom("Phone");
        public static DeviceIdiom Tablet { get; } = new DeviceIdiom("Tablet");

        public bool Equals(DeviceIdiom other) => _name == other._name;
        public override bool Equals(object obj) => obj is DeviceIdiom other && Equals(other);
        public override int GetHashCode() => _name?.GetHashCode() ?? 0;
        public override string ToString() => _name ?? "";
        public static bool operator ==(DeviceIdiom left, DeviceIdiom right) => left.Equals(right);
        public static bool operator !=(DeviceIdiom left, DeviceIdiom right) => !left.Equals(right);
    }
}
