// Stand-in for Material's Google.Android.Material.Button.MaterialButton: a button.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Google.Android.Material.Button
{
    public partial class MaterialButton : global::Android.Widget.Button
    {
        public MaterialButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}
