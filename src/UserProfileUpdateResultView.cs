using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserProfileUpdateResultView : ResultView
	{
		// Constructors
		public UserProfileUpdateResultView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
