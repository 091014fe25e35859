/*
 * Exercises adding feeds from the app: a popular feed added to the category whose tab was open,
 * catalogue browsing and search, network failures that must end in toasts rather than crashes, and
 * the question raised when a searched address is a new feed on a known feed's host. Categories are
 * created through Service.Instance before sign-in, so their tabs already exist when the device
 * starts. The device is driven by control names, and the checks read the rendered screen text.
 * AskSimilar holds the steps leading up to that question. TestApp.UserFeeds reads back, for a
 * token, the feeds the server stored.
 */
using System;
using System.Linq;
using Android.StandIn;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class AddFeedsTests
    {
        /// <summary>
        /// The path of the server's /feeds/ route. Joined to app.Url it makes a full feed address
        /// that the search box accepts.
        /// </summary>
        const string Digest = "/feeds/circuit-notes-digest.xml";

        /// <summary>
        /// Turns a timed-out WaitFor into a failed assertion that carries the screen text.
        /// </summary>
        static void Wait(Device device, string text) => Assert.True(device.WaitFor(text), device.Screen());

        [Fact]
        public void PopularFeedIsAddedToTheCategoryItCameFromAndShowsOnFeeds()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                // Wait() blocks until each category exists, so both tabs appear when the device
                // signs in.
                Service.Instance.AddUserCategory(token, "Tech").Wait();
                Service.Instance.AddUserCategory(token, "Food").Wait();
                var device = app.SignIn("ann@example.com");
                // Food is the open tab here, which is why the Add dialog later picks Food.
                device.Tab("Food");
                Wait(device, "You have no feeds yet");
                device.Tap("main_progress_no_feeds");
                Wait(device, "featuredFeedList ListView (5 rows)");
                // The server works out articles per week from the item count over the span of
                // publish dates, counting that span as at least one week.
                Assert.Contains("FeedSearchResultReads TextView \"2 Articles Per Week\"", device.Screen());

                // Index 4 is the fifth and last row of the five listed.
                device.Item("featuredFeedList", 4);
                Wait(device, "title TextView \"The Slow Kitchen\"");
                // The spinner shows Food, the open tab, as chosen from the user's two categories.
                Assert.Contains("categorylist Spinner \"Food\" (2/2)", device.Screen());
                device.Button("Add");
                Wait(device, "[toast] The feed has been added to your feeds.");
                // A feed the user already holds drops out of the popular list, taking it from five
                // rows to four.
                Wait(device, "featuredFeedList ListView (4 rows)");
                Assert.DoesNotContain("\"The Slow Kitchen\"", device.Screen());

                device.Back();
                // The star shows that Food is still the current tab when the feeds screen comes
                // back.
                Wait(device, "[Tech] [Food*]");
                Wait(device, "Title TextView \"The Slow Kitchen\"");
            }
        }

        [Fact]
        public void SearchBrowsesCategoriesAndTermsThenAddsAFoundFeed()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                Service.Instance.AddUserCategory(token, "Tech").Wait();
                Service.Instance.AddUserCategory(token, "Trips").Wait();
                var device = app.SignIn("ann@example.com");
                // This time the add flow starts from the manage-categories screen, with Trips
                // chosen there.
                device.Menu("action_managecategories");
                device.Tab("Trips");
                device.Menu("action_add_feed");
                device.Tab("Search");
                // With the search box empty, the Search tab lists the server's catalogue
                // categories instead of results.
                Wait(device, "CategoryResults ListView (4 rows)");

                // Tapping a category searches by its tag, which is why "#travel" appears in the
                // search box.
                device.Item("CategoryResults", 3);
                Wait(device, "FeedSearchResultTitle TextView \"Rail and Road\"");
                Assert.Contains("SearchText EditText \"#travel\"", device.Screen());
                // Clear returns to the category list. Pressing Search with an empty box must leave
                // that list in place.
                device.Tap("ClearButton");
                Wait(device, "CategoryResults ListView (4 rows)");
                device.Tap("SearchButton");
                Assert.Contains("CategoryResults ListView (4 rows)", device.Screen());

                device.Type("SearchText", "no such thing");
                // Pressing Enter in the box submits the search just as the Search button does.
                device.Enter("SearchText");
                Wait(device, "NoFeedsMessage TextView \"No feeds found.\"");
                device.Type("SearchText", "kitchen");
                device.Tap("SearchButton");
                Wait(device, "SearchResults ListView (1 rows)");

                device.Item("SearchResults", 0);
                // The chosen category comes from the manage-categories screen, here Trips.
                Wait(device, "UserCategoryList Spinner \"Trips\" (2/2)");
                device.Button("Add");
                // This path shows a different confirmation toast from the one the popular list
                // uses.
                Wait(device, "[toast] The feed has been added and will begin processing soon.");

                // Up returns to the feeds grid. The new feed shows under Trips, which stays the
                // current tab.
                device.Up();
                Wait(device, "UserFeedGridCellTitle TextView \"The Slow Kitchen\"");
                Assert.Contains("[Tech] [Trips*]", device.Screen());
            }
        }

        [Fact]
        public void WithoutTheServerAddFeedsShowsANetworkErrorInsteadOfCrashing()
        {
            using (var app = new TestApp())
            {
                app.Register("ann@example.com");
                var device = app.SignIn("ann@example.com");
                device.Tap("main_progress_no_feeds");
                Wait(device, "featuredFeedList ListView (5 rows)");
                device.Tab("Search");
                device.Type("SearchText", "kitchen");
                device.Tap("SearchButton");
                Wait(device, "SearchResults ListView (1 rows)");

                // The app reads TELMEZO_API_URL on each call, so pointing it at port 1 on loopback
                // makes the next requests fail with a network error.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:1/api");
                device.Item("SearchResults", 0);
                Wait(device, "[toast] A network error occurred. Please check your connection and try again.");
                // Adding a popular feed reports the failure with different toast wording from
                // search.
                device.Tab("Popular");
                device.Item("featuredFeedList", 0);
                Wait(device, "[toast] A network error occurred. Please try again.");
                Assert.DoesNotContain("[dialog]", device.Screen());

                // The real address is restored so Back can load feeds. It is then broken again, so
                // opening add feeds loads an empty popular list instead of crashing.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                device.Back();
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:1/api");
                device.Tap("main_progress_no_feeds");
                Wait(device, "featuredFeedList ListView (0 rows)");
                // With the address back, typing and then clearing the search text has to fetch the
                // category list again.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                device.Tab("Search");
                device.Type("SearchText", "x");
                device.Type("SearchText", "");
                Wait(device, "CategoryResults ListView (4 rows)");
            }
        }

        /// <summary>Searches the digest's address (a new feed on Circuit Notes' host) and presses Add: the similar-feed question.</summary>
        static Device AskSimilar(TestApp app)
        {
            // Expects the caller to have registered ann already.
            var device = app.SignIn("ann@example.com");
            device.Tap("main_progress_no_feeds");
            device.Tab("Search");
            // Searching a full address gives one result: the feed found at that address.
            device.Type("SearchText", app.Url + Digest);
            device.Enter("SearchText");
            Wait(device, "SearchResults ListView (1 rows)");
            device.Item("SearchResults", 0);
            // Tapping a result first opens a dialog that asks for confirmation with Cancel and
            // Add.
            Wait(device, "[Cancel] [Add]");
            device.Button("Add");
            Wait(device, "[dialog] Similar Feed Found");
            return device;
        }

        [Fact]
        public void SimilarFeedQuestionAddsTheFeedEachAnswerNamesAndABadAddressIsAnError()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var device = AskSimilar(app);
                var screen = device.Screen();
                // The dialog shows the existing feed's title and description, a blank line, then
                // the searched feed's own description.
                Assert.Contains("Circuit Notes\nSmall electronics projects, soldering tips and microcontroller notes.\n\n"
                    + "A weekly round-up of Circuit Notes posts and reader projects.", screen);
                device.Button("Yes, Add Existing Feed");
                Wait(device, "[toast] The feed has been added and will begin processing soon.");
                // Answering yes subscribes to the existing Circuit Notes feed instead of the
                // digest.
                Assert.Equal(new[] { "Circuit Notes" }, TestApp.UserFeeds(token).Select(f => f.Title));
            }
            // A second TestApp gives a fresh account, so the other answer starts from the same
            // point.
            using (var app = new TestApp())
            {
                var token = app.Register("ann@example.com");
                var device = AskSimilar(app);
                device.Button("No, Add My Feed");
                Wait(device, "[toast] The feed has been added and will begin processing soon.");
                Assert.Equal(new[] { "Circuit Notes Weekly Digest" }, TestApp.UserFeeds(token).Select(f => f.Title));

                device.Type("SearchText", app.Url + "/nothing.xml");
                device.Tap("SearchButton");
                // An address with no feed behind it is still listed, titled with the address
                // itself. The error comes only on Add.
                Wait(device, "FeedSearchResultTitle TextView \"" + app.Url + "/nothing.xml\"");
                device.Item("SearchResults", 0);
                Wait(device, "[Cancel] [Add]");
                device.Button("Add");
                Wait(device, "[dialog] Error");
                Assert.Contains("No RSS or Atom feed could be found at " + app.Url + "/nothing.xml", device.Screen());
            }
        }
    }
}
