// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// Feed endpoints: the user's feeds and categories, adding feeds (by URL or from the catalogue),
// search, featured feeds and feed categories.
using System.Text.RegularExpressions;

namespace Telmezo.Server;

static partial class Endpoints
{
    static UserFeed OwnUserFeed(ApiContext ctx, Guid id) =>
        ctx.State.UserFeeds.FirstOrDefault(u => u.ID == id && u.UserID == ctx.User.ID) ?? throw new ApiError("Feed not found");

    static Guid? OwnCategory(ApiContext ctx, string key)
    {
        var id = ctx.OptionalG(key);
        if (id != null && !ctx.State.UserCategories.Any(c => c.ID == id && c.UserID == ctx.User.ID))
            throw new ApiError("Category not found");
        return id;
    }

    static string DisplayTitle(UserFeed uf) => uf.Title ?? uf.Feeds.FirstOrDefault()?.Title;

    static Dictionary<string, object> UserFeedView(ApiContext ctx, UserFeed uf, bool fillTitle) => new()
    {
        ["ID"] = uf.ID,
        ["Title"] = fillTitle ? DisplayTitle(uf) : uf.Title,
        ["Color"] = uf.Color,
        ["FavIconURL"] = ctx.Expand(uf.Feeds.FirstOrDefault()?.FavIconURL),
        ["DateAdded"] = uf.DateAdded,
        ["FeedOrder"] = uf.FeedOrder,
        ["Feeds"] = uf.Feeds.Select(f => new Dictionary<string, object>
        {
            ["ID"] = f.ID, ["Title"] = f.Title, ["Verified"] = true, ["Enabled"] = true,
            ["FavIconURL"] = ctx.Expand(f.FavIconURL), ["DateAdded"] = f.DateAdded, ["DateLastChecked"] = f.DateLastChecked
        }).ToList()
    };

    static Reply UserFeed(ApiContext ctx)
    {
        var reply = new Reply();
        foreach (var kv in UserFeedView(ctx, OwnUserFeed(ctx, ctx.G("UserFeedID")), false)) reply[kv.Key] = kv.Value;
        return reply;
    }

    // The user feeds of one category, or the uncategorized ones when UserCategoryID is null.
    static Reply UserFeeds(ApiContext ctx)
    {
        var user = ctx.User;
        var cat = ctx.OptionalG("UserCategoryID");
        return new Reply
        {
            ["UserFeeds"] = ctx.State.UserFeeds.Where(u => u.UserID == user.ID && u.CategoryID == cat)
                .OrderBy(u => u.FeedOrder).ThenBy(u => u.DateAdded).Select(u => UserFeedView(ctx, u, true)).ToList()
        };
    }

    static Reply EditUserFeedOrder(ApiContext ctx)
    {
        var user = ctx.User;
        var ids = ctx.IdList("UserFeedIDListDelimited");
        for (int i = 0; i < ids.Count; i++)
        {
            var uf = ctx.State.UserFeeds.FirstOrDefault(u => u.ID == ids[i] && u.UserID == user.ID);
            if (uf != null) uf.FeedOrder = i;
        }
        return Ok();
    }

    // The first user feed takes the sources of the others, which are removed.
    static Reply MergeUserFeeds(ApiContext ctx)
    {
        var user = ctx.User;
        var feeds = ctx.IdList("UserFeedIDListDelimited")
            .Select(id => ctx.State.UserFeeds.FirstOrDefault(u => u.ID == id && u.UserID == user.ID)).Where(u => u != null).ToList();
        if (feeds.Count < 2) return Fail("Select at least two feeds to merge");
        var target = feeds[0];
        foreach (var other in feeds.Skip(1))
        {
            target.Feeds.AddRange(other.Feeds.Where(f => !target.Feeds.Contains(f)));
            ctx.State.UserFeeds.Remove(other);
        }
        return Ok();
    }

    static Reply RemoveUserFeeds(ApiContext ctx)
    {
        var user = ctx.User;
        var ids = ctx.IdList("UserFeedIDListDelimited");
        int removed = ctx.State.UserFeeds.RemoveAll(u => u.UserID == user.ID && ids.Contains(u.ID));
        return removed > 0 ? Ok() : Fail("Feed not found");
    }

    // The user feed keeps its first source; every other source becomes a user feed of its own in
    // the same category, placed after it.
    static Reply SplitUserFeed(ApiContext ctx)
    {
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        if (uf.Feeds.Count < 2) return Fail("This feed has only one source, so there is nothing to split");
        var rest = uf.Feeds.Skip(1).ToList();
        uf.Feeds.RemoveRange(1, rest.Count);
        foreach (var later in ctx.State.UserFeeds.Where(u => u.UserID == uf.UserID && u.CategoryID == uf.CategoryID && u.FeedOrder > uf.FeedOrder))
            later.FeedOrder += rest.Count;
        for (int i = 0; i < rest.Count; i++)
            ctx.State.UserFeeds.Add(new UserFeed
            {
                UserID = uf.UserID, CategoryID = uf.CategoryID, FeedOrder = uf.FeedOrder + 1 + i, Feeds = { rest[i] }
            });
        return Ok();
    }

