using System.Collections.Generic;

using Android.Support.V4.App;

namespace Telmezo.Droid
{
	/// <summary>
	/// Pager adapter for fixed tab screens. Fragments are created by the caller and added in tab
	/// order, each with a tag to find it by and a title for its tab.
	/// </summary>
	public class GenericFragmentPagerAdaptor : FragmentPagerAdapter
	{
		List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();
		List<string> _fragmentTags = new List<string>();
		List<string> _fragmentTitles = new List<string>();

		public GenericFragmentPagerAdaptor(Android.Support.V4.App.FragmentManager fm)
			: base(fm)
		{
		}

		public override int Count
		{
			get { return _fragmentList.Count; }
		}

		public override Android.Support.V4.App.Fragment GetItem(int position)
		{
			return _fragmentList[position];
		}

		/// <summary>
		/// Returns the fragment added with this tag, or null when there is none.
		/// </summary>
		public Android.Support.V4.App.Fragment GetItemByTag(string tag)
		{
			int index = _fragmentTags.IndexOf(tag);
			if (index < 0)
			{
				return null;
			}
			return _fragmentList[index];
		}

		public void AddFragment(string tag, string title, Android.Support.V4.App.Fragment fragment)
		{
			_fragmentTags.Add(tag);
			_fragmentTitles.Add(title);
			_fragmentList.Add(fragment);
		}

		public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
		{
			return new Java.Lang.String(_fragmentTitles[position]);
		}
	}
}
