/*
 * Plain data object for a feed category: title, image URL, description and a reader count. All are
 * settable, with no checks on the values.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedCategoryView
	{
		// Constructors
		public FeedCategoryView() {}

		// Public Property Declarations
		public string Title { get; set; }
		public string ImageURL { get; set; }
		public string Description { get; set; }
		public int NumberOfReaders { get; set; }
	}
	#endregion
}
