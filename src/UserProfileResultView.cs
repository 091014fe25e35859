/*
 * Holds a user's profile on top of ResultView: email and names, timezone, the sign-in provider,
 * date and time formats as plain strings, and three on/off preferences.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserProfileResultView : ResultView
	{
		// Constructors
		public UserProfileResultView() {}

		// Public Property Declarations
		public string EmailAddress { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
		public string Timezone { get; set; }
		/// <summary>
		/// The Boolean preferences stay false when the response does not set them.
		/// </summary>
		public Boolean ReceiveNews { get; set; }
		public Boolean StickyFulltext { get; set; }
		public Boolean HideReadArticles { get; set; }
		public string AuthProvider { get; set; }
		public string DateFormat { get; set; }
		public string TimeFormat { get; set; }
	}
	#endregion
}
