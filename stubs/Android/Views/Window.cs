// Stand-in for Android's Android.Views.Window and ContextThemeWrapper: a window is the content frame of an activity or dialog.
using Android.Content;
using Android.Graphics.Drawables;
using Android.Widget;

namespace Android.Views
{
    public partial class Window : Java.Lang.Object
    {
        internal Window(Context context)
        {
            Content = new FrameLayout(context) { Id = Resource.Id.Content };
        }

        // The frame that SetContentView fills.
        internal FrameLayout Content { get; }

        // Pixels are not drawn: background and size are accepted and ignored.
        public void SetBackgroundDrawable(Drawable drawable)
        {
        }

        public void SetLayout(int width, int height)
        {
        }
    }

    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper(Context baseContext, int themeResId) : base(baseContext)
        {
        }

        protected ContextThemeWrapper()
        {
        }
    }

    public partial class InflateException : System.Exception
    {
        public InflateException(string message, System.Exception inner = null) : base(message, inner)
        {
        }
    }
}
