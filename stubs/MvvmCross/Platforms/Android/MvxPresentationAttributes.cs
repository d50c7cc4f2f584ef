// Stand-in for MvvmCross's Android presentation attributes: they name the view model a view shows (and, for fragments, the host's).
using System;

namespace MvvmCross.Platforms.Android.Presenters.Attributes
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public abstract partial class MvxBasePresentationAttribute : Attribute
    {
        public Type ViewModelType { get; set; }
    }

    public partial class MvxActivityPresentationAttribute : MvxBasePresentationAttribute
    {
    }

    /// <summary>One constructor: the positional Type is the host activity's view model (MvvmCross 8's two overloads are ambiguous for `typeof(X)` alone).</summary>
    public partial class MvxFragmentPresentationAttribute : MvxBasePresentationAttribute
    {
        public MvxFragmentPresentationAttribute(Type activityHostViewModelType = null)
        {
            ActivityHostViewModelType = activityHostViewModelType;
        }

        public Type ActivityHostViewModelType { get; set; }
    }
}
