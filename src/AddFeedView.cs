/*
 * Result of an add-feed call. Besides the inherited NetworkError, NetworkUnavailable and Errors,
 * it reports whether the feed was found and added, gives its details, and describes any similar
 * feed.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AddFeedView : ResultView
	{
		// Constructors
		public AddFeedView() {}

		// Public Property Declarations
		public Boolean FeedFound { get; set; }
		public Boolean FeedAdded { get; set; }
		public String FeedURL { get; set; }
		public String FeedTitle { get; set; }
		public String FeedDescription { get; set; }
		/// <summary>
		/// Guid.Empty when not set.
		/// </summary>
		public Guid FeedID { get; set; }
		public Boolean SimilarFeedFound { get; set; }
		public String SimilarFeedURL { get; set; }
		public String SimilarFeedTitle { get; set; }
		public String SimilarFeedDescription { get; set; }
	}
	#endregion
}
