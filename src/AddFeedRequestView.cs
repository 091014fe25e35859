/*
 * Request data for adding a feed by URL or ID, sent with the inherited Token.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AddFeedRequestView : RequestView
	{
		// Constructors
		public AddFeedRequestView() {}

		// Public Property Declarations
		public String FeedURL { get; set; }
		public Guid FeedID { get; set; }
		/// <summary>
		/// Nullable, so null means no category, which is distinct from Guid.Empty.
		/// </summary>
		public Guid? UserCategoryID { get; set; }
		public Boolean DoSimilarityCheck { get; set; }
	}
	#endregion
}
