using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RecentlyReadFeedItemRequestView : RequestView
	{
		// Constructors
		public RecentlyReadFeedItemRequestView() {}

		// Public Property Declarations
		public Guid FeedItemID { get; set; }
	}
	#endregion
}
