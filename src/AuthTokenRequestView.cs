namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AuthTokenRequestView
	{
		// Constructors
		public AuthTokenRequestView() {}

		// Public Property Declarations
		public string Token { get; set; }
	}
	#endregion
}
