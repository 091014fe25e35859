// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// The endpoint table and the account endpoints: sign-in, register, passwords, analytics,
// time zones, profile and account deletion.
using System.Globalization;
using System.Net.Mail;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Telmezo.Server;

static partial class Endpoints
{
    // Endpoint name = handler name in lower case. Synchronous handlers run under the state's lock.
    static readonly string[] SyncNames =
    {
        nameof(Authenticate), nameof(AuthenticateToken), nameof(AuthenticateGoogleSignIn), nameof(Register),
        nameof(ForgotPassword), nameof(ResetPassword), nameof(UpdateAnalytics), nameof(Timezones), nameof(UserProfile),
        nameof(UpdateUserProfile), nameof(DeleteAccount), nameof(UserFeed), nameof(UserFeeds), nameof(EditUserFeedOrder),
        nameof(MergeUserFeeds), nameof(RemoveUserFeeds), nameof(SplitUserFeed), nameof(EditUserFeed), nameof(FeedSearch),
        nameof(FeaturedFeeds), nameof(FeedCategories), nameof(AddExistingFeed), nameof(UserCategories),
        nameof(EditUserCategoryOrder), nameof(AddUserCategory), nameof(EditUserCategory), nameof(RemoveUserCategories),
        nameof(UserFeedItems), nameof(UserFeedItem), nameof(MarkUserFeedItemsRead), nameof(MarkUserFeedItemRead),
        nameof(MarkUserFeedItemUnread), nameof(SaveFeedItem), nameof(RemoveSavedFeedItem), nameof(SavedFeedItems),
        nameof(SavedFeedItem), nameof(RecentlyReadFeedItems), nameof(RecentlyReadFeedItem)
    };

    public static readonly Dictionary<string, Func<ApiContext, Task<Reply>>> Handlers = BuildTable();

