// Stand-in for Android's Android.Views.View: holds its id, visibility, enabled state and tag, and raises Click when the host taps it.
using System;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;

        private string _onClickMethod;

        public View(Context context)
        {
            Context = context;
        }

        public View(Context context, IAttributeSet attrs) : this(context)
        {
            var table = context.Resources.Table;
            var id = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "id");
            if (id != null)
                Id = table.ResolveId(id);
            Visibility = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "visibility") switch
            {
                "gone" => ViewStates.Gone,
                "invisible" => ViewStates.Invisible,
                _ => ViewStates.Visible
            };
            Enabled = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "enabled") != "false";
            Tag = table.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "tag"));
            ContentDescription = table.ResolveText(attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "contentDescription"));
            _onClickMethod = attrs.GetAttributeValue(XmlAttributeSet.AndroidNamespace, "onClick");
        }

        public event EventHandler Click;

        public event EventHandler<LongClickEventArgs> LongClick;

        public Context Context { get; }

        public int Id { get; set; } = NoId;

        public ViewStates Visibility { get; set; } = ViewStates.Visible;

        public bool Enabled { get; set; } = true;

        /// <summary>
        /// Clickable starts true here even for a plain view, unlike Android, where a plain View
        /// starts not clickable.
        /// </summary>
        public bool Clickable { get; set; } = true;

        public Java.Lang.Object Tag { get; set; }

        public string ContentDescription { get; set; }

        public IViewParent Parent { get; internal set; }

        public ViewGroup.LayoutParams LayoutParameters { get; set; }

        public Drawable Background { get; set; }

        public float X { get; private set; }

        public float Y { get; private set; }

        /// <summary>
        /// No layout runs in this stub, so X and Y hold only what was set; Android derives them
        /// from the view's left and top plus its translation.
        /// </summary>
        public void SetX(float x) => X = x;

        public void SetY(float y) => Y = y;

        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

        // Runs the android:onClick method of the layout, then the Click handlers.
        public virtual bool PerformClick()
        {
            if (_onClickMethod != null)
                FindOnClickMethod().Invoke(FindOnClickTarget(), BindingFlags.DoNotWrapExceptions, null, new object[] { this }, null);
            Click?.Invoke(this, EventArgs.Empty);
            return _onClickMethod != null || Click != null;
        }

        /// <summary>
        /// Searching for NoId returns the first view without an id in this stub, unlike Android,
        /// which returns null for that id.
        /// </summary>
        public View FindViewById(int id) => FindViewTraversal(id);

        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        private object FindOnClickTarget()
        {
            return (object)ContextWrapper.FindActivity(Context) ?? Context;
        }

        private MethodInfo FindOnClickMethod()
        {
            var target = FindOnClickTarget();
            var methods = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance);
            return methods.FirstOrDefault(m => m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name == _onClickMethod)
                ?? methods.FirstOrDefault(m => m.Name == _onClickMethod && m.GetCustomAttribute<Java.Interop.ExportAttribute>() != null)
                ?? throw new InvalidOperationException("Could not find method " + _onClickMethod + "(View) in " + target.GetType().Name + " for android:onClick");
        }

        public partial class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled)
            {
                Handled = handled;
            }

            public bool Handled { get; set; }
        }
    }

    public partial interface IViewParent
    {
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8
    }
}
