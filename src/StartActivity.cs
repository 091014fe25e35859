using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Widget;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Auth.Api;
using Android.Gms.Auth;
using Android.Gms.Auth.Api.SignIn;
using Android.Support.V7.App;
using Android.Util;
using static Android.Support.Design.Widget.TabLayout;

using System;
using Android.Text;
using System.Security.Cryptography.X509Certificates;

namespace Telmezo.Droid
{
    /// <summary>
    /// Orientation and screen-size changes are handled by the activity itself, so rotating does not
    /// recreate it and rebuild the pager.
    /// </summary>
    [Activity(Label = "Telmezo", WindowSoftInputMode = Android.Views.SoftInput.StateHidden, Icon = null, ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class StartActivity : AppCompatActivity, GoogleApiClient.IConnectionCallbacks, GoogleApiClient.IOnConnectionFailedListener
    {
        private GenericFragmentPagerAdaptor Adapter { get; set; }
        public ViewPager Pager { get; set; }
        private Android.Support.V7.Widget.Toolbar Tools { get; set; }
        private Android.Support.Design.Widget.TabLayout Tabs { get; set; }
        private string token;

        /// <summary>
        /// The method is async void so it can await the token. Android regains control at the
        /// await, after the layout and its pages are set.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The theme must be set before SetContentView so the inflated views pick it up.
            SetTheme(TelmezoTheme.Instance.GlobalToolbarTheme);

            SetContentView(Resource.Layout.StartPagerLayout);
            Tools = FindViewById<Android.Support.V7.Widget.Toolbar>
                (Resource.Id.tools);
            Tabs = FindViewById<Android.Support.Design.Widget.TabLayout>
                (Resource.Id.ui_tab_layout);
            Pager = FindViewById<Android.Support.V4.View.ViewPager>
                (Resource.Id.pager);

            // Plug in the toolbar as the 'support' action bar
            this.SetSupportActionBar(this.Tools);
            // The title is cleared so only the tabs identify the screen.
            this.SupportActionBar.Title = null;


            // Create an adapter that knows which fragment should be
            //  shown on each page

            this.Adapter = new GenericFragmentPagerAdaptor
                (this.SupportFragmentManager);

            // Fragments are added in tab order: page 0 is sign-in and page 1 is register.
            var LoginFrag = new LoginFragment();
            Adapter.AddFragment("LoginFrag", "Sign In", LoginFrag);

            var RegisterFrag = new RegisterFragment();
            Adapter.AddFragment("RegisterFrag", "Register", RegisterFrag);

            // Sets up the pager with an adapter
            this.Pager.Adapter = this.Adapter;

            // The tab layout needs ViewPager for scrolling tabs
            // ViewPager needs a FragmentManager to load the fragments in to the pages
            this.Tabs.SetupWithViewPager(this.Pager);

            // The token is awaited last, so the layout is shown while it is checked.
            token = await Global.GetToken(false);
        }

        /// <summary>
        /// The Google API client callbacks are implemented with empty bodies, so connection events
        /// are ignored here.
        /// </summary>
        public void OnConnectionFailed(ConnectionResult result)
        {
        }

        public void OnConnected(Bundle connectionHint)
        {
        }

        public void OnConnectionSuspended(int cause)
        {
        }
    }
}
