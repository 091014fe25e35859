namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SavedFeedItemsRequestView : RequestView
	{
		// Constructors
		public SavedFeedItemsRequestView() {}

		// Public Property Declarations
		public int Page { get; set; }
	}
	#endregion
}
