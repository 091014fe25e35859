using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedCategoriesCollectionView : ResultView
	{
		// Constructors
		public FeedCategoriesCollectionView() {}

		// Public Property Declarations
		public IList<FeedCategoryView> FeedCategoryResults { get; set; }
	}
	#endregion
}
