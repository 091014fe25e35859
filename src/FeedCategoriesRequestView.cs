namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedCategoriesRequestView : RequestView
	{
		// Constructors
		public FeedCategoriesRequestView() {}
	}
	#endregion
}
