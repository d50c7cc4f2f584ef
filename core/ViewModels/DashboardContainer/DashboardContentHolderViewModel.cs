using MvvmCross.ViewModels;

namespace Zenvinex.Mobile.Fusion.Core.ViewModels.DashboardContainer
{
    /// <summary>The dashboard, shown after sign-in once a data set is synced.</summary>
    public class DashboardContentHolderViewModel : MvxViewModel
    {
    }
}
