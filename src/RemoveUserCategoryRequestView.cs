using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RemoveUserCategoryRequestView : RequestView
	{
		// Constructors
		public RemoveUserCategoryRequestView() {}

		// Public Property Declarations
		public String UserCategoryIDListDelimited { get; set; }
	}
	#endregion
}
