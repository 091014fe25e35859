/*
 * End-to-end tests of the main feeds screen: one tab per category (no tabs without categories),
 * one row per user feed with a strip of article cards, and the menu, refresh and error paths. Each
 * test seeds the server through TestApp and Service.Instance before sign-in, then drives the
 * device and reads its text dump. Tests that need a server failure point the TELMEZO_API_URL
 * environment variable at an unreachable address. They set it back to the test server's API before
 * the next step.
 */
using System;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;
using Android.Views;
using Android.Widget;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class FeedsTests
    {
        [Fact]
        public void TabsRowsCardsPagingAndTheNoFeedsLinkBackToItsTab()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var tech = TestApp.Category(token, "Tech");
                var food = TestApp.Category(token, "Food");
                app.AddFeed(token, "/feeds/circuit-notes.xml", tech);
                app.AddFeed(token, "/feeds/byte-sized.xml", tech);
                // Gives Circuit Notes a row colour. The title container's background is later
                // compared with the same parsed colour.
                Service.Instance.EditFeed(token, TestApp.UserFeeds(token, tech).First(f => f.Title == "Circuit Notes").ID, null, "#AA3300", tech).Wait();
                var d = app.SignIn("ann@example.com");
                Assert.True(d.WaitFor("Big O in plain words"), d.Screen());
                var screen = d.Screen();
                // The star marks the selected tab, so Tech, the first category, is the one shown
                // first.
                Assert.Contains("tabs TabLayout [Tech*] [Food]", screen);
                Assert.Contains("Title TextView \"Circuit Notes\"", screen);
                Assert.Contains("Title TextView \"Byte Sized\"", screen);
                Assert.Contains("Title TextView \"Reading a datasheet in ten minutes\"", screen);
                Assert.Contains("recycler_view_card_row FeedsListCardsRecyclerView (10 rows)", screen);
                Assert.Equal(Color.ParseColor("#AA3300"), ((ColorDrawable)d.Find<View>("TitleContainer").Background).Color);

                // The first strip starts with 10 cards. Scrolling to card 3 must load more and
                // grow it to 12. Scrolling on to card 9 must show a later article without growing
                // it again.
                d.Scroll("recycler_view_card_row", 3);
                Assert.True(d.WaitFor("(12 rows)"), d.Screen());
                d.Scroll("recycler_view_card_row", 9);
                d.WaitIdle();
                Assert.Contains("Title TextView \"Logic analyzers on a budget\"", d.Screen());
                Assert.Contains("(12 rows)", d.Screen());

                // The empty Food tab shows a no-feeds message. Tapping it opens the add-feeds
                // screen for that category, with the category's ID in the UserCategoryID extra.
                d.Tab("Food");
                Assert.True(d.WaitFor("You have no feeds yet"), d.Screen());
                d.Tap("main_progress_no_feeds");
                Assert.True(d.WaitFor("[AddFeedsActivity]"), d.Screen());
                Assert.Equal(food.ToString(), d.TopActivity.Intent.GetStringExtra("UserCategoryID"));
                // The feed is added on the server while the add screen is open. Going back must
                // reload the Food tab with that feed and keep Food selected.
                app.AddFeed(token, "/feeds/rail-and-road.atom", food);
                d.Back();
                Assert.True(d.WaitFor("Night trains are back"), d.Screen());
                Assert.Contains("[Tech] [Food*]", d.Screen());

                // Each menu entry must open its own screen type. Back returns to the feeds screen
                // before the next entry is tried.
                foreach (var (item, screenType) in new[] { ("action_settings", typeof(SettingsActivity)), ("action_managecategories", typeof(ManageCategoryFeedsActivity)),
                    ("action_saved", typeof(SavedFeedItemsActivity)), ("action_recentlyread", typeof(RecentlyReadFeedItemsActivity)) })
                {
                    d.Menu(item);
                    Assert.IsType(screenType, d.TopActivity);
                    d.Back();
                }
            }
        }

        [Fact]
        public void WithoutCategoriesOnePageShowsTheFeedsAndTheNetworkErrorTextRetries()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                app.AddFeed(token, "/feeds/rail-and-road.atom");
                var d = app.SignIn("ann@example.com");
                Assert.True(d.WaitFor("Night trains are back"), d.Screen());
                Assert.DoesNotContain("TabLayout", d.Screen());

                // The refresh fails against the unreachable address and must show the retry text.
                // The address is restored before that text is tapped, so the retry reloads the
                // feed and the error text goes away.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:1/api");
                d.Menu("action_refreshfeeds");
                Assert.True(d.WaitFor("Could not reach the server. Tap here to try again."), d.Screen());
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                d.Tap("main_progress_network_error");
                Assert.True(d.WaitFor("Night trains are back"), d.Screen());
                Assert.DoesNotContain("Could not reach", d.Screen());
            }
        }

        [Fact]
        public void PullToRefreshShowsNewItemsAndTheMenuRefreshShowsNewFeeds()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var tech = TestApp.Category(token, "Tech");
                var food = TestApp.Category(token, "Food");
                app.AddFeed(token, "/feeds/circuit-notes.xml", tech);
                app.AddFeed(token, "/feeds/byte-sized.xml", food);
                // Twelve categories: the pager keeps ten pages either side of the shown one, so the last is never built before it is chosen.
                for (int i = 3; i < 12; i++) TestApp.Category(token, "Topic " + i);
                // Tech, Food, Topic 3 to Topic 11 and Kitchen make twelve categories. Kitchen
                // comes last and holds The Slow Kitchen.
                app.AddFeed(token, "/feeds/slow-kitchen.xml", TestApp.Category(token, "Kitchen"));
                var d = app.SignIn("ann@example.com");
                Assert.True(d.WaitFor("Reading a datasheet in ten minutes"), d.Screen());

                // The server's Circuit Notes row takes in Byte Sized's items, whose newest is newer.
                var ids = TestApp.UserFeeds(token, tech).First(f => f.Title == "Circuit Notes").ID + "," + TestApp.UserFeeds(token, food).First(f => f.Title == "Byte Sized").ID;
                // MergeUserFeeds takes a comma-separated list of user feed IDs.
                Assert.True(Service.Instance.MergeUserFeeds(token, ids).Result.Success);
                // Pull-to-refresh on the feed list must show the merged row's newer article.
                d.Refresh("main_feed_list_recyclerview");
                Assert.True(d.WaitFor("Title TextView \"What a hash table really does\""), d.Screen());

                // A feed added on the server after sign-in must appear after the menu refresh. The
                // Kitchen tab, built only when chosen, must still show its feed.
                app.AddFeed(token, "/feeds/field-journal.atom", tech);
                d.Menu("action_refreshfeeds");
                Assert.True(d.WaitFor("Title TextView \"Field Science Journal\""), d.Screen());
                d.Tab("Kitchen");
                Assert.True(d.WaitFor("Title TextView \"The Slow Kitchen\""), d.Screen());
            }
        }

        [Fact]
        public void MarkAllReadFadesTheReloadedStripAndAnEmptyRowExplainsProcessing()
        {
            using (var app = new TestApp())
            using (var quiet = TestApp.ServeFeed("quiet.xml", host => "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Quiet Blog</title><link>" + host + "</link><description>Nothing yet.</description></channel></rss>", out var quietUrl))   // no articles yet
            {
                var token = app.Register("ann@example.com");
                var tech = TestApp.Category(token, "Tech");
                app.AddFeed(token, "/feeds/byte-sized.xml", tech);
                Assert.True(Service.Instance.AddFeed(token, quietUrl, false, tech).Result.FeedAdded);
                var d = app.SignIn("ann@example.com");
                // The row of the feed without items shows a processing button, and Byte Sized's
                // cards load with none faded.
                Assert.True(d.WaitFor("ProcessingButton ImageButton"), d.Screen());
                Assert.True(d.WaitFor("Big O in plain words"), d.Screen());
                Assert.DoesNotContain("[faded]", d.Screen());

                // OptionsButton 0 opens the first row's options menu. Mark All Read must reload
                // that strip with faded cards and mark every Byte Sized item read on the server.
                d.Tap("OptionsButton", 0);
                d.Menu("Mark All Read");
                Assert.True(d.WaitFor("CardContainer CardView [faded]"), d.Screen());
                Assert.All(Service.Instance.UserFeedItems(token, TestApp.UserFeeds(token, tech).First(f => f.Title == "Byte Sized").ID, 1).Result.FeedItems, i => Assert.True(i.IsRead));

                // The processing button explains itself in a dialog, and OK closes it.
                d.Tap("ProcessingButton");
                Assert.Contains("[dialog] Feed is Processing", d.Screen());
                d.Button("OK");
                Assert.DoesNotContain("[dialog]", d.Screen());
            }
        }

        [Fact]
        public void WithHideReadAnArticleReadWhileTheServerWasUnreachableLeavesTheRefreshedStrip()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                Assert.True(Service.Instance.UpdateUserProfile(token, "Ann", "Lee", null, false, false, true, null, null).Result.Success);
                // items holds the feed's first page in server order before anything is read. Its
                // order gives the expected titles below.
                var items = Service.Instance.UserFeedItems(token, TestApp.UserFeeds(token)[0].ID, 1).Result.FeedItems;
                var d = app.SignIn("ann@example.com");
                Assert.True(d.WaitFor("Choosing a first oscilloscope"), d.Screen());
                d.Item("recycler_view_card_row", 0);
                Assert.True(d.WaitFor("article_fragment_title"), d.Screen());
                d.WaitIdle();

                // The second article is read while the server can't be reached: read on the device only.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:1/api");
                d.Select("pager", 1);
                d.WaitIdle();
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                d.Back();
                d.Refresh("main_feed_list_recyclerview");
                d.WaitIdle();
                // The two read articles are gone and each card shows its own article.
                var shown = d.Ui.Invoke(() => ViewTree.Visible(d.TopActivity.FindViewById(Resource.Id.recycler_view_card_row))
                    .OfType<TextView>().Where(v => v.Id == Resource.Id.Title).Select(v => v.Text).ToList());
                // Articles 0 and 1 are read, one on the server and one only on the device. So the
                // five visible cards must be articles 2 to 6, in order.
                Assert.Equal(items.Skip(2).Take(5).Select(i => i.Title), shown);
            }
        }
    }
}
