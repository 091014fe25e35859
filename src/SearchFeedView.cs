/*
 * Plain data object for one feed search result. It has the same fields as FeaturedFeedView except
 * that it carries no ID at all.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SearchFeedView
	{
		// Constructors
		public SearchFeedView() {}

		// Public Property Declarations
		public string Title { get; set; }
		public string FavIconLargeURL { get; set; }
		public string Description { get; set; }
		public int NumberOfReaders { get; set; }
		public string Url { get; set; }
		public int AverageArticlesPerWeek { get; set; }
	}
	#endregion
}
