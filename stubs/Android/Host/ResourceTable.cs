// Stand-in for the compiled resource table of an Android app: ids from the generated Resource class, strings and layouts from the output folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;

namespace Android.Host
{
    internal sealed class ResourceTable
    {
        // Framework ids the host's own windows use (android.R.id values).
        internal const int TitleId = 0x01020016;
        internal const int MessageId = 0x0102000b;
        internal const int Button1Id = 0x01020019;
        internal const int Button2Id = 0x0102001a;
        // The time picker's minute spinner (an internal framework id, looked up by name).
        internal const int MinuteId = 0x01020400;

        private readonly Dictionary<string, Dictionary<string, int>> _ids = new Dictionary<string, Dictionary<string, int>>();
        private readonly Dictionary<string, Dictionary<int, string>> _names = new Dictionary<string, Dictionary<int, string>>();
        private readonly Dictionary<string, string> _strings = new Dictionary<string, string>();
        private readonly string _resourceFolder;
        private readonly bool _tablet;

        public ResourceTable(Assembly appAssembly, bool tablet)
        {
            _tablet = tablet;
            _resourceFolder = new[] { Path.GetDirectoryName(appAssembly.Location), AppContext.BaseDirectory }
                .Select(folder => Path.Combine(folder ?? "", "Resources"))
                .FirstOrDefault(Directory.Exists) ?? Path.Combine(AppContext.BaseDirectory, "Resources");

            var resource = appAssembly.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Layout") != null);
            foreach (var kind in resource?.GetNestedTypes() ?? Type.EmptyTypes)
            {
                foreach (var field in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                    Add(kind.Name, field.Name, (int)field.GetValue(null));
            }
            Add("Id", "title", TitleId);
            Add("Id", "message", MessageId);
            Add("Id", "button1", Button1Id);
            Add("Id", "button2", Button2Id);
            Add("Id", "minute", MinuteId);

            // Only the default values folder is read, so locale folders such as values-de are
            // ignored, unlike Android, which picks strings by the device locale.
            var valuesFolder = Path.Combine(_resourceFolder, "values");
            foreach (var valuesFile in Directory.Exists(valuesFolder) ? Directory.GetFiles(valuesFolder, "*.xml") : new string[0])
            {
                foreach (var element in XDocument.Load(valuesFile).Root.Elements("string"))
                    _strings[(string)element.Attribute("name")] = Unescape(element.Value);
            }
        }

        public string NameOf(string kind, int id)
        {
            return _names.TryGetValue(kind, out var names) && names.TryGetValue(id, out var name) ? name : null;
        }

        public int IdOf(string kind, string name)
        {
            return _ids.TryGetValue(kind, out var ids) && ids.TryGetValue(name, out var id) ? id : 0;
        }

        public string StringNamed(string name) => _strings.TryGetValue(name, out var text) ? text : null;

        // "@+id/x", "@id/x" and "@android:id/x" to the id; 0 when unknown.
        public int ResolveId(string reference)
        {
            return reference == null ? 0 : IdOf("Id", reference.Substring(reference.IndexOf('/') + 1));
        }

        // "@string/x" to its text; anything else as written.
        public string ResolveText(string value)
        {
            return value != null && value.StartsWith("@string/") ? StringNamed(value.Substring(8)) ?? value : value;
        }

        // The layout file of a layout id, a large-screen variant first on a tablet.
        public string LayoutFile(int layoutId)
        {
            var name = NameOf("Layout", layoutId) ?? throw new Content.Res.Resources.NotFoundException("Layout resource ID #0x" + layoutId.ToString("x"));
            // Only the large qualifier is tried here, whereas Android also weighs other qualifiers
            // such as sw600dp or land when choosing a layout.
            var folders = _tablet ? new[] { "layout_large", "layout-large", "layout" } : new[] { "layout" };
            return folders.Select(folder => Path.Combine(_resourceFolder, folder, name + ".xml")).FirstOrDefault(File.Exists)
                ?? throw new FileNotFoundException("Layout file not found: " + name + ".xml under " + _resourceFolder);
        }

        private void Add(string kind, string name, int id)
        {
            if (!_ids.ContainsKey(kind))
            {
                _ids[kind] = new Dictionary<string, int>();
                _names[kind] = new Dictionary<int, string>();
            }
            _ids[kind][name] = id;
            _names[kind].TryAdd(id, name);
        }

        private static string Unescape(string text)
        {
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n");
        }
    }
}
