using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedMergeView : ResultView
	{
		// Constructors
		public UserFeedMergeView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
