// Part of the server replacement: a stand-in for the product's web API, which cannot be reached.
// Builds the web application: POST /api/v1/<endpoint> for the 40 endpoints of Service.RequestURL,
// and the server's own catalogue under /feeds/, /articles/ and /images/.
using System.IO.Compression;
using System.Text;
using System.Text.Json;

namespace Telmezo.Server;

public static class ServerHost
{
    /// <summary>
    /// Builds a server with fresh state (its own ServerState singleton). Arguments as for the
    /// command line, e.g. "--urls", "http://127.0.0.1:5080".
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(ServerHost).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory
        });
        string dataDir = FindDataDir();
        builder.Services.AddSingleton(_ => new ServerState(dataDir));
        builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
        var app = builder.Build();
        app.Services.GetRequiredService<ServerState>();   // loads the catalogue now, not on the first request
        var log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("Telmezo.Server");
        var json = new JsonSerializerOptions { PropertyNamingPolicy = null };

        async Task Api(HttpContext http, string endpoint)
        {
            if (!Endpoints.Handlers.TryGetValue(endpoint.ToLowerInvariant(), out var handler))
            {
                http.Response.StatusCode = 404;
                return;
            }
            var ctx = new ApiContext
            {
                State = http.RequestServices.GetRequiredService<ServerState>(),
                Base = $"{http.Request.Scheme}://{http.Request.Host}",
                Log = log,
                Req = await ReadRequest(http.Request)
            };
            Reply reply;
            try { reply = await handler(ctx); }
            catch (ApiError e) { reply = Endpoints.Failure(endpoint, e.Message); }
            http.Response.ContentType = "application/json; charset=utf-8";
            await http.Response.WriteAsync(JsonSerializer.Serialize<object>(reply, json));
        }

        app.MapPost("/api/v1/{endpoint}", Api);
        app.MapGet("/feeds/{name}", (HttpContext http, string name) =>
            ServeData(http, "feeds", name, name.EndsWith(".atom") ? "application/atom+xml" : "application/rss+xml"));
        app.MapGet("/articles/{name}", (HttpContext http, string name) => ServeData(http, "articles", name, "text/html; charset=utf-8"));
        app.MapGet("/images/{name}", (string name) => Results.File(Swatch(name), "image/png"));
        return app;
    }

    /// <summary>Builds and starts a server on the given address; stop it with StopAsync/DisposeAsync.</summary>
    public static WebApplication Start(string url)
    {
        var app = Build(new[] { "--urls", url });
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    static string FindDataDir()
    {
        foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(ServerHost).Assembly.Location) ?? "" })
            if (File.Exists(Path.Combine(dir, "data", "catalogue.json"))) return Path.Combine(dir, "data");
        throw new DirectoryNotFoundException("stubs/Server data folder (data/catalogue.json) not found next to the server assembly");
    }

    // Request bodies are flat JSON objects whose values are strings or null.
    static async Task<Dictionary<string, string>> ReadRequest(HttpRequest request)
    {
        var result = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        string body;
        using (var reader = new StreamReader(request.Body, Encoding.UTF8)) body = await reader.ReadToEndAsync();
        if (string.IsNullOrWhiteSpace(body)) return result;
        try
        {
            using var doc = JsonDocument.Parse(body);
            if (doc.RootElement.ValueKind != JsonValueKind.Object) return result;
            foreach (var p in doc.RootElement.EnumerateObject())
                result[p.Name] = p.Value.ValueKind switch
                {
                    JsonValueKind.String => p.Value.GetString(),
                    JsonValueKind.Null => null,
                    _ => p.Value.GetRawText()
                };
        }
        catch (JsonException) { }
        return result;
    }

    // Catalogue files carry "{base}" where the server's own address goes, since the port varies.
    static IResult ServeData(HttpContext http, string folder, string name, string type)
    {
        var state = http.RequestServices.GetRequiredService<ServerState>();
        if (name.Contains("..") || name.Contains('/')) return Results.NotFound();
        string path = Path.Combine(state.DataDir, folder, name);
        if (!File.Exists(path)) return Results.NotFound();
        string text = File.ReadAllText(path).Replace("{base}", $"{http.Request.Scheme}://{http.Request.Host}");
        return Results.Text(text, type, Encoding.UTF8);
    }

    // A small one-colour PNG whose colour is derived from the name, so the catalogue's image URLs
    // give real pictures without shipping binary files.
    static byte[] Swatch(string name)
    {
        const int size = 48;
        uint h = 2166136261;
        foreach (char c in name) h = (h ^ c) * 16777619;
        byte r = (byte)(64 + (h & 127)), g = (byte)(64 + ((h >> 8) & 127)), b = (byte)(64 + ((h >> 16) & 127));
        var raw = new MemoryStream();
        for (int y = 0; y < size; y++)
        {
            raw.WriteByte(0);
            for (int x = 0; x < size; x++) { raw.WriteByte(r); raw.WriteByte(g); raw.WriteByte(b); }
        }
        var packed = new MemoryStream();
        using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
        var png = new MemoryStream();
        png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
        void Chunk(string type, byte[] data)
        {
            var body = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian((uint)data.Length));
            png.Write(body);
            png.Write(BigEndian(Crc(body)));
        }
        Chunk("IHDR", BigEndian(size).Concat(BigEndian(size)).Concat(new byte[] { 8, 2, 0, 0, 0 }).ToArray());
        Chunk("IDAT", packed.ToArray());
        Chunk("IEND", Array.Empty<byte>());
        return png.ToArray();
    }

    static byte[] BigEndian(uint v) => new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v };

    static uint Crc(byte[] data)
    {
        uint c = 0xFFFFFFFF;
        foreach (byte d in data)
        {
            c ^= d;
            for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
        }
        return c ^ 0xFFFFFFFF;
    }
}

