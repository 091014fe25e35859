/*
 * Renames a user category, using the category's Guid and a new Title, sent with the Token from
 * RequestView.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class EditUserCategoryRequestView : RequestView
	{
		// Constructors
		public EditUserCategoryRequestView() {}

		// Public Property Declarations
		public Guid UserCategoryID { get; set; }
		public String Title { get; set; }
	}
	#endregion
}
