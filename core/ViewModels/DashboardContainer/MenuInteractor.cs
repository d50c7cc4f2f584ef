namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>A drawer choice for the dashboard view: the menu entry to show, or null to only close the drawer.</summary>
    public class MenuInteractor
    {
        public int? MenuId { get; set; }
    }

    /// <summary>Asks the dashboard view to rebuild its pages from the active menu entry.</summary>
    public class DashboardUpdateInteractor
    {
    }
}
