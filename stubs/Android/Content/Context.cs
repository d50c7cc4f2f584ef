// Stand-in for Android's Android.Content.Context and ContextWrapper: resources, files and activity starts come from the running AndroidHost.
using System.IO;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.Views;

namespace Android.Content
{
    public abstract partial class Context : Java.Lang.Object
    {
        public virtual Resources Resources => AndroidHost.Current.Resources;

        public virtual AssetManager Assets => AndroidHost.Current.Resources.Assets;

        public virtual string PackageName => AndroidHost.Current.PackageName;

        public virtual PackageManager PackageManager => AndroidHost.Current.PackageManager;

        public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public string GetString(int resId) => Resources.GetString(resId);

        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            return DataFolder(type == null ? Path.Combine("external", "files") : Path.Combine("external", "files", type));
        }

        public virtual void StartActivity(Intent intent)
        {
            // No NewTask check is made here, whereas Android throws when a context that is not an
            // activity starts one without that flag.
            AndroidHost.Current.StartActivity(this, intent);
        }

        private static Java.IO.File DataFolder(string relativePath)
        {
            var path = Path.Combine(AndroidHost.Current.DataDir, relativePath);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public partial class ContextWrapper : Context
    {
        /// <summary>
        /// This wrapper forwards nothing to BaseContext, unlike Android's, because every context
        /// here reads the host.
        /// </summary>
        public ContextWrapper(Context baseContext)
        {
            BaseContext = baseContext;
        }

        protected ContextWrapper()
        {
        }

        public Context BaseContext { get; internal set; }

        // The activity behind a context (itself, or the one a wrapper wraps); null for the application.
        internal static App.Activity FindActivity(Context context)
        {
            while (context != null && context is not App.Activity)
                context = (context as ContextWrapper)?.BaseContext;
            return (App.Activity)context;
        }
    }

    public partial interface IDialogInterface
    {
        void Cancel();

        void Dismiss();
    }

    public partial class DialogClickEventArgs : System.EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }
}
