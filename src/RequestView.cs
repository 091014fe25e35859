namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RequestView
	{
		// Constructors
		public RequestView() {}

		// Public Property Declarations
		public string Token { get; set; }
	}
	#endregion
}
