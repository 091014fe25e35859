using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedSplitView : ResultView
	{
		// Constructors
		public UserFeedSplitView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
