/*
 * One underlying feed inside the Feeds list of a UserFeedView, with its status flags, favicon and
 * dates.
 */
using System;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedViewForUserFeedView
	{
		// Constructors
		public FeedViewForUserFeedView() {}

		// Public Property Declarations
		public Guid ID { get; set; }
		public String Title { get; set; }
		public Boolean Verified { get; set; }
		public Boolean Enabled { get; set; }
		public String FavIconURL { get; set; }
		public DateTime DateAdded { get; set; }
		/// <summary>
		/// Nullable, so null stands for no recorded check; DateAdded, by contrast, always holds a
		/// value.
		/// </summary>
		public DateTime? DateLastChecked { get; set; }
	}
	#endregion
}
