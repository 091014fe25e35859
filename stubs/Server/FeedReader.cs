// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// Reads RSS 2.0 and Atom documents (System.Xml.Linq) and turns item HTML into the app's content
// blocks: p, h2, h3, blockquote, ul, ol, with links written [url=...]title[/url].
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace Telmezo.Server;

sealed class ParsedItem
{
    public string Key, Title, Link, Author, Html;
    public DateTime? Published;
}

sealed class ParsedFeed
{
    public string Title, Description, Link;
    public List<ParsedItem> Items = new();
}

static class FeedReader
{
    static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
    static readonly XNamespace ContentNs = "http://purl.org/rss/1.0/modules/content/";
    static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";

    /// <summary>Parses an RSS 2.0 or Atom document; returns null when it is neither.</summary>
    public static ParsedFeed Parse(string xml, string feedUrl)
    {
        XDocument doc;
        try { doc = XDocument.Parse(xml); } catch { return null; }
        var root = doc.Root;
        if (root == null) return null;
        if (root.Name.LocalName == "rss")
        {
            var ch = root.Element("channel");
            if (ch == null) return null;
            var feed = new ParsedFeed
            {
                Title = Text(ch.Element("title")) ?? feedUrl,
                Description = Text(ch.Element("description")),
                Link = Absolute(Text(ch.Element("link")), feedUrl)
            };
            foreach (var it in ch.Elements("item"))
            {
                string link = Absolute(Text(it.Element("link")), feedUrl);
                feed.Items.Add(new ParsedItem
                {
                    Title = Text(it.Element("title")) ?? "(untitled)",
                    Link = link,
                    Key = Text(it.Element("guid")) ?? link ?? Text(it.Element("title")),
                    Author = Text(it.Element("author")) ?? Text(it.Element(Dc + "creator")),
                    Published = Date(Text(it.Element("pubDate")) ?? Text(it.Element(Dc + "date"))),
                    Html = Text(it.Element(ContentNs + "encoded")) ?? Text(it.Element("description")) ?? ""
                });
            }
            return feed;
        }
        if (root.Name == Atom + "feed")
        {
            var feed = new ParsedFeed
            {
                Title = Text(root.Element(Atom + "title")) ?? feedUrl,
                Description = Text(root.Element(Atom + "subtitle")),
                Link = AtomLink(root, feedUrl)
            };
            foreach (var e in root.Elements(Atom + "entry"))
            {
                string link = AtomLink(e, feedUrl);
                var body = e.Element(Atom + "content") ?? e.Element(Atom + "summary");
                string html = body == null ? "" :
                    (string)body.Attribute("type") == "xhtml" ? string.Concat(body.Nodes().Select(n => n.ToString(SaveOptions.DisableFormatting))) :
                    (string)body.Attribute("type") is "html" ? body.Value : WebUtility.HtmlEncode(body.Value);
                feed.Items.Add(new ParsedItem
                {
                    Title = Text(e.Element(Atom + "title")) ?? "(untitled)",
                    Link = link,
                    Key = Text(e.Element(Atom + "id")) ?? link,
                    Author = Text(e.Element(Atom + "author")?.Element(Atom + "name")) ?? Text(root.Element(Atom + "author")?.Element(Atom + "name")),
                    Published = Date(Text(e.Element(Atom + "published")) ?? Text(e.Element(Atom + "updated"))),
                    Html = html
                });
            }
            return feed;
        }
        return null;
    }

    static string AtomLink(XElement parent, string baseUrl)
    {
        var links = parent.Elements(Atom + "link").ToList();
        var l = links.FirstOrDefault(x => (string)x.Attribute("rel") is null or "alternate");
        return Absolute((string)l?.Attribute("href"), baseUrl);
    }

    static string Text(XElement e)
    {
        var s = e?.Value?.Trim();
        return string.IsNullOrEmpty(s) ? null : s;
    }

    // RFC 822 (RSS) and ISO 8601 (Atom) dates, returned in UTC.
    static DateTime? Date(string s)
    {
        if (s == null) return null;
        s = Regex.Replace(s, @"\s(GMT|UT|UTC|Z)$", " +00:00");
        s = Regex.Replace(s, @"([+-]\d\d)(\d\d)$", "$1:$2");
        foreach (var fmt in new[] { "ddd, d MMM yyyy HH:mm:ss zzz", "d MMM yyyy HH:mm:ss zzz", "ddd, d MMM yyyy HH:mm zzz" })
            if (DateTimeOffset.TryParseExact(s, fmt, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out var d))
                return d.UtcDateTime;
        if (DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var d2))
            return d2.UtcDateTime;
        return null;
    }

    public static string Absolute(string url, string baseUrl)
    {
        if (string.IsNullOrWhiteSpace(url)) return null;
        url = url.Trim();
        if (url.StartsWith("{base}") || Uri.TryCreate(url, UriKind.Absolute, out _)) return url;
        if (baseUrl != null && baseUrl.StartsWith("{base}"))
            return url.StartsWith("/") ? "{base}" + url : baseUrl[..(baseUrl.LastIndexOf('/') + 1)] + url;
        if (baseUrl != null && Uri.TryCreate(baseUrl, UriKind.Absolute, out var b) && Uri.TryCreate(b, url, out var u))
            return u.ToString();
        return url;
    }
}

