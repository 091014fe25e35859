using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SavedFeedItemsReadView : ResultView
	{
		// Constructors
		public SavedFeedItemsReadView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
