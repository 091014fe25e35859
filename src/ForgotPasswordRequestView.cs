namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class ForgotPasswordRequestView : RequestView
	{
		// Constructors
		public ForgotPasswordRequestView() {}

		// Public Property Declarations
		public string EmailAddress { get; set; }
	}
	#endregion
}
