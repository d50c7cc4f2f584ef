// Stand-in for the user's touches on composite widgets: `tab N` picks tab N of the tab layout on the top window, `date YYYY-MM-DD` sets the date picker on it, `time HH:MM` turns the time picker's spinners to that hour and shown minute, `menu TITLE` picks an item of the popup menu last shown (else of the open drawer), `page N` page N of the pager.
using Android.Views;
using Android.Widget;
using Google.Android.Material.Tabs;

namespace Android.Host
{
    public partial class AndroidHost
    {
        internal Widget.PopupMenu OpenPopup { get; set; }

        /// <summary>The widget commands of this file; null for any other verb.</summary>
        internal string WidgetCommand(string verb, string argument)
        {
            if (verb == "date")
            {
                var picker = TopWindowContent == null ? null : FindVisible<DatePicker>(TopWindowContent);
                if (picker == null)
                    return "error: no date picker on screen";
                if (!System.DateTime.TryParseExact(argument, "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out var date))
                    return "error: date YYYY-MM-DD";
                picker.UpdateDate(date.Year, date.Month - 1, date.Day);
                return "";
            }
            if (verb == "menu")
            {
                var popup = OpenPopup;
                OpenPopup = null;
                var drawer = popup == null && TopWindowContent != null ? FindVisible<Google.Android.Material.Navigation.NavigationView>(TopWindowContent) : null;
                return (popup != null ? popup.Pick(argument) : drawer != null && drawer.Pick(argument)) ? "" : "error: no menu item " + argument;
            }
            if (verb == "page")
            {
                var pager = TopWindowContent == null ? null : FindVisible<AndroidX.ViewPager.Widget.ViewPager>(TopWindowContent);
                if (pager?.Adapter == null || !int.TryParse(argument, out var page) || page < 0 || page >= pager.Adapter.Count)
                    return "error: no page " + argument;
                pager.CurrentItem = page;
                return "";
            }
            if (verb == "time")
            {
                var picker = TopWindowContent == null ? null : FindVisible<TimePicker>(TopWindowContent);
                if (picker == null)
                    return "error: no time picker on screen";
                var parts = argument.Split(':');
                return parts.Length == 2 && int.TryParse(parts[0], out var hour) && picker.Turn(hour, parts[1]) ? "" : "error: time HH:MM as the picker shows it";
            }
            if (verb != "tab")
                return null;
            var tabs = TopWindowContent == null ? null : FindVisible<TabLayout>(TopWindowContent);
            if (tabs == null)
                return "error: no tabs on screen";
            return int.TryParse(argument, out var position) && tabs.SelectTab(position) ? "" : "error: no tab " + argument;
        }

        // The topmost visible view of type T under view (children drawn later lie on top).
        private static T FindVisible<T>(View view) where T : class
        {
            if (view.Visibility != ViewStates.Visible)
                return null;
            if (view is T found)
                return found;
            if (view is ViewGroup group)
            {
                for (var i = group.ChildCount - 1; i >= 0; i--)
                {
                    var inChild = FindVisible<T>(group.GetChildAt(i));
                    if (inChild != null)
                        return inChild;
                }
            }
            return null;
        }
    }
}
