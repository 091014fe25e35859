// Part of the Android stand-in: Android.Support.V4.Widget (SwipeRefreshLayout, NestedScrollView) and Android.Support.Design.Widget (TabLayout, AppBarLayout).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;

namespace Android.Support.V4.Widget
{
    public partial class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public interface IOnRefreshListener : IJavaObject { void OnRefresh(); }

        public event EventHandler Refresh;
        IOnRefreshListener listener;

        /// <summary>
        /// Setting the flag only stores it and shows no spinner, whereas the library's setter
        /// starts or stops the refresh animation.
        /// </summary>
        public bool Refreshing { get; set; }
        /// <summary>
        /// Both colour setters ignore their arguments, whereas the library applies the colours to
        /// the refresh spinner.
        /// </summary>
        public void SetColorScheme(params int[] colorResIds) { }
        public void SetProgressBackgroundColor(int colorRes) { }

        /// <summary>The pull gesture: shows the spinner and tells the app, unless the layout is disabled.</summary>
        internal bool StandInPull()
        {
            if (!Enabled || Refreshing) return false;
            Refreshing = true;
            listener?.OnRefresh();
            Refresh?.Invoke(this, EventArgs.Empty);
            return true;
        }
    }

    public partial class NestedScrollView : FrameLayout
    {
        public NestedScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
}

namespace Android.Support.Design.Widget
{
    public partial class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }


        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams() => new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);

        public new partial class LayoutParams : LinearLayout.LayoutParams
        {
            public const int ScrollFlagScroll = 1;
            public const int ScrollFlagEnterAlways = 4;
            public LayoutParams(int width, int height) : base(width, height) { }
            public int ScrollFlags { get; set; }
        }
    }

    public partial class TabLayout : HorizontalScrollView
    {
        public const int ModeScrollable = 0;
        public const int ModeFixed = 1;
        public const int GravityFill = 0;

        public interface IOnTabSelectedListener : IJavaObject
        {
            void OnTabReselected(Tab tab);
            void OnTabSelected(Tab tab);
            void OnTabUnselected(Tab tab);
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabUnselectedEventArgs : EventArgs
        {
            public TabUnselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public class TabReselectedEventArgs : EventArgs
        {
            public TabReselectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }

        public sealed partial class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            internal Tab() { }
            public int Position { get; internal set; } = -1;
            public Java.Lang.ICharSequence TextFormatted { get; set; }
            public string Text { get => TextFormatted?.ToString(); set => TextFormatted = value == null ? null : new Java.Lang.String(value); }
            public bool IsSelected => Parent != null && Parent.selected == this;
            public Tab SetText(Java.Lang.ICharSequence text) { TextFormatted = text; return this; }
            public void Select() => Parent?.SelectTab(this);
        }

        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public event EventHandler<TabUnselectedEventArgs> TabUnselected;
        public event EventHandler<TabReselectedEventArgs> TabReselected;

        readonly List<Tab> tabs = new List<Tab>();
        readonly List<IOnTabSelectedListener> listeners = new List<IOnTabSelectedListener>();
        IOnTabSelectedListener setListener;
        Tab selected;
        ViewPager pager;
        PagerAdapter pagerAdapter;
        Observer observer;
        PageListener pageListener;
        bool fromPager;

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public int TabMode { get; set; } = ModeFixed;
        public int TabGravity { get; set; } = GravityFill;
        public int TabCount => tabs.Count;
        public int SelectedTabPosition => selected?.Position ?? -1;
        internal IReadOnlyList<Tab> StandInTabs => tabs;


        public Tab NewTab() => new Tab { Parent = this };
        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void AddTab(Tab tab, bool setSelected)
        {
            tab.Parent = this;
            tabs.Add(tab);
            Renumber();
            if (setSelected) SelectTab(tab);
        }

        public void RemoveAllTabs()
        {
            foreach (var t in tabs) t.Position = -1;
            tabs.Clear();
            selected = null;
        }

        void Renumber()
        {
            for (int i = 0; i < tabs.Count; i++) tabs[i].Position = i;
        }


        public void SetOnTabSelectedListener(IOnTabSelectedListener l)
        {
            if (setListener != null) listeners.Remove(setListener);
            setListener = l;
            if (l != null) listeners.Add(l);
        }

        internal void SelectTab(Tab tab)
        {
            var current = selected;
            if (current == tab)
            {
                if (current == null) return;
                foreach (var l in listeners.ToArray()) l.OnTabReselected(tab);
                TabReselected?.Invoke(this, new TabReselectedEventArgs(tab));
                // Reselecting a tab also moves a linked pager here, whereas the library's pager
                // listener does nothing on reselect.
                if (!fromPager) pager?.SetCurrentItem(tab.Position, true);
                return;
            }
            selected = tab;
            if (current != null)
            {
                foreach (var l in listeners.ToArray()) l.OnTabUnselected(current);
                TabUnselected?.Invoke(this, new TabUnselectedEventArgs(current));
            }
            if (tab != null)
            {
                if (!fromPager) pager?.SetCurrentItem(tab.Position, true);
                foreach (var l in listeners.ToArray()) l.OnTabSelected(tab);
                TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
            }
        }

        sealed class Observer : DataSetObserver
        {
            readonly TabLayout owner;
            public Observer(TabLayout owner) { this.owner = owner; }
            public override void OnChanged() => owner.PopulateFromPager();
        }

        sealed class PageListener : Java.Lang.Object, ViewPager.IOnPageChangeListener
        {
            readonly TabLayout owner;
            public PageListener(TabLayout owner) { this.owner = owner; }
            public void OnPageSelected(int position)
            {
                var tab = owner.GetTabAt(position);
                if (tab == null || tab == owner.selected) return;
                owner.fromPager = true;
                try { owner.SelectTab(tab); } finally { owner.fromPager = false; }
            }
        }

        public void SetupWithViewPager(ViewPager viewPager) => SetupWithViewPager(viewPager, true);

        public void SetupWithViewPager(ViewPager viewPager, bool autoRefresh)
        {
            if (pager != null)
            {
                pager.RemoveOnPageChangeListener(pageListener);
                pager.StandInAdapterChanged -= OnAdapterChanged;
            }
            SetPagerAdapter(null);
            pager = viewPager;
            if (pager == null) { RemoveAllTabs(); return; }
            pageListener = pageListener ?? new PageListener(this);
            pager.AddOnPageChangeListener(pageListener);
            pager.StandInAdapterChanged += OnAdapterChanged;
            SetPagerAdapter(pager.Adapter);
        }

        void OnAdapterChanged(PagerAdapter old, PagerAdapter now) => SetPagerAdapter(now);

        void SetPagerAdapter(PagerAdapter adapter)
        {
            if (pagerAdapter != null && observer != null) pagerAdapter.UnregisterDataSetObserver(observer);
            pagerAdapter = adapter;
            if (adapter != null)
            {
                observer = observer ?? new Observer(this);
                adapter.RegisterDataSetObserver(observer);
            }
            PopulateFromPager();
        }

        void PopulateFromPager()
        {
            RemoveAllTabs();
            if (pagerAdapter == null) return;
            fromPager = true;
            try
            {
                for (int i = 0; i < pagerAdapter.Count; i++)
                    AddTab(NewTab().SetText(pagerAdapter.GetPageTitleFormatted(i)), false);
                if (pager != null && tabs.Count > 0)
                {
                    int cur = pager.CurrentItem;
                    if (cur != SelectedTabPosition && cur < tabs.Count) SelectTab(GetTabAt(cur));
                }
            }
            finally { fromPager = false; }
        }
    }
}
