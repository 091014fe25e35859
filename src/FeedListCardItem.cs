using System;
using Android.Graphics;

namespace Telmezo.Droid
{
	/// <summary>
	/// One article card's data. It also caches the decoded preview bitmap, which the cards adapter
	/// frees when far off screen.
	/// </summary>
	public class FeedListCardItem
	{
		public Guid ID { get; set; }
		public Guid UserFeedID {get; set;}
		public string Title {get; set;}
		public string PreviewImageURL {get; set;}
		public string DatePublishedPretty {get; set;}
		public Bitmap PreviewImageBitmap {get; set;}
		public Guid PreviewImageToken {get; set;}
		public string SourceTitle { get; set; }
		public string FeedTitle { get; set; }
		public string FeedColor { get; set; }
		/// <summary>
		/// Above 1 means the cards come from a combined feed, so each card shows its source title.
		/// </summary>
		public int FeedCount { get; set; } //count of Feeds for user_feed, signifies these items are part of combined feed
		public bool IsRead { get; set; }
		public FeedListItemCardHolder HolderView { get; set; }
	}
}
