/*
 * End-to-end tests of the screen for managing user feeds and categories, opened from the feeds
 * screen's menu. The tests change order, grouping, titles and categories through taps, drags,
 * dialogs and typed text. They check both the screen dump and what Service.Instance reports. Drags
 * save to the server in the background, so those checks go through Until, which polls. Two tests
 * also change the server while the screen still shows the old rows, to check how those rows are
 * handled.
 */
using System;
using System.Linq;
using System.Threading;
using Android.Views;
using Android.Widget;
using Telmezo.Droid;
using Xunit;

namespace Telmezo.Tests
{
    public class ManageFeedsTests
    {
        /// <summary>
        /// Polls done every 100 ms for up to 100 tries, about ten seconds, then asserts it once
        /// more. A late success still passes, and a timeout fails on that final check.
        /// </summary>
        static void Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++) Thread.Sleep(100);
            Assert.True(done());
        }

        [Fact]
        public void DraggingARowSavesTheOrderAndTheTabKeepsItsOwnFeeds()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("drag@example.com");
                // Twelve categories, C0 to C11, put C11 eleven tabs away from C0. C0 gets two
                // feeds, and The Slow Kitchen stays uncategorized.
                var first = TestApp.Category(token, "C0");
                for (int i = 1; i < 12; i++) TestApp.Category(token, "C" + i);
                app.AddFeed(token, "/feeds/circuit-notes.xml", first);
                app.AddFeed(token, "/feeds/field-journal.atom", first);
                app.AddFeed(token, "/feeds/slow-kitchen.xml");
                var device = app.SignIn("drag@example.com");
                device.Menu("action_managecategories");
                Assert.True(device.WaitFor("Field Science Journal"), device.Screen());

                // Dragging row 1 onto row 0 must save the new order. Until waits for the server to
                // list Field Science Journal first in C0.
                device.Drag("list", 1, 0);
                Until(() => TestApp.UserFeeds(token, first)[0].Title == "Field Science Journal");
                device.WaitIdle();
                // A tab eleven pages away drops C0's view; coming back rebuilds it from what the tab last loaded.
                device.Tab("C11");
                device.Tab("C0");
                var screen = device.Screen();
                // After the rebuild, C0 must show the dragged order with the checkbox off, and
                // must not show the uncategorized feed.
                Assert.Contains("[0] UserFeedGridCellActive CheckBox [off]\n      UserFeedGridCellTitle TextView \"Field Science Journal\"", screen);
                Assert.Contains("\"Circuit Notes\"", screen);
                Assert.DoesNotContain("The Slow Kitchen", screen);
            }
        }

        [Fact]
        public void CheckedFeedsAreMergedThenRemoved()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("merge@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml");
                app.AddFeed(token, "/feeds/field-journal.atom");
                app.AddFeed(token, "/feeds/slow-kitchen.xml");
                var device = app.SignIn("merge@example.com");
                device.Menu("action_managecategories");
                Assert.True(device.WaitFor("The Slow Kitchen"), device.Screen());
                Assert.DoesNotContain("TabLayout", device.Screen());

                // Checking two rows shows the merge button. Merging must leave two rows, the first
                // combining both feeds in their order.
                device.Tap("UserFeedGridCellActive", 0);
                device.Tap("UserFeedGridCellActive", 1);
                Assert.Contains("mergeButton Button", device.Screen());
                device.Tap("mergeButton");
                Assert.True(device.WaitFor("(2 rows)"), device.Screen());
                var feeds = Service.Instance.UserFeeds(token, null).Result.UserFeeds;
                Assert.Equal(2, feeds.Count);
                Assert.Equal(new[] { "Circuit Notes", "Field Science Journal" }, feeds[0].Feeds.Select(f => f.Title));
                Assert.DoesNotContain("removeButton", device.Screen());

                // Checking row 1, The Slow Kitchen, and removing it leaves one row. The merged
                // feed is titled Circuit Notes, the first of its feeds.
                device.Tap("UserFeedGridCellActive", 1);
                device.Tap("removeButton");
                Assert.True(device.WaitFor("(1 rows)"), device.Screen());
                Assert.Equal(new[] { "Circuit Notes" }, TestApp.UserFeeds(token, null).Select(f => f.Title));

                device.Up();
                Assert.True(device.WaitFor("[FeedsActivity]"), device.Screen());
            }
        }

        [Fact]
        public void EditFeedSavesTitleColourAndCategoryThenSplits()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("edit@example.com");
                var home = TestApp.Category(token, "Home");
                var away = TestApp.Category(token, "Away");
                app.AddFeed(token, "/feeds/circuit-notes.xml", home);
                app.AddFeed(token, "/feeds/field-journal.atom", home);
                // The two Home feeds are merged on the server first, so the edit dialog has a
                // merged feed to list and later split.
                var ids = Service.Instance.UserFeeds(token, home).Result.UserFeeds.Select(f => f.ID);
                Assert.True(Service.Instance.MergeUserFeeds(token, string.Join(",", ids)).Result.Success);
                var device = app.SignIn("edit@example.com");
                device.Menu("action_managecategories");
                Assert.True(device.WaitFor("Circuit Notes"), device.Screen());

                device.Tap("UserFeedGridCellEdit");
                Assert.True(device.WaitFor("[dialog] Edit Feed"), device.Screen());
                // The included feeds are listed with a space after each title.
                Assert.Contains("EditFeedIncludedFeeds TextView \"Circuit Notes Field Science Journal \"", device.Screen());
                // Title, category (index 1 of the list) and colour all change in one dialog, with
                // two touches in the colour picker. After OK, the feed must show as Bench in the
                // Away tab, and the server must hold the expected colour.
                device.Type("EditFeedTitle", "Bench");
                device.Select("EditFeedCategoryList", 1);
                device.Tap("EditFeedColorPickerButton");
                Assert.Contains("[dialog] Pick a Color", device.Screen());
                device.Touch(200, 110);
                device.Touch(110, 110);
                device.Button("OK");
                device.Tab("Away");
                Assert.True(device.WaitFor("\"Bench\""), device.Screen());
                var feed = Service.Instance.UserFeeds(token, away).Result.UserFeeds.Single();
                Assert.Equal("#FF0000", feed.Color);

                device.Tap("UserFeedGridCellEdit");
                Assert.True(device.WaitFor("[dialog] Edit Feed"), device.Screen());
                // Splitting asks for confirmation. After OK, the edited feed keeps the title
                // Bench, and Field Science Journal returns as its own feed in Away.
                device.Tap("EditFeedSplitFeed");
                Assert.Contains("split this feed apart", device.Screen());
                device.Button("OK");
                Assert.True(device.WaitFor("\"Field Science Journal\""), device.Screen());
                Assert.DoesNotContain("[dialog]", device.Screen());
                Assert.Equal(new[] { "Bench", "Field Science Journal" }, TestApp.UserFeeds(token, away).Select(f => f.Title));
            }
        }

        [Fact]
        public void CategoriesAreAddedRenamedReorderedAndDeleted()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("cats@example.com");
                app.AddFeed(token, "/feeds/circuit-notes.xml", TestApp.Category(token, "Old"));
                var device = app.SignIn("cats@example.com");
                device.Menu("action_managecategories");
                Assert.True(device.WaitFor("Circuit Notes"), device.Screen());
                device.Menu("action_manage_categories");
                Assert.True(device.WaitFor("\"Old\""), device.Screen());

                device.Menu("action_add_category");
                // A title of only spaces is entered and confirmed first. The category count of 2
                // below, Old and News, shows it was not added.
                device.Type("add_category_dialog_title", "   ");
                device.Button("OK");
                device.Menu("action_add_category");
                device.Type("add_category_dialog_title", "News");
                device.Button("OK");
                Assert.True(device.WaitFor("\"News\""), device.Screen());
                Assert.Equal(2, Service.Instance.UserCategories(token).Result.UserCategories.Count);

                // Row 1 is News. It is renamed to Daily and then dragged above Old.
                device.Tap("manage_category_row_ImageButtonEdit", 1);
                device.Type("add_category_dialog_title", "Daily");
                device.Button("OK");
                Assert.True(device.WaitFor("\"Daily\""), device.Screen());
                device.Drag("managecategories_listview", 1, 0);
                Until(() => Service.Instance.UserCategories(token).Result.UserCategories[0].Title == "Daily");

                // Removing Old warns that its feeds will become uncategorized. After OK, one row
                // is left.
                device.Tap("manage_category_row_ImageButtonRemove", 1);
                Assert.Contains("Any feeds in this category will become uncategorized.", device.Screen());
                device.Button("OK");
                Assert.True(device.WaitFor("(1 rows)"), device.Screen());

                // Back on the feeds screen, Daily is selected, and an Uncategorized tab holds
                // Circuit Notes, which was Old's feed.
                device.Back();
                Assert.True(device.WaitFor("TabLayout [Daily*] [Uncategorized]"), device.Screen());
                device.Tab("Uncategorized");
                Assert.True(device.WaitFor("\"Circuit Notes\""), device.Screen());
            }
        }

        [Fact]
        public void EditingAFeedWhoseCategoryIsGoneDoesNotMoveItIntoTheFirstCategory()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("gone@example.com");
                var first = TestApp.Category(token, "First");
                var gone = TestApp.Category(token, "Gone");
                app.AddFeed(token, "/feeds/circuit-notes.xml", gone);
                var device = app.SignIn("gone@example.com");
                device.Menu("action_managecategories");
                device.Tab("Gone");
                Assert.True(device.WaitFor("\"Circuit Notes\""), device.Screen());
                // The category is removed on another device while this screen still shows its tab.
                Assert.True(Service.Instance.RemoveUserCategories(token, gone.ToString()).Result.Success);

                // The dialog's OK is pressed for a feed whose category no longer exists.
                device.Tap("UserFeedGridCellEdit");
                Assert.True(device.WaitFor("[dialog] Edit Feed"), device.Screen());
                device.Button("OK");
                // A fixed wait gives the save time to reach the server before the check that First
                // is still empty. A state that must stay unchanged cannot be polled for with
                // Until.
                Thread.Sleep(1500);
                Assert.Empty(TestApp.UserFeeds(token, first));

                // Without the server the edit button tells of the network error and opens nothing.
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", "http://127.0.0.1:1/api");
                // With the server unreachable, the edit button only toasts the network error. The
                // address is restored before the check that no dialog opened.
                device.Tap("UserFeedGridCellEdit");
                Assert.True(device.WaitFor("[toast] A network error occurred. Please try again."), device.Screen());
                Environment.SetEnvironmentVariable("TELMEZO_API_URL", app.Url + "/api");
                Assert.DoesNotContain("[dialog]", device.Screen());
            }
        }

        [Fact]
        public void AQuickDragAcrossTwoRowsSavesTheOrder()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("quick@example.com");
                foreach (var title in new[] { "A", "B", "C" }) TestApp.Category(token, title);
                var device = app.SignIn("quick@example.com");
                device.Menu("action_managecategories");
                device.Menu("action_manage_categories");
                Assert.True(device.WaitFor("\"C\""), device.Screen());

                // The list view is looked up once so raw touch events can be sent to it on the UI
                // thread.
                var list = device.Find<DraggableListView>("managecategories_listview");
                // The finger crosses two rows in one move, so the list tells of two swaps at once.
                void QuickDrag(int from, int to)
                {
                    // The Down event lands at the middle of row from, and a long press on that row
                    // then starts the drag.
                    device.Ui.Invoke(() => list.DispatchTouchEvent(MotionEvent.Obtain(0, 0, MotionEventActions.Down, 10, (from + 0.5f) * AdapterView.RowHeight, 0)));
                    device.LongItem("managecategories_listview", from);
                    device.Ui.Invoke(() =>
                    {
                        // A single Move jumps straight to the middle of row to, and Up drops
                        // there. With A,B,C, QuickDrag(0, 2) must give B,C,A, and QuickDrag(2, 0)
                        // brings back A,B,C.
                        list.DispatchTouchEvent(MotionEvent.Obtain(0, 600, MotionEventActions.Move, 10, (to + 0.5f) * AdapterView.RowHeight, 0));
                        list.DispatchTouchEvent(MotionEvent.Obtain(0, 620, MotionEventActions.Up, 10, (to + 0.5f) * AdapterView.RowHeight, 0));
                    });
                }
                // Order reads the server's category titles in order, joined with commas.
                string Order() => string.Join(",", Service.Instance.UserCategories(token).Result.UserCategories.Select(c => c.Title));
                QuickDrag(0, 2);
                Until(() => Order() == "B,C,A");
                QuickDrag(2, 0);
                Until(() => Order() == "A,B,C");
            }
        }

        [Fact]
        public void RefusedCategoryChangesShowTheServersMessage()
        {
            using (var app = new TestApp())
            {
                var token = app.Register("refused@example.com");
                TestApp.Category(token, "Old");
                var gone = TestApp.Category(token, "Gone");
                var device = app.SignIn("refused@example.com");
                device.Menu("action_managecategories");
                device.Menu("action_manage_categories");
                Assert.True(device.WaitFor("\"Gone\""), device.Screen());

                // Adding Old again must be refused, with the server's message shown as a toast.
                device.Menu("action_add_category");
                device.Type("add_category_dialog_title", "Old");
                device.Button("OK");
                Until(() => device.Toasts.Contains("You already have a category called Old"));
                // Row 1 is Gone. Renaming it OLD is refused too, although OLD differs from Old
                // only in case.
                device.Tap("manage_category_row_ImageButtonEdit", 1);
                device.Type("add_category_dialog_title", "OLD");
                device.Button("OK");
                Until(() => device.Toasts.Contains("You already have a category called OLD"));
                // Removed meanwhile on another device, while its row is still on this screen.
                Assert.True(Service.Instance.RemoveUserCategories(token, gone.ToString()).Result.Success);
                // Removing the row of a category already removed on the server must toast Category
                // not found.
                device.Tap("manage_category_row_ImageButtonRemove", 1);
                device.Button("OK");
                Until(() => device.Toasts.Contains("Category not found"));
            }
        }
    }
}
