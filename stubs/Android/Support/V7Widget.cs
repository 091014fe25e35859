// Part of the Android stand-in: Android.Support.V7.Widget (RecyclerView with a window of bound rows, LinearLayoutManager, Toolbar, CardView, SearchView).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V7.Widget
{
    using View = Android.Views.View;

    public partial class RecyclerView : ViewGroup
    {
        public const int TouchSlopDefault = 0;
        public const int TouchSlopPagingFlag = 1;
        public const int ScrollStateIdle = 0;
        public const int ScrollStateDragging = 1;
        public const int NoPosition = -1;
        public const int RowHeight = AdapterView.RowHeight;

        /// <summary>How many rows are bound at a time (the rows "on screen").</summary>
        public static int WindowSize { get; set; } = 5;

        Adapter adapter;
        LayoutManager layout;
        readonly List<OnScrollListener> scrollListeners = new List<OnScrollListener>();
        readonly List<ViewHolder> bound = new List<ViewHolder>();
        readonly Dictionary<int, Stack<ViewHolder>> pool = new Dictionary<int, Stack<ViewHolder>>();
        readonly List<ViewHolder> cache = new List<ViewHolder>(); // rows that left the window, kept for their position
        int first, cacheSize = 2;
        bool layoutPosted, dataChanged = true;
        int lastFirst = -1, lastCount = 0; // no rows before the first layout: an empty layout is no change of range

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public RecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }

        public int ScrollState { get; private set; }
        public bool HasFixedSize { get; set; }
        /// <summary>
        /// SetScrollingTouchSlop, SetItemAnimator and AddItemDecoration ignore their arguments
        /// here. No decoration draws or offsets rows and no change is animated, unlike the library.
        /// </summary>
        public virtual void SetScrollingTouchSlop(int slopConstant) { }
        public void SetItemAnimator(ItemAnimator animator) { }
        public void SetItemViewCacheSize(int size) { cacheSize = size; }
        public void AddItemDecoration(ItemDecoration decor) { }
        public void AddOnScrollListener(OnScrollListener listener) { scrollListeners.Add(listener); }
        public void ClearOnScrollListeners() { scrollListeners.Clear(); }

        public Adapter GetAdapter() => adapter;

        public virtual void SetAdapter(Adapter newAdapter)
        {
            adapter?.StandInViews.Remove(this);
            RecycleAll();
            lastFirst = -1; lastCount = 0; // the old rows are gone: the next layout compares with none
            cache.Clear(); dataChanged = true;
            pool.Clear();
            adapter = newAdapter;
            adapter?.StandInViews.Add(this);
            first = 0;
            RequestStandInLayout();
        }

        public LayoutManager GetLayoutManager() => layout;

        public virtual void SetLayoutManager(LayoutManager manager)
        {
            layout = manager;
            if (manager != null) manager.StandInView = this;
            RequestStandInLayout();
        }

        internal int StandInFirst => bound.Count == 0 ? NoPosition : first;
        internal IReadOnlyList<ViewHolder> StandInBound => bound;

        void RecycleAll()
        {
            foreach (var h in bound)
            {
                RemoveView(h.ItemView);
                Recycle(h);
            }
            bound.Clear();
        }

        void DropAll()
        {
            foreach (var h in bound) { RemoveView(h.ItemView); h.StandInPosition = NoPosition; }
            bound.Clear();
        }

        void Recycle(ViewHolder h)
        {
            adapter?.OnViewRecycled(h);
            h.StandInPosition = NoPosition;
            if (!pool.TryGetValue(h.ItemViewType, out var stack)) pool[h.ItemViewType] = stack = new Stack<ViewHolder>();
            stack.Push(h);
        }

        internal void RequestStandInLayout()
        {
            if (layoutPosted) return;
            layoutPosted = true;
            Android.StandIn.ViewTree.Post(() => { if (layoutPosted) StandInLayout(); });
        }

        /// <summary>
        /// Lays out the rows of the window [first, first + WindowSize) and calls OnScrolled(0, 0) when the window changed.
        /// As on a device, a row that stays keeps its holder and is bound again only after the adapter notified a change
        /// (then matched by stable id, else recycled); rows leaving the window wait in the view cache for their position.
        /// </summary>
        internal void StandInLayout()
        {
            layoutPosted = false;
            var kept = bound.ToList();
            foreach (var h in kept) RemoveView(h.ItemView);
            bound.Clear();
            bool rebind = dataChanged || adapter == null || layout == null;
            dataChanged = false;
            if (rebind)
            {
                foreach (var h in cache) Recycle(h);
                cache.Clear();
                if (adapter == null || layout == null || !adapter.HasStableIds) { foreach (var h in kept) Recycle(h); kept.Clear(); }
            }
            if (adapter == null || layout == null) { NotifyWindow(); return; }
            int count = adapter.ItemCount;
            first = Math.Max(0, Math.Min(first, count - WindowSize));
            for (int p = first; p < count && p < first + WindowSize; p++)
            {
                int type = adapter.GetItemViewType(p);
                long id = adapter.HasStableIds ? adapter.GetItemId(p) : NoPosition;
                ViewHolder h = kept.FirstOrDefault(x => rebind ? x.ItemId == id : x.StandInPosition == p) ?? cache.FirstOrDefault(x => x.StandInPosition == p);
                bool bind = rebind || h == null;
                if (h != null) { kept.Remove(h); cache.Remove(h); }
                else h = pool.TryGetValue(type, out var stack) && stack.Count > 0 ? stack.Pop() : null;
                if (h == null)
                {
                    h = adapter.OnCreateViewHolder(this, type);
                    h.ItemViewType = type;
                }
                h.StandInPosition = p;
                h.ItemId = id;
                if (h.ItemView.parent != null) h.ItemView.parent.RemoveView(h.ItemView);
                h.ItemView.Top = (p - first) * RowHeight;
                bound.Add(h);
                AddView(h.ItemView);
                if (bind) adapter.OnBindViewHolder(h, p);
            }
            if (rebind) foreach (var h in kept) Recycle(h); else cache.AddRange(kept);
            while (cache.Count > cacheSize) { Recycle(cache[0]); cache.RemoveAt(0); }
            NotifyWindow();
        }

        void NotifyWindow()
        {
            int f = StandInFirst;
            if (f == lastFirst && bound.Count == lastCount) return;
            lastFirst = f; lastCount = bound.Count;
            foreach (var l in scrollListeners.ToArray()) l.OnScrolled(this, 0, 0);
        }

        internal void StandInLayoutIfPending()
        {
            if (layoutPosted) StandInLayout();
        }

        /// <summary>The device's scroll: moves the window by rows and tells the scroll listeners.</summary>
        internal void StandInScroll(int rows)
        {
            StandInLayoutIfPending();
            int count = adapter?.ItemCount ?? 0;
            int target = Math.Max(0, Math.Min(first + rows, count - WindowSize));
            int moved = target - first;
            var listeners = scrollListeners.ToArray();
            ScrollState = ScrollStateDragging;
            foreach (var l in listeners) l.OnScrollStateChanged(this, ScrollStateDragging);
            first = target;
            scrollListeners.Clear();
            try { StandInLayout(); } finally { scrollListeners.InsertRange(0, listeners); }
            bool horizontal = layout != null && layout.CanScrollHorizontally();
            foreach (var l in listeners) l.OnScrolled(this, horizontal ? moved * RowHeight : 0, horizontal ? 0 : moved * RowHeight);
            ScrollState = ScrollStateIdle;
            foreach (var l in scrollListeners.ToArray()) l.OnScrollStateChanged(this, ScrollStateIdle);
        }

        public ViewHolder FindViewHolderForAdapterPosition(int position) => bound.FirstOrDefault(h => h.StandInPosition == position);

        public abstract partial class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> StandInViews = new List<RecyclerView>();

            protected Adapter() { }

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public virtual long GetItemId(int position) => NoPosition;
            /// <summary>
            /// The setter has no check here, while the library's setHasStableIds throws
            /// IllegalStateException once the adapter has registered observers.
            /// </summary>
            public virtual bool HasStableIds { get; set; }
            public virtual void OnViewRecycled(Java.Lang.Object holder) { }

            void Changed() { foreach (var v in StandInViews.ToArray()) { v.dataChanged = true; v.RequestStandInLayout(); } }

            public void NotifyDataSetChanged() => Changed();
            /// <summary>
            /// Both range notifications act like NotifyDataSetChanged in this stub, so every row in
            /// the window is bound again at the next layout. The library updates only the affected
            /// positions and animates them.
            /// </summary>
            public void NotifyItemRangeInserted(int positionStart, int itemCount) => Changed();
            public void NotifyItemRemoved(int position) => Changed();
        }

        public abstract partial class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView)
            {
                // Throws ArgumentException, while the library throws
                // java.lang.IllegalArgumentException with this message.
                if (itemView == null) throw new ArgumentException("itemView may not be null");
                ItemView = itemView;
            }

            public View ItemView { get; set; }
            internal int StandInPosition = NoPosition;
            public int LayoutPosition => StandInPosition;
            public int ItemViewType { get; internal set; }
            public long ItemId { get; internal set; } = NoPosition;
        }

        public abstract partial class OnScrollListener : Java.Lang.Object
        {
            protected OnScrollListener() { }
            public virtual void OnScrolled(RecyclerView recyclerView, int dx, int dy) { }
            public virtual void OnScrollStateChanged(RecyclerView recyclerView, int newState) { }
        }

        public abstract partial class LayoutManager : Java.Lang.Object
        {
            internal RecyclerView StandInView;
            public virtual bool CanScrollHorizontally() => false;
            public virtual bool CanScrollVertically() => false;

            /// <summary>
            /// This base class saves the window's first position in a Bundle under "first". The
            /// library's base LayoutManager returns null here, and LinearLayoutManager saves its
            /// own state object.
            /// </summary>
            public virtual IParcelable OnSaveInstanceState()
            {
                var state = new Bundle();
                state.PutInt("first", StandInView?.first ?? 0);
                return state;
            }

            public virtual void OnRestoreInstanceState(IParcelable state)
            {
                if (state is Bundle b && StandInView != null) { StandInView.first = b.GetInt("first"); StandInView.RequestStandInLayout(); }
            }

            /// <summary>Removes the rows' views without recycling them (as documented): their holders are not reused.</summary>
            public virtual void RemoveAllViews()
            {
                StandInView?.DropAll();
                StandInView?.RequestStandInLayout();
            }
        }

        public abstract partial class ItemDecoration : Java.Lang.Object { }

        public abstract partial class ItemAnimator : Java.Lang.Object { }
    }

    public partial class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public const int Horizontal = 0;
        public const int Vertical = 1;

        public LinearLayoutManager(Context context) : this(context, Vertical, false) { }
        public LinearLayoutManager(Context context, int orientation, bool reverseLayout) { Orientation = orientation; ReverseLayout = reverseLayout; }

        public int Orientation { get; set; }
        /// <summary>
        /// ReverseLayout is stored but never read, and Orientation only picks the axis of the
        /// deltas that StandInScroll reports. Rows are always stacked downward by Top, unlike the
        /// library's horizontal or reversed layouts.
        /// </summary>
        public bool ReverseLayout { get; set; }
        public override bool CanScrollHorizontally() => Orientation == Horizontal;
        public override bool CanScrollVertically() => Orientation == Vertical;

        public int FindFirstVisibleItemPosition() => StandInView?.StandInFirst ?? RecyclerView.NoPosition;
    }

    public partial class DividerItemDecoration : RecyclerView.ItemDecoration
    {
        public DividerItemDecoration(Context context, int orientation) { }
        public void SetDrawable(Drawable drawable) { }
    }

    public partial class CardView : FrameLayout
    {
        public CardView(Context context) : base(context) { }
        public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public float CardElevation { get; set; }
    }

    public partial class Toolbar : ViewGroup
    {
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public string Title { get; set; }
        public event EventHandler<NavigationClickEventArgs> NavigationClick;

        public class NavigationClickEventArgs : EventArgs { }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public partial class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context) { }
        public SearchView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public SearchView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query) { Handled = handled; Query = query; }
            public bool Handled { get; set; }
            public string Query { get; }
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText) { Handled = handled; NewText = newText; }
            public bool Handled { get; set; }
            public string NewText { get; }
        }

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

    }
}

namespace Android.Support.V7.Widget.Helper
{
    public partial class ItemTouchHelper : RecyclerView.ItemDecoration
    {
    }
}
