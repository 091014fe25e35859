namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RecentlyReadFeedItemsRequestView : RequestView
	{
		// Constructors
		public RecentlyReadFeedItemsRequestView() {}

		// Public Property Declarations
		public int Page { get; set; }
	}
	#endregion
}
