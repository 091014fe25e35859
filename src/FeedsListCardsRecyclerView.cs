/*
 * A feeds RecyclerView that installs the same touch listener whichever constructor builds it. The
 * listener keeps the parent free to intercept while each event still reaches the view's own touch
 * handling.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Util;
using Android.Support.V4.View;

namespace Telmezo.Droid
{
	public class FeedsListCardsRecyclerView: FeedsListRecyclerView
	{
		public FeedsListCardsRecyclerView(Context context) : base(context)
		{
            this.SetOnTouchListener(new FeedRecyclerViewTouchListener());
        }

		public FeedsListCardsRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            this.SetOnTouchListener(new FeedRecyclerViewTouchListener());
        }

		public FeedsListCardsRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            this.SetOnTouchListener(new FeedRecyclerViewTouchListener());
        }

	}

    public class FeedRecyclerViewTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
         
            
            // Runs on every event, so an earlier request to block parent interception is cleared
            // again each time.
            v.Parent.RequestDisallowInterceptTouchEvent(false);
             v.OnTouchEvent(e);
            // Returning true marks the event consumed, so normal dispatch does not run
            // OnTouchEvent a second time.
            return true;
        }

    }
}
