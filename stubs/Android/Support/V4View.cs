// Part of the Android stand-in: Android.Support.V4.View (ViewPager populating its pages synchronously, PagerAdapter, compat helpers).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected PagerAdapter() { }

        public abstract int Count { get; }
        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public virtual void StartUpdate(View container) { }
        public virtual void StartUpdate(ViewGroup container) => StartUpdate((View)container);
        /// <summary>
        /// Throws InvalidOperationException with the library's message, while the support library
        /// throws java.lang.UnsupportedOperationException; the ViewGroup overload and DestroyItem
        /// below behave the same way.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(View container, int position) => throw new InvalidOperationException("Required method instantiateItem was not overridden");
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => InstantiateItem((View)container, position);
        public virtual void DestroyItem(View container, int position, Java.Lang.Object @object) => throw new InvalidOperationException("Required method destroyItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => DestroyItem((View)container, position, @object);
        public virtual void SetPrimaryItem(View container, int position, Java.Lang.Object @object) { }
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) => SetPrimaryItem((View)container, position, @object);
        public virtual void FinishUpdate(View container) { }
        public virtual void FinishUpdate(ViewGroup container) => FinishUpdate((View)container);
        public virtual IParcelable SaveState() => null;
        public virtual void RestoreState(IParcelable state, Java.Lang.ClassLoader loader) { }
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in observers.ToArray()) o.OnChanged();
        }

        public virtual void RegisterDataSetObserver(DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }
    }

    public partial class ViewPager : ViewGroup
    {
        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageSelected(int position);
        }

        public class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position) { Position = position; }
            public int Position { get; }
        }

        public class PageScrolledEventArgs : EventArgs
        {
            public PageScrolledEventArgs(int position, float positionOffset, int positionOffsetPixels) { Position = position; PositionOffset = positionOffset; PositionOffsetPixels = positionOffsetPixels; }
            public int Position { get; }
            public float PositionOffset { get; }
            public int PositionOffsetPixels { get; }
        }

        public class PageScrollStateChangedEventArgs : EventArgs
        {
            public PageScrollStateChangedEventArgs(int state) { State = state; }
            public int State { get; }
        }

        sealed class Item { public Java.Lang.Object Object; public int Position; }

        sealed class Observer : DataSetObserver
        {
            readonly ViewPager pager;
            public Observer(ViewPager pager) { this.pager = pager; }
            public override void OnChanged() => pager.DataSetChanged();
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;
        /// <summary>
        /// This stub never raises PageScrolled or PageScrollStateChanged, unlike the library's
        /// ViewPager, which reports scroll offsets and drag and settle states while a page moves.
        /// </summary>
        public event EventHandler<PageScrolledEventArgs> PageScrolled;
        public event EventHandler<PageScrollStateChangedEventArgs> PageScrollStateChanged;
        internal event Action<PagerAdapter, PagerAdapter> StandInAdapterChanged;

        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        readonly List<Item> items = new List<Item>();
        readonly Observer observer;
        PagerAdapter adapter;
        int current;
        int offscreen = 1;

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new Observer(this); }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                var old = adapter;
                if (old != null)
                {
                    old.UnregisterDataSetObserver(observer);
                    old.StartUpdate(this);
                    foreach (var it in items) old.DestroyItem(this, it.Position, it.Object);
                    old.FinishUpdate(this);
                    items.Clear();
                }
                adapter = value;
                current = 0;
                if (adapter != null)
                {
                    adapter.RegisterDataSetObserver(observer);
                    Populate();
                }
                StandInAdapterChanged?.Invoke(old, value);
            }
        }

        public int CurrentItem
        {
            get => current;
            set => SetCurrentItem(value, true);
        }

        public int OffscreenPageLimit
        {
            get => offscreen;
            set { offscreen = Math.Max(1, value); if (adapter != null) Populate(); }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) { listeners.Add(listener); }
        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) { listeners.Remove(listener); }

        /// <summary>
        /// smoothScroll is ignored here. Pages are created or destroyed and PageSelected fires
        /// before this returns, with no animation and no scroll events, while the library animates
        /// a smooth change.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current && items.Count > 0) return;
            current = item;
            Populate();
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            foreach (var l in listeners.ToArray()) l.OnPageSelected(item);
        }

        void Populate()
        {
            int count = adapter.Count;
            adapter.StartUpdate(this);
            if (count > 0)
            {
                if (current >= count) current = count - 1;
                int from = Math.Max(0, current - offscreen), to = Math.Min(count - 1, current + offscreen);
                Add(current);
                for (int p = current - 1; p >= from; p--) Add(p);
                for (int p = current + 1; p <= to; p++) Add(p);
                foreach (var it in items.Where(i => i.Position < from || i.Position > to).ToList())
                {
                    items.Remove(it);
                    adapter.DestroyItem(this, it.Position, it.Object);
                }
                var cur = items.FirstOrDefault(i => i.Position == current);
                if (cur != null) adapter.SetPrimaryItem(this, current, cur.Object);
            }
            adapter.FinishUpdate(this);
        }

        void Add(int position)
        {
            if (items.Any(i => i.Position == position)) return;
            items.Add(new Item { Position = position, Object = adapter.InstantiateItem(this, position) });
        }

        void DataSetChanged()
        {
            int count = adapter.Count;
            int newCurrent = current;
            bool updating = false;
            foreach (var it in items.ToList())
            {
                int pos = adapter.GetItemPosition(it.Object);
                if (pos == PagerAdapter.PositionUnchanged) continue;
                if (pos == PagerAdapter.PositionNone)
                {
                    items.Remove(it);
                    if (!updating) { adapter.StartUpdate(this); updating = true; }
                    adapter.DestroyItem(this, it.Position, it.Object);
                    if (current == it.Position) newCurrent = Math.Max(0, Math.Min(current, count - 1));
                    continue;
                }
                if (it.Position != pos)
                {
                    if (it.Position == current) newCurrent = pos;
                    it.Position = pos;
                }
            }
            if (updating) adapter.FinishUpdate(this);
            bool changed = newCurrent != current;
            current = count == 0 ? 0 : Math.Max(0, Math.Min(newCurrent, count - 1));
            Populate();
            if (changed)
            {
                PageSelected?.Invoke(this, new PageSelectedEventArgs(current));
                foreach (var l in listeners.ToArray()) l.OnPageSelected(current);
            }
        }

        internal Java.Lang.Object StandInCurrentObject => items.FirstOrDefault(i => i.Position == current)?.Object;

        internal override bool IsChildShown(View child)
        {
            var obj = StandInCurrentObject;
            return adapter != null && obj != null && adapter.IsViewFromObject(child, obj);
        }
    }

    public static partial class MotionEventCompat
    {
        public static int GetActionMasked(MotionEvent e) => (int)e.ActionMasked;
        public static int GetActionIndex(MotionEvent e) => e.ActionIndex;
        public static int GetPointerId(MotionEvent e, int pointerIndex) => e.GetPointerId(pointerIndex);
        public static int FindPointerIndex(MotionEvent e, int pointerId) => e.FindPointerIndex(pointerId);
        public static float GetX(MotionEvent e, int pointerIndex) => e.GetX(pointerIndex);
        public static float GetY(MotionEvent e, int pointerIndex) => e.GetY(pointerIndex);
    }

    public static partial class ViewConfigurationCompat
    {
        public static int GetScaledPagingTouchSlop(ViewConfiguration config) => config.ScaledPagingTouchSlop;
    }
}

namespace Android.Support.V4.Print
{
    public sealed partial class PrintHelper : Java.Lang.Object
    {
        /// <summary>
        /// The context is not kept, unlike the library's PrintHelper, which stores it.
        /// </summary>
        public PrintHelper(Android.Content.Context context) { }
    }
}
