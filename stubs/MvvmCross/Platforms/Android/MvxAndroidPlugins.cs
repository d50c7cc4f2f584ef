// Stand-in for the Android halves of MvvmCross's Color and Visibility plug-ins, and namespaces of later views (list views, RecyclerView).
using System.Collections;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.UI;

namespace MvvmCross.Plugin.Color.Platforms.Android
{
    public partial class MvxAndroidColor : IMvxNativeColor
    {
        public object ToNative(System.Drawing.Color color) => ToAndroidColor(color);

        public static global::Android.Graphics.Color ToAndroidColor(System.Drawing.Color color) => new global::Android.Graphics.Color(color.ToArgb());
    }
}

namespace MvvmCross.Plugin.Visibility.Platforms.Android
{
    public partial class MvxDroidVisibility : IMvxNativeVisibility
    {
        public object ToNative(MvxVisibility visibility) => visibility switch
        {
            MvxVisibility.Visible => ViewStates.Visible,
            MvxVisibility.Hidden => ViewStates.Invisible,
            _ => ViewStates.Gone
        };
    }
}

namespace MvvmCross.Platforms.Android.Binding.Views
{
    /// <summary>The adapter of bound list views: rows made from ItemTemplateId for each item of ItemsSource.</summary>
    public partial interface IMvxAdapter : global::Android.Widget.IListAdapter
    {
        IEnumerable ItemsSource { get; set; }
        int ItemTemplateId { get; set; }
    }
}

namespace MvvmCross.DroidX.RecyclerView
{
    /// <summary>Only what the head names so far: ItemsSource is kept; the bound adapter comes with the screens that list items.</summary>
    public partial class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public IEnumerable ItemsSource { get; set; }
    }
}
