using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedMoveView : ResultView
	{
		// Constructors
		public UserFeedMoveView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
