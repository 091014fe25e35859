using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RemoveUserCategoryView : ResultView
	{
		// Constructors
		public RemoveUserCategoryView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
