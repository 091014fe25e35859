using System.Linq;
using Android.Graphics;
using Android.StandIn;
using Android.Widget;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Opens Settings from the current screen and waits until its version line is drawn; it
        /// returns the same device so calls can chain.
        /// </summary>
        static Device OpenSettings(Device d)
        {
            d.Menu("action_settings");
            Assert.True(d.WaitFor("AppVersion TextView \"Version: "), d.Screen());
            return d;
        }

        [Fact]
        public void ProfileChangesAreSavedAndShownAgainOnReopen()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var d = OpenSettings(app.SignIn("ann@example.com"));
                Assert.Contains("EmailAddress TextView \"ann@example.com\"", d.Screen());
                d.Type("FirstName", "Ann");
                d.Type("LastName", "Lee");
                d.Select("UserTimezone", 3);
                d.Tap("ReceiveNews");
                d.Tap("DateFormat"); d.Tap("DMY"); d.Button("OK");
                d.Tap("TimeFormat"); d.Tap("Time24"); d.Button("OK");
                // There is one toast per saved change: first name, last name, timezone, news
                // switch, date format and time format, six in all.
                Assert.Equal(6, d.Toasts.Count(t => t == "Account Details Updated"));

                d.Up();
                Assert.Contains("[FeedsActivity]", d.Screen());
                var screen = OpenSettings(d).Screen();
                Assert.Contains("FirstName EditText \"Ann\"", screen);
                Assert.Contains("LastName EditText \"Lee\"", screen);
                // The spinner shows its position counting from one, so index 3 selected above
                // reads as "(4/".
                Assert.Matches("UserTimezone Spinner .* \\(4/", screen);
                Assert.Contains("ReceiveNews Switch \"Receive News\" [on]", screen);
                d.Tap("DateFormat");
                Assert.Contains("DMY RadioButton \"DD/MM/YYYY\" [on]", d.Screen());
                d.Button("Cancel");
                d.Tap("TimeFormat");
                Assert.Contains("Time24 RadioButton \"24 Hour\" [on]", d.Screen());

                var profile = Service.Instance.UserProfile(token).Result;
                // The stored timezone is the key of the fourth entry in the server's list,
                // matching index 3 in the spinner.
                Assert.Equal(Service.Instance.Timezones().Result.Timezones[3].Key, profile.Timezone);
                // DMY is stored as "dd/MM/yyyy" and the 24-hour choice as "24".
                Assert.Equal(("dd/MM/yyyy", "24"), (profile.DateFormat, profile.TimeFormat));
            }
        }

        [Fact]
        public void FastTypingInANameFieldIsSavedOnce()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var d = OpenSettings(app.SignIn("ann@example.com"));
                // Three keys in one burst: each changes the text before the first save has begun its wait.
                var first = d.Find<EditText>("FirstName");
                d.Ui.Invoke(() => { first.Text = "A"; first.Text = "An"; first.Text = "Ann"; });
                // Waiting for the toast and then for idle lets any later save finish before the
                // toasts are counted.
                Assert.True(d.WaitFor("[toast] Account Details Updated"), d.Screen());
                d.WaitIdle();
                // Exactly one save for the three changes, and it carries the final text.
                Assert.Single(d.Toasts, "Account Details Updated");
                Assert.Equal("Ann", Service.Instance.UserProfile(token).Result.FirstName);
            }
        }

        [Fact]
        public void DisplaySettingsAreStoredAndTheScreensFollowThem()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                var d = app.SignIn("ann@example.com");
                // Opening cards 0 and 1 marks those two articles read; the list is waited for each
                // time before tapping.
                foreach (var card in new[] { 0, 1 })
                {
                    Assert.True(d.WaitFor("Choosing a first oscilloscope"), d.Screen());
                    d.Item("recycler_view_card_row", card);
                    Assert.True(d.WaitFor("[ArticleActivity]"), d.Screen());
                    d.Back();
                }
                OpenSettings(d).Tap("HideReadArticles");
                // The activity is kept so the test can show that choosing a theme rebuilds the
                // screen instead of restyling it.
                var before = d.TopActivity;
                d.Tap("ColorTheme"); d.Tap("DarkThemeButton"); d.Button("OK");
                Assert.True(d.WaitFor("[SettingsActivity] (up) == theme AppTheme_Dark_NonToolbar"), d.Screen());
                Assert.NotSame(before, d.TopActivity);
                d.Tap("CardSize"); d.Tap("Size4"); d.Button("OK");
                d.Tap("ArticleFontType"); d.Tap("FontType1"); d.Button("OK");
                d.Tap("ArticleFontSize"); d.Tap("FontSize3"); d.Button("OK");
                // Each switch is tapped once. Refresh On Start turns on and the other three turn
                // off, as the Global values checked below show.
                foreach (var id in new[] { "RefreshOnStart", "DisplayImages", "AutoHideTools", "PullToRefresh" }) d.Tap(id);

                d.Back();
                Assert.True(d.WaitFor("A cheap bench supply from a laptop brick"), d.Screen());
                var feeds = d.Screen();
                // A freshly built screen: the two read articles are left out, with no empty slot in their place.
                Assert.Matches("\\[0\\] CardContainer CardView\\s+MainContainer RelativeLayout\\s+Title TextView \"A cheap bench supply", feeds);
                Assert.DoesNotContain("Why your I2C bus needs pull-ups", feeds);
                Assert.Contains("[FeedsActivity] == theme AppTheme_Dark_Toolbar", feeds);
                Assert.Contains("main_swipe_refresh_area SwipeRefreshLayout [disabled]", feeds);
                Assert.DoesNotContain("PreviewImage", feeds);
                // The expected size is 16 × 1.2 = 19.2, checked to 3 decimal places.
                Assert.Equal(16 * 1.2, d.Find<TextView>("Title").TextSize, 3); // the feed row's title, "verylarge" at card size large
                Assert.Equal(("large", "slabserif", "large"), (Global.GetCardSize(), Global.GetArticleFontFamily(), Global.GetArticleFontSize()));
                Assert.Equal((true, false, false, false), (Global.GetAlwaysRefreshOnStart(), Global.GetImagesDisplay(), Global.GetAutoHideTools(), Global.GetPullToRefresh()));

                d.Item("recycler_view_card_row", 0);
                Assert.True(d.WaitFor("[ArticleActivity] (up) == theme AppTheme_Dark_Toolbar"), d.Screen());
                var content = d.Find<TextView>("article_fragment_content");
                // Font type 1 shows as the serif typeface, and font size 3 as 20.
                Assert.Equal((Typeface.Serif, 20f), (content.Typeface, content.TextSize));
                d.Back();
                // Refresh On Start: switching away and back refetches the feeds, and does not once it is off.
                app.AddFeed(token, "/feeds/field-journal.atom");
                d.Home();
                Assert.True(d.WaitFor("Title TextView \"Field Science Journal\""), d.Screen());

                var screen = OpenSettings(d).Screen();
                Assert.Contains("RefreshOnStart Switch \"Refresh On Start\" [on]", screen);
                Assert.Contains("PullToRefresh Switch \"Pull To Refresh\" [off]", screen);
                d.Tap("RefreshOnStart");
                d.Back();
                // Turning the option off keeps the feed already fetched.
                Assert.True(d.WaitFor("Title TextView \"Field Science Journal\""), d.Screen());
                app.AddFeed(token, "/feeds/rail-and-road.atom");
                d.Home();
                // Waiting for idle lets any refetch finish, so the new feed's absence shows no
                // refetch was made.
                d.WaitIdle();
                Assert.DoesNotContain("Rail and Road", d.Screen());
                OpenSettings(d);
                d.Tap("CardSize");
                // The card size chosen earlier is still selected when the dialog is reopened.
                Assert.Contains("Size4 RadioButton \"Large\" [on]", d.Screen());
            }
        }

        /// <summary>
        /// A wrong password leaves the account and brings up an error dialog. The right one, with a
        /// reason chosen, returns to the start screen and makes later sign-ins fail.
        /// </summary>
        [Fact]
        public void DeleteAccountRefusesAWrongPasswordAndDeletesWithTheRightOne()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var d = OpenSettings(app.SignIn("ann@example.com"));
                d.Tap("DeleteAccountButton");
                d.Type("DeleteAccountPasswordField", "wrong-password");
                d.Button("Delete My Account");
                var screen = d.Screen();
                Assert.Contains("[dialog] Account Deletion Error", screen);
                Assert.Contains("Invalid Password", screen);
                d.Button("OK");

                d.Tap("DeleteAccountButton");
                d.Type("DeleteAccountPasswordField", "secret1");
                d.Select("DeleteAccountReason", 2);
                d.Button("Delete My Account");
                Assert.True(d.WaitFor("[StartActivity]"), d.Screen());
                Assert.False(Service.Instance.Authenticate("ann@example.com", "secret1", "Android", "Telmezo", "1.0").Result.Success);
            }
        }

        /// <summary>
        /// Each of the three buttons opens a VIEW intent, and the Settings screen stays on top.
        /// </summary>
        [Fact]
        public void HelpDonateAndBulkImportOpenTheBrowser()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var d = OpenSettings(app.SignIn("ann@example.com"));
                d.Tap("HelpButton");
                d.Tap("DonateButton");
                d.Tap("BulkImportButton");
                var screen = d.Screen();
                Assert.Contains("[opened VIEW https://telmezo.example/faq]", screen);
                Assert.Contains("[opened VIEW https://telmezo.example/donate]", screen);
                Assert.Contains("[opened VIEW https://telmezo.example/manage/importfeeds]", screen);
                Assert.Contains("[SettingsActivity]", screen);
            }
        }
    }
}
