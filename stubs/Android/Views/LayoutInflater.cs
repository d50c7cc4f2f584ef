// Stand-in for Android's Android.Views.LayoutInflater: builds view trees from the app's layout XML, resolving element names to view classes by reflection.
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;

namespace Android.Views
{
    public partial class LayoutInflater : Java.Lang.Object
    {
        private static readonly ConcurrentDictionary<string, Type> ViewTypes = new ConcurrentDictionary<string, Type>();
        private static readonly string[] ShortNamePrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };

        private LayoutInflater(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public static LayoutInflater FromContext(Context context) => From(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflate(resource, root, attachToRoot, null);

        // onViewCreated is called for every view made, once its children are inflated and it is added to its parent.
        public View Inflate(int resource, ViewGroup root, bool attachToRoot, Action<View, IAttributeSet> onViewCreated)
        {
            var element = LoadLayout(resource);
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root, onViewCreated);
                return root;
            }

            var attach = root != null && attachToRoot;
            var view = InflateElement(element, attach ? root : null, onViewCreated);
            if (root != null && !attachToRoot)
                view.LayoutParameters = LayoutParamsOf(element);
            return attach ? root : view;
        }

        private XElement LoadLayout(int resource)
        {
            return XDocument.Load(Context.Resources.Table.LayoutFile(resource)).Root;
        }

        private void InflateChildren(XElement parentElement, ViewGroup parent, Action<View, IAttributeSet> onViewCreated)
        {
            foreach (var element in parentElement.Elements())
            {
                if (element.Name.LocalName == "include")
                {
                    // Only the layout attribute is read from an include; unlike Android, its id
                    // and layout sizes never override the included root's.
                    var layout = Context.Resources.Table.IdOf("Layout", ((string)element.Attribute("layout")).Substring("@layout/".Length));
                    Inflate(layout, parent, true, onViewCreated);
                }
                else
                {
                    InflateElement(element, parent, onViewCreated);
                }
            }
        }

        private View InflateElement(XElement element, ViewGroup parent, Action<View, IAttributeSet> onViewCreated)
        {
            var attrs = new XmlAttributeSet(element);
            var view = CreateView(element, attrs);
            if (view is ViewGroup group)
                InflateChildren(element, group, onViewCreated);
            parent?.AddView(view, LayoutParamsOf(element));
            onViewCreated?.Invoke(view, attrs);
            return view;
        }

        private View CreateView(XElement element, IAttributeSet attrs)
        {
            var name = element.Name.LocalName;
            var type = ViewTypes.GetOrAdd(name, FindViewType) ?? throw new InflateException("Binary XML: Error inflating class " + name);
            try
            {
                var withAttrs = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
                if (withAttrs != null)
                    return (View)withAttrs.Invoke(new object[] { Context, attrs });
                // Unlike Android, which fails to inflate a class without a (Context,
                // IAttributeSet) constructor, a class with only a (Context) one is still built
                // here.
                return (View)Activator.CreateInstance(type, Context);
            }
            catch (TargetInvocationException e)
            {
                throw new InflateException("Binary XML: Error inflating class " + name, e.InnerException);
            }
        }

        // Short names from Android.Widget, Android.Views and Android.Webkit; dotted names matched case-insensitively in the loaded assemblies.
        private static Type FindViewType(string name)
        {
            var candidates = name.Contains('.') ? new[] { name } : ShortNamePrefixes.Select(prefix => prefix + name).ToArray();
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(assembly => !assembly.IsDynamic)
                .SelectMany(assembly => candidates.Select(candidate => assembly.GetType(candidate, false, true)))
                .FirstOrDefault(type => type != null && typeof(View).IsAssignableFrom(type));
        }

        private static ViewGroup.LayoutParams LayoutParamsOf(XElement element)
        {
            // Always plain ViewGroup.LayoutParams, unlike Android, which asks the parent for its
            // own kind, so weights and margins from the XML are lost.
            return new ViewGroup.LayoutParams(
                Dimension(element.Attribute(XName.Get("layout_width", XmlAttributeSet.AndroidNamespace))?.Value),
                Dimension(element.Attribute(XName.Get("layout_height", XmlAttributeSet.AndroidNamespace))?.Value));
        }

        private static int Dimension(string value)
        {
            // Units are dropped without scaling ("16dp" gives 16) and a missing size gives
            // WrapContent; Android converts units to pixels and throws without layout_width or
            // layout_height.
            return value switch
            {
                "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
                "wrap_content" or null => ViewGroup.LayoutParams.WrapContent,
                _ => int.TryParse(new string(value.TakeWhile(char.IsDigit).ToArray()), out var number) ? number : ViewGroup.LayoutParams.WrapContent
            };
        }
    }
}
