/*
 * Identifies one item within a user's feed by UserFeedID and FeedItemID, alongside the inherited
 * Token.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemRequestView : RequestView
	{
		// Constructors
		public FeedItemRequestView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
		/// <summary>
		/// Both IDs default to Guid.Empty if not set.
		/// </summary>
		public Guid FeedItemID { get; set; }
	}
	#endregion
}
