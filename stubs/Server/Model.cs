// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// The state the replacement keeps in memory, one ServerState per started server (registered as a
// singleton), so each WebApplication built by ServerHost starts empty apart from its catalogue.
using System.Text.Json;

namespace Telmezo.Server;

sealed class User
{
    public Guid ID = Guid.NewGuid();
    public string EmailAddress;
    public byte[] Salt, PasswordHash;      // null for Google accounts
    public string AuthProvider;            // "Telmezo" or "Google"
    public string FirstName, LastName;
    public string Timezone = "UTC";        // a TimeZoneInfo id, the Key of the timezones list
    public string DateFormat = "M/d/yyyy", TimeFormat = "12";
    public bool ReceiveNews, StickyFulltext, HideReadArticles;
}

sealed class Session
{
    public string Token;
    public Guid UserID;
    public DateTime ExpiresUtc;
    public string Platform, Application, ApplicationVersion;
}

sealed class ResetRequest
{
    public string Token;
    public Guid UserID;
    public DateTime ExpiresUtc;
}

sealed class AnalyticsEvent
{
    public Guid UserID;
    public string AppVersion;
    public DateTime DateUtc;
}

sealed class FeedCategory
{
    public Guid ID = Guid.NewGuid();
    public string Title, Description, ImageURL;
}

sealed class Feed
{
    public Guid ID = Guid.NewGuid();
    public string Url;                 // own-host URLs are kept as "{base}/..." (see ApiContext.Expand)
    public string Title, Description, SiteLink, FavIconURL;
    public string Category;            // feed category title, for featured feeds
    public bool Featured;
    public DateTime DateAdded = DateTime.UtcNow, DateLastChecked = DateTime.UtcNow;
    public List<FeedItem> Items = new();
}

sealed class Block
{
    public string Tag;
    public List<string> Data = new();
}

sealed class FeedItem
{
    public Guid ID = Guid.NewGuid();
    public long Seq;
    public Feed Feed;
    public string Key, Title, Link, Author, MainImageURL;
    public DateTime DatePublished, DateAdded;
    public List<Block> Content = new();
    public List<Block> ContentFull;    // filled by feeditemfulltext
    public int WordCount;
}

sealed class UserCategory
{
    public Guid ID = Guid.NewGuid();
    public Guid UserID;
    public string Title;
    public int CategoryOrder;
}

sealed class UserFeed
{
    public Guid ID = Guid.NewGuid();
    public Guid UserID;
    public string Title, Color;        // custom title and "#RRGGBB", null when none
    public Guid? CategoryID;           // null = uncategorized
    public int FeedOrder;
    public List<Feed> Feeds = new();
    public DateTime DateAdded = DateTime.UtcNow;
}

// A read row. The user feed is not stored: it is looked up when needed, so merge, split and
// remove need no re-pointing. Bulk rows (mark all read) count as read but stay out of "recently read".
sealed class ReadMark
{
    public Guid UserID, ItemID;
    public DateTime DateRead;
    public bool Bulk;
}

sealed class SaveMark
{
    public Guid UserID, ItemID;
    public DateTime DateSaved;
}

sealed class ServerState : IDisposable
{
    public const int PageSize = 10;
    public static readonly TimeSpan SessionLife = TimeSpan.FromDays(30);