static class HtmlBlocks
{
    static readonly Regex Token = new(@"<!--.*?-->|<(/?)([a-zA-Z][a-zA-Z0-9]*)([^>]*)>|[^<]+|<", RegexOptions.Singleline);
    static readonly Regex Skip = new(@"<(script|style|head|nav|noscript)\b.*?</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);
    static readonly Regex Body = new(@"<(article|main|body)\b[^>]*>(.*)</\1\s*>", RegexOptions.Singleline | RegexOptions.IgnoreCase);

    static string Attr(string attrs, string name)
    {
        var m = Regex.Match(attrs, name + @"\s*=\s*(?:""([^""]*)""|'([^']*)'|([^\s>]+))", RegexOptions.IgnoreCase);
        return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Success ? m.Groups[2].Value : m.Groups[3].Value) : null;
    }

    /// <summary>A whole page: the article (or main, or body) element's content.</summary>
    public static (List<Block>, string) ParsePage(string html, string pageUrl)
    {
        html = Skip.Replace(html ?? "", "");
        var m = Body.Match(html);
        return Parse(m.Success ? m.Groups[2].Value : html, pageUrl);
    }

    /// <summary>HTML to content blocks, plus the first image's URL (the main image) or null.</summary>
    public static (List<Block>, string) Parse(string html, string pageUrl)
    {
        var blocks = new List<Block>();
        string image = null;
        var text = new StringBuilder();
        string heading = null;         // "h2"/"h3" while inside a heading
        Block container = null;        // blockquote, ul or ol being filled
        int listDepth = 0;
        string href = null;
        StringBuilder linkText = null;

        void Flush()
        {
            string t = Regex.Replace(text.ToString(), @"[ \t\r\f\v]+", " ");
            t = Regex.Replace(t, @" ?\n ?", "\n").Trim();
            text.Clear();
            if (t.Length == 0) return;
            if (container != null) container.Data.Add(t);
            else blocks.Add(new Block { Tag = heading ?? "p", Data = { t } });
        }

        foreach (Match m in Token.Matches(Skip.Replace(html ?? "", "")))
        {
            if (!m.Groups[2].Success)
            {
                if (m.Value.StartsWith("<!--")) continue;
                string s = Regex.Replace(WebUtility.HtmlDecode(m.Value), @"\s+", " ");
                (linkText ?? text).Append(s);
                continue;
            }
            bool close = m.Groups[1].Value == "/";
            string tag = m.Groups[2].Value.ToLowerInvariant();
            string attrs = m.Groups[3].Value;
            switch (tag)
            {
                case "h1": case "h2": case "h3": case "h4": case "h5": case "h6":
                    Flush();
                    heading = close || container != null ? null : (tag is "h1" or "h2" ? "h2" : "h3");
                    break;
                case "blockquote":
                    Flush();
                    if (!close && container == null) container = new Block { Tag = "blockquote" };
                    else if (close && container?.Tag == "blockquote") { if (container.Data.Count > 0) blocks.Add(container); container = null; }
                    break;
                case "ul": case "ol":
                    Flush();
                    if (!close) { if (container == null) container = new Block { Tag = tag }; listDepth++; }
                    else if (listDepth > 0 && --listDepth == 0 && container != null) { if (container.Data.Count > 0) blocks.Add(container); container = null; }
                    break;
                case "p": case "div": case "li": case "section": case "article": case "header": case "footer":
                case "figure": case "figcaption": case "table": case "tr": case "pre": case "hr": case "dl": case "dt": case "dd":
                    Flush();
                    break;
                case "br":
                    text.Append('\n');
                    break;
                case "a":
                    if (!close) { href = FeedReader.Absolute(Attr(attrs, "href"), pageUrl); linkText = new StringBuilder(); }
                    else if (linkText != null)
                    {
                        string title = linkText.ToString().Trim().Replace("[", "(").Replace("]", ")");
                        string url = href?.Replace("[", "%5B").Replace("]", "%5D");
                        text.Append(url != null && title.Length > 0 && !url.StartsWith("javascript:") ? $"[url={url}]{title}[/url]" : title);
                        href = null; linkText = null;
                    }
                    break;
                case "img":
                    image ??= FeedReader.Absolute(Attr(attrs, "src"), pageUrl);
                    break;
            }
        }
        if (linkText != null) text.Append(linkText);
        Flush();
        if (container != null && container.Data.Count > 0) blocks.Add(container);
        return (blocks, image);
    }

    public static int CountWords(IEnumerable<Block> blocks) =>
        blocks.SelectMany(b => b.Data).Sum(s => Regex.Replace(s, @"\[url=[^\]]*\]|\[/url\]", "")
            .Split((char[])null, StringSplitOptions.RemoveEmptyEntries).Length);
}
