/*
 * Full detail for one feed item as a ResultView: titles, images, content blocks, dates, read and
 * saved flags, source feed styling, and links to neighbouring items.
 */
using System;
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemView : ResultView
	{
		// Constructors
		public FeedItemView() {}

		// Public Property Declarations
		public Guid ID { get; set; }
		public String Title { get; set; }
		public Boolean HasMainImage { get; set; }
		public String MainImageURL { get; set; }
		public String LargeMainImageURL { get; set; }
		public int AltImageCount { get; set; }
		public int WordCount { get; set; }
		/// <summary>
		/// Content and ContentFull are separate lists of tagged blocks. Either stays null unless
		/// set, because the default constructor does not create them.
		/// </summary>
		public IList<FeedItemContentItemsView> Content { get; set; }
		public IList<FeedItemContentItemsView> ContentFull { get; set; }
		public Boolean FullTextAvailable { get; set; }
		public String Link { get; set; }
		public String Author { get; set; }
		public DateTime DatePublished { get; set; }
		public DateTime DatePublishedLocal { get; set; }
		public String DatePublishedLocalPretty { get; set; }
		public DateTime DateAdded { get; set; }
		public Boolean IsRead { get; set; }
		public Boolean IsSaved { get; set; }
		public String URLSlug { get; set; }
		public String FeedTitle { get; set; }
		public String FeedSourceTitle { get; set; }
		public String FeedSourceFavicon { get; set; }
		public String FeedColor { get; set; }
		public Boolean FeedFullTextEnabled { get; set; }
		/// <summary>
		/// Guid.Empty by default, which is what an unset neighbour reads as.
		/// </summary>
		public Guid NextSiblingID { get; set; }
		public Guid PrevSiblingID { get; set; }
		public Guid UserFeedID { get; set; }
		/// <summary>
		/// SiblingCount and Position are plain ints that default to 0; no relation between them is
		/// checked here.
		/// </summary>
		public int SiblingCount { get; set; }
		public int Position { get; set; }
	}
	#endregion
}
