// Stand-in for Android's Resources.GetIdentifier: a resource's id from its name ("@layout/x", "layout/x", or "x" with its type).
namespace Android.Content.Res
{
    public partial class Resources
    {
        // 0 when there is no such resource; the package is the app's own.
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (string.IsNullOrEmpty(name))
                return 0;
            name = name.TrimStart('@', '+');
            var slash = name.IndexOf('/');
            var type = slash < 0 ? defType : name.Substring(0, slash);
            if (string.IsNullOrEmpty(type))
                return 0;
            return _table.IdOf(char.ToUpperInvariant(type[0]) + type.Substring(1), name.Substring(slash + 1));
        }
    }
}
