using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemFullTextRequestView : RequestView
	{
		// Constructors
		public FeedItemFullTextRequestView() {}

		// Public Property Declarations
		public Guid FeedItemID { get; set; }
	}
	#endregion
}
