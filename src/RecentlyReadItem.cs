/*
 * Row model for the recently read and saved lists; PreviewImageBitmap caches the decoded preview
 * and is set to null when the adapter recycles it.
 */
using System;

namespace Telmezo.Droid
{
	public class RecentlyReadItem
	{
		public Guid ID{ get; set; }
		public Guid UserFeedID{ get; set; }
		public string Title{ get; set; }
		public string PreviewImageURL{ get; set; }
		public string DatePublishedPretty{ get; set; }
		public Android.Graphics.Bitmap PreviewImageBitmap{ get; set; }

		public Guid PreviewImageToken{ get; set; }


		public string SourceTitle { get; set; }
		public string FeedTitle { get; set; }
		public string FeedColor { get; set; }
		public int FeedCount { get; set; }
		public bool IsRead { get; set; }
	}
}
