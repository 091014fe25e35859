// Part of the Android stand-in: the view tree as the device sees it (describing the screen, and the touch gestures).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace Android.StandIn
{
    /// <summary>Reads and drives a view tree; every call runs on the UI thread.</summary>
    public static class ViewTree
    {
        internal static void Post(Action action)
        {
            var ctx = Android.App.Application.SynchronizationContext ?? SynchronizationContext.Current;
            // With no synchronization context, the action runs at once on the calling thread
            // rather than being queued as Android's Handler.post always does.
            if (ctx == null) action(); else ctx.Post(_ => action(), null);
        }

        /// <summary>Every view of the tree, depth first, shown or not.</summary>
        public static IEnumerable<View> All(View root)
        {
            if (root == null) yield break;
            yield return root;
            if (root is ViewGroup g)
                foreach (var c in g.StandInChildren.ToArray())
                    foreach (var v in All(c)) yield return v;
        }

        /// <summary>The visible views, depth first (a pager's other pages, a spinner's other rows and gone views are left out).</summary>
        public static IEnumerable<View> Visible(View root)
        {
            if (root == null || root.Visibility != ViewStates.Visible) yield break;
            yield return root;
            if (root is ViewGroup g)
                foreach (var c in g.StandInChildren.ToArray())
                {
                    if (!g.IsChildShown(c)) continue;
                    foreach (var v in Visible(c)) yield return v;
                }
        }

        /// <summary>True when the view is shown and its window is the one on screen (or no window is known).</summary>
        public static Func<View, bool> OnScreen { get; set; }

        internal static bool IsOnScreen(View v) => v.IsShown && (OnScreen == null || OnScreen(v.RootView));

        static string Name(View v) => ResourceTable.NameOf(v.Id) ?? "-";

        static string Quote(string s) => "\"" + (s ?? "").Replace("\n", " ") + "\"";

        /// <summary>One line for the view itself, without indent; null when it has nothing to say.</summary>
        public static string Line(View v)
        {
            var sb = new StringBuilder();
            sb.Append(Name(v)).Append(' ').Append(v.GetType().Name);
            bool worth = v.Id != View.NoId;
            switch (v)
            {
                case CompoundButton cb:
                    if (cb.Text.Length > 0) sb.Append(' ').Append(Quote(cb.Text));
                    sb.Append(cb.Checked ? " [on]" : " [off]");
                    worth = true;
                    break;
                case EditText et:
                    sb.Append(' ').Append(Quote(et.Text));
                    if (!string.IsNullOrEmpty(et.Hint)) sb.Append(" hint ").Append(Quote(et.Hint));
                    break;
                case TextView tv:
                    if (tv.Text.Length > 0) { sb.Append(' ').Append(Quote(tv.Text)); worth = true; }
                    else if (!string.IsNullOrEmpty(tv.Hint)) sb.Append(" hint ").Append(Quote(tv.Hint));
                    break;
                case ImageView iv:
                    if (iv.StandInBitmap != null) sb.Append(" [image " + iv.StandInBitmap.Width + "x" + iv.StandInBitmap.Height + "]");
                    else if (iv.Drawable != null || iv.StandInResource != 0) sb.Append(" [image]");
                    var m = new float[9]; iv.ImageMatrix?.GetValues(m);
                    if (m[0] > 1f) sb.Append(" [zoom " + m[0] + "x]");
                    break;
                case ProgressBar _:
                    sb.Append(" [busy]");
                    break;
                case Spinner sp:
                    var sel = sp.SelectedView;
                    sb.Append(' ').Append(Quote(sel == null ? "" : string.Join(" ", Visible(sel).OfType<TextView>().Select(t => t.Text))));
                    sb.Append(" (").Append(sp.SelectedItemPosition + 1).Append('/').Append(sp.Count).Append(')');
                    worth = true;
                    break;
                case TabLayout tl:
                    foreach (var t in tl.StandInTabs) sb.Append(" [").Append(t.Text).Append(t.IsSelected ? "*]" : "]");
                    worth = true;
                    break;
                case SwipeRefreshLayout sr:
                    if (sr.Refreshing) { sb.Append(" [refreshing]"); worth = true; }
                    break;
                case Android.Support.V7.Widget.Toolbar tb:
                    if (!string.IsNullOrEmpty(tb.Title)) { sb.Append(' ').Append(Quote(tb.Title)); worth = true; }
                    break;
                case ViewPager vp:
                    if (vp.Adapter != null) sb.Append(" page ").Append(vp.CurrentItem + 1).Append('/').Append(vp.Adapter.Count);
                    break;
                case AdapterView av:
                    sb.Append(" (").Append(av.Count).Append(" rows)");
                    break;
                case RecyclerView rv:
                    sb.Append(" (").Append(rv.GetAdapter()?.ItemCount ?? 0).Append(" rows)");
                    break;
            }
            if (!v.Enabled) sb.Append(" [disabled]");
            if (v.Alpha < 1f) sb.Append(" [faded]");
            return worth ? sb.ToString() : null;
        }

        public static void Describe(View root, StringBuilder sb, int indent)
        {
            if (root == null || root.Visibility != ViewStates.Visible) return;
            var line = Line(root);
            if (line != null) sb.Append(' ', indent).Append(line).Append('\n');
            int inner = line != null ? indent + 2 : indent;
            if (root is Spinner || root is TabLayout) return;
            if (root is AdapterView av)
            {
                for (int i = 0; i < av.StandInRows.Count; i++) Row(av.StandInRows[i], av.FirstVisiblePosition + i, sb, inner);
                return;
            }
            if (root is RecyclerView rv)
            {
                foreach (var h in rv.StandInBound) Row(h.ItemView, h.LayoutPosition, sb, inner);
                return;
            }
            if (root is ViewGroup g)
                foreach (var c in g.StandInChildren.ToArray())
                    if (g.IsChildShown(c)) Describe(c, sb, inner);
        }

        static void Row(View row, int index, StringBuilder sb, int indent)
        {
            if (row.Visibility != ViewStates.Visible) return;
            var inner = new StringBuilder();
            Describe(row, inner, indent + 2);
            var text = inner.ToString();
            sb.Append(' ', indent).Append('[').Append(index).Append(']');
            if (text.Length == 0) { sb.Append('\n'); return; }
            sb.Append(' ').Append(text.Substring(indent + 2));
        }

        static void Require(bool ok, string what)
        {
            if (!ok) throw new InvalidOperationException(what);
        }

        public static void Tap(View view)
        {
            Require(view.IsShown, "cannot tap " + view + ": it is not visible");
            Require(view.Enabled, "cannot tap " + view + ": it is disabled");
            for (View child = view, p = view.parent; p != null; child = p, p = p.parent)
            {
                if (p is AdapterView av && !(p is Spinner))
                {
                    int pos = av.GetPositionForView(child);
                    if (pos >= 0 && !view.StandInHasClick && !(view is CompoundButton)) { av.PerformItemClick(child, pos, av.RawAdapter.GetItemId(pos)); return; }
                    break;
                }
            }
            // A tap here calls PerformClick directly and sends no down or up touch events, so
            // touch listeners on the view do not see it the way they would see a finger on a
            // device.
            view.PerformClick();
        }

        public static void Type(View view, string text)
        {
            var tv = view as TextView ?? throw new InvalidOperationException(view + " is not a text field");
            Require(view.IsShown, "cannot type into " + view + ": it is not visible");
            // The whole text is replaced in one assignment, not entered one character at a time as
            // the soft keyboard does.
            tv.Text = text;
        }

        /// <summary>The keyboard's action key (search, done, go) on a text field.</summary>
        public static void Enter(View view, Android.Views.InputMethods.ImeAction action)
        {
            var tv = view as TextView ?? throw new InvalidOperationException(view + " is not a text field");
            tv.StandInEditorAction(action, new KeyEvent(KeyEventActions.Down, Keycode.Enter));
        }

        public static void Select(View view, int position)
        {
            switch (view)
            {
                case AdapterView av:
                    Require(position >= 0 && position < av.Count, view + " has no row " + position);
                    av.SetSelection(position);
                    av.StandInCheckSelection();
                    break;
                case TabLayout tl:
                    var tab = tl.GetTabAt(position) ?? throw new InvalidOperationException(view + " has no tab " + position);
                    tab.Select();
                    break;
                case ViewPager vp:
                    vp.SetCurrentItem(position, true);
                    break;
                default:
                    throw new InvalidOperationException(view + " has nothing to select");
            }
        }

        static RecyclerView.ViewHolder Holder(RecyclerView rv, int position)
        {
            rv.StandInLayoutIfPending();
            return rv.FindViewHolderForAdapterPosition(position) ?? throw new InvalidOperationException(rv + " has no row " + position + " on screen (scroll first)");
        }

        public static void Item(View view, int position)
        {
            switch (view)
            {
                case AdapterView av:
                    Require(position >= 0 && position < av.Count, view + " has no row " + position);
                    var row = position - av.FirstVisiblePosition < av.StandInRows.Count ? av.StandInRows[position - av.FirstVisiblePosition] : null;
                    av.PerformItemClick(row, position, av.RawAdapter.GetItemId(position));
                    break;
                case RecyclerView rv:
                    var h = Holder(rv, position);
                    var target = Visible(h.ItemView).FirstOrDefault(v => v.StandInHasClick) ?? h.ItemView;
                    target.PerformClick();
                    break;
                default:
                    throw new InvalidOperationException(view + " has no rows");
            }
        }

        public static void LongItem(View view, int position)
        {
            switch (view)
            {
                case AdapterView av:
                    Require(position >= 0 && position < av.Count, view + " has no row " + position);
                    av.StandInLongClick(position);
                    break;
                case RecyclerView rv:
                    Holder(rv, position).ItemView.PerformLongClick();
                    break;
                default:
                    view.PerformLongClick();
                    break;
            }
        }

        public static void Scroll(View view, int rows)
        {
            switch (view)
            {
                case RecyclerView rv:
                    rv.StandInScroll(rows);
                    break;
                case AdapterView av:
                    av.FirstVisiblePosition = Math.Max(0, Math.Min(av.FirstVisiblePosition + rows, av.Count - 1));
                    break;
                default:
                    throw new InvalidOperationException(view + " does not scroll");
            }
        }

        static long clock = Environment.TickCount64;

        static MotionEvent Touch(long down, MotionEventActions action, float x, float y)
        {
            // Each synthetic event is stamped 20 ms after the previous one, a fixed spacing rather
            // than real elapsed time.
            clock += 20;
            return MotionEvent.Obtain(down, clock, action, x, y, 0);
        }

        static float RowY(View view, int position)
            => (position - ((view as AdapterView)?.FirstVisiblePosition ?? 0)) * AdapterView.RowHeight + AdapterView.RowHeight / 2f;

        /// <summary>Long press on row from (an adapter position), moves through the rows between, release over row to;
        /// each step is its own input event, run by the device one after another as a finger's events arrive.</summary>
        public static IEnumerable<Action> Drag(View view, int from, int to)
        {
            long down = clock + 20;
            yield return () => view.DispatchTouchEvent(Touch(down, MotionEventActions.Down, 10, RowY(view, from)));
            yield return () =>
            {
                // The long press is produced by moving the clock forward by LongPressTimeout and
                // firing the long click directly, instead of the device's timed callback after a
                // held down event.
                clock += ViewConfiguration.LongPressTimeout;
                if (view is AdapterView av) av.StandInLongClick(from);
                else view.PerformLongClick();
            };
            int step = to >= from ? 1 : -1;
            for (int r = from; r != to + step; r += step)
            {
                int row = r;
                yield return () => view.DispatchTouchEvent(Touch(down, MotionEventActions.Move, 10, RowY(view, row)));
            }
            yield return () => view.DispatchTouchEvent(Touch(down, MotionEventActions.Up, 10, RowY(view, to)));
        }

        public static void Touch(View view, float x, float y)
        {
            long down = clock + 20;
            view.DispatchTouchEvent(Touch(down, MotionEventActions.Down, x, y));
            view.DispatchTouchEvent(Touch(down, MotionEventActions.Up, x, y));
        }

        public static void DoubleTap(View view)
        {
            float x = view.Width / 2f, y = view.Height / 2f;
            for (int i = 0; i < 2; i++)
            {
                // Each tap takes two events, 20 ms apart, so the second down comes 40 ms after the
                // first. That is well inside Android's 300 ms double-tap timeout.
                long down = clock + 20;
                view.DispatchTouchEvent(Touch(down, MotionEventActions.Down, x, y));
                view.DispatchTouchEvent(Touch(down, MotionEventActions.Up, x, y));
            }
        }

        public static void Refresh(View view)
        {
            var sr = view as SwipeRefreshLayout;
            for (View p = view; sr == null && p != null; p = p.parent) sr = p as SwipeRefreshLayout;
            Require(sr != null, view + " is not in a pull-to-refresh area");
            Require(sr.StandInPull(), "pull to refresh is " + (sr.Refreshing ? "already refreshing" : "disabled"));
        }

        public static void Link(View view, int n)
        {
            var tv = view as TextView ?? throw new InvalidOperationException(view + " is not a text view");
            var spans = (tv.TextFormatted as Android.Text.SpannableString)?.StandInSpans?.OfType<Android.Text.Style.ClickableSpan>().ToList();
            Require(spans != null && n >= 0 && n < spans.Count, view + " has no link " + n);
            spans[n].OnClick(view);
        }

        public static void RaisePreDraw(View root)
        {
            foreach (var v in Visible(root).ToList())
                if (v.StandInObserver != null && v.StandInObserver.StandInHasPreDraw) v.StandInObserver.StandInRaisePreDraw();
        }
    }
}
