/*
 * Pager adapter that gives each page its own fragment and keeps, by position, the live fragment
 * and the saved state of pages that were removed. InstantiateItem returns a kept fragment or makes
 * one with GetItem, seeding it with any saved state, while DestroyItem saves the fragment's state
 * and removes it. Both only queue work on one shared FragmentTransaction, which FinishUpdate
 * commits and runs at once, so the pager's calls up to FinishUpdate form one batch. Item ids come
 * from GetItemId, and NotifyDataSetChanged uses them to move kept states and fragments to new
 * slots. SaveState and RestoreState carry ids, states and fragment references through a Bundle.
 */
using System;
using System.Collections.Generic;

using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Util;
using Android.Views;

using Java.Lang;

namespace Telmezo.Droid
{
    public abstract class MyFragmentStatePagerAdapter : PagerAdapter
    {
        // Keeping track of Fragments
        private FragmentManager mFragmentManager;
        /// <summary>
        /// Opened lazily by InstantiateItem or DestroyItem and set back to null by FinishUpdate.
        /// </summary>
        private FragmentTransaction mCurTransaction = null;
        /// <summary>
        /// Ids of the pages as last known, one per position, matched against the new ids in
        /// NotifyDataSetChanged.
        /// </summary>
        private long[] mItemIds = new long[0];

        /// <summary>
        /// Both lists are indexed by position and may hold null gaps; they are padded with nulls
        /// whenever a higher slot is written.
        /// </summary>
        private List<Android.Support.V4.App.Fragment.SavedState> mSavedState = new List<Android.Support.V4.App.Fragment.SavedState>();
        private List<Android.Support.V4.App.Fragment> mFragments = new List<Android.Support.V4.App.Fragment>();
        /// <summary>
        /// The page whose menu is visible; SetPrimaryItem keeps the menus of all other pages
        /// hidden.
        /// </summary>
        private Android.Support.V4.App.Fragment mCurrentPrimaryItem = null;

        // Logging
        private static string TAG = "FragmentStatePagerAdapter";
        private static bool DEBUG = true;

        /**
        * Return the Fragment associated with a specified position.
        */
        public abstract Android.Support.V4.App.Fragment GetItem(int position);

        // Constructors

        public MyFragmentStatePagerAdapter(FragmentManager fm) 
        {
            mFragmentManager = fm;
            mItemIds = new long[Count];

            for (int i = 0; i < mItemIds.Length; i++)
            {
                mItemIds[i] = GetItemId(i);
            }
        }

        /// <summary>
        /// Ids equal positions, so the remap in NotifyDataSetChanged keeps slot i as slot i while i
        /// is below the new Count.
        /// </summary>
        public int GetItemId(int position)
        {
            return position;
        }

        /// <summary>
        /// Builds the new ids, then moves each kept state and fragment from its old slot to the
        /// slot with the same id. Example with Count going from 3 to 2: ids 0 and 1 keep slots 0
        /// and 1, while id 2 has no match, so its state and fragment are dropped.
        /// </summary>
        public override void NotifyDataSetChanged()
        {
            long[] newItemIds = new long[Count];

            for (int i = 0; i < newItemIds.Length; i++)
            {
                newItemIds[i] = GetItemId(i);
            }

            if (!mItemIds.Equals(newItemIds))
            {
                var savedStates = new List<Android.Support.V4.App.Fragment.SavedState>();
                var fragments = new List<Android.Support.V4.App.Fragment>();

                for (int i = 0; i < mItemIds.Length; i++)
                {
                    // PositionNone marks an old id that is missing from the new set; its state
                    // and fragment are dropped.
                    int j = PositionNone;

                    for (int k = 0; k < newItemIds.Length; k++)
                    {
                        if (mItemIds[i] == newItemIds[k])
                        {
                            j = k;
                            break;
                        }
                    }

                    if (j >= 0)
                    {
                        if (i < mSavedState.Count)
                        {
                            Android.Support.V4.App.Fragment.SavedState ss = mSavedState[i];
                            if (ss != null)
                            {
                                // The list is padded with nulls up to slot j, and the entry is
                                // set at j. Example: an empty list with j=1 becomes [null,
                                // null], then [null, ss].
                                while (savedStates.Count <= j)
                                {
                                    savedStates.Add(null);
                                }

                                savedStates[j] = ss;

                            }
                        }

                        if (i < mFragments.Count)
                        {
                            Android.Support.V4.App.Fragment f = mFragments[i];

                            if (f != null)
                            {
                                while (fragments.Count <= j)
                                {
                                    fragments.Add(null);
                                }

                                fragments[j] = f;
                            }
                        }
                    }
                }

                mItemIds = newItemIds;
                mSavedState = savedStates;
                mFragments = fragments;

            }

            base.NotifyDataSetChanged();
        }

