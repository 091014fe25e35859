/*
 * Email and password credentials. Unlike most requests here, it does not derive from RequestView,
 * so it has no Token property.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AuthRequestView
	{
		// Constructors
		public AuthRequestView() {}

		// Public Property Declarations
		public string EmailAddress { get; set; }
		public string Password { get; set; }
	}
	#endregion
}
