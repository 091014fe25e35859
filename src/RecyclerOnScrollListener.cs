/*
 * Raises LoadMoreEvent from scroll callbacks when the list nears its end, so the owner can load
 * another page. It uses the layout manager passed in to find the first visible position.
 */
using System;
using Android.Content.Res;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Views;

namespace Telmezo.Droid
{
    public class RecyclerOnScrollListener : RecyclerView.OnScrollListener
    {
        private LinearLayoutManager LayoutManager;
        public event LoadMoreEventHandler LoadMoreEvent;
        public RecyclerOnScrollListener(LinearLayoutManager layoutManager)
        {
            LayoutManager = layoutManager;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            var visibleItemCount = recyclerView.ChildCount;
            var totalItemCount = recyclerView.GetAdapter().ItemCount;
            var firstVisibleItem = LayoutManager.FindFirstVisibleItemPosition();

            // Fires when the visible range reaches within four items of the end: 5 children from
            // position 16 in 25 items gives 21 >= 21. It can fire on many scroll callbacks in a
            // row while in that range.
            if (visibleItemCount + firstVisibleItem >= (totalItemCount - 4))
            {
                LoadMoreEvent.Invoke(this, null);
            }
        }

        public delegate void LoadMoreEventHandler(object sender, EventArgs e);
    }
}
