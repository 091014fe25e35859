namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryCollectionRequestView : RequestView
	{
		// Constructors
		public UserCategoryCollectionRequestView() {}
	}
	#endregion
}
