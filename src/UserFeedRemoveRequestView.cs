using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedRemoveRequestView : RequestView
	{
		// Constructors
		public UserFeedRemoveRequestView() {}

		// Public Property Declarations
		public String UserFeedIDListDelimited { get; set; }
	}
	#endregion
}
