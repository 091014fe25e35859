/*
 * End-to-end tests of the article screen that opens from a card on the feeds screen. Each test
 * builds a TestApp, registers a user and adds a served feed through Service.Instance, signs a
 * device in, and then drives the device by view id. Each check reads both the text dump from
 * device.Screen() and what the server reports. OpenCard does the shared sign-in and card tap.
 * Shown reads views off the pager's current page on the UI thread.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.StandIn;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    /// <summary>Reading an article opened from a card of the Feeds screen (Circuit Notes: 0 datasheet, 1 I2C, 2 bench supply, 3 debouncing).</summary>
    public class ArticleTests
    {
        /// <summary>
        /// Returns a device already showing the article for card index card in the only feed's
        /// strip, and sets token to the new user's session. The waits are ordered for a reason. The
        /// strip must show a known article before a card can be tapped. The article title must
        /// exist and the UI must be idle before callers read the screen.
        /// </summary>
        static Device OpenCard(TestApp app, int card, out string token, bool hideRead = false)
        {
            token = app.Register("ann@example.com");
            app.AddFeed(token, "/feeds/circuit-notes.xml");
            // With hideRead the profile is changed on the server before sign-in, so the device
            // starts with it. The assert stops at once if the server refuses the update.
            if (hideRead) Assert.True(Service.Instance.UpdateUserProfile(token, "Ann", "Lee", null, false, false, true, null, null).Result.Success);
            var device = app.SignIn("ann@example.com");
            Assert.True(device.WaitFor("Choosing a first oscilloscope"), device.Screen());
            device.Item("recycler_view_card_row", card);
            Assert.True(device.WaitFor("article_fragment_title"), device.Screen());
            device.WaitIdle();
            return device;
        }

        /// <summary>The views of type T shown in the activity's pager (its current page only).</summary>
        static List<T> Shown<T>(Device device) where T : View
            => device.Ui.Invoke(() => ViewTree.Visible(device.TopActivity.FindViewById(Resource.Id.pager)).OfType<T>().ToList());

        [Fact]
        public void ACardOpensItsArticlePagesBothWaysAndIsFadedOnReturn()
        {
            using (var app = new TestApp())
            {
                var device = OpenCard(app, 1, out var token);
                var screen = device.Screen();
                Assert.Contains("== Circuit Notes [ArticleActivity] (up) ==", screen);
                Assert.Contains("article_fragment_title TextView \"Why your I2C bus needs pull-ups\"", screen);
                Assert.Contains("By Ines Marlow\"", screen);
                Assert.Contains("article_fragment_feed_source TextView \"Circuit Notes\"", screen);
                // Opening card 1 must leave the pager on the page the dump reports as 2/3.
                Assert.Contains("pager ViewPager page 2/3", screen);

                // Paging back to index 0 also shows the first article, which the faded-card count
                // below depends on.
                device.Select("pager", 0);
                Assert.Contains("\"Reading a datasheet in ten minutes\"", device.Screen());
                var content = Shown<TextView>(device).Single(v => v.Id == Resource.Id.article_fragment_content);
                // Gathers the type names of every span on the content's formatted text. The loop
                // needs only one span of each listed kind to be present; positions and counts are
                // not checked.
                var spans = ((SpannableString)content.TextFormatted).StandInSpans.Select(s => s.GetType().Name).ToList();
                foreach (var kind in new[] { "RelativeSizeSpan", "CustomQuoteSpan", "BulletSpan", "NumberIndentSpan", "CustomURLSpan" })
                    Assert.Contains(kind, spans);

                // Stepping through 2 before 3 matters. Pages 1, 0, 2 and 3 have now all been
                // shown, so four articles count as read on return.
                device.Select("pager", 2);
                device.Select("pager", 3);
                Assert.Contains("\"Debouncing buttons in software\"", device.Screen());

                device.Back();
                screen = device.Screen();
                Assert.Contains("[FeedsActivity]", screen);
                // A card counts as faded when its Alpha is below 1. With four articles read,
                // exactly four visible cards must be faded.
                Assert.Equal(4, Shown<CardView>(device).Count(c => c.Alpha < 1f));
                // Reads the first page of the feed's items from the server, to confirm the reads
                // were sent and not only drawn.
                var uf = Service.Instance.UserFeeds(token, null).Result.UserFeeds[0].ID;
                var read = Service.Instance.UserFeedItems(token, uf, 1).Result.FeedItems.Select(i => i.IsRead).ToList();
                // Articles 0 to 3 were shown and article 4 was not, so the first five flags must
                // be true, true, true, true, false.
                Assert.Equal(new[] { true, true, true, true, false }, read.Take(5));
            }
        }

        [Fact]
        public void WhenTheProfileHidesReadArticlesTheReadCardIsGoneOnReturn()
        {
            using (var app = new TestApp())
            {
                // Only card 0 is opened, so only the datasheet article is read. With the profile
                // hiding read articles, that card must leave the strip while the I2C article still
                // shows.
                var device = OpenCard(app, 0, out _, hideRead: true);
                device.Back();
                var screen = device.Screen();
                Assert.Contains("Title TextView \"Why your I2C bus needs pull-ups\"", screen);
                Assert.DoesNotContain("Reading a datasheet", screen);
            }
        }

        [Fact]
        public void FullTextBrowserAndLinksInTheText()
        {
            using (var app = new TestApp())
            {
                var device = OpenCard(app, 0, out _);
                var page = app.Url + "/articles/circuit-notes-reading-a-datasheet-in-ten-minutes.html";
                // Following the first link in the article text must fire a VIEW intent for the
                // article's page on the test server. The open-in-browser button must fire the same
                // one.
                device.Link("article_fragment_content", 0);
                Assert.Contains("[opened VIEW " + page + "]", device.Screen());
                device.Tap("article_fragment_webview_button_open_in_browser");
                Assert.Contains("[opened VIEW " + page + "]", device.Screen());

                // The full-text button loads the whole post. After that, the summary's text and
                // the button itself must both be gone.
                device.Tap("article_fragment_webview_button");
                Assert.True(device.WaitFor("The full post from Circuit Notes"), device.Screen());
                Assert.DoesNotContain("What to look for", device.Screen());
                // The trailing space keeps this check from matching
                // article_fragment_webview_button_open_in_browser, whose id starts with the same
                // text.
                Assert.DoesNotContain("article_fragment_webview_button ", device.Screen());
            }
        }

        [Fact]
        public void TheMainImageEnlargesZoomsClosesAndSaves()
        {
            using (var app = new TestApp())
            {
                var device = OpenCard(app, 0, out var token);
                // Tapping the main image opens the viewer. The newline right after the size shows
                // no zoom mark yet, and a double tap must add zoom 3x.
                device.Tap("article_fragment_main_image");
                Assert.Contains("imageviewer_image ScaleImageView [image 48x48]\n", device.Screen());
                device.DoubleTap("imageviewer_image");
                Assert.Contains("imageviewer_image ScaleImageView [image 48x48] [zoom 3x]", device.Screen());

                // Save runs twice. The first run has the storage write permission denied and must
                // only toast the denial. The second run has the permission granted.
                device.DeniedPermissions.Add(Android.Manifest.Permission.WriteExternalStorage);
                device.Tap("imageviewer_saveimage");
                Assert.Equal("Permission denied: the image could not be saved.", device.Toasts.LastOrDefault());
                device.DeniedPermissions.Clear();
                device.Tap("imageviewer_saveimage");
                // The toast ends with the folder path. The file name is the first feed item's ID
                // plus .jpg, and card 0 is that item.
                var toast = device.Toasts.Last();
                Assert.StartsWith("Image Saved To: ", toast);
                var id = Service.Instance.UserFeedItems(token, Service.Instance.UserFeeds(token, null).Result.UserFeeds[0].ID, 1).Result.FeedItems[0].ID;
                var file = Path.Combine(toast.Substring("Image Saved To: ".Length), id + ".jpg");
                Assert.EndsWith(Path.Combine("Pictures", "Telmezo"), Path.GetDirectoryName(file));
                Assert.True(File.Exists(file) && new FileInfo(file).Length > 0, file);

                // Closing the viewer removes its dialog and leaves the same article on screen.
                device.Tap("imageviewer_close");
                Assert.DoesNotContain("[dialog]", device.Screen());
                Assert.Contains("\"Reading a datasheet in ten minutes\"", device.Screen());
            }
        }

        [Fact]
        public void AnImageThatCannotBeDownloadedIsNotSaved()
        {
            using (var app = new TestApp())
            using (TestApp.ServeFeed("lost.xml", host => "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Lost Pictures</title><link>" + host + "</link><item><title>A picture gone missing</title><link>" + host + "gone.html</link><description><![CDATA[<img src=\"" + host + "gone.png\"><p>The picture is gone.</p>]]></description></item></channel></rss>", out var url))   // its image is gone (404)
            {
                // The feed is added straight through Service.Instance because OpenCard only knows
                // the built-in feed path.
                var token = app.Register("ann@example.com");
                Assert.True(Service.Instance.AddFeed(token, url, false, null).Result.FeedAdded);
                var device = app.SignIn("ann@example.com");
                Assert.True(device.WaitFor("A picture gone missing"), device.Screen());
                device.Item("recycler_view_card_row", 0);
                Assert.True(device.WaitFor("article_fragment_title"), device.Screen());
                device.WaitIdle();
                device.Tap("article_fragment_main_image");
                device.Tap("imageviewer_saveimage");
                // After the failed download, no file named after the item may exist in the public
                // Pictures/Telmezo folder. The viewer's save button must still be on screen.
                var id = Service.Instance.UserFeedItems(token, TestApp.UserFeeds(token)[0].ID, 1).Result.FeedItems[0].ID;
                var pictures = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryPictures).Path;
                Assert.False(File.Exists(Path.Combine(pictures, "Telmezo", id + ".jpg")));
                Assert.Contains("imageviewer_saveimage ImageButton", device.Screen());
            }
        }

        [Fact]
        public void SaveAndUnsaveFromTheMenu()
        {
            using (var app = new TestApp())
            {
                var device = OpenCard(app, 0, out var token);
                Assert.Contains("menu: Save [action_savearticle]", device.Screen());
                // The menu item toggles between Save and Unsave, and each tap must also change the
                // server's saved list: one item with this title after saving, none after unsaving.
                device.Menu("action_savearticle");
                Assert.Contains("menu: Unsave [action_savearticle]", device.Screen());
                Assert.Equal("Reading a datasheet in ten minutes", Service.Instance.SavedFeedItems(token, 1).Result.FeedItems.Single().Title);

                device.Menu("action_savearticle");
                Assert.Contains("menu: Save [action_savearticle]", device.Screen());
                Assert.Empty(Service.Instance.SavedFeedItems(token, 1).Result.FeedItems);
            }
        }
    }
}
