// Stand-in for the Box Content API (api.box.com/2.0 and its upload host), which cannot be reached from here. It
// serves, on 127.0.0.1, the calls stubs/Box.V2 makes for 091's Box connector, keeping folders and files in memory:
// folder and file information, folder items (paged), folder create/rename/delete, file upload (multipart
// "attributes" + "file"), download, rename and delete, search by name (type and ancestor folder filters), and the
// enterprise metadata templates a test adds, with the metadata set on a file. Every call must carry the bearer
// token the server was made with; others get 401. Items are written with "type" first, as Box writes them.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.BoxService;

public sealed class BoxServer : IAsyncDisposable
{
    public sealed class Item
    {
        public required string Id { get; init; }
        public required string Type { get; init; }
        public required string Name { get; set; }
        public string? ParentId { get; set; }
        public byte[] Content { get; set; } = [];
        public DateTimeOffset ModifiedAt { get; set; } = DateTimeOffset.UtcNow;
        public Dictionary<string, JsonObject> Metadata { get; } = new();
    }

    private readonly Dictionary<string, Item> _items = new();
    private readonly List<JsonObject> _templates = new();
    private readonly WebApplication _app;
    private readonly string _token;
    private int _next_id = 1000;

    public string BaseUrl { get; private set; } = string.Empty;

