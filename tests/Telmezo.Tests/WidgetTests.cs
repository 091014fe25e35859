/*
 * These tests cover the home-screen widget that lists recently read articles. One marks two
 * articles from two feeds read and checks the rows' order and content. It also checks that tapping
 * a row opens the article and that back leads to Feeds. The other points the API at a listener
 * that never answers and checks that the app keeps answering while the widget waits.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class WidgetTests
    {
        /// <summary>The widget lists the recently read articles; a row opens its article, and back goes to Feeds.</summary>
        [Fact]
        public void WidgetShowsRecentlyReadArticlesAndATapOpensOne()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("widget@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                app.AddFeed(token, "/feeds/field-journal.atom");
                var feeds = Service.Instance.UserFeeds(token, null).Result.UserFeeds;
                var circuit = feeds.Single(f => f.Title == "Circuit Notes");
                // The second feed is whichever one is not Circuit Notes.
                var field = feeds.Single(f => f.Title != "Circuit Notes");
                var first = Service.Instance.UserFeedItems(token, circuit.ID, 1).Result.FeedItems[0];
                var second = Service.Instance.UserFeedItems(token, field.ID, 1).Result.FeedItems[1];
                Assert.True(Service.Instance.MarkUserFeedItemRead(token, circuit.ID, first.ID).Result.Success);
                // The article from the second feed is marked read last, and the widget expects it
                // in the first row.
                Assert.True(Service.Instance.MarkUserFeedItemRead(token, field.ID, second.ID).Result.Success);

                // Before sign-in the widget lists nothing, even though the server already has read
                // articles.
                Assert.Contains("widget_recent_list ListView (0 rows)", app.Device.Widget());

                var device = app.SignIn("widget@example.com");
                var widget = device.Widget();
                Assert.Contains("widget_recent_list ListView (2 rows)", widget);
                // Splitting on the second row's index marker separates the text of row 0 from row
                // 1.
                var rows = widget.Split("[1]");
                Assert.Contains("widget_recent_list_title TextView \"" + second.Title + "\"", rows[0]);
                Assert.Contains("widget_recent_list_feedtitle TextView \"" + field.Title + "\"", rows[0]);
                Assert.Contains("widget_recent_list_title TextView \"" + first.Title + "\"", rows[1]);
                Assert.Contains("widget_recent_list_feedtitle TextView \"Circuit Notes\"", rows[1]);
                Assert.Contains("widget_recent_list_line2 TextView \"" + first.DatePublishedLocal + "\"", rows[1]);
                Assert.Contains("widget_recent_list_thumb ImageView [image", rows[1]);

                // Row 1 is the Circuit Notes article, so its title must open in the article
                // screen.
                device.WidgetTap(1);
                Assert.True(device.WaitFor("article_fragment_title TextView \"" + first.Title + "\""), device.Screen());
                Assert.Contains("== Circuit Notes [ArticleActivity]", device.Screen());

                device.Back();
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());
                // Back from the widget's article leads to a real Feeds activity at the top, not
                // only to text mentioning it.
                Assert.Equal("FeedsActivity", device.TopActivity.GetType().Name);
            }
        }

        /// <summary>On a slow network the widget's rows are fetched off the main thread, so the app still answers meanwhile.</summary>
        [Fact]
        public void WidgetFetchWaitingOnTheNetworkLeavesTheAppAnswering()
        {
            using (var app = new TestApp())
            {
                app.Register("widget@example.com");
                var device = app.SignIn("widget@example.com");
                // The listener never accepts, so the widget's request stays waiting.
                var slow = new TcpListener(IPAddress.Loopback, 0);   // takes requests and answers none yet
                slow.Start();
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://" + slow.LocalEndpoint + "/api");
                var widget = Task.Run(() => device.Widget());
                // The screen dump runs on its own task; if it does not finish within 3000 ms, the
                // main thread is blocked.
                bool answered = Task.Run(() => device.Screen()).Wait(3000);
                slow.Stop();
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                // Once the listener stops, the fetch fails and the widget shows no rows.
                Assert.Contains("widget_recent_list ListView (0 rows)", widget.Result);
                Assert.True(answered, "the main thread waited for the widget's fetch");
            }
        }
    }
}
