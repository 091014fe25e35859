/*
 * A lighter item summary for the recently read list: IDs, title, preview image, word count,
 * author, dates and source title, with no content blocks. It does not derive from ResultView, so
 * it has no error fields.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemViewForRecentlyReadFeedItemsView
	{
		// Constructors
		public FeedItemViewForRecentlyReadFeedItemsView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
		public Guid ID { get; set; }
		public String Title { get; set; }
		public Boolean HasMainImage { get; set; }
		public String PreviewImageURL { get; set; }
		public int WordCount { get; set; }
		public String Author { get; set; }
		public DateTime DatePublished { get; set; }
		/// <summary>
		/// DateTime fields default to DateTime.MinValue when absent.
		/// </summary>
		public DateTime DatePublishedLocal { get; set; }
		public String DatePublishedLocalPretty { get; set; }
		public DateTime DateAdded { get; set; }
		public String SourceTitle { get; set; }
	}
	#endregion
}