    static Reply EditUserFeed(ApiContext ctx)
    {
        var uf = OwnUserFeed(ctx, ctx.G("UserFeedID"));
        var cat = OwnCategory(ctx, "UserCategoryID");
        string color = ctx.S("Color")?.Trim();
        if (string.IsNullOrEmpty(color) || color.Equals("#222222", StringComparison.OrdinalIgnoreCase)) color = null;
        else if (!Regex.IsMatch(color, "^#[0-9A-Fa-f]{6}$")) return Fail("The colour must be written #RRGGBB");
        string title = ctx.S("Title")?.Trim();
        uf.Title = string.IsNullOrEmpty(title) ? null : title;
        uf.Color = color?.ToUpperInvariant();
        if (uf.CategoryID != cat)
        {
            uf.CategoryID = cat;
            uf.FeedOrder = NextOrder(ctx, uf.UserID, cat);
        }
        return Ok();
    }

    static int NextOrder(ApiContext ctx, Guid userId, Guid? cat) =>
        ctx.State.UserFeeds.Where(u => u.UserID == userId && u.CategoryID == cat).Select(u => u.FeedOrder + 1).DefaultIfEmpty(0).Max();

    // ---- catalogue ----

    static Dictionary<string, object> FeedListing(ApiContext ctx, Feed f) => new()
    {
        ["ID"] = f.ID, ["Title"] = f.Title, ["FavIconLargeURL"] = ctx.Expand(f.FavIconURL), ["Description"] = f.Description,
        ["Url"] = ctx.Expand(f.Url), ["NumberOfReaders"] = ctx.State.Readers(f), ["AverageArticlesPerWeek"] = ServerState.ArticlesPerWeek(f)
    };

    // "#<category>" lists a feed category; any other term matches title, URL or description.
    static Reply FeedSearch(ApiContext ctx)
    {
        _ = ctx.User;
        string term = ctx.S("SearchTerm")?.Trim() ?? "";
        IEnumerable<Feed> found;
        if (term.Length == 0) found = Enumerable.Empty<Feed>();
        else if (term.StartsWith("#"))
            found = ctx.State.Feeds.Where(f => f.Featured && string.Equals(f.Category, term[1..].Trim(), StringComparison.OrdinalIgnoreCase));
        else
            found = ctx.State.Feeds.Where(f => new[] { f.Title, ctx.Expand(f.Url), f.Description }
                .Any(s => s != null && s.Contains(term, StringComparison.OrdinalIgnoreCase)));
        // An address that matches no known feed is listed as itself, so it can be added (addfeed fetches it).
        if (!term.StartsWith("#") && !found.Any() && !term.Any(char.IsWhiteSpace) && (term.Contains("://") || term.Contains('.')))
            return new Reply { ["SearchFeedResults"] = new[] { new Dictionary<string, object> { ["ID"] = Guid.Empty, ["Title"] = term, ["Url"] = term } } };
        return new Reply
        {
            ["SearchFeedResults"] = found.OrderByDescending(ctx.State.Readers).ThenBy(f => f.Title).Select(f => FeedListing(ctx, f)).ToList()
        };
    }

    // All featured feeds (or one category's), leaving out those the user already has.
    static Reply FeaturedFeeds(ApiContext ctx)
    {
        var user = ctx.UserOrNull;
        string cat = ctx.S("Category")?.Trim();
        var feeds = ctx.State.Feeds.Where(f => f.Featured
            && (string.IsNullOrEmpty(cat) || string.Equals(f.Category, cat, StringComparison.OrdinalIgnoreCase))
            && (user == null || ctx.State.UserFeedHolding(user.ID, f) == null));
        return new Reply
        {
            ["FeaturedFeedResults"] = feeds.OrderByDescending(ctx.State.Readers).ThenBy(f => f.Title).Select(f => FeedListing(ctx, f)).ToList()
        };
    }

    static Reply FeedCategories(ApiContext ctx) => new Reply
    {
        ["FeedCategoryResults"] = ctx.State.FeedCategories.Select(c => new Dictionary<string, object>
        {
            ["ID"] = c.ID, ["Title"] = c.Title, ["ImageURL"] = ctx.Expand(c.ImageURL), ["Description"] = c.Description,
            ["NumberOfReaders"] = ctx.State.UserFeeds.Where(u => u.Feeds.Any(f => f.Featured && f.Category == c.Title))
                .Select(u => u.UserID).Distinct().Count()
        }).ToList()
    };

