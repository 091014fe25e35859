/*
 * Result of registration: a success flag, the new account ID and email, and a Token with its
 * expiry, along with the inherited error fields.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class RegisterView : ResultView
	{
		// Constructors
		public RegisterView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
		public Guid ID { get; set; }
		public string EmailAddress { get; set; }
		public string Token { get; set; }
		public DateTime TokenExpireDate { get; set; }
	}
	#endregion
}
