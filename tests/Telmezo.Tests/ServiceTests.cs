using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    /// <summary>The app's Service client against the server replacement, and the server rules the jobs rest on.</summary>
    public class ServiceTests
    {
        static Service Api => Service.Instance;

        [Fact]
        public void RequestsPostTheirFieldsAndReadTheReply()
        {
            using (var app = new TestApp())
            {
                app.Register("reader@example.com");
                var auth = Api.Authenticate("reader@example.com", "secret1", "Android", "Telmezo", "1.0").Result;
                Assert.True(auth.Success);
                Assert.True(auth.TokenExpireDate > DateTime.UtcNow);

                var added = app.AddFeed(auth.Token, "/feeds/circuit-notes.xml");
                var feed = Api.UserFeeds(auth.Token, null).Result.UserFeeds.Single();
                Assert.Equal("Circuit Notes", feed.Title);
                var items = Api.UserFeedItems(auth.Token, feed.ID, 1).Result.FeedItems;
                Assert.Equal(10, items.Count);
                var article = Api.UserFeedItem(auth.Token, feed.ID, items[0].ID).Result;
                Assert.Equal(items[0].Title, article.Title);
                Assert.Contains(article.Content, c => c.Tag == "p");
                Assert.Equal(items[1].ID, article.NextSiblingID);
            }
        }

        [Fact]
        public void AFailedOrMalformedReplyIsANetworkError()
        {
            using (var app = new TestApp())
            {
                app.Device.WaitIdle();
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                Task.Run(() =>
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        var stream = client.GetStream();
                        stream.Read(new byte[65536], 0, 65536);
                        var body = "\"just text\"";
                        var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/json\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
                        stream.Write(reply, 0, reply.Length);
                    }
                });
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:" + port + "/api");
                Assert.True(Api.Timezones().Result.NetworkError);
                listener.Stop();
                Assert.True(Api.Timezones().Result.NetworkError);

                app.Device.Online = false;
                var offline = Api.Timezones().Result;
                Assert.True(offline.NetworkUnavailable);
                Assert.False(offline.NetworkError);
            }
        }

        [Fact]
        public void AddFeedTakesAnExactMatchOffersASimilarFeedOrStoresANewOne()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("adder@example.com");
                string digest = app.Url + "/feeds/circuit-notes-digest.xml";
                var similar = Api.AddFeed(token, digest, true, null).Result;
                Assert.False(similar.FeedAdded);
                Assert.True(similar.SimilarFeedFound);
                Assert.Equal(app.Url + "/feeds/circuit-notes.xml", similar.SimilarFeedURL);
                Assert.True(Api.AddFeed(token, similar.SimilarFeedURL, true, null).Result.FeedAdded);

                var added = Api.AddFeed(token, digest, true, null).Result;
                Assert.True(added.FeedAdded, "no unrelated feed is offered as similar");
                Assert.Equal("Circuit Notes Weekly Digest", added.FeedTitle);
                Assert.Equal(2, Api.UserFeeds(token, null).Result.UserFeeds.Count);

                foreach (var url in new[] { digest, "not a web address", app.Url + "/feeds/missing.xml" })
                {
                    var refused = Api.AddFeed(token, url, false, null).Result;
                    Assert.False(refused.FeedAdded);
                    Assert.NotEmpty(refused.Errors);
                }
            }
        }

        [Fact]
        public void OrderListsSetTheOrderOfFeedsAndCategories()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("order@example.com");
                Api.AddUserCategory(token, "Work").Wait();
                Api.AddUserCategory(token, "Home").Wait();
                var cats = Api.UserCategories(token).Result.UserCategories;
                foreach (var feed in new[] { "circuit-notes.xml", "byte-sized.xml", "slow-kitchen.xml" })
                    app.AddFeed(token, "/feeds/" + feed, cats[0].ID);
                app.AddFeed(token, "/feeds/rail-and-road.atom");

                var feeds = Api.UserFeeds(token, cats[0].ID).Result.UserFeeds;
                Assert.True(Api.EditUserFeedOrder(token, Ids(feeds.Reverse().Select(f => f.ID))).Result.Success);
                Assert.Equal(new[] { "The Slow Kitchen", "Byte Sized", "Circuit Notes" }, Api.UserFeeds(token, cats[0].ID).Result.UserFeeds.Select(f => f.Title));

                Assert.True(Api.EditUserCategoryOrder(token, Ids(new[] { cats[1].ID.Value, cats[0].ID.Value })).Result.Success);
                var reordered = Api.UserCategories(token).Result.UserCategories;
                Assert.Equal(new[] { "Home", "Work", "Uncategorized" }, reordered.Select(c => c.Title));
                Assert.Null(reordered[2].ID);
            }
        }

        [Fact]
        public void MergeJoinsUserFeedsAndSplitPartsThemAgain()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("merge@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                app.AddFeed(token, "/feeds/byte-sized.xml");
                var feeds = Api.UserFeeds(token, null).Result.UserFeeds;
                Assert.False(Api.MergeUserFeeds(token, Ids(feeds.Take(1).Select(f => f.ID))).Result.Success);
                Assert.True(Api.MergeUserFeeds(token, Ids(feeds.Select(f => f.ID))).Result.Success);

                var merged = Api.UserFeeds(token, null).Result.UserFeeds.Single();
                Assert.Equal(feeds[0].ID, merged.ID);
                Assert.Equal(2, merged.Feeds.Count);
                var page = Api.UserFeedItems(token, merged.ID, 1).Result.FeedItems;
                Assert.Equal(new[] { "Byte Sized", "Circuit Notes" }, page.Select(i => i.FeedTitle).Distinct().OrderBy(t => t));

                Assert.True(Api.SplitUserFeed(token, merged.ID).Result.Success);
                Assert.Equal(new[] { "Circuit Notes", "Byte Sized" }, Api.UserFeeds(token, null).Result.UserFeeds.Select(f => f.Title));
                Assert.False(Api.SplitUserFeed(token, merged.ID).Result.Success);
            }
        }

        [Fact]
        public void PagesOfItemsSavedAndRecentlyReadAreNewestFirst()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("pages@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                var feed = Api.UserFeeds(token, null).Result.UserFeeds.Single().ID;
                var first = Api.UserFeedItems(token, feed, 1).Result.FeedItems;
                var second = Api.UserFeedItems(token, feed, 2).Result.FeedItems;
                Assert.Equal(new[] { 10, 2, 0 }, new[] { first.Count, second.Count, Api.UserFeedItems(token, feed, 3).Result.FeedItems.Count });
                Assert.Equal(first.Concat(second).OrderByDescending(i => i.DatePublished).Select(i => i.ID), first.Concat(second).Select(i => i.ID));
                Assert.Equal(second[0].ID, Api.UserFeedItem(token, feed, first[9].ID).Result.NextSiblingID);
                Assert.Equal(Guid.Empty, Api.UserFeedItem(token, feed, second[1].ID).Result.NextSiblingID);

                var all = first.Concat(second).ToList();
                foreach (var item in all)
                {
                    Api.SaveFeedItem(token, item.ID).Wait();
                    Api.MarkUserFeedItemRead(token, feed, item.ID).Wait();
                }
                var saved = Api.SavedFeedItems(token, 1).Result;
                Assert.Equal(2, saved.TotalPages);
                Assert.Equal(all[11].ID, saved.FeedItems[0].ID);
                Assert.Equal(2, Api.SavedFeedItems(token, 2).Result.FeedItems.Count);

                Api.MarkUserFeedItemRead(token, feed, all[0].ID).Wait();
                Api.MarkUserFeedItemUnread(token, feed, all[11].ID).Wait();
                var recent = Api.RecentlyReadFeedItems(token, 1).Result.FeedItems;
                Assert.Equal(new[] { all[0].ID, all[10].ID }, recent.Take(2).Select(i => i.ID));
                Assert.Equal(feed, recent[0].UserFeedID);
                Assert.Equal(all[1].ID, Api.RecentlyReadFeedItems(token, 2).Result.FeedItems.Single().ID);
            }
        }

        [Fact]
        public void PrettyDatesFollowTheProfileAndANullFormatLeavesItUnchanged()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("dates@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                var feed = Api.UserFeeds(token, null).Result.UserFeeds.Single().ID;
                string Pretty() => Api.UserFeedItems(token, feed, 1).Result.FeedItems[0].DatePublishedLocalPretty;
                Assert.Equal("12/12/2026 4:30 PM", Pretty());

                Assert.True(Api.UpdateUserProfile(token, "Ada", null, "Asia/Tokyo", false, false, false, "dd/MM/yyyy", "24").Result.Success);
                Assert.Equal("13/12/2026 01:30", Pretty());

                Assert.True(Api.UpdateUserProfile(token, "Ada", null, "UTC", true, false, false, null, null).Result.Success);
                var profile = Api.UserProfile(token).Result;
                Assert.Equal(new[] { "dd/MM/yyyy", "24", "UTC" }, new[] { profile.DateFormat, profile.TimeFormat, profile.Timezone });
                Assert.True(profile.ReceiveNews);
                Assert.Equal("12/12/2026 16:30", Pretty());
            }
        }

        static string Ids(System.Collections.Generic.IEnumerable<Guid> ids) => string.Join(",", ids);
    }
}