    static Reply AddReply(ApiContext ctx, Feed feed, bool added) => new Reply
    {
        ["Success"] = added, ["FeedFound"] = feed != null, ["FeedAdded"] = added, ["FeedURL"] = ctx.Expand(feed?.Url),
        ["FeedTitle"] = feed?.Title, ["FeedDescription"] = feed?.Description, ["FeedID"] = feed?.ID ?? Guid.Empty,
        ["SimilarFeedFound"] = false, ["SimilarFeedURL"] = null, ["SimilarFeedTitle"] = null, ["SimilarFeedDescription"] = null
    };

    static Reply Subscribe(ApiContext ctx, Feed feed, Guid? cat)
    {
        var user = ctx.User;
        if (ctx.State.UserFeedHolding(user.ID, feed) != null)
            return AddReply(ctx, feed, false).Error("You already have this feed");
        ctx.State.UserFeeds.Add(new UserFeed { UserID = user.ID, CategoryID = cat, FeedOrder = NextOrder(ctx, user.ID, cat), Feeds = { feed } });
        return AddReply(ctx, feed, true);
    }

    static bool SameUrl(string a, string b) =>
        string.Equals(a?.TrimEnd('/'), b?.TrimEnd('/'), StringComparison.OrdinalIgnoreCase);

    // In order: an exact URL match subscribes to the known feed (even with the check on, since a
    // suggestion accepted is posted back that way); else the URL is fetched and must be RSS or Atom;
    // with DoSimilarityCheck a known feed that the user lacks, on the same host and sharing a title word
    // (the catalogue feeds all share the server's host), or with the same title, is offered instead,
    // the one sharing most title words first; otherwise the new feed is stored and subscribed.
    static async Task<Reply> AddFeed(ApiContext ctx)
    {
        string url, key;
        Guid? cat;
        lock (ctx.State.Gate)
        {
            _ = ctx.User;
            cat = OwnCategory(ctx, "UserCategoryID");
            url = ctx.S("FeedURL")?.Trim();
            if (string.IsNullOrEmpty(url)) return AddReply(ctx, null, false).Error("Please enter the address of a feed");
            if (!url.Contains("://")) url = "http://" + url;
            key = ctx.Collapse(url);
            var exact = ctx.State.Feeds.FirstOrDefault(f => SameUrl(f.Url, key));
            if (exact != null) return Subscribe(ctx, exact, cat);
        }
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            return AddReply(ctx, null, false).Error("That is not a valid web address");
        ParsedFeed parsed = null;
        try
        {
            using var response = await ctx.State.Http.GetAsync(uri);
            if (response.IsSuccessStatusCode)
                parsed = FeedReader.Parse((await response.Content.ReadAsStringAsync()).Replace(ctx.Base, "{base}"), key);
        }
        catch (Exception e) when (e is HttpRequestException or TaskCanceledException) { }
        lock (ctx.State.Gate)
        {
            if (parsed == null)
                return AddReply(ctx, null, false).Error("No RSS or Atom feed could be found at " + url);
            var exact = ctx.State.Feeds.FirstOrDefault(f => SameUrl(f.Url, key));
            if (exact != null) return Subscribe(ctx, exact, cat);
            if (ctx.B("DoSimilarityCheck"))
            {
                var similar = ctx.State.Feeds
                    .Where(f => ctx.State.UserFeedHolding(ctx.User.ID, f) == null)
                    .Where(f => SameHost(ctx.Expand(f.Url), uri) && SharedWords(f.Title, parsed.Title) > 0 || string.Equals(f.Title, parsed.Title, StringComparison.OrdinalIgnoreCase))
                    .OrderByDescending(f => SharedWords(f.Title, parsed.Title)).ThenByDescending(f => CommonPrefix(ctx.Expand(f.Url), url))
                    .FirstOrDefault();
                if (similar != null)
                {
                    var reply = new Reply
                    {
                        ["Success"] = false, ["FeedFound"] = true, ["FeedAdded"] = false, ["FeedURL"] = url,
                        ["FeedTitle"] = parsed.Title, ["FeedDescription"] = parsed.Description, ["FeedID"] = Guid.Empty,
                        ["SimilarFeedFound"] = true, ["SimilarFeedURL"] = ctx.Expand(similar.Url),
                        ["SimilarFeedTitle"] = similar.Title, ["SimilarFeedDescription"] = similar.Description
                    };
                    return reply;
                }
            }
            return Subscribe(ctx, ctx.State.AddFeed(key, parsed), cat);
        }
    }

    static bool SameHost(string a, Uri b) =>
        Uri.TryCreate(a, UriKind.Absolute, out var u) && string.Equals(u.Authority, b.Authority, StringComparison.OrdinalIgnoreCase);

