/*
 * A fragment whose view comes from a delegate given at construction; OnCreateView passes its
 * inflater, container and saved state to that delegate and returns the view it builds.
 */
using System;
using Android.Support.V4.App;
using Android.Views;
using Android.OS;
using Android.Runtime;
using Telmezo;


namespace Telmezo.Droid
{
    #region Simple Fragment
    public class SimpleFragment : Fragment
    {
        Func<LayoutInflater, ViewGroup, Bundle, View> _view;
        public SimpleFragment(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            _view = view;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);
            // The base call's result is discarded, so the delegate alone supplies the view.
            return _view(inflater, container, savedInstanceState);
        }
    }
    #endregion
}