    private BoxServer(string token)
    {
        _token = token;
        _items["0"] = new Item { Id = "0", Type = "folder", Name = "All Files" };
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
            {
                context.Response.StatusCode = 401;
                return;
            }
            try
            {
                await next(context);
            }
            catch (Exception ex) when (!context.Response.HasStarted)
            {
                context.Response.StatusCode = 500;
                await context.Response.WriteAsJsonAsync(new JsonObject { ["type"] = "error", ["code"] = "internal_server_error", ["message"] = ex.Message });
            }
        });
        _app.MapGet("/folders/{id}", (string id) => Lookup(id, "folder", item => Results.Json(Json(item, true))));
        _app.MapGet("/folders/{id}/items", (string id, int? limit, int? offset) => Lookup(id, "folder", folder =>
        {
            List<Item> children;
            lock (_items) children = _items.Values.Where(i => i.ParentId == id).OrderBy(i => i.Type == "file").ThenBy(i => i.Name).ToList();
            var page = children.Skip(offset ?? 0).Take(limit ?? 100).Select(i => (JsonNode)Json(i, false)).ToArray();
            return Results.Json(new JsonObject { ["total_count"] = children.Count, ["entries"] = new JsonArray(page), ["offset"] = offset ?? 0, ["limit"] = limit ?? 100 });
        }));
        _app.MapPost("/folders", async (HttpContext c) =>
        {
            var body = (await JsonNode.ParseAsync(c.Request.Body))!;
            return Create("folder", (string)body["name"]!, (string?)body["parent"]?["id"] ?? "0", []);
        });
        _app.MapPut("/folders/{id}", async (string id, HttpContext c) => await Rename(id, "folder", c));
        // Deletion here is permanent: the folder and everything under it are dropped from memory.
        // Box instead moves a deleted folder to the trash.
        _app.MapDelete("/folders/{id}", (string id, bool? recursive) => Lookup(id, "folder", folder =>
        {
            lock (_items)
            {
                if (_items.Values.Any(i => i.ParentId == id) && recursive != true)
                    return Results.Json(Error("folder_not_empty"), statusCode: 400);
                Remove(id);
            }
            return Results.NoContent();
        }));
        _app.MapGet("/files/{id}", (string id) => Lookup(id, "file", item => Results.Json(Json(item, true))));
        _app.MapGet("/files/{id}/content", (string id) => Lookup(id, "file", item => Results.Bytes(item.Content, "application/octet-stream")));
        _app.MapPut("/files/{id}", async (string id, HttpContext c) => await Rename(id, "file", c));
        // The file is removed for good. Box's DELETE on a file moves it to the trash instead.
        _app.MapDelete("/files/{id}", (string id) => Lookup(id, "file", item =>
        {
            lock (_items) _items.Remove(id);
            return Results.NoContent();
        }));
        _app.MapPost("/files/content", async (HttpContext c) =>
        {
            var form = await c.Request.ReadFormAsync();
            var attributes = JsonNode.Parse(form["attributes"].ToString())!;
            var file = form.Files["file"];
            if (file == null)
                return Results.Json(Error("bad_request"), statusCode: 400);
            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            return Create("file", (string)attributes["name"]!, (string?)attributes["parent"]?["id"] ?? "0", content.ToArray());
        });
        // Only a case-insensitive substring of the name is matched, and new items are found at
        // once. Box's search also matches descriptions and file content, and it indexes new items
        // after a delay.
        _app.MapGet("/search", (string query, string? type, string? ancestor_folder_ids, int? limit, int? offset) =>
        {
            var ancestors = string.IsNullOrEmpty(ancestor_folder_ids) ? null : ancestor_folder_ids.Split(',');
            List<Item> found;
            lock (_items)
                found = _items.Values.Where(i => i.Id != "0" && i.Name.Contains(query, StringComparison.OrdinalIgnoreCase)
                                                  && (type == null || i.Type == type)
                                                  && (ancestors == null || ancestors.Any(a => IsUnder(i, a)))).OrderBy(i => i.Name).ToList();
            var page = found.Skip(offset ?? 0).Take(limit ?? 30).Select(i => (JsonNode)Json(i, false)).ToArray();
            return Results.Json(new JsonObject { ["total_count"] = found.Count, ["entries"] = new JsonArray(page) });
        });
        // The scope segment is ignored, so every scope returns the same templates. Box keeps
        // templates separately for each scope.
        _app.MapGet("/metadata_templates/{scope}", (string scope) =>
        {
            lock (_templates) return Results.Json(new JsonObject { ["entries"] = new JsonArray(_templates.Select(t => (JsonNode)t.DeepClone()).ToArray()) });
        });
        _app.MapGet("/metadata_templates/{scope}/{key}/schema", (string scope, string key) =>
        {
            lock (_templates)
            {
                var template = _templates.FirstOrDefault(t => (string?)t["templateKey"] == key);
                return template == null ? Results.Json(Error("not_found"), statusCode: 404) : Results.Json(template.DeepClone());
            }
        });
        // A second call for the same file and template replaces the earlier values. The values are
        // not checked against any template. Box answers such a second call with 409 and validates
        // the values against the template.
        _app.MapPost("/files/{id}/metadata/{scope}/{template}", async (string id, string scope, string template, HttpContext c) =>
        {
            var values = (JsonObject)(await JsonNode.ParseAsync(c.Request.Body))!;
            return Lookup(id, "file", item =>
            {
                lock (_items) item.Metadata[template] = values;
                return Results.Json(values.DeepClone(), statusCode: 201);
            });
        });
    }

    public static async Task<BoxServer> StartAsync(string token)
    {
        var server = new BoxServer(token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/') + "/";
        return server;
    }

    public IReadOnlyList<Item> Items
    {
        get { lock (_items) return _items.Values.ToList(); }
    }

    public Item AddFolder(string name, string parent_id = "0") => Add("folder", name, parent_id, []);

    public Item AddFile(string name, byte[] content, string parent_id = "0") => Add("file", name, parent_id, content);

    /// <summary>Adds an enterprise metadata template (templateKey, displayName, fields: type/key/displayName/options).</summary>
    public void AddTemplate(JsonObject template)
    {
        lock (_templates) _templates.Add(template);
    }

    private Item Add(string type, string name, string parent_id, byte[] content)
    {
        lock (_items)
        {
            var item = new Item { Id = (_next_id++).ToString(), Type = type, Name = name, ParentId = parent_id, Content = content };
            _items[item.Id] = item;
            return item;
        }
    }

    private IResult Create(string type, string name, string parent_id, byte[] content)
    {
        lock (_items)
        {
            if (!_items.TryGetValue(parent_id, out var parent) || parent.Type != "folder")
                return Results.Json(Error("not_found"), statusCode: 404);
            if (_items.Values.Any(i => i.ParentId == parent_id && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase)))
                return Results.Json(Error("item_name_in_use"), statusCode: 409);
            var item = Add(type, name, parent_id, content);
            return type == "file"
                ? Results.Json(new JsonObject { ["total_count"] = 1, ["entries"] = new JsonArray(Json(item, true)) }, statusCode: 201)
                : Results.Json(Json(item, true), statusCode: 201);
        }
    }

    /// <summary>
    /// A rename or move is never refused: names already in use and unknown parent IDs are accepted.
    /// Box answers a name clash with 409.
    /// </summary>
    private async Task<IResult> Rename(string id, string type, HttpContext c)
    {
        var body = (await JsonNode.ParseAsync(c.Request.Body))!;
        return Lookup(id, type, item =>
        {
            lock (_items)
            {
                if ((string?)body["name"] is { } name) item.Name = name;
                if ((string?)body["parent"]?["id"] is { } parent_id) item.ParentId = parent_id;
                item.ModifiedAt = DateTimeOffset.UtcNow;
            }
            return Results.Json(Json(item, true));
        });
    }

    private IResult Lookup(string id, string type, Func<Item, IResult> found)
    {
        Item? item;
        lock (_items) _items.TryGetValue(id, out item);
        return item == null || item.Type != type ? Results.Json(Error("not_found"), statusCode: 404) : found(item);
    }

    private void Remove(string id)
    {
        foreach (var child in _items.Values.Where(i => i.ParentId == id).ToList())
            Remove(child.Id);
        _items.Remove(id);
    }

    private bool IsUnder(Item item, string ancestor_id)
    {
        for (var parent = item.ParentId; parent != null; parent = _items.TryGetValue(parent, out var p) ? p.ParentId : null)
            if (parent == ancestor_id) return true;
        return false;
    }

    private JsonObject Json(Item item, bool full)
    {
        var json = new JsonObject { ["type"] = item.Type, ["id"] = item.Id, ["name"] = item.Name };
        if (item.Type == "file")
            json["size"] = item.Content.Length;
        if (full)
        {
            json["modified_at"] = item.ModifiedAt.ToString("O");
            if (item.Type == "file")
                json["content_modified_at"] = item.ModifiedAt.ToString("O");
            if (item.ParentId != null && _items.TryGetValue(item.ParentId, out var parent))
                json["parent"] = new JsonObject { ["type"] = "folder", ["id"] = parent.Id, ["name"] = parent.Name };
        }
        return json;
    }

    private static JsonObject Error(string code) => new() { ["type"] = "error", ["code"] = code };

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
