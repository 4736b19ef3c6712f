// Stand-in for the records system's workgroup server, which cannot be reached from here. It serves, on 127.0.0.1 (the
// connector's Workgroup Server URL setting), the JSON calls of stubs/TRIM.SDK (the stand-in SDK the TRIM connectors use):
// - GET databases: the database ids it serves;
// - POST databases/{id}/connect ({user, password}): a session for a user the database knows, with the database's name;
//   404 "Database ... not found" for another id, 401 "Authentication failed ..." for other credentials;
// - GET databases/{id}/objects/{type}: the stored objects of the type (each its uri and its property values);
//   POST the same: an object saved (uri 0 gives it the next uri), answering its uri; DELETE .../{uri};
// - PUT / GET databases/{id}/documents/{uri}: a record's electronic document.
// Every call but the first two needs the session (header X-Trim-Session) of that database: 401 without.
using System.Collections.Concurrent;
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.TrimWorkgroupService;

public sealed class TrimWorkgroupServer : IAsyncDisposable
{
    /// <summary>An object as stored: its uri and property values by name.</summary>
    public sealed class StoredObject
    {
        public long Uri { get; set; }
        public Dictionary<string, string> Values { get; set; } = new(StringComparer.OrdinalIgnoreCase);
    }

    public sealed record StoredDocument(string FileName, byte[] Content);

    /// <summary>A database: its users (name and password), its objects by type and its records' documents.</summary>
    public sealed class Database(string id, string name)
    {
        private long _nextUri = 1;

        public string Id { get; } = id;
        public string Name { get; } = name;
        public Dictionary<string, string> Users { get; } = new(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<string, List<StoredObject>> Objects { get; } = new(StringComparer.OrdinalIgnoreCase);
        public ConcurrentDictionary<long, StoredDocument> Documents { get; } = new();

        public List<StoredObject> Of(string type) => Objects.GetOrAdd(type, _ => []);

        /// <summary>Adds an object of the type with the values, as the database's administrator would.</summary>
        public StoredObject Add(string type, params (string Name, string Value)[] values)
        {
            var stored = new StoredObject { Uri = Interlocked.Increment(ref _nextUri) - 1 };
            foreach (var (name, value) in values)
            {
                stored.Values[name] = value;
            }
            lock (Of(type))
            {
                Of(type).Add(stored);
            }
            return stored;
        }

        internal long Save(string type, StoredObject saved)
        {
            var list = Of(type);
            lock (list)
            {
                var existing = list.FirstOrDefault(candidate => candidate.Uri == saved.Uri && saved.Uri != 0);
                if (existing == null)
                {
                    saved.Uri = Interlocked.Increment(ref _nextUri) - 1;
                    list.Add(saved);
                    return saved.Uri;
                }
                existing.Values = new Dictionary<string, string>(saved.Values, StringComparer.OrdinalIgnoreCase);
                return existing.Uri;
            }
        }
    }

    private readonly WebApplication _app;
    private readonly ConcurrentDictionary<string, string> _sessions = new();

    public Dictionary<string, Database> Databases { get; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>The workgroup server's URL (http://127.0.0.1:port).</summary>
    public string Url { get; private set; } = string.Empty;

    private TrimWorkgroupServer()
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapGet("/databases", () => Results.Json(Databases.Keys.ToList()));
        _app.MapPost("/databases/{id}/connect", Connect);
        _app.MapGet("/databases/{id}/objects/{type}", (HttpRequest request, string id, string type) =>
            WithDatabase(request, id, database =>
            {
                var list = database.Of(type);
                lock (list)
                {
                    return Results.Json(list.Select(stored => new StoredObject { Uri = stored.Uri, Values = new(stored.Values) }).ToList());
                }
            }));
        _app.MapPost("/databases/{id}/objects/{type}", async (HttpRequest request, string id, string type) =>
        {
            var saved = await JsonSerializer.DeserializeAsync<StoredObject>(request.Body, JsonSerializerOptions.Web);
            return WithDatabase(request, id, database => Results.Text(database.Save(type, saved!).ToString()));
        });
        _app.MapDelete("/databases/{id}/objects/{type}/{uri:long}", (HttpRequest request, string id, string type, long uri) =>
            WithDatabase(request, id, database =>
            {
                var list = database.Of(type);
                lock (list)
                {
                    return list.RemoveAll(stored => stored.Uri == uri) == 0 ? Results.NotFound() : Results.Ok();
                }
            }));
        _app.MapPut("/databases/{id}/documents/{uri:long}", async (HttpRequest request, string id, long uri, string name) =>
        {
            using var content = new MemoryStream();
            await request.Body.CopyToAsync(content);
            return WithDatabase(request, id, database =>
            {
                database.Documents[uri] = new StoredDocument(name, content.ToArray());
                return Results.Ok();
            });
        });
        _app.MapGet("/databases/{id}/documents/{uri:long}", (HttpRequest request, string id, long uri) =>
            WithDatabase(request, id, database => database.Documents.TryGetValue(uri, out var document)
                ? Results.Bytes(document.Content, "application/octet-stream", document.FileName)
                : Results.NotFound()));
    }

    public static async Task<TrimWorkgroupServer> StartAsync()
    {
        var server = new TrimWorkgroupServer();
        await server._app.StartAsync();
        server.Url = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    /// <summary>Adds a database with one user.</summary>
    public Database AddDatabase(string id, string name, string user_name, string password)
    {
        var database = new Database(id, name);
        database.Users[user_name] = password;
        Databases[id] = database;
        return database;
    }

    private async Task<IResult> Connect(HttpRequest request, string id)
    {
        var credentials = await JsonSerializer.DeserializeAsync<JsonElement>(request.Body);
        if (!Databases.TryGetValue(id, out var database))
        {
            return Results.Text($"Database {id} not found on the workgroup server", statusCode: StatusCodes.Status404NotFound);
        }
        var user = credentials.TryGetProperty("user", out var user_value) ? user_value.GetString() : null;
        var password = credentials.TryGetProperty("password", out var password_value) ? password_value.GetString() : null;
        if (user == null || !database.Users.TryGetValue(user, out var expected) || expected != password)
        {
            return Results.Text($"Authentication failed for user '{user}'", statusCode: StatusCodes.Status401Unauthorized);
        }
        var token = Guid.NewGuid().ToString("N");
        _sessions[token] = database.Id;
        return Results.Json(new { token, name = database.Name, user });
    }

    private IResult WithDatabase(HttpRequest request, string id, Func<Database, IResult> action)
    {
        if (!_sessions.TryGetValue(request.Headers["X-Trim-Session"].ToString(), out var session_database)
            || !string.Equals(session_database, id, StringComparison.OrdinalIgnoreCase))
        {
            return Results.Text("Not connected", statusCode: StatusCodes.Status401Unauthorized);
        }
        return action(Databases[id]);
    }

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
