using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AddUserCategoryView : ResultView
	{
		// Constructors
		public AddUserCategoryView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
