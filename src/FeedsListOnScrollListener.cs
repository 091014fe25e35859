/*
 * Raises LoadMoreEvent from a card strip's scroll callbacks when the last visible card is within
 * four of the end.
 */
using System;
using Android;
using Android.App;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	public class FeedsListOnScrollListener: RecyclerView.OnScrollListener {

		private LinearLayoutManager LayoutManager;

		public FeedsListOnScrollListener(LinearLayoutManager layoutManager) {
			LayoutManager = layoutManager;
		}

		public delegate void LoadMoreEventHandler(object sender, EventArgs e);
		public event LoadMoreEventHandler LoadMoreEvent;

		public override void OnScrolled (RecyclerView recyclerView, int dx, int dy)
		{
			base.OnScrolled (recyclerView, dx, dy);

			var visibleItemCount = recyclerView.ChildCount;
			var totalItemCount = recyclerView.GetAdapter().ItemCount;
			var firstVisibleItemPosition = LayoutManager.FindFirstVisibleItemPosition();
			Log.Debug("Telmezo", (visibleItemCount + firstVisibleItemPosition) + "-->" + totalItemCount);

			// For example, with 20 cards, the first visible at position 13 and 3 on screen, 16 >=
			// 16 and the event fires. It fires on every such scroll callback; FeedListRowItem's
			// Populating flag drops the repeats.
			if ((visibleItemCount + firstVisibleItemPosition) >= (totalItemCount - 4)) {

				//Pull new items
				LoadMoreEvent(this, null);
			}
		}
	}


}
