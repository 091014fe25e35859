using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeaturedFeedRequestView : RequestView
	{
		// Constructors
		public FeaturedFeedRequestView() {}

		// Public Property Declarations
		public String Category { get; set; }
	}
	#endregion
}
