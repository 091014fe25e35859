/*
 * Base of the result views: two network flags and a list of Error entries.
 */
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class ResultView
	{
		// Constructors
		public ResultView()
		{
			// Derived constructors run this implicitly, so Errors starts empty rather than null.
			this.Errors = new List<Error>();
		}

		// Public Property Declarations
		public bool NetworkError { get; set; }
		public bool NetworkUnavailable { get; set; }
		public IList<Error> Errors { get; set; }
	}
	#endregion
}
