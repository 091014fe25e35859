/*
 * Feeds a RecyclerView from the public items list, which the hosting activity fills directly
 * before calling NotifyItemRangeInserted. Each view holder gets the activity, the token and this
 * adapter, so a card can read ItemType to pick its menu and can call RemoveItem after a
 * server-side removal. To limit memory, recycling a row frees the cached preview bitmaps of the
 * items 30 positions above and below it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using System.Net.Http;
using ModernHttpClient;
using System.Diagnostics;
using Android.Graphics;

namespace Telmezo.Droid
{
	public class RecentlyReadAdapter : RecyclerView.Adapter
	{
		public List<RecentlyReadItem> items;

		Activity context;
		string token;
		/// <summary>
		/// Read by each card holder, which compares it against Recent and Saved to choose the click
		/// extras and the popup menu.
		/// </summary>
		public string ItemType;


		public RecentlyReadAdapter(Activity context, string token, string ItemType) : base()
		{
			this.context = context;
			this.token = token;
			this.ItemType = ItemType;

			items = new List<RecentlyReadItem>();
		}

		// Create new views (invoked by the layout manager)
		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			Log.Debug ("Telmezo", "Creating view holder");
			//Setup your layout here
			View itemView = LayoutInflater.From(parent.Context)
							.Inflate(Resource.Layout.ExtendedFeedCardItem, parent, false);
			return new RecentlyReadCardHolder(itemView, context, token, this);
		}

		// Replace the contents of a view (invoked by the layout manager)
		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			// Get element from your dataset at this position and replace the contents of the view
			// with that element
			RecentlyReadItem item = items[position];
			RecentlyReadCardHolder vh = holder as RecentlyReadCardHolder;
			vh.BindDataWithViewHolder (item);
		}


		public override void OnViewRecycled (Java.Lang.Object holder)
		{
			RecentlyReadCardHolder vh = holder as RecentlyReadCardHolder;

			Log.Debug ("Telmezo", "Recycling item " + vh.LayoutPosition.ToString () + "-->" + (System.Diagnostics.Process.GetCurrentProcess ().WorkingSet64 / 1000).ToString ());

			int selectedPosition = vh.LayoutPosition;
			// Example: recycling the row at position 40 frees the bitmaps of items 10 and 70 when
			// those exist; the holder downloads a freed image again on its next bind, because it
			// fetches whenever PreviewImageBitmap is null.
			int ReleaseStart = selectedPosition - 30;
			int ReleaseEnd = selectedPosition + 30;

			try{
				// Each release has its own try, so a failure on one side neither skips the other
				// nor stops base.OnViewRecycled from running.
				if (ReleaseStart >= 0 && items.Count > ReleaseStart && items [ReleaseStart] != null && items [ReleaseStart].PreviewImageBitmap != null) {
					items [ReleaseStart].PreviewImageBitmap.Recycle ();
					items [ReleaseStart].PreviewImageBitmap = null;
				}
			} catch{
			}
			try{
				if (items.Count > ReleaseEnd && items [ReleaseEnd] != null && items [ReleaseEnd].PreviewImageBitmap != null) {
					items [ReleaseEnd].PreviewImageBitmap.Recycle ();
					items [ReleaseEnd].PreviewImageBitmap = null;
				}
			} catch{
			}

			base.OnViewRecycled (holder);
		}

		// Return the size of your dataset (invoked by the layout manager)
		public override int ItemCount
		{
			get { return items.Count; }
		}

		public bool RemoveItem(Guid ID){
			// Only the first item with this ID is removed; false means no row matched and nothing
			// was notified.
			int target = items.FindIndex (S => S.ID == ID);
			if (target > -1) {
				items.RemoveAt (target);
				NotifyItemRemoved (target);
				return true;
			} else {
				return false;
			}
		}
	}
}