sealed class ApiError : Exception
{
    public ApiError(string message) : base(message) { }
}

/// <summary>A reply object: always the ResultView members, Errors a list of {ID, Type, Message}.</summary>
sealed class Reply : Dictionary<string, object>
{
    public Reply()
    {
        this["NetworkError"] = false;
        this["NetworkUnavailable"] = false;
        this["Errors"] = new List<object>();
    }

    public List<object> Errors => (List<object>)this["Errors"];

    public Reply Error(string message)
    {
        Errors.Add(new Dictionary<string, object> { ["ID"] = Errors.Count + 1, ["Type"] = "Validation", ["Message"] = message });
        return this;
    }
}

/// <summary>One request: its fields, the server state and the address it came in on.</summary>
sealed class ApiContext
{
    public ServerState State;
    public Dictionary<string, string> Req;
    public string Base;
    public ILogger Log;
    User user;

    public string S(string key) => Req.TryGetValue(key, out var v) ? v : null;

    public Guid G(string key) =>
        Guid.TryParse(S(key), out var g) ? g : throw new ApiError($"{key} is not a valid identifier");

    public Guid? OptionalG(string key) => string.IsNullOrWhiteSpace(S(key)) ? null : G(key);

    public bool B(string key) => bool.TryParse(S(key)?.Trim(), out var b) && b;

    public int Page => int.TryParse(S("Page"), out var p) && p > 0 ? p : 1;

    public List<Guid> IdList(string key) =>
        (S(key) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(s => Guid.TryParse(s, out var g) ? g : Guid.Empty).Where(g => g != Guid.Empty).Distinct().ToList();

    /// <summary>The signed-in user of the posted Token; an unknown or expired session is an error.</summary>
    public User User
    {
        get
        {
            if (user != null) return user;
            string token = S("Token");
            if (token != null && State.Sessions.TryGetValue(token, out var s) && s.ExpiresUtc > DateTime.UtcNow)
                user = State.Users.FirstOrDefault(u => u.ID == s.UserID);
            return user ?? throw new ApiError("Your session has expired. Please sign in again.");
        }
    }

    public User UserOrNull
    {
        get { try { return User; } catch (ApiError) { return null; } }
    }

    // Own-host URLs are stored as "{base}/..." and written out with this request's address.
    public string Expand(string s) => s?.Replace("{base}", Base);

    public string Collapse(string s) =>
        s != null && s.StartsWith(Base, StringComparison.OrdinalIgnoreCase) ? "{base}" + s[Base.Length..] : s;
}
