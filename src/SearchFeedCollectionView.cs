using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SearchFeedCollectionView : ResultView
	{
		// Constructors
		public SearchFeedCollectionView() {}

		// Public Property Declarations
		public IList<SearchFeedView> SearchFeedResults { get; set; }
	}
	#endregion
}
