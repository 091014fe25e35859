using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryOrderRequestView : RequestView
	{
		// Constructors
		public UserCategoryOrderRequestView() {}

		// Public Property Declarations
		public String UserCategoryIDListDelimited { get; set; }
	}
	#endregion
}
