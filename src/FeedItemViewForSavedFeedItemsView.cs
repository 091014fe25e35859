/*
 * Item summary used in the list in SavedFeedItemsView. It resembles the recently read form but
 * adds DateSaved and IsRead and has no UserFeedID.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemViewForSavedFeedItemsView
	{
		// Constructors
		public FeedItemViewForSavedFeedItemsView() {}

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
		/// Only this summary form carries the save time; it is DateTime.MinValue if never set.
		/// </summary>
		public DateTime DateSaved { get; set; }
		public Boolean IsRead { get; set; }
		/// <summary>
		/// Named SourceTitle here, where the user-feed summary uses FeedTitle.
		/// </summary>
		public String SourceTitle { get; set; }
	}
	#endregion
}
