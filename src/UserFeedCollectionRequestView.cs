using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedCollectionRequestView : RequestView
	{
		// Constructors
		public UserFeedCollectionRequestView() {}

		// Public Property Declarations
		public Guid UserCategoryID { get; set; }
	}
	#endregion
}
