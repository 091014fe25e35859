/*
 * Pages a tabbed view over an in-memory list of FeedsListFragment objects, serving each page and
 * its tab title by position from that list. AddFragment skips any fragment whose MyFragTag is
 * already present, so tags stay unique. That lets GetItemByTag find a fragment by tag, which stays
 * correct after RemoveFragment shifts the positions. Titles are read from the fragments on every
 * request, so they follow the list's current order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;

using ModernHttpClient;
using System.Net.Http;
using Android.Graphics;
using Android.Support.Design.Widget;
using Android.Support.V7.App;

// Look at https://developer.xamarin.com/recipes/android/fundamentals/action_bar/work_with_tabs/
// for more information
// Also see https://developer.xamarin.com/recipes/android/controls/selectable_viewpager_tabs/
// for Google style tabs
// And check this for caching implementation:
// https://stackoverflow.com/questions/33100648/set-adapter-of-viewpager-inside-fragment

namespace Telmezo.Droid
{
	public class CategoriesAdaptor : FragmentPagerAdapter
	{
		public IList<FeedsListFragment> FragmentList
		{
			get { return _fragmentList; }
		}

		/// <summary>
		/// Rebuilt from the fragment list on each read, so index i always holds the title of the
		/// fragment at position i.
		/// </summary>
		IList<String> _fragmentTitles
		{
			get
			{
				return _fragmentList.Select(f => f.Title).ToList();
			}
		}

		IList<FeedsListFragment> _fragmentList = new List<FeedsListFragment>();

		public CategoriesAdaptor(Android.Support.V4.App.FragmentManager fm)
			: base(fm)
		{
			_fragmentList = new List<FeedsListFragment>();
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			try {
				// An index outside the list throws and falls to the catch; with three fragments,
				// position 5 gives the tab title N/A.
				return Android.Runtime.CharSequence.ArrayFromStringArray (_fragmentTitles.ToArray ())[position];
			} catch{
				return Android.Runtime.CharSequence.ArrayFromStringArray (new string[]{ "N/A" })[0];
			}
		}

		public override int Count
		{
			get { return _fragmentList.Count; }
		}

		public override global::Android.Support.V4.App.Fragment GetItem(int position)
		{
			// A position outside the list returns null instead of throwing.
			try{
				return _fragmentList [position];
			} catch{
				return null;
			}
		}

		// Return the fragment matched from the index
		public global::Android.Support.V4.App.Fragment GetItemByTag(string Tag)
		{
			// SingleOrDefault throws if two fragments share the tag; the check in AddFragment
			// keeps that from happening for fragments added through it.
			FeedsListFragment targetFragment = _fragmentList.SingleOrDefault(f => f.MyFragTag == Tag);
			if (targetFragment != null) {
				// GetItem can be used for previous item, 
				// but because we are removing items, does not given index match.
				return targetFragment;
			} else {
				return null;
			}
		}

		public void AddFragment(string Tag, string Title, string Token, Guid? UserCategoryID)
		{
			if (_fragmentList.Where(f=>f.MyFragTag == Tag).Count () <= 0) {
				FeedsListFragment fragment = new FeedsListFragment(UserCategoryID, Token, Title, Tag);
				_fragmentList.Add (fragment);
			}
		}
		public void AddFragment(FeedsListFragment fragment)
		{
			if (_fragmentList.Where(f=>f.MyFragTag == fragment.MyFragTag).Count () <= 0) {
				_fragmentList.Add (fragment);
			}
		}
				
		public void RemoveFragment(int index)
		{
			_fragmentList.RemoveAt (index);
		}
	}


}
