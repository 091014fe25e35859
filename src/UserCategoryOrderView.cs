using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryOrderView : ResultView
	{
		// Constructors
		public UserCategoryOrderView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
