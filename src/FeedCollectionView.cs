using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedCollectionView
	{
		// Constructors
		public FeedCollectionView() {}

		// Public Property Declarations
		public IList<FeedView> Feeds { get; set; }
	}
	#endregion
}
