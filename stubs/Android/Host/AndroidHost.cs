// Stand-in for the Android system that runs the app: starts the Application and activities, keeps the back stack and dialogs, runs the UI thread queue and plays the user and the device through text commands.
using System;
using System.Collections.Generic;
using Stopwatch = System.Diagnostics.Stopwatch;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Host
{
    public partial class AndroidHost
    {
        private readonly Assembly _appAssembly;
        private readonly List<Activity> _backStack = new List<Activity>();
        private readonly List<string> _messages = new List<string>();
        private readonly List<(Activity Activity, string[] Permissions, int RequestCode)> _pendingPermissionRequests = new List<(Activity, string[], int)>();
        private readonly Queue<Action> _queue = new Queue<Action>();
        private readonly object _queueLock = new object();
        private readonly UiSynchronizationContext _uiContext;
        private int _uiThreadId;

        public AndroidHost(Assembly appAssembly, bool tablet, string dataDir)
        {
            _appAssembly = appAssembly;
            IsTablet = tablet;
            DataDir = Path.GetFullPath(dataDir ?? Path.Combine(Path.GetTempPath(), "android-host", appAssembly.GetName().Name));
            _uiContext = new UiSynchronizationContext(this);
            Resources = new Resources(new ResourceTable(appAssembly, tablet), DisplayMetrics.For(tablet));
            PackageName = (string)PackageManager.ReadManifest()?.Attribute("package") ?? appAssembly.GetName().Name.ToLowerInvariant();
        }

        public static AndroidHost Current { get; private set; }

        public bool IsTablet { get; }

        public string DataDir { get; }

        public Application Application { get; private set; }

        public Activity TopActivity => _backStack.LastOrDefault();

        // From the app's AndroidManifest.xml, else the app assembly's name.
        public string PackageName { get; }

        public Resources Resources { get; }

        public PackageManager PackageManager { get; } = new PackageManager();

        // Device answers the driver sets: null until `allow` or `deny`.
        public bool? PermissionAnswer { get; set; }

        public HashSet<string> InstalledPackages { get; } = new HashSet<string>();

        public bool IsInstalled(string packageName) => InstalledPackages.Contains(packageName);

        public string PhotoPath { get; set; }

        public (double Latitude, double Longitude)? Location { get; set; }

        public string ScannedText { get; set; }

        // Intents that named no activity class of the app (home screen, viewers, other apps).
        public List<Intent> StartedExternalIntents { get; } = new List<Intent>();

        // How long the app must stay quiet before a command counts as done, and the most a command may take.
        public TimeSpan QuietPeriod { get; set; } = TimeSpan.FromMilliseconds(60);

        public TimeSpan PendingOperationQuietPeriod { get; set; } = TimeSpan.FromMilliseconds(400);

        public TimeSpan CommandTimeout { get; set; } = TimeSpan.FromSeconds(60);

        internal bool IsUiThread => Environment.CurrentManagedThreadId == _uiThreadId;

        // Creates the Application (its OnCreate runs the MvvmCross setup), then starts the MainLauncher activity.
        public void Start()
        {
            Current = this;
            Directory.CreateDirectory(DataDir);
            // MyDocuments is $XDG_DOCUMENTS_DIR (else $HOME/Documents) on Linux: both point at the data folder.
            Environment.SetEnvironmentVariable("HOME", DataDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", DataDir);
            _ = HttpWatch.Instance;
            var previous = EnterUiThread();
            try
            {
                var applicationType = _appAssembly.GetTypes().First(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract);
                var withHandle = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(Runtime.JniHandleOwnership) });
                Application = (Application)(withHandle != null
                    ? withHandle.Invoke(new object[] { IntPtr.Zero, Runtime.JniHandleOwnership.DoNotTransfer })
                    : Activator.CreateInstance(applicationType));
                Application.OnCreate();
                var launcher = _appAssembly.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
                StartActivity(Application, new Intent(Application, launcher).SetAction(Intent.ActionMain));
                RunQueue();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Runs one command line, then the UI queue until the app is idle; returns what to print: the command's
        // answer (the screen for `screen`, "error: ..." when it could not be done), then the toasts shown and the
        // intents started outside the app meanwhile ("toast: ...", "intent: ...").
        public string Execute(string commandLine)
        {
            Current = this;
            var previous = EnterUiThread();
            try
            {
                RunPosted();
                var output = Command(commandLine.Trim());
                RunQueue();
                var lines = new List<string>();
                if (!string.IsNullOrEmpty(output))
                    lines.Add(output);
                lock (_messages)
                {
                    lines.AddRange(_messages);
                    _messages.Clear();
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        public void Post(Action action)
        {
            lock (_queueLock)
            {
                _queue.Enqueue(action);
                Monitor.PulseAll(_queueLock);
            }
        }

        // Drains the UI queue, then waits until no HTTP request, thread-pool work or post is pending for a quiet period.
        public void RunQueue()
        {
            var previous = EnterUiThread();
            try
            {
                var clock = Stopwatch.StartNew();
                var quietSince = clock.Elapsed;
                while (true)
                {
                    if (RunPosted())
                    {
                        quietSince = clock.Elapsed;
                        continue;
                    }
                    if (IsBackgroundWorkPending())
                        quietSince = clock.Elapsed;
                    var quietNeeded = _uiContext.Operations > 0 ? PendingOperationQuietPeriod : QuietPeriod;
                    if (clock.Elapsed - quietSince >= quietNeeded || clock.Elapsed >= CommandTimeout)
                        return;
                    lock (_queueLock)
                    {
                        if (_queue.Count == 0)
                            Monitor.Wait(_queueLock, 10);
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        // Runs what is posted now (work finished between commands lands here); false when nothing was.
        private bool RunPosted()
        {
            var ran = false;
            while (true)
            {
                Action next;
                lock (_queueLock)
                {
                    if (_queue.Count == 0)
                        return ran;
                    next = _queue.Dequeue();
                }
                next();
                ran = true;
            }
        }

        internal void RunOnUiThread(Action action)
        {
            if (IsUiThread)
                action();
            else
                Post(action);
        }

        internal void StartActivity(Context from, Intent intent)
        {
            var type = intent.Component?.Type;
            if (type == null || !typeof(Activity).IsAssignableFrom(type))
            {
                // Only an installed package, scheme, MIME type or category handles it; the home screen always resolves.
                if (!intent.Categories.Contains(Intent.CategoryHome) && PackageManager.ResolveActivity(intent) == null)
                    throw new ActivityNotFoundException("No activity found to handle " + intent.Action);
                StartedExternalIntents.Add(intent);
                AddMessage("intent: " + string.Join(" ", new object[] { intent.Action, intent.Data, intent.Type, intent.Component?.ClassName }.Concat(intent.Categories).Where(part => part != null)));
                return;
            }
            Post(() => Launch(type, intent));
        }

        internal void FinishActivity(Activity activity)
        {
            if (activity.IsFinishing)
                return;
            activity.IsFinishing = true;
            Post(() => Remove(activity));
        }

        internal void ShowDialog(Dialog dialog)
        {
            var owner = ContextWrapper.FindActivity(dialog.Context) ?? TopActivity;
            owner?.Dialogs.Add(dialog);
        }

        internal void DismissDialog(Dialog dialog)
        {
            foreach (var activity in _backStack)
                activity.Dialogs.Remove(dialog);
        }

        internal void ShowToast(Toast toast) => AddMessage("toast: " + toast.Text);

        /// <summary>
        /// One answer covers every permission, unlike Android, which grants or denies each
        /// permission on its own.
        /// </summary>
        internal Permission CheckPermission(string permission) => PermissionAnswer == true ? Permission.Granted : Permission.Denied;

        // Answered after the current command when the driver has already answered, else when it does (`allow` or `deny`).
        internal void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            if (PermissionAnswer == null && permissions.Length > 0)
                _pendingPermissionRequests.Add((activity, permissions, requestCode));
            else
                Post(() => AnswerPermissions(activity, permissions, requestCode));
        }

        private void AddMessage(string message)
        {
            lock (_messages)
                _messages.Add(message);
        }

        private SynchronizationContext EnterUiThread()
        {
            var previous = SynchronizationContext.Current;
            _uiThreadId = Environment.CurrentManagedThreadId;
            SynchronizationContext.SetSynchronizationContext(_uiContext);
            return previous;
        }

        // Pool threads that stay busy whatever the app does (a test runner's, say) are the floor: the fewest seen busy.
        private int _idleBusyWorkers = int.MaxValue;

        private bool IsBackgroundWorkPending()
        {
            ThreadPool.GetMaxThreads(out var maxWorkers, out _);
            ThreadPool.GetAvailableThreads(out var availableWorkers, out _);
            var busyWorkers = maxWorkers - availableWorkers - (Thread.CurrentThread.IsThreadPoolThread ? 1 : 0);
            _idleBusyWorkers = Math.Min(_idleBusyWorkers, busyWorkers);
            return HttpWatch.Instance.Busy || ThreadPool.PendingWorkItemCount > 0 || busyWorkers > _idleBusyWorkers;
        }

        private string Command(string commandLine)
        {
            var parts = commandLine.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts.Length > 0 ? parts[0] : "";
            var argument = commandLine.Length > verb.Length ? commandLine.Substring(verb.Length).Trim() : "";
            // The system's permission prompt covers the app until the user answers it.
            if (_pendingPermissionRequests.Count > 0 && verb is "tap" or "type" or "check" or "item" or "back")
                return "error: a permission request is on screen (allow or deny)";
            switch (verb)
            {
                case "screen":
                    return ScreenPrinter.Print(this);
                case "tap":
                    // A button made in code has no id: it is tapped by its text.
                    var button = Resources.Table.IdOf("Id", argument) == 0 && TopWindowContent != null ? FindButton(TopWindowContent, argument) : null;
                    if (button != null)
                        button.PerformClick();
                    return button != null ? "" : WithView(argument, view => view.PerformClick());
                case "type":
                    return WithView(parts.Length > 1 ? parts[1] : "", view => ((TextView)view).Text = parts.Length > 2 ? parts[2] : "", typeof(EditText));
                case "check":
                    return WithView(argument, view => view.PerformClick(), typeof(CompoundButton));
                case "item":
                    return ClickItem(parts.Length > 1 ? parts[1] : "", parts.Length > 2 ? parts[2] : "");
                case "back":
                    return Back();
                case "allow":
                case "deny":
                    PermissionAnswer = verb == "allow";
                    foreach (var request in _pendingPermissionRequests)
                        Post(() => AnswerPermissions(request.Activity, request.Permissions, request.RequestCode));
                    _pendingPermissionRequests.Clear();
                    return "";
                case "photo":
                    PhotoPath = argument;
                    return "";
                case "scan":
                    ScannedText = argument;
                    return "";
                case "location":
                    var numbers = argument.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (numbers.Length != 2 || !double.TryParse(numbers[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude)
                        || !double.TryParse(numbers[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude))
                        return "error: location LAT LON";
                    Location = (latitude, longitude);
                    return "";
                case "":
                    return "";
                default:
                    return DeviceCommand(verb, argument) ?? WidgetCommand(verb, argument) ?? "error: unknown command " + verb;
            }
        }

        private string WithView(string idName, Action<View> act, Type expected = null)
        {
            var view = FindVisibleView(idName, out var error);
            if (view == null)
                return error;
            if (expected != null && !expected.IsInstanceOfType(view))
                return "error: " + idName + " is a " + view.GetType().Name + ", not a " + expected.Name;
            if (!view.Enabled || !view.Clickable)
                return "error: " + idName + " is disabled";
            act(view);
            return "";
        }

        private string ClickItem(string idName, string position)
        {
            var view = FindVisibleView(idName, out var error);
            if (view == null)
                return error;
            if (view is not AdapterView list)
                return "error: " + idName + " is not a list";
            if (!int.TryParse(position, out var row) || row < 0 || row >= list.ChildCount)
                return "error: " + idName + " has no row " + position;
            // The row number is also passed as the item id, whereas Android passes the adapter's
            // GetItemId for that row.
            list.PerformItemClick(list.GetChildAt(row), row, row);
            return "";
        }

        private string Back()
        {
            var dialog = TopActivity?.Dialogs.LastOrDefault();
            if (dialog != null)
            {
                if (dialog.Cancelable)
                    dialog.Cancel();
            }
            else
            {
                TopActivity?.OnBackPressed();
            }
            return "";
        }

        // The top window: the last dialog shown over the top activity, else the activity itself.
        internal ViewGroup TopWindowContent => TopActivity == null ? null : (TopActivity.Dialogs.LastOrDefault()?.Window ?? TopActivity.Window).Content;

        internal IEnumerable<string> PendingPermissions => _pendingPermissionRequests.SelectMany(r => r.Permissions).Distinct();

        // `ID:N` names the Nth visible view with that id, counted from 0.
        private View FindVisibleView(string idName, out string error)
        {
            error = null;
            var skip = 0;
            var colon = idName.LastIndexOf(':');
            if (colon > 0 && int.TryParse(idName.Substring(colon + 1), out skip))
                idName = idName.Substring(0, colon);
            var id = Resources.Table.IdOf("Id", idName);
            if (id == 0)
            {
                error = "error: unknown id " + idName;
                return null;
            }
            var content = TopWindowContent;
            var view = content == null ? null : FindVisible(content, id, ref skip);
            if (view == null)
                error = content?.FindViewById(id) != null ? "error: " + idName + " is not visible" : "error: no view " + idName + " on screen";
            return view;
        }

        private static Button FindButton(View view, string text)
        {
            if (view.Visibility != ViewStates.Visible)
                return null;
            if (view is Button button && button.Text == text)
                return button;
            for (var i = 0; view is ViewGroup group && i < group.ChildCount; i++)
            {
                var found = FindButton(group.GetChildAt(i), text);
                if (found != null)
                    return found;
            }
            return null;
        }

        private static View FindVisible(View view, int id, ref int skip)
        {
            if (view.Visibility != ViewStates.Visible)
                return null;
            if (view.Id == id && skip-- == 0)
                return view;
            if (view is ViewGroup group)
            {
                for (var i = 0; i < group.ChildCount; i++)
                {
                    var found = FindVisible(group.GetChildAt(i), id, ref skip);
                    if (found != null)
                        return found;
                }
            }
            return null;
        }

        private void Launch(Type type, Intent intent)
        {
            var previous = TopActivity;
            previous?.PerformPause();

            var next = (Activity)Activator.CreateInstance(type);
            _backStack.Add(next);
            next.PerformCreate(Application, intent);
            if (!next.IsFinishing)
            {
                next.PerformStart();
                next.PerformResume();
            }

            if (previous != null && !previous.IsFinishing)
            {
                previous.PerformStop();
                if (previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    FinishActivity(previous);
            }
        }

        private void Remove(Activity activity)
        {
            var wasTop = activity == TopActivity;
            activity.PerformPause();
            _backStack.Remove(activity);
            if (wasTop && TopActivity != null)
            {
                TopActivity.PerformStart();
                TopActivity.PerformResume();
            }
            activity.PerformDestroy();
        }

        private void AnswerPermissions(Activity activity, string[] permissions, int requestCode)
        {
            var results = permissions.Select(CheckPermission).ToArray();
            activity.OnRequestPermissionsResult(requestCode, permissions, results);
        }
    }
}
