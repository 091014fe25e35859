/*
 * One error entry. ResultView keeps a list of these in Errors, each with a numeric ID, a type
 * string and a message.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class Error
	{
		// Constructors
		public Error() {}

		// Public Property Declarations
		public int ID { get; set; }
		public String Type { get; set; }
		public String Message { get; set; }
	}
	#endregion
}
