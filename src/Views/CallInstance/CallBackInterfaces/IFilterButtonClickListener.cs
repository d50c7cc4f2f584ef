namespace Zenvinex.Mobile.Fusion.Android.Views.CallInstance.CallBackInterfaces
{
    /// <summary>Told by a grid's list when its filter or reset button is tapped.</summary>
    public interface IFilterButtonClickListener
    {
        void OnFilterButtonClicked();
        void OnResetFilterButtonClicked();
    }
}
