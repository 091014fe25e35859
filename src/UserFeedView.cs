/*
 * A user feed as a ResultView: its own ID, title, color, favicon, added date and order, plus the
 * list of underlying feeds it holds.
 */
using System;
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class UserFeedView : ResultView
	{
		// Constructors
		public UserFeedView() {}

		// Public Property Declarations
		public Guid ID { get; set; }
		public String Title { get; set; }
		public String Color { get; set; }
		public String FavIconURL { get; set; }
		public DateTime DateAdded { get; set; }
		public int FeedOrder { get; set; }
		/// <summary>
		/// Stays null unless set, because the default constructor does not create it.
		/// </summary>
		public IList<FeedViewForUserFeedView> Feeds { get; set; }
	}
	#endregion
}
