using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AnalyticsView : ResultView
	{
		// Constructors
		public AnalyticsView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
