using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AddUserCategoryRequestView : RequestView
	{
		// Constructors
		public AddUserCategoryRequestView() {}

		// Public Property Declarations
		public String Title { get; set; }
	}
	#endregion
}
