/*
 * Asks for one page of items from a user feed, identified by UserFeedID and Page, with the
 * inherited Token.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedItemsRequestView : RequestView
	{
		// Constructors
		public UserFeedItemsRequestView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
		public int Page { get; set; }
	}
	#endregion
}
