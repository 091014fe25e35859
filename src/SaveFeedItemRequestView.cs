using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SaveFeedItemRequestView : RequestView
	{
		// Constructors
		public SaveFeedItemRequestView() {}

		// Public Property Declarations
		public Guid FeedItemID { get; set; }
	}
	#endregion
}
