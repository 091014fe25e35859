/*
 * Items of a user feed as summaries, with FeedCount as a separate int beside the list, plus the
 * inherited error fields.
 */
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedItemsView : ResultView
	{
		// Constructors
		public UserFeedItemsView() {}

		// Public Property Declarations
		public int FeedCount { get; set; }
		public IList<FeedItemViewForUserFeedItemsView> FeedItems { get; set; }
	}
	#endregion
}
