/*
 * Sign-up data. It does not derive from RequestView, so there is no Token, and Password and
 * ConfirmPassword are not compared here.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RegisterRequestView
	{
		// Constructors
		public RegisterRequestView() {}

		// Public Property Declarations
		public string EmailAddress { get; set; }
		public string Password { get; set; }
		public string ConfirmPassword { get; set; }
	}
	#endregion
}
