// Stand-in for View.SetBackgroundResource: the background becomes the drawable of that resource.
namespace Android.Views
{
    public partial class View
    {
        public void SetBackgroundResource(int resid) => Background = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, resid);
    }
}
