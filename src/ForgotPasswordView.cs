namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class ForgotPasswordView : ResultView
	{
		// Constructors
		public ForgotPasswordView() {}

		// Public Property Declarations
		public string ResetToken { get; set; }
	}
	#endregion
}
