using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemFullTextView : ResultView
	{
		// Constructors
		public FeedItemFullTextView() {}

		// Public Property Declarations
		public IList<FeedItemContentItemsView> Content { get; set; }
	}
	#endregion
}
