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
    /// <summary>A list whose rows are its MvxItemTemplate layout bound to each item of ItemsSource, made when the items are set.</summary>
    public partial class MvxRecyclerView : AndroidX.RecyclerView.Widget.RecyclerView
    {
        private readonly int _templateId;
        private IEnumerable _itemsSource;

        public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var template = attrs.GetAttributeValue(MvvmCross.Platforms.Android.Binding.MvxAndroidBindingResource.ResAutoNamespace, "MvxItemTemplate");
            _templateId = template == null ? 0 : context.Resources.GetIdentifier(template, "layout", null);
        }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                _itemsSource = value;
                RemoveAllViews();
                if (_templateId != 0 && value != null)
                    foreach (var item in value)
                        AddView(new MvvmCross.Platforms.Android.Binding.Views.MvxListItemView(Context, _templateId, item));
            }
        }
    }
}
