/*
 * One category row in UserCategoryCollectionView, with a nullable ID, a title and a sort position.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserCategoryForUserCategoryCollectionView
	{
		// Constructors
		public UserCategoryForUserCategoryCollectionView() {}

		// Public Property Declarations
		public Guid? ID { get; set; }
		public String Title { get; set; }
		/// <summary>
		/// Defaults to 0 when absent.
		/// </summary>
		public int CategoryOrder { get; set; }
	}
	#endregion
}
