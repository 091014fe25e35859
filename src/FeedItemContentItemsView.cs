/*
 * One tagged block of item content: a Tag and a list of strings. FeedItemView and
 * FeedItemFullTextView hold lists of these.
 */
using System;
using System.Collections.Generic;

namespace Telmezo.Droid
{
	#region RESTObject Classes
	// ==================================================
	// RESTObject Classes
	// ==================================================
	public class FeedItemContentItemsView
	{
		// Constructors
		public FeedItemContentItemsView(String ItemTag, String InitialData)
		{
			this.Tag = ItemTag;
			// Each tagged constructor creates a fresh list, so Data is non-null after them. The
			// parameterless constructor leaves both Tag and Data null.
			this.Data = new List<String>();
			this.Data.Add(InitialData);
		}

		public FeedItemContentItemsView(String ItemTag)
		{
			this.Tag = ItemTag;
			this.Data = new List<String>();
		}

		// Parameterless constructor needed for the serializer to work
		public FeedItemContentItemsView() {}

		// Public Property Declarations
		public string Tag { get; set; }
		public IList<String> Data { get; set; }
	}
	#endregion
}
