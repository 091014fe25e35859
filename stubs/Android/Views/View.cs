// Part of the Android stand-in: Android.Views.View and ViewGroup (tree, events, visibility; no drawing or layout).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum DrawingCacheQuality { High = 1048576 }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public partial class View : Java.Lang.Object
    {
        public const int NoId = -1;
        Context context;
        ViewTreeObserver observer;
        IOnClickListener clickListener;
        IOnLongClickListener longClickListener;
        IOnTouchListener touchListener;
        bool pressed;
        internal ViewGroup parent;
        internal IAttributeSet StandInAttrs;

        public View(Context context) { this.context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { StandInAttrs = attrs; }
        public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
        public View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public interface IOnClickListener : IJavaObject { void OnClick(View v); }
        public interface IOnLongClickListener : IJavaObject { bool OnLongClick(View v); }
        public interface IOnTouchListener : IJavaObject { bool OnTouch(View v, MotionEvent e); }

        public class LongClickEventArgs : EventArgs
        {
            public LongClickEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e) { Handled = handled; Event = e; }
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public event EventHandler Click;
        public event EventHandler<LongClickEventArgs> LongClick;
        public event EventHandler<TouchEventArgs> Touch;

        public Context Context => context;
        public Android.Content.Res.Resources Resources => context?.Resources;
        public virtual int Id { get; set; } = NoId;
        public IViewParent Parent => parent;
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public virtual float Alpha { get; set; } = 1f;
        public bool Clickable { get; set; }
        public float TranslationY { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool DrawingCacheEnabled { get; set; }
        public DrawingCacheQuality DrawingCacheQuality { get; set; }
        public Drawable Background { get; set; }
        public virtual Drawable Foreground { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        /// <summary>
        /// Always null in this stub; on Android a view attached to a window returns that window's
        /// token, and only a detached view gives null.
        /// </summary>
        public Android.OS.IBinder WindowToken => null;
        public View RootView { get { View v = this; while (v.parent != null) v = v.parent; return v; } }
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public int Left { get; internal set; }
        public int Top { get; internal set; }
        public int Right => Left + Width;
        public int Bottom => Top + Height;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public bool IsShown => ViewShown(this);

        internal static bool ViewShown(View v)
        {
            for (; v != null; v = v.parent)
            {
                if (v.Visibility != ViewStates.Visible) return false;
                if (v.parent != null && !v.parent.IsChildShown(v)) return false;
            }
            return true;
        }

        public ViewTreeObserver ViewTreeObserver => observer ?? (observer = new ViewTreeObserver());
        internal ViewTreeObserver StandInObserver => observer;

        public void SetOnClickListener(IOnClickListener l) { clickListener = l; Clickable = true; }
        public void SetOnTouchListener(IOnTouchListener l) { touchListener = l; }

        public virtual bool PerformClick()
        {
            bool handled = false;
            if (clickListener != null) { clickListener.OnClick(this); handled = true; }
            if (Click != null) { Click(this, EventArgs.Empty); handled = true; }
            return handled;
        }

        public virtual bool PerformLongClick()
        {
            if (longClickListener != null && longClickListener.OnLongClick(this)) return true;
            if (LongClick != null)
            {
                var args = new LongClickEventArgs(true);
                LongClick(this, args);
                return args.Handled;
            }
            return false;
        }

        internal bool StandInHasClick => clickListener != null || Click != null;

        public View FindViewById(int id) => FindViewTraversal(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewTraversal(id);

        internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (Touch != null)
            {
                var args = new TouchEventArgs(true, e);
                Touch(this, args);
                if (args.Handled) return true;
            }
            if (touchListener != null && Enabled && touchListener.OnTouch(this, e)) return true;
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!Enabled) return Clickable;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down: pressed = true; break;
                case MotionEventActions.Up: if (pressed) { pressed = false; PerformClick(); } break;
                case MotionEventActions.Cancel: pressed = false; break;
            }
            return Clickable || StandInHasClick;
        }

        public bool GetLocalVisibleRect(Rect r)
        {
            // The rectangle is either the whole view or empty, unlike Android, where clipping by
            // parents or by the screen edges can give a partial rectangle.
            bool shown = Android.StandIn.ViewTree.IsOnScreen(this);
            if (r != null) r.Set(0, 0, shown ? Width : 0, shown ? Height : 0);
            return shown;
        }

        public void GetHitRect(Rect outRect) { outRect?.Set(Left, Top, Right, Bottom); }

        public ViewPropertyAnimator Animate() => new ViewPropertyAnimator(this);

        public bool Post(Action action)
        {
            Android.App.Application.SynchronizationContext.Post(_ => action(), null);
            return true;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
        }

        public virtual void SetBackgroundColor(Color color) { Background = new ColorDrawable(color); }
        /// <summary>
        /// Does nothing here, so Background stays as it was; Android replaces the background with
        /// the drawable of that resource.
        /// </summary>
        public virtual void SetBackgroundResource(int resid) { }
        public void SetZ(float z) { }
        public virtual void Invalidate() { }
        public void RefreshDrawableState() { }
        public void ClearAnimation() { }
        public void StartAnimation(Android.Views.Animations.Animation animation) { }
        public void Draw(Canvas canvas) { OnDraw(canvas); DispatchDraw(canvas); }
        protected virtual void OnDraw(Canvas canvas) { }
        protected virtual void DispatchDraw(Canvas canvas) { }
        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) { }
        protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
        protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
        {
            MeasuredWidth = measuredWidth; MeasuredHeight = measuredHeight;
        }

        public override string ToString() => GetType().Name + "(" + (Android.StandIn.ResourceTable.NameOf(Id) ?? "-") + ")";
    }

    public partial class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public partial class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        public partial class MarginLayoutParams : LayoutParams
        {
            public MarginLayoutParams(int width, int height) : base(width, height) { }
            public int LeftMargin { get; set; }
            public int TopMargin { get; set; }
            public int RightMargin { get; set; }
            public int BottomMargin { get; set; }
            public void SetMargins(int left, int top, int right, int bottom)
            {
                LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
            }
        }

        public virtual int ChildCount => children.Count;
        internal IReadOnlyList<View> StandInChildren => children;

        protected virtual LayoutParams GenerateDefaultLayoutParams() => new MarginLayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);

        public virtual void AddView(View child) => AddView(child, -1);

        public virtual void AddView(View child, int index)
        {
            if (child.parent != null)
                throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            if (child.LayoutParameters == null) child.LayoutParameters = GenerateDefaultLayoutParams();
            child.parent = this;
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            OnViewAdded(child);
        }


        public virtual void RemoveView(View view)
        {
            if (view != null && children.Remove(view)) { view.parent = null; OnViewRemoved(view); }
        }

        public virtual void RemoveAllViews()
        {
            foreach (var c in children.ToArray()) RemoveView(c);
        }

        public virtual void OnViewAdded(View child) { }
        public virtual void OnViewRemoved(View child) { }

        internal virtual bool IsChildShown(View child) => true;

        internal override View FindViewTraversal(int id)
        {
            if (Id == id) return this;
            foreach (var c in children.ToArray())
            {
                var found = c.FindViewTraversal(id);
                if (found != null) return found;
            }
            return null;
        }

        bool disallowIntercept;

        public virtual void RequestDisallowInterceptTouchEvent(bool disallowIntercept)
        {
            // The flag stays set until this is called again with false; Android's ViewGroup also
            // clears it itself when a new gesture starts with a down event.
            this.disallowIntercept = disallowIntercept;
            parent?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

        public override bool DispatchTouchEvent(MotionEvent e)
        {
            // The result of OnInterceptTouchEvent is ignored and no child ever receives the event,
            // unlike Android's ViewGroup, which hands the event to the child under the touch point
            // unless it intercepts. Here every event goes to this group's own listeners and
            // OnTouchEvent.
            if (!disallowIntercept) OnInterceptTouchEvent(e);
            return base.DispatchTouchEvent(e);
        }
    }
}
