using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedEditView : ResultView
	{
		// Constructors
		public UserFeedEditView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
