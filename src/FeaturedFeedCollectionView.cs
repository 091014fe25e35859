using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeaturedFeedCollectionView : ResultView
	{
		// Constructors
		public FeaturedFeedCollectionView() {}

		// Public Property Declarations
		public IList<FeaturedFeedView> FeaturedFeedResults { get; set; }
	}
	#endregion
}
