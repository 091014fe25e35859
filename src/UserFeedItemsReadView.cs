using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedItemsReadView : ResultView
	{
		// Constructors
		public UserFeedItemsReadView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
