// Part of the Android stand-in: the device (boot, back stack, windows, screen and touch verbs for the Launcher and tests).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.SignIn;
using Android.Runtime;
using Android.Support.V7.View.Menu;
using Android.Views;
using Android.Widget;
using SupportFragment = Android.Support.V4.App.Fragment;

namespace Android.StandIn
{
    public partial class Device
    {
        static readonly TimeSpan IdleWait = TimeSpan.FromSeconds(5);

        readonly List<Activity> stack = new List<Activity>();
        readonly List<Dialog> dialogs = new List<Dialog>();
        readonly List<Action> pending = new List<Action>();
        readonly List<Exception> crashes = new List<Exception>();
        readonly List<string> toasts = new List<string>(), newToasts = new List<string>();
        readonly List<Intent> opened = new List<Intent>();
        readonly List<string> newOpened = new List<string>();
        readonly Dictionary<Activity, List<Action>> results = new Dictionary<Activity, List<Action>>();
        bool settleQueued, started;
        Assembly appAssembly;
        static bool keepPreferences;

        Device() { }

        public static Device Current { get; private set; }

        internal static string DataDirectory => Path.Combine(Path.GetTempPath(), "android-standin-" + Environment.ProcessId);

        public UiThread Ui { get; private set; }
        public bool Online { get; set; } = true;
        public string GoogleAccount { get; set; }
        /// <summary>Permissions the user denied for good ("don't ask again"): checks answer Denied and requests are answered Denied at once.</summary>
        public ISet<string> DeniedPermissions { get; } = new HashSet<string>();
        public bool HasExited => Current != this || started && Ui.Invoke(() => stack.Count == 0 && pending.Count == 0);
        public Activity TopActivity => Ui.Invoke(() => stack.LastOrDefault());
        public IReadOnlyList<string> Toasts { get { lock (toasts) return toasts.ToList(); } }
        public IReadOnlyList<Exception> Crashes { get { lock (crashes) return crashes.ToList(); } }
        internal StandInPopup Popup { get; set; }

        public static void ReportCrash(Exception e)
        {
            Console.Error.WriteLine("CRASH on the UI thread: " + e);
            var d = Current;
            if (d != null) lock (d.crashes) d.crashes.Add(e);
        }

        /// <summary>Boots the app: the UI thread, resources, the [Application] class, then the MainLauncher activity.</summary>
        public static Device Start(Assembly app, Action<Device> before = null)
        {
            Current?.Stop();
            var d = new Device();
            Current = d;
            d.appAssembly = app;
            before?.Invoke(d);
            d.Ui = new UiThread();
            d.Ui.Invoke(() =>
            {
                Application.SynchronizationContext = d.Ui;
                ViewTree.OnScreen = root => root != null && (root == d.stack.LastOrDefault()?.StandInContent || d.IsDialogRoot(root));
                ResourceTable.Load(app);
                var types = app.GetTypes();
                var appType = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
                var application = appType != null
                    ? (Application)Activator.CreateInstance(appType, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
                    : new Application();
                Application.Context = application;
                application.OnCreate();
                var main = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                    ?? throw new InvalidOperationException("no [Activity(MainLauncher = true)] in " + app.GetName().Name);
                d.started = true;
                d.StartActivity(new Intent(application, main).AddFlags(ActivityFlags.NewTask), null, -1, null);
            });
            d.Settle();
            return d;
        }

        /// <summary>Ends the device: stops the UI thread and clears the process-wide state.</summary>
        public void Stop()
        {
            if (Current != this) return;
            Ui.Stop();
            Current = null;
            ViewTree.OnScreen = null;
            Application.Context = null;
            Application.SynchronizationContext = null;
            if (!keepPreferences) SharedPreferences.ClearAll();
            Android.Content.Res.Resources.Reset();
            Android.Appwidget.AppWidgetManager.GetInstance(null).Clear();
            // Only these caches, the preferences, the resources and the widget views are reset;
            // other static state of the app survives into the next Start, which a real process
            // kill would wipe.
            var cache = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType("MemoryCache.Cache")).FirstOrDefault(t => t != null);
            foreach (var f in cache?.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public) ?? new FieldInfo[0])
                (f.GetValue(null) as System.Collections.IDictionary)?.Clear();
        }

