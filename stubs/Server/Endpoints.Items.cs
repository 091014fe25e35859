// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// Article endpoints: a user feed's items in pages, one item with its siblings, read and unread,
// full text, saved articles and recently read articles.
using System.Text.RegularExpressions;

namespace Telmezo.Server;

static partial class Endpoints
{
    static List<T> PageOf<T>(List<T> all, int page) =>
        all.Skip((page - 1) * ServerState.PageSize).Take(ServerState.PageSize).ToList();

    static FeedItem FindItem(ApiContext ctx) =>
        ctx.State.Items.TryGetValue(ctx.G("FeedItemID"), out var item) ? item : throw new ApiError("Article not found");

    static List<object> ContentView(ApiContext ctx, List<Block> blocks) => blocks?.Select(b => (object)new Dictionary<string, object>
    {
        ["Tag"] = b.Tag, ["Data"] = b.Data.Select(ctx.Expand).ToList()
    }).ToList();

    // The members every item view shares.
    static Dictionary<string, object> ItemBase(ApiContext ctx, User user, FeedItem item) => new()
    {
        ["ID"] = item.ID,
        ["Title"] = item.Title,
        ["HasMainImage"] = item.MainImageURL != null,
        ["PreviewImageURL"] = ctx.Expand(item.MainImageURL),
        ["WordCount"] = item.WordCount,
        ["Author"] = item.Author,
        ["DatePublished"] = item.DatePublished,
        ["DatePublishedLocal"] = Local(user, item.DatePublished),
        ["DatePublishedLocalPretty"] = Pretty(user, item.DatePublished),
        ["DateAdded"] = item.DateAdded,
    };

    // The whole article (FeedItemView), with siblings taken from the list it was opened from.
    static Reply ItemView(ApiContext ctx, User user, FeedItem item, UserFeed uf, List<FeedItem> order)
    {
        var reply = new Reply();
        foreach (var kv in ItemBase(ctx, user, item)) reply[kv.Key] = kv.Value;
        int pos = order.IndexOf(item);
        reply["MainImageURL"] = reply["LargeMainImageURL"] = ctx.Expand(item.MainImageURL);
        reply["AltImageCount"] = 0;
        reply["Content"] = ContentView(ctx, item.Content);
        reply["ContentFull"] = ContentView(ctx, item.ContentFull);
        reply["FullTextAvailable"] = reply["FeedFullTextEnabled"] = item.Link != null;
        reply["Link"] = ctx.Expand(item.Link);
        reply["IsRead"] = ctx.State.IsRead(user.ID, item.ID);
        reply["IsSaved"] = ctx.State.IsSaved(user.ID, item.ID);
        reply["URLSlug"] = Regex.Replace(item.Title.ToLowerInvariant(), "[^a-z0-9]+", "-").Trim('-');
        reply["FeedTitle"] = uf != null ? DisplayTitle(uf) : item.Feed.Title;
        reply["FeedSourceTitle"] = item.Feed.Title;
        reply["FeedSourceFavicon"] = ctx.Expand(item.Feed.FavIconURL);
        reply["FeedColor"] = uf?.Color;
        reply["NextSiblingID"] = pos >= 0 && pos + 1 < order.Count ? order[pos + 1].ID : Guid.Empty;
        reply["PrevSiblingID"] = pos > 0 ? order[pos - 1].ID : Guid.Empty;
        reply["UserFeedID"] = uf?.ID ?? Guid.Empty;
        reply["SiblingCount"] = order.Count;
        reply["Position"] = pos + 1;
        return reply;
    }

    static Reply UserFeedItems(ApiContext ctx)
    {
        var user = ctx.User;
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        var all = ctx.State.ItemsOf(uf);
        // The user's "Hide Read Articles" setting: read items are left out of the pages.
        if (user.HideReadArticles) all = all.Where(item => !ctx.State.IsRead(user.ID, item.ID)).ToList();
        var items = PageOf(all, ctx.Page).Select(item =>
        {
            var v = ItemBase(ctx, user, item);
            v["IsRead"] = ctx.State.IsRead(user.ID, item.ID);
            v["FeedTitle"] = item.Feed.Title;
            v["UserFeedID"] = uf.ID;
            return v;
        }).ToList();
        return new Reply { ["FeedCount"] = uf.Feeds.Count, ["FeedItems"] = items };
    }

    static Reply UserFeedItem(ApiContext ctx)
    {
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        var item = FindItem(ctx);
        var order = ctx.State.ItemsOf(uf);
        if (!order.Contains(item)) throw new ApiError("Article not found in this feed");
        return ItemView(ctx, ctx.User, item, uf, order);
    }

    static void MarkRead(ApiContext ctx, Guid userId, FeedItem item, bool bulk)
    {
        var row = ctx.State.Reads.FirstOrDefault(r => r.UserID == userId && r.ItemID == item.ID);
        if (row == null) ctx.State.Reads.Add(new ReadMark { UserID = userId, ItemID = item.ID, DateRead = DateTime.UtcNow, Bulk = bulk });
        else if (!bulk) { row.DateRead = DateTime.UtcNow; row.Bulk = false; }
    }

    // Marks every item of the user feed read. These rows stay out of "recently read".
    static Reply MarkUserFeedItemsRead(ApiContext ctx)
    {
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        foreach (var item in ctx.State.ItemsOf(uf)) MarkRead(ctx, uf.UserID, item, true);
        return Ok();
    }

