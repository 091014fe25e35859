using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryCollectionView : ResultView
	{
		// Constructors
		public UserCategoryCollectionView() {}

		// Public Property Declarations
		public IList<UserCategoryForUserCategoryCollectionView> UserCategories { get; set; }
	}
	#endregion
}
