/*
 * Holds two string labels, one for navigation and one for a successful upgrade.
 */
namespace Zenvinex.Mobile.Fusion.Android.Utilities
{
    public class DiagnosticConstants
    {
        public const string NAVIGATION_ACTION = "Navigation";
        public const string UPGRADE_SUCCESS_ACTION = "Upgrade success to version";
    }
}
