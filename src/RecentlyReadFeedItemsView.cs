using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RecentlyReadFeedItemsView : ResultView
	{
		// Constructors
		public RecentlyReadFeedItemsView() {}

		// Public Property Declarations
		public IList<FeedItemViewForRecentlyReadFeedItemsView> FeedItems { get; set; }
	}
	#endregion
}
