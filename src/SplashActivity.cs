/*
 * Launcher screen that, on each start, waits for a network connection, optionally clears the
 * stored login, then opens FeedsActivity when a token is available or StartActivity otherwise.
 * While offline it shows a notice and checks again every five seconds. OnStop cancels that wait so
 * a hidden splash does not go on to open another activity, and the next OnStart begins a fresh
 * wait. NoHistory keeps this screen off the back stack.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Android;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Util;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Media;
using Android.Text;

using Microsoft.AppCenter;
using Microsoft.AppCenter.Crashes;
using Microsoft.AppCenter.Analytics;

using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Gms.Auth.Api.SignIn;
using Android.Runtime;
using Android.Support.V4.App;
using Uri = Android.Net.Uri;
using Android.Provider;
using Android.Database;
using Android.Drm;
using Android.Support.V4.View;
using Android.Support.V4.Content;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Support.V4.Widget;
using Android.Support.V7.View.Menu;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Telmezo.Droid
{
	// Activity that runs on startup and decides whether to go to the start or feeds activities
	[Activity(Label = "Telmezo", Icon = "@drawable/icon", Theme="@style/Telmezo.Splash", MainLauncher=true, NoHistory=true, WindowSoftInputMode=SoftInput.StateHidden)]
	public class SplashActivity : AppCompatActivity, 
								GoogleApiClient.IConnectionCallbacks,
								GoogleApiClient.IOnConnectionFailedListener
	{		
		/// <summary>
		/// Holds the source for the latest OnStart; the loop keeps its own local reference, so it
		/// only sees the cancellation meant for its own run.
		/// </summary>
		CancellationTokenSource networkWait;

		protected override void OnCreate(Bundle bundle)
		{
			base.OnCreate(bundle);

			// Set splash view
			SetContentView (Resource.Layout.Splash);

		}			

		protected override void OnStop ()
		{
			base.OnStop ();
			// OnStart starts the wait again when the screen comes back.
			networkWait.Cancel ();
		}
		protected async override void OnStart ()
		{
			base.OnStart ();

			TextView NoNetworkFound = FindViewById<TextView>(Resource.Id.NoNetworkFound);
			NoNetworkFound.Visibility = ViewStates.Gone;

			// Check for internet connectivity
			var cancel = networkWait = new CancellationTokenSource ();
			while(Global.IsOnline () == false){
				NoNetworkFound.Visibility = ViewStates.Visible;

				// Wait a few seconds and then check for network connectivity
				await Task.Run(() => {
					Log.Debug ("Telmezo", "Waiting for network");
					// The sleep runs on a pool thread, so the UI thread stays free while waiting.
					Thread.Sleep( 5000 );
				});
				// Cancellation is only noticed after a sleep ends, so the loop can run for up to
				// five seconds after OnStop.
				if (cancel.IsCancellationRequested)
					return;
			}
			NoNetworkFound.Visibility = ViewStates.Gone;

			// If needed, perform logout on this page.
			bool PerformLogout = Intent.GetBooleanExtra ("Logout", false);
			// Logout runs before the token lookup below, so that lookup happens after the stored
			// token has been removed.
			if (PerformLogout) {
				Logout ();
			}

			var token = await Global.GetToken (false);
			if (token != null) {
				Intent Feeds = new Intent(this, typeof(FeedsActivity));
				StartActivity (Feeds);
			} else {
				Intent Start = new Intent(this, typeof(StartActivity));
				StartActivity (Start);
			}

		}

		/// <summary>
		/// Clears the stored token and its expiry, and drops the cached TokenRecentlyChecked entry
		/// if one exists.
		/// </summary>
		public void Logout()
		{
			Global.RemoveToken ();
			Global.RemoveTokenExpireDate ();

			// Clear cached memory - the login status has been refreshed
			if (MemoryCache.Cache.Exists ("TokenRecentlyChecked")) {
				MemoryCache.Cache.Remove ("TokenRecentlyChecked");
			}
		}

		public void OnConnectionFailed(ConnectionResult result)
		{
		}

		public void OnConnected(global::Android.OS.Bundle connectionHint)
		{
		}

		public void OnConnectionSuspended(int cause)
		{
		}
	}
}
