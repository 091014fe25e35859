using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemUnreadView : ResultView
	{
		// Constructors
		public FeedItemUnreadView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