    public readonly object Gate = new();
    public readonly List<User> Users = new();
    public readonly Dictionary<string, Session> Sessions = new();
    public readonly Dictionary<string, ResetRequest> Resets = new();
    public readonly List<AnalyticsEvent> Analytics = new();
    public readonly List<FeedCategory> FeedCategories = new();
    public readonly List<Feed> Feeds = new();
    public readonly Dictionary<Guid, FeedItem> Items = new();
    public readonly List<UserCategory> UserCategories = new();
    public readonly List<UserFeed> UserFeeds = new();
    public readonly List<ReadMark> Reads = new();
    public readonly List<SaveMark> Saves = new();
    public readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(15) };
    public readonly string DataDir;
    long seq;

    public ServerState(string dataDir)
    {
        DataDir = dataDir;
        LoadCatalogue();
    }

    // data/catalogue.json names the feed categories and the featured feeds; each featured feed is
    // read from its file under data/feeds the same way addfeed reads a fetched one.
    void LoadCatalogue()
    {
        using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataDir, "catalogue.json")));
        foreach (var c in doc.RootElement.GetProperty("categories").EnumerateArray())
            FeedCategories.Add(new FeedCategory
            {
                Title = c.GetProperty("title").GetString(),
                Description = c.GetProperty("description").GetString(),
                ImageURL = "{base}/images/" + c.GetProperty("image").GetString()
            });
        foreach (var f in doc.RootElement.GetProperty("feeds").EnumerateArray())
        {
            string file = f.GetProperty("file").GetString();
            string url = "{base}/feeds/" + file;
            var parsed = FeedReader.Parse(File.ReadAllText(Path.Combine(DataDir, "feeds", file)), url);
            var feed = AddFeed(url, parsed);
            feed.Featured = true;
            feed.Category = f.GetProperty("category").GetString();
            feed.FavIconURL = "{base}/images/" + f.GetProperty("icon").GetString();
        }
    }

    public Feed AddFeed(string url, ParsedFeed parsed)
    {
        var feed = new Feed { Url = url, Title = parsed.Title, Description = parsed.Description, SiteLink = parsed.Link };
        Feeds.Add(feed);
        foreach (var p in parsed.Items)
        {
            var (blocks, image) = HtmlBlocks.Parse(p.Html, p.Link ?? url);
            var item = new FeedItem
            {
                Seq = ++seq, Feed = feed, Key = p.Key, Title = p.Title, Link = p.Link, Author = p.Author,
                DatePublished = p.Published ?? DateTime.UtcNow, DateAdded = DateTime.UtcNow,
                Content = blocks, MainImageURL = image, WordCount = HtmlBlocks.CountWords(blocks)
            };
            feed.Items.Add(item);
            Items[item.ID] = item;
        }
        return feed;
    }

    // Newest first; ties keep the order the feed gave.
    public static IEnumerable<FeedItem> NewestFirst(IEnumerable<FeedItem> items) =>
        items.OrderByDescending(i => i.DatePublished).ThenBy(i => i.Seq);

    public List<FeedItem> ItemsOf(UserFeed uf) => NewestFirst(uf.Feeds.SelectMany(f => f.Items)).ToList();

    public UserFeed UserFeedHolding(Guid userId, Feed feed) =>
        UserFeeds.Where(u => u.UserID == userId && u.Feeds.Contains(feed)).OrderBy(u => u.FeedOrder).FirstOrDefault();

    public bool IsRead(Guid userId, Guid itemId) => Reads.Any(r => r.UserID == userId && r.ItemID == itemId);

    public bool IsSaved(Guid userId, Guid itemId) => Saves.Any(s => s.UserID == userId && s.ItemID == itemId);

    public int Readers(Feed feed) => UserFeeds.Where(u => u.Feeds.Contains(feed)).Select(u => u.UserID).Distinct().Count();

    // Items per week over the span the feed's items cover (at least one week).
    public static int ArticlesPerWeek(Feed feed)
    {
        if (feed.Items.Count == 0) return 0;
        var span = feed.Items.Max(i => i.DatePublished) - feed.Items.Min(i => i.DatePublished);
        double weeks = Math.Max(1.0, span.TotalDays / 7.0);
        return (int)Math.Round(feed.Items.Count / weeks);
    }

    public void Dispose() => Http.Dispose();

    public void DeleteUser(User user)
    {
        Users.Remove(user);
        foreach (var k in Sessions.Where(s => s.Value.UserID == user.ID).Select(s => s.Key).ToList()) Sessions.Remove(k);
        foreach (var k in Resets.Where(s => s.Value.UserID == user.ID).Select(s => s.Key).ToList()) Resets.Remove(k);
        UserCategories.RemoveAll(c => c.UserID == user.ID);
        UserFeeds.RemoveAll(u => u.UserID == user.ID);
        Reads.RemoveAll(r => r.UserID == user.ID);
        Saves.RemoveAll(s => s.UserID == user.ID);
    }
}
