using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RemoveSavedFeedItemView : ResultView
	{
		// Constructors
		public RemoveSavedFeedItemView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
