/*
 * Adapter for the outer vertical list, with one FeedListItemHolder per feed row. It binds each
 * FeedListRowItem and stores the holder on the row item, so the row item can reach its progress
 * controls. When a row holder is recycled, its strip's scroll position is saved onto the row item
 * at the holder's layout position, for the next bind to restore.
 */
using System;
using System.Collections.Generic;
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
	public class FeedsListAdapter: RecyclerView.Adapter
	{
		public List<FeedListRowItem> items;
		readonly Activity context;
		private string token;

		public FeedsListAdapter(Activity context, string token)
		{
			this.context = context;
			this.token = token;
			items = new List<FeedListRowItem>();
		}



		public override RecyclerView.ViewHolder OnCreateViewHolder (ViewGroup parent, int viewType)
		{
			var itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.feed_list_item, parent, false);
			return new FeedListItemHolder(itemView, token, context);
		}



		public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
		{
			var item = items[position];
			var rowHolder = holder as FeedListItemHolder;
			item.HolderView = rowHolder;
			rowHolder.BindDataWithViewHolder(item);
		}

		public override long GetItemId(int position)
		{
			// Item IDs come from the row item's InternalID rather than from its position.
			return items[position].InternalID;
		}

		public override int ItemCount {
			get {
				return items.Count;
			}
		}

		public override void OnViewRecycled(Java.Lang.Object holder)
		{
			var rowHolder = holder as FeedListItemHolder;
			var pos = rowHolder.LayoutPosition;
			items[pos].ScrollState = rowHolder.mRecyclerView.GetLayoutManager().OnSaveInstanceState();

			Log.Debug("Telmezo", "Recycling Row");

			base.OnViewRecycled(holder);
		}
	}
}