    static Dictionary<string, Func<ApiContext, Task<Reply>>> BuildTable()
    {
        var table = new Dictionary<string, Func<ApiContext, Task<Reply>>> { ["addfeed"] = AddFeed, ["feeditemfulltext"] = FeedItemFullText };
        foreach (var name in SyncNames)
        {
            var f = typeof(Endpoints).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic).CreateDelegate<Func<ApiContext, Reply>>();
            table[name.ToLowerInvariant()] = ctx => { lock (ctx.State.Gate) return Task.FromResult(f(ctx)); };
        }
        return table;
    }

    // The lists each reply class carries, sent empty (never null) when a request fails.
    static readonly Dictionary<string, string[]> ListsOf = new()
    {
        ["userfeed"] = new[] { "Feeds" },
        ["userfeeds"] = new[] { "UserFeeds" },
        ["userfeeditems"] = new[] { "FeedItems" },
        ["savedfeeditems"] = new[] { "FeedItems" },
        ["recentlyreadfeeditems"] = new[] { "FeedItems" },
        ["userfeeditem"] = new[] { "Content" },
        ["savedfeeditem"] = new[] { "Content" },
        ["recentlyreadfeeditem"] = new[] { "Content" },
        ["feeditemfulltext"] = new[] { "Content" },
        ["feedsearch"] = new[] { "SearchFeedResults" },
        ["featuredfeeds"] = new[] { "FeaturedFeedResults" },
        ["feedcategories"] = new[] { "FeedCategoryResults" },
        ["timezones"] = new[] { "Timezones" },
        ["usercategories"] = new[] { "UserCategories" },
    };

    public static Reply Failure(string endpoint, string message)
    {
        var reply = new Reply { ["Success"] = false }.Error(message);
        if (ListsOf.TryGetValue(endpoint.ToLowerInvariant(), out var lists))
            foreach (var l in lists) reply[l] = new List<object>();
        return reply;
    }

    static Reply Ok() => new Reply { ["Success"] = true };

    static Reply Fail(string message) => new Reply { ["Success"] = false }.Error(message);

    // ---- passwords and sessions ----

    static byte[] Hash(string password, byte[] salt) =>
        Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(password), salt, 100_000, HashAlgorithmName.SHA256, 32);

    static void SetPassword(User user, string password)
    {
        user.Salt = RandomNumberGenerator.GetBytes(16);
        user.PasswordHash = Hash(password, user.Salt);
    }

    static bool CheckPassword(User user, string password) =>
        user.PasswordHash != null && password != null &&
        CryptographicOperations.FixedTimeEquals(user.PasswordHash, Hash(password, user.Salt));

    static string NewToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(32)).ToLowerInvariant();

    static Session NewSession(ApiContext ctx, User user)
    {
        var s = new Session
        {
            Token = NewToken(), UserID = user.ID, ExpiresUtc = DateTime.UtcNow + ServerState.SessionLife,
            Platform = ctx.S("Platform"), Application = ctx.S("Application"), ApplicationVersion = ctx.S("ApplicationVersion")
        };
        ctx.State.Sessions[s.Token] = s;
        return s;
    }

    static Reply AuthReply(User user, Session s) => new Reply
    {
        ["Success"] = true, ["ID"] = user.ID, ["EmailAddress"] = user.EmailAddress,
        ["Token"] = s.Token, ["TokenExpireDate"] = s.ExpiresUtc
    };

    static User FindByEmail(ApiContext ctx, string email) =>
        ctx.State.Users.FirstOrDefault(u => string.Equals(u.EmailAddress, email?.Trim(), StringComparison.OrdinalIgnoreCase));

    static bool ValidEmail(string email)
    {
        if (string.IsNullOrWhiteSpace(email) || email.Contains(' ')) return false;
        try { return new MailAddress(email).Address == email && email.Split('@')[1].Contains('.'); }
        catch (FormatException) { return false; }
    }

    static Reply Authenticate(ApiContext ctx)
    {
        var user = FindByEmail(ctx, ctx.S("EmailAddress"));
        if (user == null || !CheckPassword(user, ctx.S("Password")))
            return Fail("Invalid email or password");
        return AuthReply(user, NewSession(ctx, user));
    }

    // A known session that has not run out is extended (sliding expiry) and the same token returned.
    static Reply AuthenticateToken(ApiContext ctx)
    {
        string token = ctx.S("Token");
        if (token == null || !ctx.State.Sessions.TryGetValue(token, out var s) || s.ExpiresUtc < DateTime.UtcNow)
            return Fail("Your session has expired. Please sign in again.");
        var user = ctx.State.Users.FirstOrDefault(u => u.ID == s.UserID);
        if (user == null) return Fail("Your session has expired. Please sign in again.");
        s.ExpiresUtc = DateTime.UtcNow + ServerState.SessionLife;
        s.Platform = ctx.S("Platform") ?? s.Platform;
        s.Application = ctx.S("Application") ?? s.Application;
        s.ApplicationVersion = ctx.S("ApplicationVersion") ?? s.ApplicationVersion;
        return AuthReply(user, s);
    }

    // Google sign-in: both ends are stand-ins. Google cannot be asked to verify a token offline, so
    // the token is read in the form the Play services stand-in issues: "google:<email>".
    static Reply AuthenticateGoogleSignIn(ApiContext ctx)
    {
        string token = ctx.S("Token")?.Trim() ?? "";
        string email = null;
        if (token.StartsWith("google:", StringComparison.OrdinalIgnoreCase)) email = token[7..].Trim();
        if (!ValidEmail(email)) return Fail("Google sign-in failed: the token could not be read");
        var user = FindByEmail(ctx, email);
        if (user != null && user.AuthProvider != "Google")
            return Fail("An account with this email exists: sign in with its password");
        if (user == null)
        {
            user = new User { EmailAddress = email, AuthProvider = "Google" };
            ctx.State.Users.Add(user);
        }
        return AuthReply(user, NewSession(ctx, user));
    }

    static Reply Register(ApiContext ctx)
    {
        string email = ctx.S("EmailAddress")?.Trim(), password = ctx.S("Password"), confirm = ctx.S("ConfirmPassword");
        var reply = new Reply { ["Success"] = false };
        if (!ValidEmail(email)) reply.Error("Please enter a valid email address");
        else if (FindByEmail(ctx, email) != null) reply.Error("An account with this email address already exists");
        if (string.IsNullOrEmpty(password)) reply.Error("Please enter a password");
        else if (password.Length < 6) reply.Error("The password must be at least 6 characters long");
        if (password != confirm) reply.Error("The passwords do not match");
        if (reply.Errors.Count > 0) return reply;
        var user = new User { EmailAddress = email, AuthProvider = "Telmezo" };
        SetPassword(user, password);
        ctx.State.Users.Add(user);
        return AuthReply(user, NewSession(ctx, user));
    }

    // The reset token would go out by mail; here the mail is written to the server's log instead
    // (a plain stand-in for mail).
    static Reply ForgotPassword(ApiContext ctx)
    {
        var reply = new Reply { ["Success"] = true };
        var user = FindByEmail(ctx, ctx.S("EmailAddress"));
        if (user == null || user.PasswordHash == null) return reply;   // no hint whether the address exists
        var r = new ResetRequest { Token = NewToken(), UserID = user.ID, ExpiresUtc = DateTime.UtcNow.AddHours(24) };
        ctx.State.Resets[r.Token] = r;
        ctx.Log.LogInformation("MAIL to {Email}: Telmezo password reset. Your reset code is {Token} (valid until {Expiry:u}).",
            user.EmailAddress, r.Token, r.ExpiresUtc);
        return reply;
    }

    static Reply ResetPassword(ApiContext ctx)
    {
        string token = ctx.S("ResetToken") ?? "", password = ctx.S("NewPassword");
        if (!ctx.State.Resets.TryGetValue(token, out var r) || r.ExpiresUtc < DateTime.UtcNow)
            return Fail("The reset code is invalid or has expired");
        if (string.IsNullOrEmpty(password) || password.Length < 6) return Fail("The password must be at least 6 characters long");
        if (password != ctx.S("ConfirmPassword")) return Fail("The passwords do not match");
        var user = ctx.State.Users.FirstOrDefault(u => u.ID == r.UserID);
        if (user == null) return Fail("The reset code is invalid or has expired");
        SetPassword(user, password);
        ctx.State.Resets.Remove(token);
        return Ok();
    }

    static Reply UpdateAnalytics(ApiContext ctx)
    {
        ctx.State.Analytics.Add(new AnalyticsEvent { UserID = ctx.User.ID, AppVersion = ctx.S("AppVersion"), DateUtc = DateTime.UtcNow });
        return Ok();
    }

    static Reply Timezones(ApiContext ctx) => new Reply
    {
        ["Timezones"] = TimeZoneInfo.GetSystemTimeZones()
            .OrderBy(z => z.BaseUtcOffset).ThenBy(z => z.Id, StringComparer.Ordinal)
            .Select(z => new Dictionary<string, object> { ["Key"] = z.Id, ["Value"] = z.DisplayName }).ToList()
    };

    // ---- profile and local dates ----

    public static readonly string[] DateFormats = { "M/d/yyyy", "dd/MM/yyyy", "yyyy/MM/dd" };
    public static readonly string[] TimeFormats = { "12", "24" };

    static TimeZoneInfo Zone(User user)
    {
        try { return TimeZoneInfo.FindSystemTimeZoneById(user.Timezone ?? "UTC"); }
        catch (Exception e) when (e is TimeZoneNotFoundException or InvalidTimeZoneException) { return TimeZoneInfo.Utc; }
    }

    // Local dates carry no offset (Kind Unspecified), as the app expects.
    static DateTime Local(User user, DateTime utc) =>
        DateTime.SpecifyKind(TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(utc, DateTimeKind.Utc), Zone(user)), DateTimeKind.Unspecified);

    static string Pretty(User user, DateTime utc)
    {
        string time = user.TimeFormat == "24" ? "HH:mm" : "h:mm tt";
        return Local(user, utc).ToString(user.DateFormat + " " + time, CultureInfo.InvariantCulture);
    }

    static Reply UserProfile(ApiContext ctx)
    {
        var u = ctx.User;
        return new Reply
        {
            ["ID"] = u.ID, ["EmailAddress"] = u.EmailAddress, ["FirstName"] = u.FirstName, ["LastName"] = u.LastName,
            ["Timezone"] = u.Timezone, ["DateFormat"] = u.DateFormat, ["TimeFormat"] = u.TimeFormat,
            ["AuthProvider"] = u.AuthProvider, ["ReceiveNews"] = u.ReceiveNews, ["StickyFulltext"] = u.StickyFulltext,
            ["HideReadArticles"] = u.HideReadArticles
        };
    }

    // A null DateFormat or TimeFormat leaves the stored one unchanged.
    static Reply UpdateUserProfile(ApiContext ctx)
    {
        var u = ctx.User;
        string zone = ctx.S("Timezone"), date = ctx.S("DateFormat"), time = ctx.S("TimeFormat");
        var reply = new Reply { ["Success"] = false };
        if (!string.IsNullOrEmpty(zone) && !TimeZoneInfo.TryFindSystemTimeZoneById(zone, out _)) reply.Error("Unknown time zone: " + zone);
        if (date != null && !DateFormats.Contains(date)) reply.Error("Unknown date format: " + date);
        if (time != null && !TimeFormats.Contains(time)) reply.Error("Unknown time format: " + time);
        if (reply.Errors.Count > 0) return reply;
        u.FirstName = ctx.S("FirstName")?.Trim();
        u.LastName = ctx.S("LastName")?.Trim();
        if (!string.IsNullOrEmpty(zone)) u.Timezone = zone;
        u.ReceiveNews = ctx.B("ReceiveNews");
        u.StickyFulltext = ctx.B("StickyFulltext");
        u.HideReadArticles = ctx.B("HideReadArticles");
        if (date != null) u.DateFormat = date;
        if (time != null) u.TimeFormat = time;
        return Ok();
    }

    static Reply DeleteAccount(ApiContext ctx)
    {
        var u = ctx.User;
        if (u.AuthProvider != "Telmezo" || !CheckPassword(u, ctx.S("Password"))) return Fail("Invalid Password");
        ctx.Log.LogInformation("Account {Email} deleted. Reason given: {Reason}", u.EmailAddress, ctx.S("Reason"));
        ctx.State.DeleteUser(u);
        return Ok();
    }
}
