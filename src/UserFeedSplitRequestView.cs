using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedSplitRequestView : RequestView
	{
		// Constructors
		public UserFeedSplitRequestView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
	}
	#endregion
}
