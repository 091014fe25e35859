using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class SaveFeedItemView : ResultView
	{
		// Constructors
		public SaveFeedItemView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
