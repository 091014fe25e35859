using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemReadView : ResultView
	{
		// Constructors
		public FeedItemReadView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
