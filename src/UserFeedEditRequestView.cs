/*
 * Edits one user feed with a new title, color and optional category, sent with the inherited
 * Token.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedEditRequestView : RequestView
	{
		// Constructors
		public UserFeedEditRequestView() {}

		// Public Property Declarations
		public Guid UserFeedID { get; set; }
		public String Title { get; set; }
		public String Color { get; set; }
		/// <summary>
		/// Nullable, unlike the UserCategoryID in UserFeedMoveRequestView.
		/// </summary>
		public Guid? UserCategoryID { get; set; }
	}
	#endregion
}
