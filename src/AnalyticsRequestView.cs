namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AnalyticsRequestView : RequestView
	{
		// Constructors
		public AnalyticsRequestView() {}

		// Public Property Declarations
		public string AppVersion { get; set; }
	}
	#endregion
}
