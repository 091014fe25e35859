using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Util;
using Android.Support.V4.View;

namespace Telmezo.Droid
{
    /// <summary>
    /// A ViewPager whose swipe to change page can be turned off. Page changes made from code still
    /// work.
    /// </summary>
    public class FeedsViewPager : ViewPager
    {

        bool SwipePagingEnabled;

        public FeedsViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            SwipePagingEnabled = true;
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            if (SwipePagingEnabled) {
                
                return base.OnInterceptTouchEvent(ev);
            }
               
            // When swiping is off, the pager never intercepts, so every touch goes to the child
            // pages.
            return false;
        }

        public override bool OnTouchEvent(MotionEvent ev)
        {
            // A touch that no child page consumed comes back to the pager; with swiping off it is
            // not taken as a drag to another page.
            return SwipePagingEnabled && base.OnTouchEvent(ev);
        }

        public void SetSwipePagingEnabled(bool enabled)
        {
            SwipePagingEnabled = enabled;
        }

    }
}