    static int SharedWords(string a, string b)
    {
        static IEnumerable<string> Words(string s) => Regex.Split((s ?? "").ToLowerInvariant(), @"\W+").Where(w => w.Length > 2);
        return Words(a).Intersect(Words(b)).Count();
    }

    static int CommonPrefix(string a, string b)
    {
        int n = 0;
        while (n < a.Length && n < b.Length && char.ToLowerInvariant(a[n]) == char.ToLowerInvariant(b[n])) n++;
        return n;
    }

    static Reply AddExistingFeed(ApiContext ctx)
    {
        _ = ctx.User;
        var cat = OwnCategory(ctx, "UserCategoryID");
        var id = ctx.G("FeedID");
        var feed = ctx.State.Feeds.FirstOrDefault(f => f.ID == id);
        return feed == null ? AddReply(ctx, null, false).Error("Feed not found") : Subscribe(ctx, feed, cat);
    }

    // ---- user categories ----

    // Sorted by CategoryOrder; an "Uncategorized" entry (ID null) closes the list when the user has
    // categories and also feeds outside them.
    static Reply UserCategories(ApiContext ctx)
    {
        var user = ctx.User;
        var list = ctx.State.UserCategories.Where(c => c.UserID == user.ID).OrderBy(c => c.CategoryOrder).ThenBy(c => c.Title)
            .Select(c => new Dictionary<string, object> { ["ID"] = c.ID, ["Title"] = c.Title, ["CategoryOrder"] = c.CategoryOrder }).ToList();
        if (list.Count > 0 && ctx.State.UserFeeds.Any(u => u.UserID == user.ID && u.CategoryID == null))
            list.Add(new Dictionary<string, object>
            {
                ["ID"] = null, ["Title"] = "Uncategorized", ["CategoryOrder"] = list.Max(c => (int)c["CategoryOrder"]) + 1
            });
        return new Reply { ["UserCategories"] = list };
    }

    static Reply EditUserCategoryOrder(ApiContext ctx)
    {
        var user = ctx.User;
        var ids = ctx.IdList("UserCategoryIDListDelimited");
        for (int i = 0; i < ids.Count; i++)
        {
            var c = ctx.State.UserCategories.FirstOrDefault(x => x.ID == ids[i] && x.UserID == user.ID);
            if (c != null) c.CategoryOrder = i;
        }
        return Ok();
    }

    static string CheckCategoryTitle(ApiContext ctx, string title, Guid? except)
    {
        title = title?.Trim();
        if (string.IsNullOrEmpty(title)) throw new ApiError("Please enter a category name");
        if (title.Equals("Uncategorized", StringComparison.OrdinalIgnoreCase) ||
            ctx.State.UserCategories.Any(c => c.UserID == ctx.User.ID && c.ID != except && c.Title.Equals(title, StringComparison.OrdinalIgnoreCase)))
            throw new ApiError("You already have a category called " + title);
        return title;
    }

    static Reply AddUserCategory(ApiContext ctx)
    {
        var user = ctx.User;
        string title = CheckCategoryTitle(ctx, ctx.S("Title"), null);
        int order = ctx.State.UserCategories.Where(c => c.UserID == user.ID).Select(c => c.CategoryOrder + 1).DefaultIfEmpty(0).Max();
        var cat = new UserCategory { UserID = user.ID, Title = title, CategoryOrder = order };
        ctx.State.UserCategories.Add(cat);
        var reply = Ok();
        reply["ID"] = cat.ID;
        return reply;
    }

    static Reply EditUserCategory(ApiContext ctx)
    {
        var id = OwnCategory(ctx, "UserCategoryID") ?? throw new ApiError("Category not found");
        var cat = ctx.State.UserCategories.First(c => c.ID == id);
        cat.Title = CheckCategoryTitle(ctx, ctx.S("Title"), id);
        return Ok();
    }

    // The categories go; their feeds become uncategorized.
    static Reply RemoveUserCategories(ApiContext ctx)
    {
        var user = ctx.User;
        var ids = ctx.IdList("UserCategoryIDListDelimited");
        var gone = ctx.State.UserCategories.Where(c => c.UserID == user.ID && ids.Contains(c.ID)).ToList();
        if (gone.Count == 0) return Fail("Category not found");
        foreach (var c in gone)
        {
            ctx.State.UserCategories.Remove(c);
            foreach (var uf in ctx.State.UserFeeds.Where(u => u.CategoryID == c.ID).OrderBy(u => u.FeedOrder).ToList())
            {
                uf.CategoryID = null;
                uf.FeedOrder = NextOrder(ctx, user.ID, null);
            }
        }
        return Ok();
    }
}
