// Stand-in for the Dropbox API v2 (api.dropboxapi.com and content.dropboxapi.com), which cannot be reached from
// here. It serves, on 127.0.0.1, the routes stubs/Dropbox.Api calls for 211's Dropbox connector, keeping folders and
// files in memory: files/get_metadata, files/list_folder (+ /continue), files/search, files/create_folder_v2,
// files/delete_v2, files/move_v2, files/upload and files/download (argument in the Dropbox-API-Arg header), and
// users/get_current_account. Paths are "/a/b" (case-insensitive), "" for the root, or "id:<id>" with an optional
// "/rest" below that item, as Dropbox takes them. Every call must carry the bearer token the server was made with;
// others get 401. A route's failure answers 409 with an error summary, as Dropbox does.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.DropboxService;

public sealed class DropboxServer : IAsyncDisposable
{
    public sealed class Item
    {
        public required string Id { get; init; }
        public required bool IsFolder { get; init; }
        public required string Path { get; set; }
        public byte[] Content { get; set; } = [];
        public DateTime ServerModified { get; set; } = DateTime.UtcNow;
        public string Name => Path[(Path.LastIndexOf('/') + 1)..];
        public string ParentPath => Path[..Path.LastIndexOf('/')];
    }

    private readonly List<Item> _items = new();
    private readonly WebApplication _app;
    private readonly string _token;
    private int _next_id = 1;

    public string BaseUrl { get; private set; } = string.Empty;

