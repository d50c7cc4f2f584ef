// Stand-in for the user's touches on composite widgets: `tab N` picks tab N of the tab layout on the top window.
using Android.Views;
using Google.Android.Material.Tabs;

namespace Android.Host
{
    public partial class AndroidHost
    {
        /// <summary>The widget commands of this file; null for any other verb.</summary>
        internal string WidgetCommand(string verb, string argument)
        {
            if (verb != "tab")
                return null;
            var tabs = TopWindowContent == null ? null : FindTabLayout(TopWindowContent);
            if (tabs == null)
                return "error: no tabs on screen";
            return int.TryParse(argument, out var position) && tabs.SelectTab(position) ? "" : "error: no tab " + argument;
        }

        private static TabLayout FindTabLayout(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                return null;
            if (view is TabLayout tabs)
                return tabs;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var found = FindTabLayout(group.GetChildAt(i));
                    if (found != null)
                        return found;
                }
            }
            return null;
        }
    }
}
