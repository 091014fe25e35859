using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RemoveSavedFeedItemRequestView : RequestView
	{
		// Constructors
		public RemoveSavedFeedItemRequestView() {}

		// Public Property Declarations
		public Guid FeedItemID { get; set; }
	}
	#endregion
}
