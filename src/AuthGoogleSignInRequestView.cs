namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AuthGoogleSignInRequestView
	{
		// Constructors
		public AuthGoogleSignInRequestView() {}

		// Public Property Declarations
		public string Token { get; set; }
	}
	#endregion
}
