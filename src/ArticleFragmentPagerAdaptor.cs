using System;
using System.Collections.Generic;

using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;

using Java.Lang;

namespace Telmezo.Droid
{
    /// <summary>
    /// This pager keeps its own list of fragments. Fragments are created by the caller and handed
    /// in, rather than built on demand.
    /// </summary>
    public class ArticleFragmentPagerAdaptor : FragmentStatePagerAdapter
    {
        // Keeping track of Fragments

        List<Android.Support.V4.App.Fragment> _fragmentList = new List<Android.Support.V4.App.Fragment>();

        // Constructors

        public ArticleFragmentPagerAdaptor(FragmentManager fm) : base(fm) { }

        public override int Count
        {
            get
            {
                return _fragmentList.Count;
            }
        }

        public void RemoveAllFragments()
        {
            // No NotifyDataSetChanged is raised here, so the pager is not told that the count
            // dropped until the next add or replace.
            _fragmentList.Clear();
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            try
            {
                if (_fragmentList != null)
                {
                    // An out-of-range position returns null instead of throwing.
                    if (position >= 0 && position <= _fragmentList.Count - 1)
                    {
                        return _fragmentList[position];
                    }
                }
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// The cast assumes every page is an ArticleViewPagerFragment. Any other fragment type
        /// throws InvalidCastException here.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            var fragment = (ArticleViewPagerFragment)objectValue;

            // PositionNone makes the pager drop pages that are no longer in the list. Kept pages
            // move to their index in the list, which AddPrevFragment shifts by one.
            if (_fragmentList.Contains(fragment))
            {
                return _fragmentList.IndexOf(fragment);
            }
            else
                return PositionNone;

        }

        public void AddFragment(Android.Support.V4.App.Fragment fragment)
        {
            this._fragmentList.Add(fragment);
            try
            {
                this.NotifyDataSetChanged();
            }
            catch
            {
            }
        }

        public void AddFragmentAt(int position, Android.Support.V4.App.Fragment fragment)
        {
            // The position argument is not used; the fragment always goes to index 0.
            this._fragmentList.Insert(0, fragment);
            try
            {
                this.NotifyDataSetChanged();
            }
            catch
            {
            }
        }

        public void AddPrevFragment(Android.Support.V4.App.Fragment fragment)
        {
            // Adds the fragment to the beginning of _fragmentList. The base class keeps its
            // fragments and saved states by position, so they are set again from the list: each
            // page shown keeps its fragment at its new position, and position 0 gets the new one.
            this._fragmentList.Insert(0, fragment);
            var state = new Android.OS.Bundle();
            foreach (var page in _fragmentList)
                if (page.IsAdded) page.FragmentManager.PutFragment(state, "f" + _fragmentList.IndexOf(page), page);
            RestoreState(state, null);
            try
            {
                this.NotifyDataSetChanged();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Remove a Fragment item and replace with new Fragment item
        /// </summary>
        public void ReplaceFragment(int Position, Android.Support.V4.App.Fragment NewFragment)
        {
            // The container is passed as null, so the base DestroyItem must not rely on it.
            DestroyItem(null, Position, _fragmentList[Position]);
            _fragmentList.RemoveAt(Position);
            // Replacing in place keeps the indexes of all other pages unchanged.
            _fragmentList.Insert(Position, NewFragment);

            try
            {
                this.NotifyDataSetChanged();
            }
            catch
            {
            }
        }

        
    }
}
