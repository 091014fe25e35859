/*
 * One page of saved item summaries with TotalPages. The request side, SavedFeedItemsRequestView,
 * carries a Page number.
 */
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SavedFeedItemsView : ResultView
	{
		// Constructors
		public SavedFeedItemsView() {}

		// Public Property Declarations
		public IList<FeedItemViewForSavedFeedItemsView> FeedItems { get; set; }
		public int TotalPages { get; set; }
	}
	#endregion
}