    static Reply MarkUserFeedItemRead(ApiContext ctx)
    {
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        var item = FindItem(ctx);
        if (!uf.Feeds.Contains(item.Feed)) return Fail("Article not found in this feed");
        MarkRead(ctx, uf.UserID, item, false);
        return Ok();
    }

    static Reply MarkUserFeedItemUnread(ApiContext ctx)
    {
        var user = ctx.User;
        var item = FindItem(ctx);
        ctx.State.Reads.RemoveAll(r => r.UserID == user.ID && r.ItemID == item.ID);
        return Ok();
    }

    // Full text: the item's link is fetched and its article read into blocks, kept for next time.
    // When the page cannot be had, the item's own content is returned.
    static async Task<Reply> FeedItemFullText(ApiContext ctx)
    {
        FeedItem item;
        lock (ctx.State.Gate)
        {
            _ = ctx.User;
            item = FindItem(ctx);
            if (item.ContentFull != null || item.Link == null)
                return new Reply { ["Content"] = ContentView(ctx, item.ContentFull ?? item.Content) };
        }
        List<Block> blocks = null;
        try
        {
            using var response = await ctx.State.Http.GetAsync(ctx.Expand(item.Link));
            if (response.IsSuccessStatusCode)
                (blocks, _) = HtmlBlocks.ParsePage((await response.Content.ReadAsStringAsync()).Replace(ctx.Base, "{base}"), item.Link);
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException or InvalidOperationException or UriFormatException) { }
        lock (ctx.State.Gate)
        {
            if (blocks != null && blocks.Count > 0) item.ContentFull = blocks;
            return new Reply { ["Content"] = ContentView(ctx, item.ContentFull ?? item.Content) };
        }
    }

    // ---- saved ----

    static List<(FeedItem Item, DateTime Date)> SavedOf(ApiContext ctx, Guid userId) =>
        ctx.State.Saves.Where(s => s.UserID == userId && ctx.State.Items.ContainsKey(s.ItemID))
            .OrderByDescending(s => s.DateSaved).Select(s => (ctx.State.Items[s.ItemID], s.DateSaved)).ToList();

    static Reply SaveFeedItem(ApiContext ctx)
    {
        var user = ctx.User;
        var item = FindItem(ctx);
        var row = ctx.State.Saves.FirstOrDefault(s => s.UserID == user.ID && s.ItemID == item.ID);
        if (row == null) ctx.State.Saves.Add(new SaveMark { UserID = user.ID, ItemID = item.ID, DateSaved = DateTime.UtcNow });
        else row.DateSaved = DateTime.UtcNow;
        return Ok();
    }

    static Reply RemoveSavedFeedItem(ApiContext ctx)
    {
        var user = ctx.User;
        var id = ctx.G("FeedItemID");
        return ctx.State.Saves.RemoveAll(s => s.UserID == user.ID && s.ItemID == id) > 0 ? Ok() : Fail("This article is not saved");
    }

    static Reply SavedFeedItems(ApiContext ctx)
    {
        var user = ctx.User;
        var all = SavedOf(ctx, user.ID);
        var items = PageOf(all, ctx.Page).Select(s =>
        {
            var v = ItemBase(ctx, user, s.Item);
            v["DateSaved"] = s.Date;
            v["IsRead"] = ctx.State.IsRead(user.ID, s.Item.ID);
            v["SourceTitle"] = s.Item.Feed.Title;
            return v;
        }).ToList();
        return new Reply
        {
            ["FeedItems"] = items,
            ["TotalPages"] = (all.Count + ServerState.PageSize - 1) / ServerState.PageSize
        };
    }

    static Reply SavedFeedItem(ApiContext ctx)
    {
        var user = ctx.User;
        var item = FindItem(ctx);
        var order = SavedOf(ctx, user.ID).Select(s => s.Item).ToList();
        return ItemView(ctx, user, item, ctx.State.UserFeedHolding(user.ID, item.Feed), order);
    }

    // ---- recently read ----

    // The user's own reads (not mark-all-read), latest first, of items a user feed still holds.
    static List<(FeedItem Item, UserFeed UserFeed)> RecentOf(ApiContext ctx, Guid userId) =>
        ctx.State.Reads.Where(r => r.UserID == userId && !r.Bulk && ctx.State.Items.ContainsKey(r.ItemID))
            .OrderByDescending(r => r.DateRead)
            .Select(r => (Item: ctx.State.Items[r.ItemID], UserFeed: ctx.State.UserFeedHolding(userId, ctx.State.Items[r.ItemID].Feed)))
            .Where(x => x.UserFeed != null).ToList();

    static Reply RecentlyReadFeedItems(ApiContext ctx)
    {
        var user = ctx.User;
        var items = PageOf(RecentOf(ctx, user.ID), ctx.Page).Select(r =>
        {
            var v = ItemBase(ctx, user, r.Item);
            v["UserFeedID"] = r.UserFeed.ID;
            v["SourceTitle"] = r.Item.Feed.Title;
            return v;
        }).ToList();
        return new Reply { ["FeedItems"] = items };
    }

    static Reply RecentlyReadFeedItem(ApiContext ctx)
    {
        var user = ctx.User;
        var item = FindItem(ctx);
        var order = RecentOf(ctx, user.ID).Select(r => r.Item).ToList();
        return ItemView(ctx, user, item, ctx.State.UserFeedHolding(user.ID, item.Feed), order);
    }
}
