/*
 * Adapter for one row's horizontal strip of article cards. The constructor blocks until the user
 * profile is read, to learn whether read articles are hidden. On bind, the read cache is checked:
 * read articles are either removed or bound faded, and unread ones are bound normally. Recycling
 * frees preview bitmaps far from the recycled position and restores the card's default look.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Views.Animations;
using Android.Support.V7.Widget;

namespace Telmezo.Droid
{
	public class FeedsListCardsAdapter: RecyclerView.Adapter
	{
		public List<FeedListCardItem> items;
		readonly Activity context;
		private string token;
		private bool HideReadArticles = false;

		public FeedsListCardsAdapter(Activity context, string token)
		{
			this.context = context;
			this.token = token;
			items = new List<FeedListCardItem>();

			// Runs the profile read on the thread pool and waits for it, so HideReadArticles is
			// settled before any bind.
			Task.Run(async () => { 
				var profile = await Global.GetUserProfile();
				HideReadArticles = profile.HideReadArticles;				
			}).Wait();
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			Log.Debug("Telmezo", "Creating view holder");

			var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.feed_list_item_card, parent, false);
			return new FeedListItemCardHolder(itemView, context);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = items[position];

			//Check if article is read and hide read items config express the hide article
			bool IsRead = Global.CheckArticleReadCache(item.UserFeedID, item.ID);
			if (IsRead)
			{
				// A hidden read article is not bound: it leaves the strip once this layout pass is
				// over, as CheckReads removes read articles, so no holder goes on showing another
				// article in its place.
				if (this.HideReadArticles)
				{
					Application.SynchronizationContext.Post(_ =>
					{
						int at = items.IndexOf(item);
						if (at >= 0) { items.RemoveAt(at); NotifyItemRemoved(at); }
					}, null);
					return;
				}
				// The cache marks the article read even if the loaded data said unread, so the
				// card is shown faded.
				item.IsRead = true;
			}

			var cardholder = holder as FeedListItemCardHolder;
			cardholder.BindDataWithViewHolder(item);
			item.HolderView = cardholder;
		}

		public override void OnViewRecycled(Java.Lang.Object holder)
		{
			var cardholder = holder as FeedListItemCardHolder;
			Log.Debug("Telmezo", "Recycling item " + cardholder.LayoutPosition + "-->" + (System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / 1000L));

			//clear memory after item goes off screen
			int pos = cardholder.LayoutPosition;
			// Bitmaps 30 positions either side of the recycled card are recycled and nulled. For
			// example, recycling position 45 frees items 15 and 75, and BindImage downloads them
			// again if they come back into view.
			int removalIndex = pos - 30;
			int removalIndex2 = pos + 30;

			try
			{
				if (removalIndex >= 0 && items.Count > removalIndex && items[removalIndex] != null && items[removalIndex].PreviewImageBitmap != null)
				{
					items[removalIndex].PreviewImageBitmap.Recycle();
					items[removalIndex].PreviewImageBitmap = null;
				}
			}
			catch { }

			try
			{
				if (items.Count > removalIndex2 && items[removalIndex2] != null && items[removalIndex2].PreviewImageBitmap != null)
				{
					items[removalIndex2].PreviewImageBitmap.Recycle();
					items[removalIndex2].PreviewImageBitmap = null;
				}
			}
			catch { }
            // Undoes the faded, flat read styling so the holder starts with the unread look for
            // its next article.
            cardholder.CardContainer.Alpha = 1;
			cardholder.CardContainer.CardElevation = Utilities.DpsToPixels(4, false, context);

			base.OnViewRecycled(holder);
		}

		public override int ItemCount {
			get {
				return items.Count;
			}
		}
	}
}
