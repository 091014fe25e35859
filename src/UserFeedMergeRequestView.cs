using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedMergeRequestView : RequestView
	{
		// Constructors
		public UserFeedMergeRequestView() {}

		// Public Property Declarations
		public String UserFeedIDListDelimited { get; set; }
	}
	#endregion
}
