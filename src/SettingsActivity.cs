/*
 * Builds the settings screen, which mixes preferences kept through Global with an account profile
 * held by a remote service. Device preferences are written as soon as their switch or radio button
 * changes. Account fields stay hidden until a token, the timezone list and the profile have been
 * awaited; they are then filled in, and only after that get change handlers. Every account edit
 * funnels into SaveProfile, a debounced save that sends all account fields together and records
 * the accepted values in the Current properties. Leaving the screen, logging out and deleting the
 * account each start another activity, either over the feeds screen or in a cleared task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Provider;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Gms.Auth.Api;
using Android.Gms.Common.Apis;
using Android.Gms.Common;
using Android.Gms.Auth.Api.SignIn;
using Android.Text;

using Android.Support.V4.Content;
using Android.Content.Res;

using Android.Support.V7.Widget;
using Android.Support.V7.App;

namespace Telmezo.Droid
{
    /// <summary>
    /// NoHistory keeps this screen out of the back stack once the user leaves it. Because
    /// orientation and screen size changes are handled here, a rotation does not recreate the
    /// activity, so the awaited network loads in OnCreate are not repeated.
    /// </summary>
    [Activity (Label = "Settings", Icon = null, NoHistory = true, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize)]			
    public class SettingsActivity : AppCompatActivity
    {
        /// <summary>
        /// Session token fetched at the start of OnCreate and passed to every profile, update and
        /// delete call.
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// The Current properties hold the account values last confirmed by the server. The first
        /// five are filled from the loaded profile in OnCreate, and all of them are overwritten
        /// only after an update reports success.
        /// </summary>
        public string CurrentFirstName { get; set; }
        public string CurrentLastName { get; set; }
        public string CurrentTimezone { get; set; }
        public bool CurrentReceiveNews { get; set; }
		public bool CurrentStickyFulltext { get; set; }
        public bool CurrentHideReadArticles { get; set; }
        public string CurrentDateFormat { get; set; }
        public string CurrentTimeFormat { get; set; }

        /// <summary>
        /// Debounce state for SaveProfile. UserSavePending is true from the first edit until a save
        /// finishes, and UserSaving only while the update request is in flight.
        /// UserSaveMadeWhilePending records an edit that arrived during that request. UserSaveTimer
        /// is reset to 0 by each edit and raised by each wait.
        /// </summary>
        public bool UserSavePending { get; set; }
        public bool UserSaving { get; set; }
        public bool UserSaveMadeWhilePending { get; set; }
        public int UserSaveTimer { get; set; }

        /// <summary>
        /// Loaded in OnCreate. Its Timezones order also fixes the spinner positions, because the
        /// spinner's adapter is built from the same list in the same order.
        /// </summary>
        public TimezoneCollectionView AvailableTimezones { get; set; }

        /// <summary>
        /// These getters read the widgets afresh on every access, so SaveProfile sends what is on
        /// screen when its wait ends, not what was there at the edit that started it.
        /// </summary>
        public string EmailAddressValue { get { return FindViewById<TextView>(Resource.Id.EmailAddress).Text; } }
        public string FirstNameValue { get { return FindViewById<TextView>(Resource.Id.FirstName).Text; } }
        public string LastNameValue { get { return FindViewById<TextView>(Resource.Id.LastName).Text; } }
		/// <summary>
		/// Maps the spinner position back to a timezone key. This works only because the adapter
		/// lists the Values of Timezones in that collection's own order.
		/// </summary>
		public string TimezoneValue { get { Spinner UserTimezone = FindViewById<Spinner>(Resource.Id.UserTimezone); return AvailableTimezones.Timezones[UserTimezone.SelectedItemPosition].Key; } }
        public bool ReceiveNewsValue { get { return FindViewById<Switch>(Resource.Id.ReceiveNews).Checked; } }
        public bool StickyFulltextValue { get { return FindViewById<Switch>(Resource.Id.StickyFulltext).Checked; } }
        public bool HideReadArticlesValue { get { return FindViewById<Switch>(Resource.Id.HideReadArticles).Checked; } }
        /// <summary>
        /// Unlike the getters above, the date and time formats are not read from views; they are
        /// set only when a radio button in their dialogs is clicked.
        /// </summary>
        public string DateFormatValue { get; set; }
        public string TimeFormatValue { get; set; }

		/// <summary>
		/// Runs as async void, so Android sees it return at the first await. The layout is set only
		/// after the token arrives, and the account part is filled in after two more awaits.
		/// </summary>
		protected override async void OnCreate(Bundle bundle)
		{
			base.OnCreate (bundle);

            // Applied before SetContentView below, so the settings layout is inflated with the
            // current theme; ColorThemeDialog relies on this when it restarts the activity.
            SetTheme(TelmezoTheme.Instance.GlobalNonToolbarTheme);

            SupportActionBar.SetIcon(Android.Resource.Color.Transparent);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            // Keeps the keyboard closed on entry even though the name fields are editable.
            Window.SetSoftInputMode(SoftInput.StateHidden);
            token = await Global.GetToken(true);

			SetContentView(Resource.Layout.Settings);

            TextView ColorTheme = FindViewById<TextView>(Resource.Id.ColorTheme);
            ColorTheme.Click += ColorThemeDialog;

            TextView CardSize = FindViewById<TextView>(Resource.Id.CardSize);
            CardSize.Click += CardSizeDialog;

            TextView ArticleFontType = FindViewById<TextView>(Resource.Id.ArticleFontType);
            ArticleFontType.Click += ArticleFontFamilyDialog;

            TextView ArticleFontSize = FindViewById<TextView>(Resource.Id.ArticleFontSize);
            ArticleFontSize.Click += ArticleFontSizeDialog;

            // These four switches write only through Global and are not part of the profile save.
            // Each switch's state is set before its handler is attached, so that initial set
            // writes nothing. The handler then inverts the stored value on every change rather
            // than copying the switch's new state.
            Switch RefreshOnStart = FindViewById<Switch>(Resource.Id.RefreshOnStart);
            RefreshOnStart.Checked = Global.GetAlwaysRefreshOnStart();
            RefreshOnStart.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { if (Global.GetAlwaysRefreshOnStart()) { Global.SetAlwaysRefreshOnStart(false); } else { Global.SetAlwaysRefreshOnStart(true); } };

            Switch DisplayImages = FindViewById<Switch>(Resource.Id.DisplayImages);
            DisplayImages.Checked = Global.GetImagesDisplay();
            DisplayImages.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { if (Global.GetImagesDisplay()) { Global.SetImagesDisplay(false); } else { Global.SetImagesDisplay(true); } };

            Switch AutoHideTools = FindViewById<Switch>(Resource.Id.AutoHideTools);
            AutoHideTools.Checked = Global.GetAutoHideTools();
            AutoHideTools.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { if (Global.GetAutoHideTools()) { Global.SetAutoHideTools(false); } else { Global.SetAutoHideTools(true); } };

            Switch PullToRefresh = FindViewById<Switch>(Resource.Id.PullToRefresh);
            PullToRefresh.Checked = Global.GetPullToRefresh();
            PullToRefresh.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { if (Global.GetPullToRefresh()) { Global.SetPullToRefresh(false); } else { Global.SetPullToRefresh(true); } };

            TextView EmailAddress = FindViewById<TextView>(Resource.Id.EmailAddress);
            EditText FirstName = FindViewById<EditText>(Resource.Id.FirstName);
            EditText LastName = FindViewById<EditText>(Resource.Id.LastName);
            Spinner UserTimezone = FindViewById<Spinner>(Resource.Id.UserTimezone);
            Switch ReceiveNews = FindViewById<Switch>(Resource.Id.ReceiveNews);
            Switch StickyFulltext = FindViewById<Switch>(Resource.Id.StickyFulltext);
            Switch HideReadArticles = FindViewById<Switch>(Resource.Id.HideReadArticles);

            // Logout and delete are account actions, so they stay hidden along with the account
            // fields until the profile has loaded.
            TextView LogoutButton = FindViewById<TextView>(Resource.Id.LogoutButton);
            TextView DeleteAccountButton = FindViewById<TextView>(Resource.Id.DeleteAccountButton);

            TextView DateFormat = FindViewById<TextView>(Resource.Id.DateFormat);
            DateFormat.Click += DateFormatDialog;

            TextView TimeFormat = FindViewById<TextView>(Resource.Id.TimeFormat);
            TimeFormat.Click += TimeFormatDialog;

            TextView HelpButton = FindViewById<TextView>(Resource.Id.HelpButton);
            TextView DonateButton = FindViewById<TextView>(Resource.Id.DonateButton);
            TextView BulkImportButton = FindViewById<TextView>(Resource.Id.BulkImportButton);            
            TextView AppVersion = FindViewById<TextView>(Resource.Id.AppVersion);

            // Account controls start Invisible, not Gone, so they keep their space while the
            // service calls run and the page does not shift when they appear.
            EmailAddress.Visibility = ViewStates.Invisible;
            FirstName.Visibility = ViewStates.Invisible;
            LastName.Visibility = ViewStates.Invisible;
            UserTimezone.Visibility = ViewStates.Invisible;
            ReceiveNews.Visibility = ViewStates.Invisible;
			StickyFulltext.Visibility = ViewStates.Invisible;
            HideReadArticles.Visibility = ViewStates.Invisible;
            LogoutButton.Visibility = ViewStates.Invisible;
            DeleteAccountButton.Visibility = ViewStates.Invisible;
            DateFormat.Visibility = ViewStates.Invisible;
            TimeFormat.Visibility = ViewStates.Invisible;

            // Timezones and profile are fetched one after the other, and both must succeed before
            // any account control is shown.
            AvailableTimezones = await Service.Instance.Timezones();
            UserProfileResultView UserProfile = await Service.Instance.UserProfile(token);

            // On any failure the method returns here. The account controls then stay invisible and
            // their save handlers are never attached. The help, donate, import and version lines
            // below are also never wired or filled.
            if (AvailableTimezones == null || AvailableTimezones.NetworkError || UserProfile == null || UserProfile.NetworkError)
            {
                Toast toast = Toast.MakeText(Android.App.Application.Context, Resource.String.NetworkOffline, ToastLength.Long);
                toast.View.SetBackgroundResource(Resource.Drawable.toast);
                toast.Show();
                return;
            }

            // The spinner shows each timezone's Value as its label; the matching Key is what gets
            // saved.
            List<string> TimezoneData = new List<string>();
            foreach (var timezone in AvailableTimezones.Timezones)
            {
                TimezoneData.Add(timezone.Value);
            }
            ArrayAdapter adapter = new ArrayAdapter(this, Resource.Layout.spinner_item, TimezoneData.ToArray());
            UserTimezone.Adapter = adapter;

            // Any exception while setting these texts is swallowed, and the field keeps its layout
            // text.
            try { EmailAddress.Text = UserProfile.EmailAddress; } catch { }
            try { FirstName.Text = UserProfile.FirstName; } catch { }
            try { LastName.Text = UserProfile.LastName; } catch { }
            ReceiveNews.Checked = UserProfile.ReceiveNews;
			StickyFulltext.Checked = UserProfile.StickyFulltext;
            HideReadArticles.Checked = UserProfile.HideReadArticles;

            // Seeds the confirmed values from the server profile, so later comparisons such as the
            // timezone check in the ItemSelected handler start from what the server holds.
            CurrentFirstName = UserProfile.FirstName;
            CurrentLastName = UserProfile.LastName;
            CurrentTimezone = UserProfile.Timezone;
            CurrentReceiveNews = UserProfile.ReceiveNews;
            CurrentStickyFulltext = UserProfile.StickyFulltext;

            // DeleteAccountButton is left out here because its visibility depends on the auth
            // provider below.
            EmailAddress.Visibility = ViewStates.Visible;
            FirstName.Visibility = ViewStates.Visible;
            LastName.Visibility = ViewStates.Visible;
            UserTimezone.Visibility = ViewStates.Visible;
            ReceiveNews.Visibility = ViewStates.Visible;
			StickyFulltext.Visibility = ViewStates.Visible;
            HideReadArticles.Visibility = ViewStates.Visible;
            LogoutButton.Visibility = ViewStates.Visible;
            DateFormat.Visibility = ViewStates.Visible;
            TimeFormat.Visibility = ViewStates.Visible;

            // Account deletion is offered only to accounts whose AuthProvider is exactly
            // "Telmezo". Other providers get Gone, so the button also takes no space in the
            // layout.
            if (UserProfile.AuthProvider != null && UserProfile.AuthProvider == "Telmezo")
            {
                DeleteAccountButton.Visibility = ViewStates.Visible;
            }
            else
            {
                DeleteAccountButton.Visibility = ViewStates.Gone;
            }

            // Finds the position of the profile's timezone key. If none matches, the spinner keeps
            // its first entry, which then counts as the current zone so that its selection event
            // during setup saves nothing.
            int TimezoneIndex = 0;
            foreach (var timezone in AvailableTimezones.Timezones)
            {
                if (timezone.Key == UserProfile.Timezone)
                {
                    UserTimezone.SetSelection(TimezoneIndex);
                    break;
                }
                TimezoneIndex++;
            }
            // Example with three zones and no match: the loop ends with TimezoneIndex 3, equal to
            // Count, so CurrentTimezone takes the first key. A match at position 0 stops the loop
            // at 0 and the test fails. An empty list also fails, because both sides are 0.
            if (TimezoneIndex > 0 && TimezoneIndex == AvailableTimezones.Timezones.Count) { CurrentTimezone = TimezoneValue; }

            // The flags are cleared before any handler can call SaveProfile.
            UserSavePending = false;
            UserSaving = false;

            // Handlers are attached only after the fields were filled above, so loading the
            // profile into the views does not start a save. Every later edit to these fields
            // starts or extends the debounce.
            FirstName.TextChanged += (object b, Android.Text.TextChangedEventArgs c) => { SaveProfile(true); };
            LastName.TextChanged += (object b, Android.Text.TextChangedEventArgs c) => { SaveProfile(true); };
            // The spinner reports a selection once it is laid out. Comparing against
            // CurrentTimezone keeps that initial report, and a reselection of the saved zone, from
            // starting a save.
            UserTimezone.ItemSelected += (object b, AdapterView.ItemSelectedEventArgs c) => { if (TimezoneValue != CurrentTimezone) { SaveProfile(true); } };
            ReceiveNews.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { SaveProfile(true); };
			StickyFulltext.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { SaveProfile(true); };
            HideReadArticles.CheckedChange += (object b, CompoundButton.CheckedChangeEventArgs c) => { SaveProfile(true); };

            LogoutButton.Click += (object b, EventArgs c) => { Logout(); };
            DeleteAccountButton.Click += (object b, EventArgs c) => { DeleteAccountDialog(); };
            // The help, donate and import entries each hand a fixed web page to whatever app
            // handles a view intent.
            HelpButton.Click += (object b, EventArgs c) => { var uri = Android.Net.Uri.Parse("https://telmezo.example/faq"); var intent = new Intent(Intent.ActionView, uri); StartActivity(intent); };
            DonateButton.Click += (object b, EventArgs c) => { var uri = Android.Net.Uri.Parse("https://telmezo.example/donate"); var intent = new Intent(Intent.ActionView, uri); StartActivity(intent); };
            BulkImportButton.Click += (object b, EventArgs c) => { var uri = Android.Net.Uri.Parse("https://telmezo.example/manage/importfeeds"); var intent = new Intent(Intent.ActionView, uri); StartActivity(intent); };
            // Shows the version name from this package's own package info.
            AppVersion.Text = "Version: " + Android.App.Application.Context.PackageManager.GetPackageInfo(Android.App.Application.Context.PackageName, 0).VersionName;
		}

        /// <summary>
        /// Returns to the splash screen with the Logout extra set. NewTask with ClearTask removes
        /// every activity in the task, so back cannot lead here again. What the extra triggers is
        /// up to SplashActivity.
        /// </summary>
        public void Logout()
        {
            var Splash = new Intent(this, typeof(SplashActivity));
            Splash.PutExtra("Logout", true);
            Splash.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask);

            StartActivity(Splash);
        }

        /// <summary>
        /// FirstRun is true for calls from edit handlers and dialogs, and false only for the
        /// restart below. That restart must skip the pending check, or the check would swallow it
        /// because of the call's own earlier run.
        /// </summary>
        public async void SaveProfile(bool FirstRun)
        {
            // While the update request is in flight, an edit only sets a flag. The save in
            // progress then runs once more when it finishes, picking up all such edits in one
            // request.
            if (UserSaving == true)
            {
                UserSaveMadeWhilePending = true;
                return;
            }

            // A new edit during the wait resets the counter and returns, leaving the waiting call
            // to notice the reset.
            if (FirstRun && UserSavePending == true)
            {
                UserSaveTimer = 0;
                return;
            }

            // Debounce: the first call bumps UserSaveTimer to 1 and waits 500 ms. A change during
            // that wait resets the timer to 0, so the check below fails and SaveProfile(false)
            // restarts the wait. Example: edits at 0 ms and 300 ms give timer 1, then 0; at 500 ms
            // it sees 0, re-enters, gets 1 and saves at about 1000 ms. Timer and flag are set on
            // the calling (UI) thread before the wait, so an edit right behind this one already
            // finds the save pending.
            UserSaveTimer++;
            UserSavePending = true;
            // The delay runs on a pool thread so the calling thread is not blocked; the code after
            // the await resumes on the caller's context.
            await Task.Run(() =>
            {
                System.Threading.Thread.Sleep(500);
            });

            // A counter still at 1 means no edit arrived during the 500 ms, so the save goes
            // ahead.
            if (UserSaveTimer == 1)
            {                
                UserSaving = true;

                // All account fields are sent together, read from the views at this moment. The
                // date and time formats are whatever their dialogs last set.
                UserProfileUpdateResultView result = await Service.Instance.UpdateUserProfile(token, FirstNameValue, LastNameValue, TimezoneValue, ReceiveNewsValue, StickyFulltextValue, HideReadArticlesValue, DateFormatValue, TimeFormatValue);

                // On failure nothing is shown and the Current values keep the previous confirmed
                // state, while the flags are still cleared below.
                if (result.Success)
                {
                    CurrentFirstName = FirstNameValue;
                    CurrentLastName = LastNameValue;
                    CurrentTimezone = TimezoneValue;
                    CurrentReceiveNews = ReceiveNewsValue;
                    CurrentStickyFulltext = StickyFulltextValue;
                    CurrentHideReadArticles = HideReadArticlesValue;
                    CurrentDateFormat = DateFormatValue;
                    CurrentTimeFormat = TimeFormatValue;

                    // Asks Global to refresh its profile; the format dialogs take their initial
                    // check from Global.GetUserProfile.
                    Global.RefreshUserProfile();

                    Toast toast = Toast.MakeText(Android.App.Application.Context, "Account Details Updated", ToastLength.Short);
                    toast.View.SetBackgroundResource(Resource.Drawable.toast);
                    toast.Show();
                }

                // Clearing all three before the possible rerun lets that rerun start a fresh
                // debounce instead of hitting the guards at the top.
                UserSaving = false;
                UserSavePending = false;
                UserSaveTimer = 0;

                // An edit made during the request triggers one more full debounce and save, so the
                // last values on screen are sent too.
                if (UserSaveMadeWhilePending)
                {
                    UserSaveMadeWhilePending = false;
                    SaveProfile(true);
                }
            }
            else
            {
                // Passing false skips the pending guard, so this call starts another 500 ms wait
                // with the counter back at 1.
                SaveProfile(false);
            }
        }

		/// <summary>
		/// Up goes back to the feeds screen. ClearTop removes any activities above an existing
		/// feeds instance, and Finish closes this one.
		/// </summary>
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			// Home is the platform id of the action bar home (up) item, enabled in OnCreate.
			if (item.ItemId == Android.Resource.Id.Home)
			{
                var Feeds = new Intent(this, typeof(FeedsActivity));
                Feeds.SetFlags(ActivityFlags.ClearTop);
                StartActivity(Feeds);

                Finish();

				return true;
			}

			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Back behaves like Up, so it lands on the feeds screen rather than on whatever was below
		/// this one.
		/// </summary>
		public override void OnBackPressed()
		{            
            var Feeds = new Intent(this, typeof(FeedsActivity));
            Feeds.SetFlags(ActivityFlags.ClearTop);
            StartActivity(Feeds);

            Finish();
		}

        /// <summary>
        /// Each radio button stores and applies its theme immediately. Cancel only disposes the
        /// builder, so a theme clicked before Cancel stays in effect.
        /// </summary>
        private void ColorThemeDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.ColorThemeDialog, null);

            RadioButton LightThemeButton = (RadioButton)inputView.FindViewById(Resource.Id.LightThemeButton);
            RadioButton DarkThemeButton = (RadioButton)inputView.FindViewById(Resource.Id.DarkThemeButton);
            RadioButton BlackoutThemeButton = (RadioButton)inputView.FindViewById(Resource.Id.BlackoutThemeButton);

            string CurrentColorTheme = Global.GetColorTheme();
            // NewColorTheme starts equal to the stored theme, so pressing OK without choosing
            // another theme does not restart the screen.
            string NewColorTheme = Global.GetColorTheme();
            if (CurrentColorTheme == "light") { LightThemeButton.Checked = true; } else if (CurrentColorTheme == "dark") { DarkThemeButton.Checked = true; } else if (CurrentColorTheme == "blackout") { BlackoutThemeButton.Checked = true; }
            LightThemeButton.Click += (object b, EventArgs c) => { Global.SetColorTheme("light"); TelmezoTheme.Instance.SetTheme(); NewColorTheme = "light"; };
            DarkThemeButton.Click += (object b, EventArgs c) => { Global.SetColorTheme("dark"); TelmezoTheme.Instance.SetTheme(); NewColorTheme = "dark"; };
            BlackoutThemeButton.Click += (object b, EventArgs c) => { Global.SetColorTheme("blackout"); TelmezoTheme.Instance.SetTheme(); NewColorTheme = "blackout"; };

            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Theme");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => {
                builder.Dispose();
                try
                {
                    // A changed theme is applied by finishing and starting this activity with its
                    // own Intent, so OnCreate runs again and applies the theme before inflating
                    // the layout.
                    if (CurrentColorTheme != NewColorTheme)
                    {
                        Finish();
                        StartActivity(Intent);
                    }
                }
                catch { }
            });
            builder.Show();
        }

        /// <summary>
        /// Like the theme dialog, the chosen card size is stored on click; OK and Cancel both only
        /// dispose the builder.
        /// </summary>
        private void CardSizeDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.CardSizeDialog, null);

            RadioButton Size1 = (RadioButton)inputView.FindViewById(Resource.Id.Size1);
            RadioButton Size2 = (RadioButton)inputView.FindViewById(Resource.Id.Size2);
            RadioButton Size3 = (RadioButton)inputView.FindViewById(Resource.Id.Size3);
            RadioButton Size4 = (RadioButton)inputView.FindViewById(Resource.Id.Size4);

            Size1.Click += (object b, EventArgs c) => { Global.SetCardSize("very small"); };
            Size2.Click += (object b, EventArgs c) => { Global.SetCardSize("small"); };
            Size3.Click += (object b, EventArgs c) => { Global.SetCardSize("medium"); };
            Size4.Click += (object b, EventArgs c) => { Global.SetCardSize("large"); };
            string CurrentSize = Global.GetCardSize();
            // A stored value outside these four leaves every button unchecked. Checking a button
            // from code does not raise Click, so this step writes nothing.
            if (CurrentSize == "very small") { Size1.Checked = true; } else if (CurrentSize == "small") { Size2.Checked = true; } else if (CurrentSize == "medium") { Size3.Checked = true; } else if (CurrentSize == "large") { Size4.Checked = true; }

            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Card Size");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => { builder.Dispose(); });
            builder.Show();
        }

        /// <summary>
        /// Clicks only set TimeFormatValue, and nothing reaches the server until OK, which feeds
        /// SaveProfile like any other edit. After Cancel the clicked value stays in TimeFormatValue
        /// and goes out with the next save.
        /// </summary>
        private async void TimeFormatDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.TimeFormatDialog, null);

            RadioButton Time12 = (RadioButton)inputView.FindViewById(Resource.Id.Time12);
            RadioButton Time24 = (RadioButton)inputView.FindViewById(Resource.Id.Time24);

            Time12.Click += (object b, EventArgs c) => { TimeFormatValue = "12"; };
            Time24.Click += (object b, EventArgs c) => { TimeFormatValue = "24"; };

            // The initial check comes from Global's profile, awaited before the dialog is shown.
            // If that profile is null or holds another value, no button is checked. Setting
            // Checked here does not run the Click handlers, so TimeFormatValue is not set by it.
            UserProfileResultView profile = await Global.GetUserProfile();

            if (profile != null)
            {
                if (profile.TimeFormat == "12")
                {
                    Time12.Checked = true;
                }
                else if (profile.TimeFormat == "24")
                {
                    Time24.Checked = true;
                }
            }

            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Time Format");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => { SaveProfile(true); builder.Dispose(); });
            builder.Show();
        }

        /// <summary>
        /// Works like TimeFormatDialog: three date patterns are written to DateFormatValue and sent
        /// on OK through SaveProfile.
        /// </summary>
        private async void DateFormatDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.DateFormatDialog, null);

            RadioButton MDY = (RadioButton)inputView.FindViewById(Resource.Id.MDY);
            RadioButton DMY = (RadioButton)inputView.FindViewById(Resource.Id.DMY);
            RadioButton YMD = (RadioButton)inputView.FindViewById(Resource.Id.YMD);

            MDY.Click += (object b, EventArgs c) => { DateFormatValue = "M/d/yyyy"; };
            DMY.Click += (object b, EventArgs c) => { DateFormatValue = "dd/MM/yyyy"; };
            YMD.Click += (object b, EventArgs c) => { DateFormatValue = "yyyy/MM/dd"; };

            UserProfileResultView profile = await Global.GetUserProfile();

            // Checks the button whose pattern exactly equals the cached profile's; any other
            // string leaves all three unchecked.
            if (profile != null)
            {
                if (profile.DateFormat == "M/d/yyyy")
                {
                    MDY.Checked = true;
                }
                else if (profile.DateFormat == "dd/MM/yyyy")
                {
                    DMY.Checked = true;
                }
                else if (profile.DateFormat == "yyyy/MM/dd")
                {
                    YMD.Checked = true;
                }
            }

            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Date Format");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => { SaveProfile(true); builder.Dispose(); });
            builder.Show();
        }

        /// <summary>
        /// Stores the font family on click, like the card size dialog; both buttons only dispose
        /// the builder.
        /// </summary>
        private void ArticleFontFamilyDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.ArticleFontTypes, null);

            RadioButton FontType1 = (RadioButton)inputView.FindViewById(Resource.Id.FontType1);
            RadioButton FontType2 = (RadioButton)inputView.FindViewById(Resource.Id.FontType2);

            FontType1.Click += (object b, EventArgs c) => { Global.SetArticleFontFamily("slabserif"); };
            FontType2.Click += (object b, EventArgs c) => { Global.SetArticleFontFamily("sansserif"); };

            string CurrentFontType = Global.GetArticleFontFamily();
            if (CurrentFontType == "slabserif") { FontType1.Checked = true; } else if (CurrentFontType == "sansserif") { FontType2.Checked = true; }

            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Article Font Type");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => { builder.Dispose(); });
            builder.Show();
        }

        private void ArticleFontSizeDialog(object sender, EventArgs e)
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.ArticleFontSizes, null);

            RadioButton FontSize1 = (RadioButton)inputView.FindViewById(Resource.Id.FontSize1);
            RadioButton FontSize2 = (RadioButton)inputView.FindViewById(Resource.Id.FontSize2);
            RadioButton FontSize3 = (RadioButton)inputView.FindViewById(Resource.Id.FontSize3);

            FontSize1.Click += (object b, EventArgs c) => { Global.SetArticleFontSize("small"); };
            FontSize2.Click += (object b, EventArgs c) => { Global.SetArticleFontSize("medium"); };
            FontSize3.Click += (object b, EventArgs c) => { Global.SetArticleFontSize("large"); };

            // Any stored size other than these three names leaves no button checked.
            string CurrentFontSize = Global.GetArticleFontSize();
            if (CurrentFontSize == "small") { FontSize1.Checked = true; } else if (CurrentFontSize == "medium") { FontSize2.Checked = true; } else if (CurrentFontSize == "large") { FontSize3.Checked = true; }

            var builder = new Android.App.AlertDialog.Builder(this);
            builder.SetTitle("Article Font Size");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            builder.SetPositiveButton("OK", (b, c) => { builder.Dispose(); });
            builder.Show();
        }

        /// <summary>
        /// The reason spinner lists a string-array resource. The positive button passes the typed
        /// password and the selected reason to InitiateAccountDelete.
        /// </summary>
        public void DeleteAccountDialog()
        {
            View inputView = LayoutInflater.Inflate(Resource.Layout.DeleteAccountDialog, null);
            
            EditText Password = (EditText)inputView.FindViewById(Resource.Id.DeleteAccountPasswordField);
            Spinner Reason = (Spinner)inputView.FindViewById(Resource.Id.DeleteAccountReason);
            var adapter = Android.Widget.ArrayAdapter.CreateFromResource(this, Resource.Array.DeleteAccountReasons, Android.Resource.Layout.SimpleSpinnerItem);
            adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);
            Reason.Adapter = adapter;            

            var builder = new Android.App.AlertDialog.Builder(this);
            builder.SetTitle("Delete Account");
            builder.SetView(inputView);
            builder.SetNegativeButton("Cancel", (b, c) => { builder.Dispose(); });
            // SelectedItem is the label rather than an index, so the service receives the reason
            // text as shown.
            builder.SetPositiveButton("Delete My Account", (b, c) => { var ReasonText = Reason.SelectedItem.ToString(); InitiateAccountDelete(Password.Text, ReasonText); });
            builder.Show();
        }

        /// <summary>
        /// Any unsuccessful result is reported with the same fixed "Invalid Password" message.
        /// Success leads straight to Logout, which clears the task.
        /// </summary>
        public async void InitiateAccountDelete(string Password, string ReasonText)
        {
            DeleteAccountView result = await Service.Instance.DeleteAccount(token, Password, ReasonText);

            if (!result.Success)
            {
                var builder = new Android.App.AlertDialog.Builder(this);
                builder.SetIconAttribute(Android.Resource.Attribute.AlertDialogIcon);
                builder.SetTitle("Account Deletion Error");
                builder.SetMessage("Invalid Password");
                builder.SetNegativeButton("OK", CancelClicked);
                builder.Show();
            }
            else
            {
                Logout();
            }
        }

        /// <summary>
        /// Handler for the error alert's button that does nothing; the alert closes by itself when
        /// the button is pressed.
        /// </summary>
        void CancelClicked(object sender, DialogClickEventArgs e)
        {

        }
    }
}
