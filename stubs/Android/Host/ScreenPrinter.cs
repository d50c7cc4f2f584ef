// Stand-in for the device screen: prints the top window's visible views as text, one a line.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    /// <summary>
    /// Walks the top window's views depth-first from Print through PrintView, indenting two spaces
    /// per printed ancestor, so unnamed layout containers add no indent level. A list view prints
    /// its rows through Texts and stops there; a navigation drawer prints its menu items and then
    /// its children. Unlike a real screen, nothing is drawn: a picture is shown only as its source
    /// file and size.
    /// </summary>
    internal static class ScreenPrinter
    {
        // A header (the activity, or the dialog over it), then per view: id name (or "-"), type, text and state.
        // Layout containers without an id are not printed; their children are. List rows print as "#N: texts".
        // Line breaks inside a text are written as \n, so each view stays on one line.
        public static string Print(AndroidHost host)
        {
            var activity = host.TopActivity;
            if (activity == null)
                return "(no activity)";
            var lines = new List<string>();
            var dialog = activity.Dialogs.LastOrDefault();
            lines.Add(dialog == null ? activity.GetType().Name : dialog.GetType().Name + " over " + activity.GetType().Name);
            if (host.PendingPermissions.Any())
                lines.Add("permission request: " + string.Join(", ", host.PendingPermissions));
            var content = host.TopWindowContent;
            for (var i = 0; i < content.ChildCount; i++)
                PrintView(host, content.GetChildAt(i), 0, lines);
            return string.Join(System.Environment.NewLine, lines);
        }

        private static void PrintView(AndroidHost host, View view, int depth, List<string> lines)
        {
            if (view.Visibility != ViewStates.Visible)
                return;
            var idName = host.Resources.Table.NameOf("Id", view.Id);
            var group = view as ViewGroup;
            var printed = group == null || idName != null || view is AdapterView;
            if (printed)
                lines.Add(new string(' ', depth * 2) + (idName ?? "-") + " " + TypeName(view) + Describe(view));
            if (view is AdapterView list)
            {
                for (var row = 0; row < list.ChildCount; row++)
                    lines.Add(new string(' ', depth * 2 + 2) + "#" + row + ": " + string.Join(" | ", Texts(list.GetChildAt(row))));
                return;
            }
            if (view is Google.Android.Material.Navigation.NavigationView navigation)
            {
                var items = ((Menu)navigation.Menu).Items;
                for (var row = 0; row < items.Count; row++)
                    lines.Add(new string(' ', depth * 2 + 2) + "#" + row + ": " + items[row].TitleFormatted);
            }
            if (group == null)
                return;
            for (var i = 0; i < group.ChildCount; i++)
                PrintView(host, group.GetChildAt(i), printed ? depth + 1 : depth, lines);
        }

        private static string Describe(View view)
        {
            var text = new StringBuilder();
            if (view is CompoundButton compound)
                text.Append(compound.Checked ? " [x]" : " [ ]");
            if (view is CheckedTextView checkedText)
                text.Append(checkedText.Checked ? " [x]" : " [ ]");
            if (view is TextView textView)
            {
                text.Append(" \"").Append(OneLine(textView.Text)).Append('"');
                if (textView.Text.Length == 0 && !string.IsNullOrEmpty(textView.Hint))
                    text.Append(" hint \"").Append(OneLine(textView.Hint)).Append('"');
            }
            if (view is ImageView { ImageBitmap: { } bitmap })
                text.Append(' ').Append(Picture(bitmap));
            if (view is ProgressBar progress)
                text.Append(" progress ").Append(progress.Progress);
            if (!view.Enabled)
                text.Append(" disabled");
            return text.ToString();
        }

        // The texts of the visible text views in a list row.
        private static IEnumerable<string> Texts(View view)
        {
            if (view.Visibility != ViewStates.Visible)
                yield break;
            if (view is TextView textView && textView.Text.Length > 0)
                yield return OneLine(textView.Text);
            if (view is ImageView { ImageBitmap: { } bitmap })
                yield return Picture(bitmap);
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    foreach (var text in Texts(group.GetChildAt(i)))
                        yield return text;
                }
            }
        }

        private static string Picture(Android.Graphics.Bitmap bitmap) => "picture " + bitmap.SourceFile + " " + bitmap.Width + "x" + bitmap.Height;

        private static string OneLine(string text) => text.Replace("\r", "").Replace("\n", "\\n");

        private static string TypeName(View view)
        {
            var name = view.GetType().Name;
            var tick = name.IndexOf('`');
            return tick < 0 ? name : name.Substring(0, tick);
        }
    }
}
