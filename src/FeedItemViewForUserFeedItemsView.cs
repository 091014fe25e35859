/*
 * Item summary held in UserFeedItemsView.FeedItems: identity, title, preview image, word count,
 * dates, read state, and the FeedTitle and UserFeedID of the feed it came from.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemViewForUserFeedItemsView
	{
		// Constructors
		public FeedItemViewForUserFeedItemsView() {}

		// Public Property Declarations
		public Guid ID { get; set; }
		public String Title { get; set; }
		public Boolean HasMainImage { get; set; }
		public String PreviewImageURL { get; set; }
		public int WordCount { get; set; }
		public String Author { get; set; }
		public DateTime DatePublished { get; set; }
		public DateTime DatePublishedLocal { get; set; }
		public String DatePublishedLocalPretty { get; set; }
		public DateTime DateAdded { get; set; }
		/// <summary>
		/// Defaults to false, so an item sent without a value reads as unread.
		/// </summary>
		public Boolean IsRead { get; set; }
		public String FeedTitle { get; set; }
		public Guid UserFeedID { get; set; }
	}
	#endregion
}
