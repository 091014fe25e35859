/*
 * A single user category returned as a ResultView. It has the same fields as the collection row
 * form, plus the inherited error fields.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryView : ResultView
	{
		// Constructors
		public UserCategoryView() {}

		// Public Property Declarations
		public Guid? ID { get; set; }
		public String Title { get; set; }
		public int CategoryOrder { get; set; }
	}
	#endregion
}