        /// <summary>The app's process is killed and the app started again from its icon: Stop, then Start,
        /// but the preferences (on a device's disk) and the device's network and Google settings stay.</summary>
        public Device Restart()
        {
            var (online, google) = (Online, GoogleAccount);
            keepPreferences = true;
            try { return Start(appAssembly, d => { d.Online = online; d.GoogleAccount = google; }); }
            finally { keepPreferences = false; }
        }

        /// <summary>Runs the action on the UI thread: now if already there, else queued.</summary>
        public void Run(Action action)
        {
            if (Ui.IsCurrent) action(); else Ui.Enqueue(action);
        }

        public bool WaitIdle() => Ui.WaitIdle(IdleWait);

        // ---- activities ----

        internal void StartActivity(Intent intent, Activity caller, int requestCode, SupportFragment fragment)
        {
            var type = intent.Component?.Type;
            if (type == null)
            {
                // No sign-in screen is shown: success depends only on GoogleAccount, and the
                // result reaches the requesting fragment, else the caller, on a later UI turn.
                if (intent.Action == GoogleSignInResult.SignInAction && requestCode >= 0)
                {
                    var account = GoogleAccount;
                    Ui.Enqueue(() =>
                    {
                        var result = new GoogleSignInResult(account);
                        var data = new Intent { StandInPayload = result };
                        var code = result.IsSuccess ? Result.Ok : Result.Canceled;
                        if (fragment != null) fragment.OnActivityResult(requestCode, (int)code, data);
                        else caller?.StandInResult(requestCode, code, data);
                    });
                    return;
                }
                // Any other intent without a component class is only recorded for the screen text;
                // Android would resolve it through intent filters, possibly to another app, or
                // throw ActivityNotFoundException.
                Record(intent);
                return;
            }
            Run(() =>
            {
                pending.Add(() => DoStart(type, intent, requestCode >= 0 ? caller : null, requestCode, fragment));
                QueueSettle();
            });
        }

        internal void Finish(Activity a) => Run(() =>
        {
            if (a.IsFinishing || a.StandInDestroyed) return;
            a.IsFinishing = true;
            pending.Add(() => { if (stack.Contains(a)) Destroy(a); });
            QueueSettle();
        });

        void QueueSettle()
        {
            if (settleQueued) return;
            settleQueued = true;
            Ui.Enqueue(() =>
            {
                settleQueued = false;
                while (pending.Count > 0)
                {
                    var op = pending[0];
                    pending.RemoveAt(0);
                    try { op(); } catch (Exception e) { ReportCrash(e); }
                }
                try { ResumeTop(); } catch (Exception e) { ReportCrash(e); }
            });
        }

        static bool NoHistory(Activity a) => a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true;