        public override void StartUpdate(View container)
        {
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            // A fragment already kept for this slot is returned as is, without being added to the
            // transaction again.
            if (mFragments.Count > position)
            {
                Android.Support.V4.App.Fragment getfragment = mFragments[position];
                if (getfragment != null)
                {
                    return getfragment;
                }
            }

            if (mCurTransaction == null)
            {
                mCurTransaction = mFragmentManager.BeginTransaction();
            }

            Android.Support.V4.App.Fragment fragment = GetItem(position);
            if (mSavedState.Count > position)
            {
                Android.Support.V4.App.Fragment.SavedState ss = mSavedState[position];
                if (ss != null)
                {
                    // The initial saved state must be given before the fragment is added, so the
                    // page is restored as it was when destroyed.
                    fragment.SetInitialSavedState(ss);
                }
            }
            while (mFragments.Count <= position)
            {
                mFragments.Add(null);
            }

            // New pages start with their menu hidden; SetPrimaryItem shows it for the current page
            // only.
            fragment.SetMenuVisibility(false);
            mFragments[position] = fragment;
            mCurTransaction.Add(container.Id, fragment);

            return fragment;
        }

        /// <summary>
        /// Removes the slot from both lists, so every later position moves down by one; a position
        /// past the end of either list throws.
        /// </summary>
        public void destroyItemState(int position)
        {
            mFragments.RemoveAt(position);
            mSavedState.RemoveAt(position);
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            Android.Support.V4.App.Fragment fragment = (Android.Support.V4.App.Fragment)objectValue;

            if (mCurTransaction == null)
            {
                mCurTransaction = mFragmentManager.BeginTransaction();
            }

            // Only keep this around if it was at a valid position
            if (position >= 0)
            {
                // Negative positions keep no state, but the fragment is still removed below.
                while (mSavedState.Count <= position)
                {
                    mSavedState.Add(null);
                }

                // The state kept here is what InstantiateItem later hands to a new fragment at the
                // same position.
                mSavedState[position] = mFragmentManager.SaveFragmentInstanceState(fragment);

                if (position < mFragments.Count)
                {
                    mFragments[position] = null;
                }
            }

            mCurTransaction.Remove(fragment);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object objectValue)
        {
            Android.Support.V4.App.Fragment fragment = (Android.Support.V4.App.Fragment)objectValue;
            if (fragment != mCurrentPrimaryItem)
            {
                if (mCurrentPrimaryItem != null)
                {
                    mCurrentPrimaryItem.SetMenuVisibility(false);
                }

                if (fragment != null)
                {
                    fragment.SetMenuVisibility(true);
                }

                mCurrentPrimaryItem = fragment;
            }
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (mCurTransaction != null)
            {
                // ExecutePendingTransactions runs the commit right away, so fragments added in
                // this batch are attached before the pager looks for their views.
                mCurTransaction.CommitAllowingStateLoss();
                mCurTransaction = null;
                mFragmentManager.ExecutePendingTransactions();
            }
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object objectValue)
        {
            // A page view belongs to the fragment whose View it is, so pages match only after the
            // transaction has run.
            return ((Android.Support.V4.App.Fragment)objectValue).View == view;
        }

        /// <summary>
        /// Bundle layout: "itemids" holds the ids, "states" holds the saved states array, and "f"
        /// followed by a position holds a reference to each live fragment.
        /// </summary>
        public override IParcelable SaveState()
        {
            Bundle state = new Bundle();

            if (mItemIds.Length > 0)
            {
                state.PutLongArray("itemids", mItemIds);
            }

            if (mSavedState.Count > 0)
            {
                Android.Support.V4.App.Fragment.SavedState[] states = mSavedState.ToArray();

                state.PutParcelableArray("states", states);
            }

            for (int i = 0; i < mFragments.Count; i++)
            {
                Android.Support.V4.App.Fragment fragment = mFragments[i];
                if (fragment != null)
                {
                    string key = "f" + i;
                    mFragmentManager.PutFragment(state, key, fragment);
                }
            }
            return state;
        }

        public override void RestoreState(IParcelable state, ClassLoader loader)
        {
            if (state != null)
            {
                Bundle bundle = (Bundle)state;
                // The class loader is set before any parcelables are read; a null loader is passed
                // on as given.
                bundle.SetClassLoader(loader);
                mItemIds = bundle.GetLongArray("itemids");

                if (mItemIds == null)
                {
                    mItemIds = new long[0];
                }

                IParcelable[] fss = bundle.GetParcelableArray("states");
                // Both lists are rebuilt only from the bundle, and their earlier content is
                // discarded.
                mSavedState.Clear();
                mFragments.Clear();

                if (fss != null)
                {
                    for (int i = 0; i < fss.Length; i++)
                    {
                        mSavedState.Add((Android.Support.V4.App.Fragment.SavedState)fss[i]);
                    }
                }

                ICollection<string> keys = bundle.KeySet();
                foreach (var key in keys)
                {
                    if (key.StartsWith("f"))
                    {
                        // Keys come from SaveState as "f" plus a position; for example, "f2" gives
                        // index 2 and the list is padded to three slots.
                        int index = Int32.Parse(key.Substring(1));
                        Android.Support.V4.App.Fragment f = mFragmentManager.GetFragment(bundle, key);

                        if (f != null)
                        {
                            while (mFragments.Count <= index)
                            {
                                mFragments.Add(null);
                            }

                            // Restored fragments start with their menu hidden until SetPrimaryItem
                            // picks the current one.
                            f.SetMenuVisibility(false);
                            mFragments[index] = f;
                        }
                    }
                }
            }
        }

    }
}
