using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedRemoveView : ResultView
	{
		// Constructors
		public UserFeedRemoveView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
