using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedOrderView : ResultView
	{
		// Constructors
		public UserFeedOrderView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
