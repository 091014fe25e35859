// Part of the Android stand-in: adapters and adapter views (ListView, Spinner); every row is built, rows have a fixed height.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public abstract partial class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        protected BaseAdapter() { }

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public virtual bool AreAllItemsEnabled() => true;
        public virtual bool IsEnabled(int position) => true;

        /// <summary>
        /// A second registration of the same observer is ignored, and unregistering an unknown one
        /// does nothing; Android's DataSetObservable throws IllegalStateException in both cases.
        /// </summary>
        public virtual void RegisterDataSetObserver(DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public virtual void UnregisterDataSetObserver(DataSetObserver observer) { observers.Remove(observer); }

        public virtual void NotifyDataSetChanged()
        {
            foreach (var o in observers.ToArray()) o.OnChanged();
        }
    }

    public abstract partial class BaseAdapter<T> : BaseAdapter
    {
        protected BaseAdapter() { }
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => StandInWrap(this[position]);

        internal static Java.Lang.Object StandInWrap(object o) => o == null ? null : o as Java.Lang.Object ?? new Java.Lang.String(o.ToString());
    }

    public partial class ArrayAdapter : BaseAdapter
    {
        protected readonly List<object> items;
        readonly Context context;
        readonly int resource;
        readonly int textViewResourceId;
        int dropDownResource;

        public ArrayAdapter(Context context, int resource, IList objects) : this(context, resource, 0, objects) { }
        public ArrayAdapter(Context context, int resource, int textViewResourceId, IList objects)
        {
            this.context = context;
            this.resource = resource;
            this.textViewResourceId = textViewResourceId;
            dropDownResource = resource;
            items = objects == null ? new List<object>() : objects.Cast<object>().ToList();
        }

        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => BaseAdapter<object>.StandInWrap(items[position]);
        public override long GetItemId(int position) => position;
        public void SetDropDownViewResource(int resource) { dropDownResource = resource; }


        public static ArrayAdapter CreateFromResource(Context context, int textArrayResId, int textViewResId)
            => new ArrayAdapter(context, textViewResId, Android.StandIn.ResourceTable.GetStringArray(textArrayResId) ?? new string[0]);

        public override View GetView(int position, View convertView, ViewGroup parent) => Row(resource, position, convertView, parent);

        View Row(int res, int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // When the layout resource is not found, a bare TextView with the android text1 id
            // stands in for the row, whereas Android fails to inflate a missing resource.
            if (view == null)
                view = Android.StandIn.ResourceTable.FindResourceFile("layout", res) != null
                    ? LayoutInflater.From(context).Inflate(res, parent, false)
                    : new TextView(context) { Id = Android.StandIn.ResourceTable.AndroidIdOf("id", "text1") };
            var text = textViewResourceId != 0 ? view.FindViewById<TextView>(textViewResourceId) : view as TextView;
            if (text == null) throw new InvalidOperationException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = items[position]?.ToString() ?? "";
            return view;
        }
    }

    public partial class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, T[] objects) : base(context, resource, (IList)objects) { }
    }

    public abstract partial class AdapterView : ViewGroup
    {
        public const int InvalidPosition = -1;
        public const int RowHeight = 100;

        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemLongClickEventArgs : EventArgs
        {
            public ItemLongClickEventArgs(bool handled, AdapterView parent, View view, int position, long id) { Handled = handled; Parent = parent; View = view; Position = position; Id = id; }
            public bool Handled { get; set; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }

        public class NothingSelectedEventArgs : EventArgs
        {
            public NothingSelectedEventArgs(AdapterView parent) { Parent = parent; }
            public AdapterView Parent { get; }
        }

        public interface IOnItemClickListener : IJavaObject { void OnItemClick(AdapterView parent, View view, int position, long id); }

        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemLongClickEventArgs> ItemLongClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public event EventHandler<NothingSelectedEventArgs> NothingSelected;
        IOnItemClickListener itemClickListener;
        int selected = InvalidPosition;
        int notifiedSelection = InvalidPosition;
        bool checkPosted;
        readonly List<View> rows = new List<View>();

        protected internal abstract IAdapter RawAdapter { get; }
        internal IReadOnlyList<View> StandInRows => rows;
        public int FirstVisiblePosition { get; internal set; }
        public int Count => RawAdapter?.Count ?? 0;
        public virtual int SelectedItemPosition => selected;
        public virtual Java.Lang.Object SelectedItem => selected >= 0 && selected < Count ? RawAdapter.GetItem(selected) : null;
        public virtual View SelectedView => selected >= FirstVisiblePosition && selected - FirstVisiblePosition < rows.Count ? rows[selected - FirstVisiblePosition] : null;

        sealed class Observer : DataSetObserver
        {
            readonly AdapterView owner;
            public Observer(AdapterView owner) { this.owner = owner; }
            public override void OnChanged() => owner.StandInDataChanged();
        }

        internal DataSetObserver StandInObserver => observerField ??= new Observer(this);
        Observer observerField;

        internal void StandInAdapterChanged(IAdapter old, IAdapter now)
        {
            old?.UnregisterDataSetObserver(StandInObserver);
            foreach (var r in rows) RemoveView(r);
            rows.Clear();
            FirstVisiblePosition = 0;
            now?.RegisterDataSetObserver(StandInObserver);
            selected = now != null && now.Count > 0 && SelectsFirst ? 0 : InvalidPosition;
            StandInDataChanged();
        }

        internal virtual bool SelectsFirst => false;

        internal void StandInDataChanged()
        {
            var adapter = RawAdapter;
            int count = adapter?.Count ?? 0;
            if (selected >= count) selected = count - 1;
            if (selected < 0 && count > 0 && SelectsFirst) selected = 0;
            var old = rows.ToArray();
            foreach (var r in old) RemoveView(r);
            rows.Clear();
            for (int i = 0; i < count; i++)
            {
                var convert = i < old.Length ? old[i] : null;
                var row = adapter.GetView(i, convert, this) ?? new View(Context);
                if (row.parent != null) row.parent.RemoveView(row);
                row.Top = i * RowHeight;
                rows.Add(row);
                AddView(row);
            }
            PostSelectionCheck();
        }

        public virtual void InvalidateViews() => StandInDataChanged();

        public virtual void SetSelection(int position)
        {
            if (position < 0 || position >= Count) return;
            selected = position;
            PostSelectionCheck();
        }

        void PostSelectionCheck()
        {
            if (checkPosted) return;
            checkPosted = true;
            Android.StandIn.ViewTree.Post(() => { checkPosted = false; StandInCheckSelection(); });
        }

        internal void StandInCheckSelection()
        {
            if (selected == notifiedSelection) return;
            notifiedSelection = selected;
            if (selected >= 0 && selected < Count)
                ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, SelectedView, selected, RawAdapter.GetItemId(selected)));
            else
                NothingSelected?.Invoke(this, new NothingSelectedEventArgs(this));
        }

        public int PointToPosition(int x, int y)
        {
            // The x coordinate is not used, and every row is taken to be RowHeight tall; Android
            // checks both coordinates against each child's actual bounds.
            int p = FirstVisiblePosition + (y < 0 ? -1 : y / RowHeight);
            return p >= 0 && p < Count ? p : InvalidPosition;
        }

        public int GetPositionForView(View view)
        {
            for (View v = view; v != null; v = v.parent)
            {
                int i = rows.IndexOf(v);
                if (i >= 0) return FirstVisiblePosition + i;
            }
            return InvalidPosition;
        }

        public bool PerformItemClick(View view, int position, long id)
        {
            bool handled = false;
            if (itemClickListener != null) { itemClickListener.OnItemClick(this, view, position, id); handled = true; }
            if (ItemClick != null) { ItemClick(this, new ItemClickEventArgs(this, view, position, id)); handled = true; }
            return handled;
        }

        internal bool StandInLongClick(int position)
        {
            var view = position - FirstVisiblePosition >= 0 && position - FirstVisiblePosition < rows.Count ? rows[position - FirstVisiblePosition] : null;
            if (ItemLongClick == null) return view != null && view.PerformLongClick();
            var args = new ItemLongClickEventArgs(true, this, view, position, RawAdapter.GetItemId(position));
            ItemLongClick(this, args);
            return args.Handled;
        }
    }

    public abstract partial class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        protected AdapterView(Context context) : base(context) { }
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public virtual T Adapter
        {
            get => adapter;
            set { var old = adapter; adapter = value; StandInAdapterChanged(old, value); }
        }

        protected internal override IAdapter RawAdapter => adapter;
    }

    public abstract partial class AbsListView : AdapterView<IListAdapter>
    {
        protected AbsListView(Context context) : base(context) { }
        protected AbsListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AbsListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

    }

    public partial class ListView : AbsListView
    {
        public ListView(Context context) : base(context) { }
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ListView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }

        public void SetSelectionAfterHeaderView() => SetSelection(0);
        public Android.Graphics.Drawables.Drawable Divider { get; set; }
    }

    public abstract partial class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

        internal override bool SelectsFirst => true;
        internal override bool IsChildShown(View child) => child == SelectedView;
    }

    public partial class Spinner : AbsSpinner
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}
