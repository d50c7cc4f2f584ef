// Stand-in for MvvmCross's Android binding: BindingInflate (layout MvxBind attributes), MvxAndroidTargetBinding and the default view targets.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Util;
using Android.Views;
using MvvmCross.Binding;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross.Platforms.Android.Binding.Target;
using MvvmCross.UI;

namespace MvvmCross.Platforms.Android.Binding
{
    public static partial class MvxAndroidBindingResource
    {
        public const string ResAutoNamespace = "http://schemas.android.com/apk/res-auto";
    }

    /// <summary>The Android targets every view has: Visible, Hidden and Visibility, and Click bound to a command.</summary>
    public static partial class MvxAndroidTargetBindings
    {
        /// <summary>
        /// Only these four targets are registered in this stub, whereas MvvmCross's Android binding
        /// builder also registers many widget-specific targets, such as those for TextView and
        /// ImageView. Any other target name falls back to a property or event of that name on the
        /// view.
        /// </summary>
        public static void RegisterDefaults(IMvxTargetBindingFactoryRegistry registry)
        {
            registry.RegisterCustomBindingFactory<View>("Visible", view => new MvxViewVisibilityBinding(view, MvxViewVisibilityBinding.Kind.Visible));
            registry.RegisterCustomBindingFactory<View>("Hidden", view => new MvxViewVisibilityBinding(view, MvxViewVisibilityBinding.Kind.Hidden));
            registry.RegisterCustomBindingFactory<View>("Visibility", view => new MvxViewVisibilityBinding(view, MvxViewVisibilityBinding.Kind.Visibility));
            registry.RegisterCustomBindingFactory<View>("Click", view => new MvxEventCommandTargetBinding(view, nameof(View.Click), canExecute => view.Enabled = canExecute));
        }
    }
}

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    public partial interface IMvxAndroidBindingContext : IMvxBindingContext
    {
        View BindingInflate(int resourceId, ViewGroup viewGroup);
        View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot);
    }

    /// <summary>
    /// Inflates layouts through the LayoutInflater hook, collects each view's MvxBind attribute and binds it to the
    /// DataContext. The inflater comes from the context unless LayoutInflaterProvider is set (fragments).
    /// </summary>
    public partial class MvxAndroidBindingContext : MvxBindingContext, IMvxAndroidBindingContext
    {
        public MvxAndroidBindingContext(Context context, object dataContext = null) : base(dataContext)
        {
            Context = context;
        }

        public Context Context { get; private set; }

        public Func<LayoutInflater> LayoutInflaterProvider { get; set; }

        /// <summary>Called for every inflated view with its attributes, before bindings are made (item templates etc.).</summary>
        public event Action<View, IAttributeSet> ViewCreated;

        public View BindingInflate(int resourceId, ViewGroup viewGroup) => BindingInflate(resourceId, viewGroup, viewGroup != null);

        public View BindingInflate(int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var inflater = LayoutInflaterProvider?.Invoke() ?? LayoutInflater.From(Context);
            var pending = new List<KeyValuePair<View, string>>();
            var root = inflater.Inflate(resourceId, viewGroup, attachToRoot, (view, attrs) =>
            {
                ViewCreated?.Invoke(view, attrs);
                var text = attrs.GetAttributeValue(MvxAndroidBindingResource.ResAutoNamespace, "MvxBind");
                if (!string.IsNullOrWhiteSpace(text)) pending.Add(new KeyValuePair<View, string>(view, text));
            });
            foreach (var pair in pending) this.AddBindings(pair.Key, pair.Value);
            return root;
        }
    }

    public static partial class MvxAndroidBindingContextHelpers
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup);

        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
            => ((IMvxAndroidBindingContext)owner.BindingContext).BindingInflate(resourceId, viewGroup, attachToRoot);
    }
}

namespace MvvmCross.Platforms.Android.Binding.Target
{
    public abstract partial class MvxAndroidTargetBinding : MvxConvertingTargetBinding
    {
        protected MvxAndroidTargetBinding(object target) : base(target) { }
    }

    /// <summary>Visible: true shows, false is Gone. Hidden: the reverse. Visibility: a ViewStates, an MvxVisibility or a bool.</summary>
    public partial class MvxViewVisibilityBinding : MvxAndroidTargetBinding
    {
        public enum Kind { Visible, Hidden, Visibility }

        private readonly Kind _kind;

        public MvxViewVisibilityBinding(View view, Kind kind) : base(view)
        {
            _kind = kind;
        }

        public override Type TargetValueType => _kind == Kind.Visibility ? typeof(object) : typeof(bool);

        protected override void SetValueImpl(object target, object value)
        {
            ((View)target).Visibility = value switch
            {
                ViewStates states => states,
                MvxVisibility.Visible => ViewStates.Visible,
                MvxVisibility.Hidden => ViewStates.Invisible,
                MvxVisibility.Collapsed => ViewStates.Gone,
                bool flag => flag == (_kind != Kind.Hidden) ? ViewStates.Visible : ViewStates.Gone,
                _ => value == null ? ViewStates.Gone : ViewStates.Visible
            };
        }
    }
}
