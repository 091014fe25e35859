/*
 * Carries the answer to an authentication call: whether it succeeded, the token and when that
 * token expires, on top of ResultView's members.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class AuthView : ResultView
	{
		// Constructors
		public AuthView() {}

		// Public Property Declarations
		public Boolean Success { get; set; }
		public string Token { get; set; }
		public DateTime TokenExpireDate { get; set; }
	}
	#endregion
}
