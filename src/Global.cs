/*
 * Keeps app-wide state for the Android client across three stores: reader settings and the session
 * token in private shared preferences, the user profile, a token-checked flag and a list of
 * unsaved article IDs in MemoryCache, and read-article marks in LocalCache. GetToken ties most of
 * it together: it reads the stored token and expiry, tests connectivity with IsOnline, asks the
 * server to verify the token when needed, stores any replacement, and may relaunch the app at a
 * splash or start screen. GetUserProfile depends on GetToken. The string setting getters write
 * their default back on first read, while the numeric and typeface mappers only fall back to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Telmezo.Droid
{
	/// <summary>
	/// Static helpers over one shared preferences file named "TelmeZo"; every getter and setter
	/// opens it again, so a key written by one method is visible to the others at once.
	/// </summary>
	public static class Global
	{

		// Server client ID used for Google sign-in.
		public static string GoogleAPIServerClientID
		{
			get
			{
				return "YOUR_GOOGLE_SERVER_CLIENT_ID.apps.googleusercontent.com";
			}
		}




		// Variable for caching article previews that are displayed for being potentially scrolled off screen and need to be reused
		static Bitmap _DefaultPreviewImage;

		// Variable for caching the thumbnail loading image
		static Bitmap _ThumbnailLoadingImage;




		public static void MemoryUsage()
		{
			// Logs the managed heap size in bytes without waiting for a collection, so the number
			// includes garbage not yet collected.
			Android.Util.Log.Debug("Telmezo", GC.GetTotalMemory(false).ToString());
		}

		public static long StartTimer()
		{
			// Returns a raw local-time tick count (100 ns units) that is meant to be handed back
			// to EndTimer.
			return DateTime.Now.Ticks;
		}

		public static int EndTimer(long TimerStart)
		{
			long t1 = DateTime.Now.Ticks;

			long interval = t1 - TimerStart;
			// Ticks become rounded milliseconds. For example, 25,000 ticks is 2.5 ms, and
			// Math.Round's default to-even rounding gives 2. 15,000 ticks gives 1.5 ms, which
			// rounds to 2.
			int milli = Convert.ToInt32(Math.Round(new TimeSpan(interval).TotalMilliseconds, 0));

			return milli;
		}

		public static bool IsOnline()
		{
			try
			{
				// Any exception while getting the service or reading its network info counts as
				// offline.
				Android.Net.ConnectivityManager cm = (Android.Net.ConnectivityManager)Android.App.Application.Context.GetSystemService(Android.App.Application.ConnectivityService);

				// Offline means there is no active network or it is not connected. Whether the
				// server can actually be reached is not tested here.
				if (cm.ActiveNetworkInfo == null || !(cm.ActiveNetworkInfo.IsConnected))
				{
					return false;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		#region Session Token

		public static void RemoveTokenExpireDate()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("TokenExpireDate");
			// Commit writes synchronously, so a GetTokenExpireDate call right after this one
			// already sees the key gone.
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Token Expire Date Removed");
		}
		public static void SetTokenExpireDate(DateTime ExpireDate)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("TokenExpireDate");
			// The date is stored as current-culture text with no DateTimeKind. GetTokenExpireDate
			// reads it back with DateTime.TryParse, and GetToken compares it at face value against
			// DateTime.UtcNow.
			editor.PutString("TokenExpireDate", ExpireDate.ToString());
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Token Expire Date Set");
		}

		/// <summary>
		/// Get the expire date of the session token
		/// Return Null if no session token date exists in preferences
		/// </summary>
		/// <returns>DateTime of session expire</returns>
		public static DateTime? GetTokenExpireDate()
		{
			// Stays null both when the key is missing and when the stored text fails to parse, and
			// GetToken treats both cases as having no usable token.
			DateTime? TokenExpireDate = null;
			string value = null;
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			if (prefs != null)
			{
				value = prefs.GetString("TokenExpireDate", null);
			}
			if (value != null)
			{
				DateTime dtTokenExpireDate;
				if (DateTime.TryParse(value, out dtTokenExpireDate))
				{
					TokenExpireDate = dtTokenExpireDate;
				}
			}
			return TokenExpireDate;
		}

		public static void RemoveToken()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("Token");
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Token Removed");
		}
		public static void SetToken(string Token)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("Token");
			editor.PutString("Token", Token);
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Token Set");
		}

		/// <summary>
		/// Gets the session token from storage and checks with server on validity and updates the sesion token is valid is needed
		/// </summary>
		/// <param name="RedirectForLogin">Perform redirect to login if token is no longer valid</param>
		/// <returns></returns>
		public static async Task<string> GetToken(bool RedirectForLogin)
		{
			// Times the whole check, and the elapsed time is logged after verification finishes.
			long tokenTimer = StartTimer();

			string Token = null;
			Android.Content.ISharedPreferences sharedPrefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			if (sharedPrefs != null)
			{
				Token = sharedPrefs.GetString("Token", null);
			}
			DateTime? TokenExpireDate = GetTokenExpireDate();
			// A token without a readable expiry date is deleted from storage, so a token can only
			// be used when an expiry date is also stored.
			if (TokenExpireDate == null)
			{
				RemoveToken();
				Token = null;
			}
			bool NetworkUnavailable = false;
			// When offline, the token is returned as null but stays in storage. NetworkUnavailable
			// then forces the redirect to the splash screen whatever RedirectForLogin says.
			if (!IsOnline())
			{
				NetworkUnavailable = true;
				Token = null;
			}
			else if (Token != null && TokenExpireDate != null)
			{
				
				// Check if token expired and verify it with the server first before submitting a request
				bool TokenRecentlyChecked = false;
				// The flag exists only after a successful verification has stored it. While it
				// exists, the server is asked again only once the stored expiry has passed.
				if (MemoryCache.Cache.Exists("TokenRecentlyChecked"))
				{
					TokenRecentlyChecked = true;
				}

				// Example: if the expiry is still in the future and the flag exists, there is no
				// server call and the stored token is returned. If the expiry has passed, or the
				// flag is absent, the token is verified.
				if (DateTime.UtcNow > TokenExpireDate.Value || !TokenRecentlyChecked)
				{
					Android.Util.Log.Debug("Telmezo", "Verifying Token");
					long timerstart = StartTimer();
					AuthView auth = await Service.Instance.AuthenticateToken(Token, "Android", "Telmezo", Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName);
					Android.Util.Log.Debug("Telmezo", "TOKEN FROM SERVER: " + Global.EndTimer(timerstart).ToString());
					Android.Util.Log.Debug("Telmezo", "Running version: " + Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName);
					// A network failure during verification leaves the stored token in place but
					// returns null and routes to the splash screen.
					if (auth.NetworkError || auth.NetworkUnavailable)
					{
						Android.Util.Log.Debug("Telmezo", "Network Error or Network Unavailable");
						Token = null;
						NetworkUnavailable = true;
					}
					else if (auth.Success)
					{
						// The token returned from this call is the server's token, not the one
						// read from storage.
						Token = auth.Token;
						// This is fire-and-forget. It reports with the token the server handed back.
						GlobalApplication.RecordAnalytics(Token);
						// The server may hand back a new token and expiry. Both replace the stored
						// ones, and the token returned from this call is the new one.
						Global.SetToken(auth.Token);
						Global.SetTokenExpireDate(auth.TokenExpireDate);
						// Removing and then storing the flag again refreshes it after every
						// successful verification.
						if (MemoryCache.Cache.Exists("TokenRecentlyChecked"))
						{
							MemoryCache.Cache.Remove("TokenRecentlyChecked");
						}
						MemoryCache.Cache.Store("TokenRecentlyChecked", true);
					}
					else if (!(auth.Success))
					{
						// A rejected token is deleted, but its expiry date stays stored. Later
						// calls then find no token and return null without calling the server.
						Android.Util.Log.Debug("Telmezo", "Token Not Valid And No Valid Token Available");
						Token = null;
						Global.RemoveToken();
					}

				}
			}
			
			// In the redirect test below, && binds tighter than ||. Network trouble therefore
			// redirects to the splash screen even when RedirectForLogin is false, while a missing
			// or rejected token redirects to the start screen only when it is true.
			Android.Util.Log.Debug("Telmezo", "TOKEN CHECK COMPLETE: " + Global.EndTimer(tokenTimer).ToString());

			// Redirect for login now by prompting the user to login again because the token was no longer valid
			if (Token == null && RedirectForLogin || NetworkUnavailable)
			{
				if (NetworkUnavailable)
				{
					Android.Content.Intent Main = new Android.Content.Intent(Android.App.Application.Context, typeof(Droid.SplashActivity));
					// Starting from the application context needs NewTask, and ClearTask, which
					// only takes effect together with NewTask, removes the activities already
					// open.
					Main.AddFlags(Android.Content.ActivityFlags.ClearTask);
					Main.AddFlags(Android.Content.ActivityFlags.NewTask);
					Android.App.Application.Context.StartActivity(Main);

				}
				else
				{
					Android.Content.Intent Main = new Android.Content.Intent(Android.App.Application.Context, typeof(Droid.StartActivity));
					Main.AddFlags(Android.Content.ActivityFlags.ClearTask);
					Main.AddFlags(Android.Content.ActivityFlags.NewTask);
					Android.App.Application.Context.StartActivity(Main);
				}
			}
			// Returns null when offline, on a network error, or when the token is missing, has no
			// expiry, or was rejected. Otherwise it returns the stored or refreshed token.
			return Token;
		}
		#endregion

		#region Readers Information and Settings

		public static void SetPullToRefresh(bool DisplayValue)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("PullToRefresh");
			editor.PutBoolean("PullToRefresh", DisplayValue);
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Set PullToRefresh");
		}
		public static bool GetPullToRefresh()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			// Defaults to true when never set, and unlike the string getters, the default is not
			// written back.
			bool value = prefs.GetBoolean("PullToRefresh", true);
			return value;
		}

		public static void SetAutoHideTools(bool DisplayValue)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("AutoHideTools");
			editor.PutBoolean("AutoHideTools", DisplayValue);
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Set AutoHideTools");
		}

		public static bool GetAutoHideTools()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			bool value = prefs.GetBoolean("AutoHideTools", true);
			return value;
		}

		public static void SetImagesDisplay(bool DisplayValue)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("ImagesOn");
			editor.PutBoolean("ImagesOn", DisplayValue);
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Set Images");
		}

		public static bool GetAlwaysRefreshOnStart()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			// Defaults to false, so the reader refreshes on start only after it has been
			// explicitly enabled.
			bool value = prefs.GetBoolean("AlwaysRefreshOnStart", false);
			return value;
		}
		public static void SetAlwaysRefreshOnStart(bool RefreshOnStart)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("AlwaysRefreshOnStart");
			editor.PutBoolean("AlwaysRefreshOnStart", RefreshOnStart);
			editor.Commit();
		}

		public static bool GetImagesDisplay()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			bool value = prefs.GetBoolean("ImagesOn", true);
			return value;
		}

		public static void SetArticleFontFamily(string Family)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("ArticleFontFamily");
			editor.PutString("ArticleFontFamily", Family);
			editor.Commit();
		}
		public static string GetArticleFontFamily()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("ArticleFontFamily", null);
			if (value == null)
			{
				// Writing the default back means later reads find a stored value instead of
				// falling back again.
				SetArticleFontFamily("sansserif");
				value = "sansserif";
			}
			return value;
		}
		public static Typeface GetArticleFontFamilyValue()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("ArticleFontFamily", null);
			if (value == null)
			{
				value = "sansserif";
			}
			// Only "slabserif" maps to Serif. A missing value, "sansserif" or any other text gives
			// SansSerif.
			if (value == "sansserif")
			{
				return Typeface.SansSerif;
			}
			else if (value == "slabserif")
			{
				return Typeface.Serif;
			}
			else return Typeface.SansSerif;
		}

		public static void SetArticleFontSize(string Size)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("ArticleFontSize");
			editor.PutString("ArticleFontSize", Size);
			editor.Commit();
		}
		public static string GetArticleFontSize()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("ArticleFontSize", null);
			if (value == null)
			{
				SetArticleFontSize("medium");
				value = "medium";
			}
			return value;
		}
		public static float GetArticleFontSizeValue()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("ArticleFontSize", null);
			if (value == null)
			{
				value = "medium";
			}
			// Maps "small", "medium" and "large" to 12, 16 and 20. Any other stored text,
			// including a missing value, gives 16.
			if (value == "small")
			{
				return 12f;
			}
			else if (value == "medium")
			{
				return 16f;
			}
			else if (value == "large")
			{
				return 20f;
			}
			else return 16f;
		}

		public static void SetColorTheme(string Theme)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("ColorTheme");
			editor.PutString("ColorTheme", Theme);
			editor.Commit();
		}
		public static string GetColorTheme()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("ColorTheme", null);
			if (value == null)
			{
				SetColorTheme("light");
				value = "light";
			}
			return value;
		}

		public static void SetCardSize(string Size)
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			Android.Content.ISharedPreferencesEditor editor = prefs.Edit();
			editor.Remove("CardSize");
			editor.PutString("CardSize", Size);
			editor.Commit();
			Android.Util.Log.Debug("Telmezo", "Set Card Size");
		}
		/// <summary>
		/// Retrieve the string representation of the reader size. Medium if not set.
		/// </summary>
		/// <returns></returns>
		public static string GetCardSize()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("CardSize", null);
			if (value == null)
			{
				// Writes "medium" back, so a missing CardSize is persisted on first read.
				SetCardSize("medium");
				value = "medium";
			}
			return value;
		}
		/// <summary>
		/// Retrieve the value the reader size. Medium if not set.
		/// </summary>
		/// <returns></returns>
		public static double GetCardSizeValue()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("CardSize", null);
			if (value == null)
			{
				value = "medium";
			}
			// Scale factors are 0.6, 0.8, 1 and 1.2 from "very small" to "large". Any unknown or
			// missing value gives 1.
			if (value == "very small")
			{
				return 0.6;
			}
			else if (value == "small")
			{
				return 0.8;
			}
			else if (value == "medium")
			{
				return 1;
			}
			else if (value == "large")
			{
				return 1.2;
			}
			else return 1;
		}

		public static void IncrementCardSize()
		{
			Android.Content.ISharedPreferences prefs = Android.App.Application.Context.GetSharedPreferences("TelmeZo", Android.Content.FileCreationMode.Private);
			string value = prefs.GetString("CardSize", null);
			if (value == null)
			{
				value = "medium";
			}
			string update = null;
			// Cycles medium → large → very small → small → medium. A stored value outside these
			// four leaves update null, which clears the key, so later reads fall back to medium.
			if (value == "very small")
			{
				update = "small";
			}
			else if (value == "small")
			{
				update = "medium";
			}
			else if (value == "medium")
			{
				update = "large";
			}
			else if (value == "large")
			{
				update = "very small";
			}
			SetCardSize(update);
		}

		#endregion

		#region User Profile

		public static void RefreshUserProfile()
		{
			// Dropping the cached profile makes the next GetUserProfile call fetch it from the
			// server again.
			if (MemoryCache.Cache.Exists("UserProfile"))
			{
				MemoryCache.Cache.Remove("UserProfile");
			}

		}

		public static async Task<UserProfileResultView> GetUserProfile()
		{
			UserProfileResultView profile;

			// On a cache hit, the profile is returned with no token check and no network call.
			if (MemoryCache.Cache.Exists("UserProfile"))
			{
				profile = (UserProfileResultView)MemoryCache.Cache.Get("UserProfile");
			}
			else
			{
				// GetToken(false) does not redirect for a missing token but still redirects when
				// offline. A null token is passed to UserProfile as it is, and the result is
				// cached without inspection until RefreshUserProfile removes it.
				string token = await GetToken(false);
				profile = await Service.Instance.UserProfile(token);
				if (MemoryCache.Cache.Exists("UserProfile"))
				{
					MemoryCache.Cache.Remove("UserProfile");
				}
				MemoryCache.Cache.Store("UserProfile", profile);
			}

			return profile;
		}

		#endregion

		#region Local Cache

		public static void ClearArticlesReadCache()
		{
			// Read marks are keyed by the pair of feed ID and feed-item ID, and clearing them is
			// left entirely to LocalCache.
			LocalCache.Instance.ClearFeedItemReads();
		}

		public static void SetArticleReadCache(Guid UserFeedID, Guid FeedItemID)
		{
			LocalCache.Instance.AddFeedItemRead(UserFeedID, FeedItemID);
		}

		public static bool CheckArticleReadCache(Guid UserFeedID, Guid FeedItemID)
		{
			return LocalCache.Instance.IsFeedItemRead(UserFeedID, FeedItemID);
		}

		public static System.Collections.Generic.IList<Guid> ArticlesUnsaved
		{
			get
			{
				// The getter creates and caches an empty list on first use, so callers that change
				// the returned list change the cached one. If Store throws, the new list is still
				// returned but is not cached.
				List<Guid> value = null;
				if (MemoryCache.Cache.Exists("ArticlesUnsaved"))
				{
					value = (List<Guid>)MemoryCache.Cache.Get("ArticlesUnsaved");
				}
				else
				{
					try
					{
						value = new List<Guid>();
						MemoryCache.Cache.Store("ArticlesUnsaved", value);
					}
					catch { }
				}
				return value;
			}
			set
			{
				// Assigning null only removes the entry, and the next get creates a fresh empty
				// list.
				if (MemoryCache.Cache.Exists("ArticlesUnsaved"))
				{
					MemoryCache.Cache.Remove("ArticlesUnsaved");
				}
				if (value != null)
				{
					MemoryCache.Cache.Store("ArticlesUnsaved", value);
				}
			}
		}

		public static void AddArticleUnsaved(Guid FeedItemID)
		{
			// The linear scan keeps IDs unique, so adding an ID twice has no effect. Add changes
			// the cached list in place, and the assignment stores it again.
			IList<Guid> Unsaved = ArticlesUnsaved;
			foreach (Guid ID in Unsaved)
			{
				if (ID == FeedItemID)
				{
					return;
				}
			}

			Unsaved.Add(FeedItemID);

			ArticlesUnsaved = Unsaved;
		}

		public static void RemoveArticleUnsaved(Guid FeedItemID)
		{
			IList<Guid> UnSaved = ArticlesUnsaved;
			// Only the first match is removed, which is enough because AddArticleUnsaved never
			// stores duplicates.
			int itemindex = UnSaved.IndexOf(FeedItemID);
			if (itemindex >= 0)
			{
				UnSaved.RemoveAt(itemindex);
			}
			ArticlesUnsaved = UnSaved;
		}

		public static bool CheckArticlesUnsavedCache(Guid FeedItemID)
		{
			// Reading ArticlesUnsaved here can create and cache an empty list as a side effect.
			foreach (Guid ID in ArticlesUnsaved)
			{
				if (ID == FeedItemID)
				{
					return true;
				}
			}
			return false;
		}

		#endregion


		#region Cached Objects
		public static Bitmap DefaultPreviewImage
		{
			get
			{
				// The bitmap is taken from the theme drawable once and reused for every later
				// call. The cast throws InvalidCastException if the drawable is not a
				// BitmapDrawable.
				if (_DefaultPreviewImage == null)
				{
					_DefaultPreviewImage = ((Android.Graphics.Drawables.BitmapDrawable)TelmezoTheme.Instance.NoImage).Bitmap;
				}
				return _DefaultPreviewImage;
			}
		}
		public static Bitmap ThumbnailLoadingImage
		{
			get
			{
				if (_ThumbnailLoadingImage == null)
				{
					// Like the preview image, this is cached on first access and not refreshed
					// later.
					_ThumbnailLoadingImage = ((Android.Graphics.Drawables.BitmapDrawable)TelmezoTheme.Instance.ThumbnailLoad).Bitmap;
				}
				return _ThumbnailLoadingImage;
			}
		}
		#endregion
	}

	/// <summary>
	/// Pairs a feed ID with a feed-item ID, the same pair the read-article methods hand to
	/// LocalCache.
	/// </summary>
	public class ArticleRead
	{
		public Guid UserFeedID { get; set; }
		public Guid FeedItemID { get; set; }
	}
}
