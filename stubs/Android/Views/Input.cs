// Part of the Android stand-in: touch and key events, editor (IME) actions, gesture detection, view configuration, tree observer, property animator.
using System;
using Android.Content;

namespace Android.Views
{
    [Flags]
    public enum MotionEventActions
    {
        Down = 0, Up = 1, Move = 2, Cancel = 3, PointerDown = 5, PointerUp = 6,
    }

    public partial class MotionEvent : InputEvent
    {
        readonly float[] xs;
        readonly float[] ys;
        readonly int action;

        MotionEvent(long downTime, long eventTime, int action, float[] xs, float[] ys)
        {
            DownTime = downTime; EventTime = eventTime; this.action = action; this.xs = xs; this.ys = ys;
        }

        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
            => new MotionEvent(downTime, eventTime, (int)action, new[] { x }, new[] { y });

        public long DownTime { get; }
        public long EventTime { get; }
        public MotionEventActions Action => (MotionEventActions)action;
        public MotionEventActions ActionMasked => (MotionEventActions)(action & 255);
        public int ActionIndex => (action >> 8) & 255;
        public int PointerCount => xs.Length;
        public float GetX() => xs[0];
        public float GetY() => ys[0];
        public float GetX(int pointerIndex) => xs[pointerIndex];
        public float GetY(int pointerIndex) => ys[pointerIndex];
        /// <summary>
        /// The id is the index here; Android assigns pointer ids separately, so they need not
        /// match.
        /// </summary>
        public int GetPointerId(int pointerIndex) => pointerIndex;
        public int FindPointerIndex(int pointerId) => pointerId >= 0 && pointerId < xs.Length ? pointerId : -1;
    }

    public abstract partial class InputEvent : Java.Lang.Object { }

    public enum Keycode { Enter = 66 }

    public enum KeyEventActions { Down = 0 }

    public partial class KeyEvent : InputEvent
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
    }

    public partial class ViewConfiguration : Java.Lang.Object
    {
        public static ViewConfiguration Get(Context context) => new ViewConfiguration();
        /// <summary>
        /// Fixed at these values here; Android scales touch slops by the display density.
        /// </summary>
        public int ScaledTouchSlop => 8;
        public int ScaledPagingTouchSlop => 16;
        public static int DoubleTapTimeout => 300;
        public static int LongPressTimeout => 500;
    }

    public sealed partial class ViewTreeObserver : Java.Lang.Object
    {
        public class PreDrawEventArgs : EventArgs
        {
            public PreDrawEventArgs(bool handled) { Handled = handled; }
            public bool Handled { get; set; }
        }

        public event EventHandler<PreDrawEventArgs> PreDraw;
        public event EventHandler GlobalLayout;

        internal bool StandInHasPreDraw => PreDraw != null;

        internal void StandInRaisePreDraw()
        {
            PreDraw?.Invoke(this, new PreDrawEventArgs(true));
            GlobalLayout?.Invoke(this, EventArgs.Empty);
        }
    }

    public partial class ViewPropertyAnimator : Java.Lang.Object
    {
        readonly View view;
        internal ViewPropertyAnimator(View view) { this.view = view; }
        /// <summary>
        /// Alpha is set at once here, and the duration is ignored; Android animates toward the
        /// value.
        /// </summary>
        public ViewPropertyAnimator Alpha(float value) { view.Alpha = value; return this; }
        public ViewPropertyAnimator SetDuration(long duration) => this;
        public ViewPropertyAnimator WithEndAction(Java.Lang.IRunnable runnable) { view.Post(runnable.Run); return this; }
    }

    public partial class GestureDetector : Java.Lang.Object
    {
        public interface IOnGestureListener : Android.Runtime.IJavaObject
        {
            bool OnDown(MotionEvent e);
            bool OnSingleTapUp(MotionEvent e);
        }

        public interface IOnDoubleTapListener : Android.Runtime.IJavaObject
        {
            bool OnDoubleTap(MotionEvent e);
            bool OnDoubleTapEvent(MotionEvent e);
        }

        public class SimpleOnGestureListener : Java.Lang.Object, IOnGestureListener, IOnDoubleTapListener
        {
            public virtual bool OnDown(MotionEvent e) => false;
            public virtual bool OnSingleTapUp(MotionEvent e) => false;
            public virtual bool OnDoubleTap(MotionEvent e) => false;
            public virtual bool OnDoubleTapEvent(MotionEvent e) => false;
        }

        readonly IOnGestureListener listener;
        MotionEvent lastUp;
        MotionEvent lastDown;

        public GestureDetector(Context context, IOnGestureListener listener) { this.listener = listener; }

        public virtual bool OnTouchEvent(MotionEvent e)
        {
            bool handled = false;
            switch (e.ActionMasked)
            {
                case MotionEventActions.Down:
                    // Only the time since the last up is checked here; Android also rejects taps
                    // that moved or that land outside the double-tap slop.
                    if (lastUp != null && e.EventTime - lastUp.EventTime <= ViewConfiguration.DoubleTapTimeout
                        && listener is IOnDoubleTapListener dt)
                    {
                        handled |= dt.OnDoubleTap(lastDown ?? e);
                        handled |= dt.OnDoubleTapEvent(e);
                        lastUp = null;
                    }
                    lastDown = e;
                    handled |= listener.OnDown(e);
                    break;
                case MotionEventActions.Up:
                    if (lastDown != null && lastUp == null) handled |= listener.OnSingleTapUp(e);
                    lastUp = e;
                    break;
            }
            return handled;
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, Search = 3 }
}
