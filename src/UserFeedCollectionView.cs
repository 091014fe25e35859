using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedCollectionView : ResultView
	{
		// Constructors
		public UserFeedCollectionView() {}

		// Public Property Declarations
		public IList<UserFeedView> UserFeeds { get; set; }
	}
	#endregion
}
