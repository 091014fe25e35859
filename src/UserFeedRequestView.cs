using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedRequestView : RequestView
	{
		// Constructors
		public UserFeedRequestView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
	}
	#endregion
}