    private DropboxServer(string token)
    {
        _token = token;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
            {
                context.Response.StatusCode = 401;
                await context.Response.WriteAsync("invalid_access_token");
                return;
            }
            await next(context);
        });
        Rpc("files/get_metadata", arg => Resolve((string)arg["path"]!) is { } item ? Json(item) : Conflict("path/not_found/"));
        // Every child comes back in one answer with cursor "end" and has_more false, and a
        // "recursive" argument is never read, unlike Dropbox, which can split a listing over
        // several pages and can list a whole subtree.
        Rpc("files/list_folder", arg =>
        {
            var path = (string)arg["path"]!;
            string folder_path;
            if (path == "")
                folder_path = "";
            else if (Resolve(path) is { IsFolder: true } folder)
                folder_path = folder.Path;
            else
                return Conflict("path/not_found/");
            lock (_items)
                return new JsonObject
                {
                    ["entries"] = new JsonArray(_items.Where(i => string.Equals(i.ParentPath, folder_path, StringComparison.OrdinalIgnoreCase))
                                                      .OrderBy(i => !i.IsFolder).ThenBy(i => i.Name).Select(i => (JsonNode)Json(i)).ToArray()),
                    ["cursor"] = "end", ["has_more"] = false,
                };
        });
        // The continuation always answers with no entries, since the first call has already given
        // them all; Dropbox would return the next page for the cursor it was given.
        Rpc("files/list_folder/continue", _ => new JsonObject { ["entries"] = new JsonArray(), ["cursor"] = "end", ["has_more"] = false });
        Rpc("files/search", arg =>
        {
            var path = (string?)arg["path"] ?? "";
            var query = (string)arg["query"]!;
            string? under = path == "" ? "" : Resolve(path)?.Path;
            if (under == null)
                return Conflict("path/not_found/");
            lock (_items)
                return new JsonObject
                {
                    ["matches"] = new JsonArray(_items.Where(i => i.Path.StartsWith(under + "/", StringComparison.OrdinalIgnoreCase)
                                                                  && i.Name.Contains(query, StringComparison.OrdinalIgnoreCase))
                                                      .OrderBy(i => i.Path).Select(i => (JsonNode)new JsonObject { ["metadata"] = Json(i) }).ToArray()),
                    ["more"] = false, ["start"] = 0,
                };
        });
        Rpc("files/create_folder_v2", arg =>
        {
            var path = Absolute((string)arg["path"]!);
            if (path == null || ParentMissing(path))
                return Conflict("path/not_found/");
            if (Resolve(path) != null)
                return Conflict("path/conflict/folder/");
            var folder = JsonOf(Add(path, true, []));
            folder.Remove(".tag");
            return new JsonObject { ["metadata"] = folder };
        });
        Rpc("files/delete_v2", arg =>
        {
            if (Resolve((string)arg["path"]!) is not { } item)
                return Conflict("path_lookup/not_found/");
            lock (_items) _items.RemoveAll(i => i == item || i.Path.StartsWith(item.Path + "/", StringComparison.OrdinalIgnoreCase));
            return new JsonObject { ["metadata"] = Json(item) };
        });
        Rpc("files/move_v2", arg =>
        {
            if (Resolve((string)arg["from_path"]!) is not { } item)
                return Conflict("from_lookup/not_found/");
            var to = Absolute((string)arg["to_path"]!);
            if (to == null || ParentMissing(to))
                return Conflict("to/not_found/");
            // An item already at the destination is not checked for here, while Dropbox answers
            // such a move with a to/conflict error.
            lock (_items)
            {
                var old_path = item.Path;
                foreach (var child in _items.Where(i => i.Path.StartsWith(old_path + "/", StringComparison.OrdinalIgnoreCase)))
                    child.Path = to + child.Path[old_path.Length..];
                item.Path = to;
            }
            return new JsonObject { ["metadata"] = Json(item) };
        });
        // The account is fixed whatever the token, while Dropbox returns the caller's own account.
        Rpc("users/get_current_account", _ => new JsonObject
        {
            ["account_id"] = "dbid:stand-in", ["email"] = "user@127.0.0.1", ["name"] = new JsonObject { ["display_name"] = "Stand-in user" },
        });
        _app.MapPost("/files/upload", async (HttpContext c) =>
        {
            var arg = JsonNode.Parse(c.Request.Headers["Dropbox-API-Arg"].ToString())!;
            using var content = new MemoryStream();
            await c.Request.Body.CopyToAsync(content);
            var path = Absolute((string)arg["path"]!);
            if (path == null || ParentMissing(path))
                return Results.Json(Error("path/not_found/"), statusCode: 409);
            var existing = Resolve(path);
            if (existing is { IsFolder: true } || (existing != null && (string?)arg["mode"] != "overwrite"))
                return Results.Json(Error("path/conflict/file/"), statusCode: 409);
            if (existing != null)
            {
                existing.Content = content.ToArray();
                existing.ServerModified = DateTime.UtcNow;
                return Results.Json(Json(existing));
            }
            return Results.Json(Json(Add(path, false, content.ToArray())));
        });
        _app.MapPost("/files/download", (HttpContext c) =>
        {
            var arg = JsonNode.Parse(c.Request.Headers["Dropbox-API-Arg"].ToString())!;
            if (Resolve((string)arg["path"]!) is not { IsFolder: false } file)
                return Results.Json(Error("path/not_found/"), statusCode: 409);
            c.Response.Headers["Dropbox-API-Result"] = Json(file).ToJsonString();
            return Results.Bytes(file.Content, "application/octet-stream");
        });
    }

    public static async Task<DropboxServer> StartAsync(string token)
    {
        var server = new DropboxServer(token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/') + "/";
        return server;
    }

    public IReadOnlyList<Item> Items
    {
        get { lock (_items) return _items.ToList(); }
    }

    public Item AddFolder(string path) => Add(path, true, []);

    public Item AddFile(string path, byte[] content) => Add(path, false, content);

    private void Rpc(string route, Func<JsonNode, object> handle) =>
        _app.MapPost("/" + route, async (HttpContext c) =>
        {
            var body = c.Request.ContentLength is null or 0 ? new JsonObject() : (await JsonNode.ParseAsync(c.Request.Body))!;
            var answer = handle(body);
            return answer is IResult result ? result : Results.Json((JsonNode)answer);
        });

    private Item Add(string path, bool is_folder, byte[] content)
    {
        lock (_items)
        {
            var item = new Item { Id = "id:" + (_next_id++).ToString("D6"), IsFolder = is_folder, Path = path, Content = content };
            _items.Add(item);
            return item;
        }
    }

    /// <summary>The absolute path a Dropbox path names ("id:x/rest" below item x), or null when its id is unknown.</summary>
    private string? Absolute(string path)
    {
        if (!path.StartsWith("id:"))
            return path.TrimEnd('/');
        var slash = path.IndexOf('/');
        var id = slash < 0 ? path : path[..slash];
        Item? item;
        lock (_items) item = _items.FirstOrDefault(i => i.Id == id);
        return item == null ? null : item.Path + (slash < 0 ? "" : path[slash..].TrimEnd('/'));
    }

    private Item? Resolve(string path)
    {
        var absolute = Absolute(path);
        if (string.IsNullOrEmpty(absolute))
            return null;
        lock (_items) return _items.FirstOrDefault(i => string.Equals(i.Path, absolute, StringComparison.OrdinalIgnoreCase));
    }

    private bool ParentMissing(string path)
    {
        var parent = path[..path.LastIndexOf('/')];
        return parent != "" && Resolve(parent) is not { IsFolder: true };
    }

    private JsonObject Json(Item item) => JsonOf(item);

    private static JsonObject JsonOf(Item item)
    {
        var json = new JsonObject
        {
            [".tag"] = item.IsFolder ? "folder" : "file", ["name"] = item.Name, ["id"] = item.Id,
            ["path_lower"] = item.Path.ToLowerInvariant(), ["path_display"] = item.Path,
        };
        if (!item.IsFolder)
        {
            json["server_modified"] = item.ServerModified.ToString("yyyy-MM-ddTHH:mm:ssZ");
            // client_modified always repeats server_modified in this stub, while Dropbox keeps the
            // client_modified given with the upload.
            json["client_modified"] = item.ServerModified.ToString("yyyy-MM-ddTHH:mm:ssZ");
            json["rev"] = "0" + item.Id[3..];
            json["size"] = item.Content.Length;
        }
        return json;
    }

    private static JsonObject Error(string summary) => new() { ["error_summary"] = summary };

    private static IResult Conflict(string summary) => Results.Json(Error(summary), statusCode: 409);

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
