/*
 * These tests cover the Saved and Recently Read screens. Each test seeds one user with a
 * 12-article feed, saves or marks read every article through the Service client, then signs in on
 * the device. On the device the test opens a row, pages in the second server page by scrolling,
 * and removes one article through a row's menu. It then checks that the on-screen row count and
 * the server both reflect that removal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class SavedRecentTests
    {
        // A user with Circuit Notes (12 articles, newest first: two pages of 10 on the server).
        static (string Token, Guid UserFeed, List<FeedItemViewForUserFeedItemsView> Items) Seed(TestApp app, string email)
        {
            var token = app.Register(email);
            app.AddFeed(token, "/feeds/circuit-notes.xml");
            var uf = Service.Instance.UserFeeds(token, null).Result.UserFeeds[0].ID;
            var items = Service.Instance.UserFeedItems(token, uf, 1).Result.FeedItems
                .Concat(Service.Instance.UserFeedItems(token, uf, 2).Result.FeedItems).ToList();
            Assert.Equal(12, items.Count);
            return (token, uf, items);
        }

        [Fact]
        public void SavedListPagesOpensOneRemovesOneAndGoesUp()
        {
            using (var app = new TestApp())
            {
                var (token, _, items) = Seed(app, "saver@example.com");
                // Saving in reverse leaves items[0] saved last, and the next screen check expects
                // it at the top of the Saved list.
                foreach (var item in Enumerable.Reverse(items))
                    Assert.True(Service.Instance.SaveFeedItem(token, item.ID).Result.Success);
                var d = app.SignIn("saver@example.com");

                d.Menu("action_saved");
                Assert.True(d.WaitFor("(10 rows)"), d.Screen());
                Assert.Contains("Title TextView \"" + items[0].Title + "\"", d.Screen());
                Assert.Contains("SourceTitle TextView \"Circuit Notes\"", d.Screen());

                // Index 1 is the second card, so the article screen must show items[1].
                d.Tap("CardContainer", 1);
                Assert.True(d.WaitFor("[ArticleActivity]"), d.Screen());
                Assert.True(d.WaitFor(items[1].Title), d.Screen());
                d.Back();
                Assert.Contains("[SavedFeedItemsActivity]", d.Screen());

                // The first page holds 10 rows; scrolling near its end makes the screen load page
                // 2, giving 12.
                d.Scroll("MyRecyclerView", 8);
                Assert.True(d.WaitFor("(12 rows)"), d.Screen());

                // After the scroll, the first row menu on screen belongs to items[5]'s row, as the
                // next check confirms before anything is removed.
                d.Tap("ButtonMenu", 0);
                Assert.Contains(items[5].Title, d.Screen());
                d.Menu("action_remove_saved");
                Assert.True(d.WaitFor("(11 rows)"), d.Screen());
                Assert.DoesNotContain(items[5].Title, d.Screen());
                // The server is read back on both pages: 12 saved minus the one removed gives 11,
                // and the removed ID must be in neither page.
                var saved = Service.Instance.SavedFeedItems(token, 1).Result.FeedItems
                    .Concat(Service.Instance.SavedFeedItems(token, 2).Result.FeedItems).ToList();
                Assert.Equal(11, saved.Count);
                Assert.DoesNotContain(saved, s => s.ID == items[5].ID);

                d.Up();
                Assert.True(d.WaitFor("[FeedsActivity]"), d.Screen());
            }
        }

        [Fact]
        public void RecentlyReadListPagesOpensOneMarksOneUnreadAndGoesBack()
        {
            using (var app = new TestApp())
            {
                var (token, uf, items) = Seed(app, "reader@example.com");
                // Marked in reverse, so items[0] is the newest read and heads the list.
                foreach (var item in Enumerable.Reverse(items))
                    Assert.True(Service.Instance.MarkUserFeedItemRead(token, uf, item.ID).Result.Success);
                // The article is also flagged read in the local cache, so marking it unread must
                // clear that flag as well as the server's.
                LocalCache.Instance.AddFeedItemRead(uf, items[5].ID);
                var d = app.SignIn("reader@example.com");

                d.Menu("action_recentlyread");
                Assert.True(d.WaitFor("(10 rows)"), d.Screen());
                Assert.Contains("Title TextView \"" + items[0].Title + "\"", d.Screen());

                d.Tap("CardContainer", 0);
                Assert.True(d.WaitFor("[ArticleActivity]"), d.Screen());
                Assert.True(d.WaitFor(items[0].Title), d.Screen());
                d.Back();
                Assert.Contains("[RecentlyReadFeedItemsActivity]", d.Screen());

                d.Scroll("MyRecyclerView", 8);
                Assert.True(d.WaitFor("(12 rows)"), d.Screen());

                d.Tap("ButtonMenu", 0);
                Assert.Contains(items[5].Title, d.Screen());
                d.Menu("action_mark_unread");
                Assert.True(d.WaitFor("(11 rows)"), d.Screen());
                Assert.DoesNotContain(items[5].Title, d.Screen());
                // Page 1 of the feed keeps the order of items, so index 5 there is the same
                // article that was marked unread.
                Assert.False(Service.Instance.UserFeedItems(token, uf, 1).Result.FeedItems[5].IsRead);
                Assert.False(LocalCache.Instance.IsFeedItemRead(uf, items[5].ID));

                // Back, not Up, must also lead to the Feeds screen.
                d.Back();
                Assert.True(d.WaitFor("[FeedsActivity]"), d.Screen());
            }
        }
    }
}
