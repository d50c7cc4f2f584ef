// Stand-in for the <fragment> layout tag: the inflater makes this frame, which creates the named fragment and adds it, with the tag's id, to the manager of the fragment whose view is being created (else the activity's).
using System;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;

namespace Android.Views
{
    // Named as the tag: the inflater finds short names in Android.Views case-insensitively.
    internal sealed partial class fragment : FrameLayout
    {
        public fragment(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var className = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "name") ?? attrs.GetAttributeValue(null, "class");
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
                .Select(a => a.GetType(className, false, true))
                .FirstOrDefault(t => t != null && typeof(AndroidX.Fragment.App.Fragment).IsAssignableFrom(t))
                ?? throw new InflateException("Binary XML: Error inflating class fragment " + className);
            var manager = FragmentManager.CreatingViewOf?.ChildFragmentManager
                ?? ((ContextWrapper.FindActivity(context) as FragmentActivity)?.SupportFragmentManager)
                ?? throw new InflateException("Binary XML: <fragment> needs a FragmentActivity");
            manager.AddFromLayout(type, this, attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "tag"));
        }
    }
}

namespace AndroidX.Fragment.App
{
    public partial class Fragment
    {
        // The <fragment> frame this fragment's view goes into (fragments declared in a layout).
        internal ViewGroup LayoutContainer { get; set; }
    }

    public partial class FragmentManager
    {
        // The fragment whose OnCreateView is running on this thread: <fragment> tags inflated meanwhile become its children.
        [ThreadStatic]
        internal static Fragment CreatingViewOf;

        // A re-inflated layout finds its fragment again by id; else the tag's class is created and added at once.
        internal void AddFromLayout(Type type, ViewGroup frame, string tag)
        {
            var fragment = _added.FirstOrDefault(f => f.LayoutContainer != null && f.ContainerId == frame.Id && f.GetType() == type);
            if (fragment == null)
            {
                fragment = (Fragment)Activator.CreateInstance(type);
                fragment.ContainerId = frame.Id;
                fragment.Tag = tag;
                fragment.Added = true;
                _added.Add(fragment);
            }
            fragment.LayoutContainer = frame;
            MoveToState(fragment, State);
        }
    }
}
