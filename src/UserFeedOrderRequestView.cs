using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedOrderRequestView : RequestView
	{
		// Constructors
		public UserFeedOrderRequestView() {}

		// Public Property Declarations
		public String UserFeedIDListDelimited { get; set; }
	}
	#endregion
}
