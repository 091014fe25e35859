/*
 * Password reset data: a ResetToken (ForgotPasswordView has a property of the same name), the new
 * password entered twice, and the inherited Token as a separate field.
 */
namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class ResetPasswordRequestView : RequestView
	{
		// Constructors
		public ResetPasswordRequestView() {}

		// Public Property Declarations
		public string ResetToken { get; set; }
		public string NewPassword { get; set; }
		public string ConfirmPassword { get; set; }
	}
	#endregion
}
