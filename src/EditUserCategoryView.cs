using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class EditUserCategoryView : ResultView
	{
		// Constructors
		public EditUserCategoryView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
