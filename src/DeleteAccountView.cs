using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class DeleteAccountView : ResultView
	{
		// Constructors
		public DeleteAccountView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
	}
	#endregion
}
