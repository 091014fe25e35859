using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class ResetPasswordView : ResultView
	{
		// Constructors
		public ResetPasswordView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
