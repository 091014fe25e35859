using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SearchFeedRequestView : RequestView
	{
		// Constructors
		public SearchFeedRequestView() {}

		// Public Property Declarations
		public String SearchTerm { get; set; }
	}
	#endregion
}
