using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryRequestView : RequestView
	{
		// Constructors
		public UserCategoryRequestView() {}

		// Public Property Declarations
		public Guid ID { get; set; }
	}
	#endregion
}
