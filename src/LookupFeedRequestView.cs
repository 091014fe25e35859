using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class LookupFeedRequestView : RequestView
	{
		// Constructors
		public LookupFeedRequestView() {}

		// Public Property Declarations
		public String FeedURL { get; set; }
	}
	#endregion
}