        void DoStart(Type type, Intent intent, Activity caller, int requestCode, SupportFragment fragment)
        {
            var flags = intent.Flags;
            var toFinish = new List<Activity>();
            // Only ClearTask with NewTask and ClearTop are honoured; launch modes and flags such
            // as SingleTop are ignored, so each start creates a new instance.
            if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask)) toFinish.AddRange(stack);
            else if (flags.HasFlag(ActivityFlags.ClearTop))
            {
                var i = stack.FindLastIndex(x => x.GetType() == type);
                if (i >= 0) toFinish.AddRange(stack.Skip(i));
            }
            var prev = stack.LastOrDefault();
            if (prev != null && NoHistory(prev) && !toFinish.Contains(prev)) toFinish.Add(prev);
            if (prev != null) Pause(prev);

            var a = (Activity)Activator.CreateInstance(type);
            a.Intent = intent;
            a.StandInResultTo = caller;
            a.StandInRequestCode = requestCode;
            a.StandInResultFragment = fragment;
            stack.Add(a);
            a.StandInCreated = a.StandInCreating = true;
            // The saved state is always null: activities here are never recreated after rotation
            // or process death, so no saved instance state is ever restored.
            try { a.StandInCreate(null); } finally { a.StandInCreating = false; }
            Dispatch(a);
            a.StandInStarted = true;
            a.StandInStart();
            Dispatch(a);
            a.StandInResumed = true;
            a.StandInResume();
            Dispatch(a);
            CreateOptionsMenu(a);
            if (prev != null) Stop(prev);
            foreach (var f in toFinish) { f.IsFinishing = true; Destroy(f); }
        }

        static void Dispatch(Activity a) => (a as Android.Support.V4.App.FragmentActivity)?.StandInFragments?.DispatchState();

        void Pause(Activity a)
        {
            if (!a.StandInResumed) return;
            a.StandInResumed = false;
            Dispatch(a);
            a.StandInPause();
        }

        void Stop(Activity a)
        {
            if (!a.StandInStarted) return;
            a.StandInStarted = false;
            Dispatch(a);
            a.StandInStop();
        }

        void Destroy(Activity a)
        {
            Pause(a);
            Stop(a);
            stack.Remove(a);
            a.StandInDestroyed = true;
            Dispatch(a);
            a.StandInDestroy();
            lock (dialogs) dialogs.RemoveAll(d => d.Context == a);
            if (Popup != null && stack.Count == 0) Popup = null;
            var to = a.StandInResultTo;
            if (to != null && !to.StandInDestroyed)
            {
                int req = a.StandInRequestCode; var code = a.StandInResultCode; var data = a.StandInResultData; var frag = a.StandInResultFragment;
                if (!results.TryGetValue(to, out var list)) results[to] = list = new List<Action>();
                list.Add(() => { if (frag != null) frag.OnActivityResult(req, (int)code, data); else to.StandInResult(req, code, data); });
            }
        }

        void ResumeTop()
        {
            var top = stack.LastOrDefault();
            if (top == null || top.StandInResumed) return;
            if (!top.StandInStarted)
            {
                top.StandInRestart();
                top.StandInStarted = true;
                top.StandInStart();
                Dispatch(top);
            }
            if (results.TryGetValue(top, out var list)) { results.Remove(top); foreach (var r in list) r(); }
            top.StandInResumed = true;
            top.StandInResume();
            Dispatch(top);
        }

        internal void CreateOptionsMenu(Activity a)
        {
            var menu = new MenuBuilder(a);
            var show = a.OnCreateOptionsMenu(menu);
            var fm = (a as Android.Support.V4.App.FragmentActivity)?.StandInFragments;
            if (fm != null)
                foreach (var f in fm.Fragments.Where(f => f.HasOptionsMenu && f.MenuVisible && f.IsAdded)) f.OnCreateOptionsMenu(menu, a.MenuInflater);
            a.OnPrepareOptionsMenu(menu);
            a.StandInOptionsMenu = show ? menu : null;
        }

        // ---- windows: dialogs, toasts, recorded intents ----

        internal void ShowDialog(Dialog d) { lock (dialogs) { dialogs.Remove(d); dialogs.Add(d); } }

        internal void HideDialog(Dialog d) { lock (dialogs) dialogs.Remove(d); }

        bool IsDialogRoot(View root) { lock (dialogs) return dialogs.Any(x => x.StandInView == root); }

        Dialog TopDialog { get { lock (dialogs) return dialogs.LastOrDefault(); } }

        internal void AddToast(string text)
        {
            lock (toasts) { toasts.Add(text); newToasts.Add(text); }
        }

        internal void Record(Intent intent)
        {
            lock (opened) { opened.Add(intent); newOpened.Add("opened " + intent); }
        }

        // ---- screen ----

        /// <summary>Text of the top window: title, menu, dialog, popup, new toasts and intents, then the visible views.</summary>
        public string Screen() => Render(true);

        string Render(bool consume) => Current != this ? "(device stopped)" : Ui.Invoke(() =>
        {
            var sb = new StringBuilder();
            var a = stack.LastOrDefault();
            if (a == null) sb.AppendLine(started && pending.Count == 0 ? "(app exited)" : "(no activity)");
            else
            {
                var bar = (a as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar;
                var title = bar != null && bar.StandInTitleSet && bar.Title != null ? bar.Title : a.Title;
                sb.AppendLine("== " + title + " [" + a.GetType().Name + "]" + (bar != null && bar.StandInHomeAsUp ? " (up)" : "") + " ==" + (a.Theme.ResourceId != 0 ? " theme " + ResourceTable.NameOf(a.Theme.ResourceId) : ""));
                var menu = a.StandInOptionsMenu as MenuBuilder;
                if (menu != null && menu.HasVisibleItems) sb.AppendLine("menu: " + menu.Describe());
            }
            var d = TopDialog;
            if (d != null)
            {
                sb.AppendLine("[dialog] " + d.StandInTitle);
                if (!string.IsNullOrEmpty(d.StandInMessage)) sb.AppendLine("  " + d.StandInMessage);
                if (d.StandInView != null) ViewTree.Describe(d.StandInView, sb, 2);
                if (d.StandInItems != null) for (int i = 0; i < d.StandInItems.Length; i++) sb.AppendLine("  (" + i + ") " + d.StandInItems[i]);
                var buttons = d.StandInButtons.OrderBy(b => b.Which == DialogButtonType.Negative ? 0 : b.Which == DialogButtonType.Neutral ? 1 : 2).Select(b => "[" + b.Label + "]");
                if (d.StandInButtons.Count > 0) sb.AppendLine("  buttons: " + string.Join(" ", buttons));
                sb.AppendLine("[/dialog]");
            }
            if (Popup != null) sb.AppendLine("[popup] " + Popup.Menu.Describe());
            lock (toasts) { foreach (var t in newToasts) sb.AppendLine("[toast] " + t); if (consume) newToasts.Clear(); }
            lock (opened) { foreach (var o in newOpened) sb.AppendLine("[" + o + "]"); if (consume) newOpened.Clear(); }
            if (a?.StandInContent != null) ViewTree.Describe(a.StandInContent, sb, 0);
            return sb.ToString();
        });

        // ---- verbs ----

        void Do(Action action)
        {
            try { Ui.Invoke(action); }
            catch (AggregateException e) when (e.InnerExceptions.Count == 1) { throw e.InnerException; }
            Settle();
        }

        void Settle()
        {
            Ui.WaitIdle(IdleWait);
            Ui.Invoke(() => { var root = TopRoot(); if (root != null) ViewTree.RaisePreDraw(root); });
            Ui.WaitIdle(IdleWait);
        }

        View TopRoot()
        {
            var d = TopDialog;
            if (d != null) return d.StandInView;
            return stack.LastOrDefault()?.StandInContent;
        }

        View FindView(string id, int n)
        {
            var intId = ResourceTable.IdOf("id", id);
            if (intId == 0) throw new InvalidOperationException("unknown id: " + id);
            var d = TopDialog;
            var root = d != null ? d.StandInView : stack.LastOrDefault()?.StandInContent;
            if (root == null) throw new InvalidOperationException(d != null ? "a dialog without views is on top: " + d.StandInTitle : "nothing on the screen");
            var found = ViewTree.Visible(root).Where(v => v.Id == intId).ToList();
            if (n < 0 || n >= found.Count) throw new InvalidOperationException("no visible view " + id + (n > 0 ? " #" + n : "") + " on the screen");
            var view = found[n];
            var top = stack.LastOrDefault();
            if (top != null && d == null) top.StandInFocus = view;
            return view;
        }

        public void Tap(string id, int n = 0) => Do(() => ViewTree.Tap(FindView(id, n)));
        public void Type(string id, string text) => Do(() => ViewTree.Type(FindView(id, 0), text));
        public void Enter(string id) => Do(() => ViewTree.Enter(FindView(id, 0), Android.Views.InputMethods.ImeAction.ImeNull));
        public void Select(string id, int position) => Do(() => ViewTree.Select(FindView(id, 0), position));
        public void Item(string id, int position) => Do(() => ViewTree.Item(FindView(id, 0), position));
        public void LongItem(string id, int position) => Do(() => ViewTree.LongItem(FindView(id, 0), position));
        public void Scroll(string id, int rows) => Do(() => ViewTree.Scroll(FindView(id, 0), rows));
        public void Drag(string id, int from, int to)
        {
            View view = null;
            Do(() => view = FindView(id, 0));
            foreach (var step in ViewTree.Drag(view, from, to)) Do(step);
        }
        public void DoubleTap(string id) => Do(() => ViewTree.DoubleTap(FindView(id, 0)));
        /// <summary>A touch (down, up) at x,y on the top window's content view, e.g. a dialog's drawn view.</summary>
        public void Touch(float x, float y) => Do(() => ViewTree.Touch(TopRoot() ?? throw new InvalidOperationException("nothing on the screen"), x, y));
        public void Refresh(string id) => Do(() => ViewTree.Refresh(FindView(id, 0)));
        public void Link(string id, int n) => Do(() => ViewTree.Link(FindView(id, 0), n));

        /// <summary>Taps a dialog button (or list item) of the top dialog by its label.</summary>
        public void Button(string label) => Do(() =>
        {
            var d = TopDialog ?? throw new InvalidOperationException("no dialog on the screen");
            var b = d.StandInButtons.FirstOrDefault(x => string.Equals(x.Label, label, StringComparison.OrdinalIgnoreCase));
            if (b.Label != null) { d.StandInPress(b.Which, -1); return; }
            var i = Array.FindIndex(d.StandInItems ?? new string[0], x => string.Equals(x, label, StringComparison.OrdinalIgnoreCase));
            if (i < 0) throw new InvalidOperationException("no button " + label + " in the dialog");
            d.StandInPress(0, i);
        });

        /// <summary>Chooses a popup menu item, else an options menu item, by id name or title.</summary>
        public void Menu(string id) => Do(() =>
        {
            var popup = Popup;
            if (popup != null)
            {
                var p = popup.Menu.Find(id) ?? throw new InvalidOperationException("no item " + id + " in the popup menu");
                Popup = null;
                popup.OnChosen(p);
                return;
            }
            var a = stack.LastOrDefault() ?? throw new InvalidOperationException("no activity");
            var item = (a.StandInOptionsMenu as MenuBuilder)?.Find(id) ?? throw new InvalidOperationException("no item " + id + " in the options menu");
            SelectOption(a, item);
        });

        public void Up() => Do(() =>
        {
            var a = stack.LastOrDefault() ?? throw new InvalidOperationException("no activity");
            SelectOption(a, new MenuItemImpl(0, Android.Resource.Id.Home, 0, "Up"));
        });

        static void SelectOption(Activity a, IMenuItem item)
        {
            if (a.OnOptionsItemSelected(item)) return;
            var fm = (a as Android.Support.V4.App.FragmentActivity)?.StandInFragments;
            if (fm != null) foreach (var f in fm.Fragments.Where(f => f.HasOptionsMenu && f.MenuVisible && f.IsAdded)) if (f.OnOptionsItemSelected(item)) return;
        }

        public void Back() => Do(() =>
        {
            if (Popup != null) { Popup = null; return; }
            var d = TopDialog;
            if (d != null) { if (d.Cancelable) d.Cancel(); return; }
            stack.LastOrDefault()?.OnBackPressed();
        });

        /// <summary>The Home key, then back to the app at once: the top activity is paused and stopped, then restarted, started and resumed.</summary>
        public void Home() => Do(() =>
        {
            var a = stack.LastOrDefault() ?? throw new InvalidOperationException("no activity");
            Pause(a);
            Stop(a);
            ResumeTop();
        });

        /// <summary>Taps the tab titled label of the visible TabLayout.</summary>
        public void Tab(string label) => Do(() =>
        {
            var root = TopRoot() ?? throw new InvalidOperationException("nothing on the screen");
            foreach (var tl in ViewTree.Visible(root).OfType<Android.Support.Design.Widget.TabLayout>())
                for (int i = 0; i < tl.TabCount; i++)
                    if (string.Equals(tl.GetTabAt(i)?.Text, label, StringComparison.OrdinalIgnoreCase)) { ViewTree.Select(tl, i); return; }
            throw new InvalidOperationException("no tab " + label + " on the screen");
        });

        // ---- the home-screen widget ----

        readonly List<Android.Widget.RemoteViews> widgetRows = new List<Android.Widget.RemoteViews>();
        PendingIntent widgetTemplate;

        /// <summary>The app's widget: sends APPWIDGET_UPDATE to its provider, binds the service its RemoteViews names and shows the rows.</summary>
        public string Widget()
        {
            // A provider is found by its APPWIDGET_UPDATE intent filter alone; Android also
            // requires the receiver's appwidget-provider metadata.
            var provider = appAssembly.GetTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains(Android.Appwidget.AppWidgetManager.ActionAppwidgetUpdate)));
            if (provider == null) return "(no widget)";
            Android.Widget.RemoteViews views = null;
            RemoteViewsService.IRemoteViewsFactory factory = null;
            int listId = 0;
            Ui.Invoke(() =>
            {
                ((BroadcastReceiver)Activator.CreateInstance(provider)).OnReceive(Application.Context, new Intent(Android.Appwidget.AppWidgetManager.ActionAppwidgetUpdate));
                var manager = Android.Appwidget.AppWidgetManager.GetInstance(null);
                // Only widget 1 is read, the id AppWidgetProvider's OnReceive uses when no ids are
                // sent, as with the intent above; Android always sends the ids.
                lock (manager.Views) manager.Views.TryGetValue(1, out views);
                if (views == null || views.Adapters.Count == 0) return;
                var bind = views.Adapters.First();
                listId = bind.Key;
                // The service is created and asked for its factory directly, without Android's
                // binding through OnBind; only the first adapter set on the views is bound.
                var service = (RemoteViewsService)Activator.CreateInstance(bind.Value.Component.Type);
                service.OnCreate();
                factory = service.OnGetViewFactory(bind.Value);
                factory.OnCreate();
            });
            if (views == null) return "(no widget)";
            views.Pending.TryGetValue(listId, out widgetTemplate);
            widgetRows.Clear();
            if (factory != null)
            {
                // The host asks the factory for its rows off the UI thread, as a device's binder thread does.
                factory.OnDataSetChanged();
                for (int i = 0; i < factory.Count; i++) widgetRows.Add(factory.GetViewAt(i));
            }
            return Ui.Invoke(() =>
            {
                var root = views.Apply(Application.Context, null);
                if (root.FindViewById(listId) is ListView list) list.Adapter = new WidgetRowsAdapter(widgetRows.Select(r => r.Apply(Application.Context, list)).ToList());
                var sb = new StringBuilder("== widget ==\n");
                ViewTree.Describe(root, sb, 0);
                return sb.ToString();
            });
        }

        /// <summary>Taps row n of the widget last shown: its fill-in intent completes the list's pending-intent template, which is started.</summary>
        public void WidgetTap(int n)
        {
            if (n < 0 || n >= widgetRows.Count) throw new InvalidOperationException("no widget row " + n);
            // Only the row's first fill-in intent is used, whichever child was tapped; Android
            // uses the fill-in intent of the tapped child view.
            var fillIn = widgetRows[n].FillIns.Values.FirstOrDefault() ?? throw new InvalidOperationException("widget row " + n + " has no fill-in intent");
            if (widgetTemplate == null) throw new InvalidOperationException("the widget's list has no pending-intent template");
            var intent = new Intent(widgetTemplate.Intent);
            intent.FillIn(fillIn, 0);
            StartActivity(intent.AddFlags(ActivityFlags.NewTask), null, -1, null);
            Settle();
        }

        sealed class WidgetRowsAdapter : BaseAdapter
        {
            readonly List<View> rows;
            public WidgetRowsAdapter(List<View> rows) { this.rows = rows; }
            public override int Count => rows.Count;
            public override Java.Lang.Object GetItem(int position) => null;
            public override long GetItemId(int position) => position;
            public override View GetView(int position, View convertView, ViewGroup parent) => rows[position];
        }

        /// <summary>Polls the screen until it contains text; false on timeout (default 10 s).</summary>
        public bool WaitFor(string text, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            while (true)
            {
                Ui.Invoke(() => { var root = TopRoot(); if (root != null) ViewTree.RaisePreDraw(root); });
                if (Render(false).Contains(text)) return true;
                if (DateTime.UtcNow > end) return false;
                Thread.Sleep(100);
            }
        }

        /// <summary>For tests: the view with that id name in the top dialog or the top activity (visible or not).</summary>
        public T Find<T>(string id) where T : View => Ui.Invoke(() =>
        {
            var intId = ResourceTable.IdOf("id", id);
            var d = TopDialog;
            return (d?.StandInView?.FindViewById(intId) ?? stack.LastOrDefault()?.StandInContent?.FindViewById(intId)) as T;
        });
    }
}
