/*
 * Describes a styled range of text by type, start and end, with an optional Index or Url depending
 * on which constructor is used.
 */
using System;

namespace Telmezo.Droid
{
	public class SpanStyle
	{
		// Constructors
		public SpanStyle() {}

		/// <summary>
		/// Values are stored as given, with no check that Start comes before End. Index stays 0 and
		/// Url stays null unless another constructor sets them.
		/// </summary>
		public SpanStyle(string SpanType, int Start, int End)
		{
			this.SpanType = SpanType;
			this.Start = Start;
			this.End = End;
		}

		public SpanStyle(string SpanType, int Start, int End, int Index)
		{
			this.SpanType = SpanType;
			this.Start = Start;
			this.End = End;
			this.Index = Index;
		}

		public SpanStyle(string SpanType, int Start, int End, string Url)
		{
			this.SpanType = SpanType;
			this.Start = Start;
			this.End = End;
			this.Url = Url;
		}

		// Public Property Declarations
		public int Start { get; set; }
		public int End { get; set; }
		public string SpanType { get; set; }
		public int Index { get; set; }
		public string Url { get; set; }
	}
}
