/*
 * Moves one or more user feeds, given as a single delimited string of IDs, into the category set
 * by UserCategoryID; the delimiter is not defined here.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedMoveRequestView : RequestView
	{
		// Constructors
		public UserFeedMoveRequestView() {}

		// Public Property Declarations
		public String UserFeedIDListDelimited { get; set; }
		public Guid UserCategoryID { get; set; }
	}
	#endregion
}
