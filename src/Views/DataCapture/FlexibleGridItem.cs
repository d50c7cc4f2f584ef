namespace Zenvinex.Mobile.Fusion.Android.Views.DataCapture
{
    /// <summary>An item of a flexible grid; the focus plan screen names it in a using alias only.</summary>
    public class FlexibleGridItem
    {
    }
}
