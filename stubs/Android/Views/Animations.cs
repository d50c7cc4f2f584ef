// Stand-in for Android's Android.Views.Animations namespace: views import it; nothing in it is used yet.
namespace Android.Views.Animations
{
    internal static partial class AnimationsNamespace
    {
    }
}
