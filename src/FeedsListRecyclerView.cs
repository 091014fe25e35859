/*
 * A RecyclerView that claims a drag later than its base does. On a move it intercepts only once
 * the tracked pointer has passed the touch slop along an axis the layout manager can scroll;
 * otherwise it declines and leaves the gesture uncaptured. Down and PointerDown record which
 * pointer to follow and where it started, and Move measures from that start. Every other action,
 * and every move once dragging has begun, goes to the base logic. SetScrollingTouchSlop keeps
 * mTouchSlop in step with the base.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Util;
using Android.Support.V4.View;

namespace Telmezo.Droid
{
    public class FeedsListRecyclerView : RecyclerView
    {

        public FeedsListRecyclerView(Context context) : base(context)
        {
            // The slop comes from the application context, in pixels already scaled for density,
            // and stays the default until SetScrollingTouchSlop changes it.
            var vc = ViewConfiguration.Get(Android.App.Application.Context);
            mTouchSlop = vc.ScaledTouchSlop;
        }

        public FeedsListRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            var vc = ViewConfiguration.Get(Android.App.Application.Context);
            mTouchSlop = vc.ScaledTouchSlop;
        }

        public FeedsListRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            var vc = ViewConfiguration.Get(Android.App.Application.Context);
            mTouchSlop = vc.ScaledTouchSlop;
        }

        static int INVALID_POINTER = -1;

        /// <summary>
        /// ID of the pointer whose movement is measured; -1 until a Down or PointerDown sets it.
        /// </summary>
        private int mScrollPointerId = INVALID_POINTER;

        private int mInitialTouchX;

        private int mInitialTouchY;


        private int mTouchSlop;

        /// <summary>
        /// The base is called first so its own slop changes, then the value is mirrored here
        /// because the test below reads only mTouchSlop. Unknown constants leave the last value.
        /// </summary>
        public override void SetScrollingTouchSlop(int slopConstant)
        {
            base.SetScrollingTouchSlop(slopConstant);

            var vc = ViewConfiguration.Get(Android.App.Application.Context);

            switch (slopConstant)
            {

                case RecyclerView.TouchSlopDefault:
                    mTouchSlop = vc.ScaledTouchSlop;
                    break;
                case RecyclerView.TouchSlopPagingFlag:
                    mTouchSlop = ViewConfigurationCompat.GetScaledPagingTouchSlop(vc);
                    break;

                default:
                    break;
            }
        }


        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            int action = MotionEventCompat.GetActionMasked(ev);
            int actionIndex = MotionEventCompat.GetActionIndex(ev);
            switch (action)
            {

                case (int)MotionEventActions.Down:
                    {
                        mScrollPointerId = MotionEventCompat.GetPointerId(ev, 0);
                        // Adding 0.5 before the cast rounds positive coordinates to nearest, so
                        // 12.6 becomes 13, the same as on Move.
                        mInitialTouchX = (int)(ev.GetX() + 0.5f);
                        mInitialTouchY = (int)(ev.GetY() + 0.5f);
                        return base.OnInterceptTouchEvent(ev);
                    }

                // A new finger becomes the tracked pointer, and slop is measured from where it
                // landed.
                case (int)MotionEventActions.PointerDown:
                    {
                        mScrollPointerId = MotionEventCompat.GetPointerId(ev, actionIndex);
                        mInitialTouchX = (int)(MotionEventCompat.GetX(ev, actionIndex) + 0.5f);
                        mInitialTouchY = (int)(MotionEventCompat.GetY(ev, actionIndex) + 0.5f);
                        return base.OnInterceptTouchEvent(ev);
                    }

                case (int)MotionEventActions.Move:
                    {
                        int index = MotionEventCompat.FindPointerIndex(ev, mScrollPointerId);
                        // The tracked pointer is not in this event, for instance after it lifted,
                        // so the view declines to intercept.
                        if (index < 0)
                        {
                            return false;
                        }

                        int x = (int)(MotionEventCompat.GetX(ev, index) + 0.5f);
                        int y = (int)(MotionEventCompat.GetY(ev, index) + 0.5f);
                        if (ScrollState != RecyclerView.ScrollStateDragging)
                        {
                            int dx = x - mInitialTouchX;
                            int dy = y - mInitialTouchY;
                            bool canScrollHorizontally = GetLayoutManager().CanScrollHorizontally();
                            bool canScrollVertically = GetLayoutManager().CanScrollVertically();
                            bool startScroll = false;
                            // Precedence reads this as canH && |dx| > slop && (|dx| >= |dy| or
                            // canV). With slop 8 on a horizontal-only list, dx 20 and dy 5 starts
                            // a scroll. With dx 5 and dy 20 nothing starts, since 5 is within slop
                            // and the vertical test needs canV.
                            if (canScrollHorizontally && System.Math.Abs(dx) > mTouchSlop && System.Math.Abs(dx) >= System.Math.Abs(dy) | canScrollVertically)
                            {
                                startScroll = true;
                            }
                            if (canScrollVertically && System.Math.Abs(dy) > mTouchSlop && System.Math.Abs(dy) >= System.Math.Abs(dx) | canScrollHorizontally)
                            {
                                startScroll = true;
                            }
                            // If neither test passes, the base is never asked and the move stays
                            // with the children.
                            return startScroll && base.OnInterceptTouchEvent(ev);
                        }
                        else
                        {
                            return base.OnInterceptTouchEvent(ev);
                        }
                    }

                default:
                    return base.OnInterceptTouchEvent(ev);
            }
        }
    }
}
