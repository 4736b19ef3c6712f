// Stand-in for the Google Drive API v3 (www.googleapis.com/drive/v3 and its upload path), which cannot be reached
// from here. It serves, on 127.0.0.1, the calls stubs/Google.Apis.Drive.v3 makes for 109's Google Drive connector,
// keeping files, folders and shared drives in memory: file metadata and content (alt=media), the file list answered
// from the stored items by its query ("name contains", "name =", "mimeType =/!=", "'id' in parents", joined by
// and/or and brackets; driveId limits it to one shared drive), folder create, rename, delete, resumable upload
// (metadata starts the session, the content is PUT in Content-Range chunks), and the shared drive list. "root" is
// the My Drive folder's alias. Every call must carry the bearer token the server was made with; others get 401.
using System.Globalization;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Stubs.GoogleDriveService;

public sealed class GoogleDriveServer : IAsyncDisposable
{
    public const string FOLDER_MIME_TYPE = "application/vnd.google-apps.folder";

    public sealed class Item
    {
        public required string Id { get; init; }
        public required string Name { get; set; }
        public required string MimeType { get; init; }
        public string? ParentId { get; set; }
        public string? DriveId { get; init; }
        public byte[] Content { get; set; } = [];
        public DateTimeOffset ModifiedTime { get; set; } = DateTimeOffset.UtcNow;
        public Dictionary<string, string> Properties { get; } = new();
        public bool IsFolder => MimeType == FOLDER_MIME_TYPE;
    }

    public sealed record SharedDrive(string Id, string Name);

    private sealed class Upload
    {
        public required JsonObject Metadata { get; init; }
        public required string? ContentType { get; init; }
        public MemoryStream Content { get; } = new();
    }

    private readonly Dictionary<string, Item> _items = new();
    private readonly List<SharedDrive> _drives = new();
    private readonly Dictionary<string, Upload> _uploads = new();
    private readonly WebApplication _app;
    private readonly string _token;
    private int _next_id = 1000;

    /// <summary>The server's address, "http://127.0.0.1:port/".</summary>
    public string BaseUrl { get; private set; } = string.Empty;

    /// <summary>The files API's base address (for GOOGLE_DRIVE_BASE_ADDRESS).</summary>
    public string ApiBaseAddress => BaseUrl + "drive/v3/";

    /// <summary>The My Drive folder ("root").</summary>
    public Item Root { get; }

    private GoogleDriveServer(string token)
    {
        _token = token;
        Root = new Item { Id = "0AMyDrive", Name = "My Drive", MimeType = FOLDER_MIME_TYPE };
        _items[Root.Id] = Root;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        // The client library sends request bodies gzip-compressed (Content-Encoding: gzip).
        builder.Services.AddRequestDecompression();
        _app = builder.Build();
        _app.UseRequestDecompression();
        _app.Use(async (context, next) =>
        {
            // Only this exact bearer string is accepted, compared as text; Drive instead checks
            // the OAuth access token itself, so here any other value gets 401, whether it is
            // expired, for another account or well-formed.
            if (context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
            {
                await Error(401, "Request had invalid authentication credentials.", "authError").ExecuteAsync(context);
                return;
            }
            try
            {
                await next(context);
            }
            catch (Exception ex) when (!context.Response.HasStarted)
            {
                await Error(400, ex.Message, "badRequest").ExecuteAsync(context);
            }
        });
        // With alt=media the stored bytes of any item are sent, and a folder gives an empty body;
        // Drive refuses alt=media for folders and Google Workspace documents with a 403.
        _app.MapGet("/drive/v3/files/{id}", (string id, string? alt) => Lookup(id, item =>
            alt == "media" ? Results.Bytes(item.Content, item.MimeType) : Results.Json(Json(item))));
        _app.MapGet("/drive/v3/files", (string? q, int? pageSize, string? pageToken, string? driveId) =>
        {
            var filter = q == null ? (_ => true) : new Query(q, Resolve).Parse();
            List<Item> found;
            lock (_items)
                found = _items.Values.Where(i => i != Root && (driveId == null || i.DriveId == driveId) && filter(i))
                                     .OrderBy(i => !i.IsFolder).ThenBy(i => i.Name, StringComparer.OrdinalIgnoreCase).ToList();
            // The page token is the decimal offset into the sorted list, for example "100" then
            // "200" for 250 items at pageSize 100; Drive's tokens are opaque strings, so a client
            // should only hand back the nextPageToken it was given.
            var skip = int.TryParse(pageToken, out var offset) ? offset : 0;
            var take = pageSize ?? 100;
            var page = new JsonObject { ["kind"] = "drive#fileList", ["files"] = new JsonArray(found.Skip(skip).Take(take).Select(i => (JsonNode)Json(i)).ToArray()) };
            if (skip + take < found.Count)
                page["nextPageToken"] = (skip + take).ToString(CultureInfo.InvariantCulture);
            return Results.Json(page);
        });
        _app.MapPost("/drive/v3/files", async (HttpContext c) =>
        {
            var body = (JsonObject)(await JsonNode.ParseAsync(c.Request.Body))!;
            return Create(body, []);
        });
        // Only name and properties from the body are applied; the addParents and removeParents
        // query parameters, with which Drive moves a file, are not read, so a move leaves ParentId
        // as it was.
        _app.MapPatch("/drive/v3/files/{id}", async (string id, HttpContext c) =>
        {
            var body = (JsonObject)(await JsonNode.ParseAsync(c.Request.Body))!;
            return Lookup(id, item =>
            {
                lock (_items)
                {
                    if ((string?)body["name"] is { } name) item.Name = name;
                    SetProperties(item, body);
                    item.ModifiedTime = DateTimeOffset.UtcNow;
                }
                return Results.Json(Json(item));
            });
        });
        _app.MapDelete("/drive/v3/files/{id}", (string id) => Lookup(id, item =>
        {
            lock (_items) Remove(item.Id);
            return Results.NoContent();
        }));
        _app.MapPost("/upload/drive/v3/files", async (HttpContext c, string? uploadType) =>
        {
            // Drive also serves uploadType=media and uploadType=multipart on this path; here they
            // get 400.
            if (uploadType != "resumable")
                return Error(400, "Only resumable uploads are served.", "badRequest");
            var body = c.Request.ContentLength > 0 ? (JsonObject)(await JsonNode.ParseAsync(c.Request.Body))! : new JsonObject();
            string upload_id;
            lock (_uploads)
            {
                upload_id = (_next_id++).ToString(CultureInfo.InvariantCulture);
                _uploads[upload_id] = new Upload { Metadata = body, ContentType = c.Request.Headers["X-Upload-Content-Type"] };
            }
            c.Response.Headers.Location = $"{BaseUrl}upload/drive/v3/files?uploadType=resumable&upload_id={upload_id}";
            return Results.Ok();
        });
        _app.MapPut("/upload/drive/v3/files", async (HttpContext c, string upload_id) =>
        {
            Upload? upload;
            lock (_uploads) _uploads.TryGetValue(upload_id, out upload);
            if (upload == null)
                return Error(404, "Upload session not found.", "notFound");
            // Content-Range: "bytes first-last/total", "bytes first-last/*" while the size is unknown, "bytes */total".
            var range = c.Request.Headers.ContentRange.ToString();
            var total_text = range[(range.LastIndexOf('/') + 1)..];
            await c.Request.Body.CopyToAsync(upload.Content);
            if (total_text == "*" || upload.Content.Length < long.Parse(total_text, CultureInfo.InvariantCulture))
            {
                if (upload.Content.Length > 0)
                    c.Response.Headers["Range"] = $"bytes=0-{upload.Content.Length - 1}";
                return Results.StatusCode(308);
            }
            lock (_uploads) _uploads.Remove(upload_id);
            if (upload.Metadata["mimeType"] == null && !string.IsNullOrEmpty(upload.ContentType))
                upload.Metadata["mimeType"] = upload.ContentType;
            return Create(upload.Metadata, upload.Content.ToArray());
        });
        // pageSize cuts the list, but pageToken is not read and no nextPageToken is ever given,
        // unlike Drive's drives.list, which pages.
        _app.MapGet("/drive/v3/drives", (int? pageSize) =>
        {
            lock (_drives)
                return Results.Json(new JsonObject
                {
                    ["kind"] = "drive#driveList",
                    ["drives"] = new JsonArray(_drives.Take(pageSize ?? 10).Select(d => (JsonNode)DriveJson(d)).ToArray()),
                });
        });
        _app.MapGet("/drive/v3/drives/{id}", (string id) =>
        {
            lock (_drives)
                return _drives.FirstOrDefault(d => d.Id == id) is { } drive ? Results.Json(DriveJson(drive)) : Error(404, $"Shared drive not found: {id}", "notFound");
        });
    }

    public static async Task<GoogleDriveServer> StartAsync(string token)
    {
        var server = new GoogleDriveServer(token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/') + "/";
        return server;
    }

    public IReadOnlyList<Item> Items
    {
        get { lock (_items) return _items.Values.Where(i => i != Root).ToList(); }
    }

    public Item AddFolder(string name, string? parent_id = null) => Add(name, FOLDER_MIME_TYPE, parent_id, []);

    public Item AddFile(string name, string mime_type, byte[] content, string? parent_id = null, DateTimeOffset? modified = null)
    {
        var item = Add(name, mime_type, parent_id, content);
        if (modified != null)
            item.ModifiedTime = modified.Value;
        return item;
    }

    /// <summary>A shared drive; its top folder's id is the drive's id.</summary>
    public SharedDrive AddSharedDrive(string name)
    {
        var drive = new SharedDrive("0AD" + Interlocked.Increment(ref _next_id).ToString(CultureInfo.InvariantCulture), name);
        lock (_drives) _drives.Add(drive);
        lock (_items) _items[drive.Id] = new Item { Id = drive.Id, Name = name, MimeType = FOLDER_MIME_TYPE, DriveId = drive.Id };
        return drive;
    }

    private Item Add(string name, string mime_type, string? parent_id, byte[] content)
    {
        lock (_items)
        {
            var parent = _items[Resolve(parent_id ?? "root")];
            var item = new Item
            {
                Id = "1F" + (_next_id++).ToString(CultureInfo.InvariantCulture), Name = name, MimeType = mime_type,
                ParentId = parent.Id, DriveId = parent.DriveId, Content = content,
            };
            _items[item.Id] = item;
            return item;
        }
    }

    private IResult Create(JsonObject metadata, byte[] content)
    {
        var parent_id = Resolve((string?)metadata["parents"]?[0] ?? "root");
        lock (_items)
        {
            if (!_items.TryGetValue(parent_id, out var parent) || !parent.IsFolder)
                return Error(404, $"File not found: {parent_id}.", "notFound");
            var item = Add((string?)metadata["name"] ?? "Untitled", (string?)metadata["mimeType"] ?? "application/octet-stream", parent.Id, content);
            SetProperties(item, metadata);
            return Results.Json(Json(item));
        }
    }

    private static void SetProperties(Item item, JsonObject metadata)
    {
        if (metadata["properties"] is JsonObject properties)
            foreach (var (key, value) in properties)
                if (value == null) item.Properties.Remove(key);
                else item.Properties[key] = value.ToString();
    }

    private string Resolve(string id) => id == "root" ? Root.Id : id;

    private IResult Lookup(string id, Func<Item, IResult> found)
    {
        Item? item;
        lock (_items) _items.TryGetValue(Resolve(id), out item);
        return item == null ? Error(404, $"File not found: {id}.", "notFound") : found(item);
    }

    private void Remove(string id)
    {
        foreach (var child in _items.Values.Where(i => i.ParentId == id).ToList())
            Remove(child.Id);
        _items.Remove(id);
    }

    /// <summary>
    /// Every answer carries this whole set of fields, whatever the request's fields parameter asks;
    /// Drive by default returns only kind, id, name and mimeType, and otherwise just the fields
    /// named. Here owners is always the one fixed user and shared is always false.
    /// </summary>
    private JsonObject Json(Item item)
    {
        var json = new JsonObject
        {
            ["kind"] = "drive#file", ["id"] = item.Id, ["name"] = item.Name, ["mimeType"] = item.MimeType, ["shared"] = false,
            ["modifiedTime"] = item.ModifiedTime.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ss.fffZ", CultureInfo.InvariantCulture),
            ["owners"] = new JsonArray(new JsonObject { ["kind"] = "drive#user", ["displayName"] = "Test User", ["me"] = true }),
        };
        if (item.ParentId != null)
            json["parents"] = new JsonArray(item.ParentId);
        if (item.DriveId != null)
            json["driveId"] = item.DriveId;
        if (!item.IsFolder)
            json["size"] = item.Content.Length.ToString(CultureInfo.InvariantCulture);
        if (item.Properties.Count > 0)
            json["properties"] = new JsonObject(item.Properties.Select(p => KeyValuePair.Create(p.Key, (JsonNode?)p.Value)));
        return json;
    }

    private static JsonObject DriveJson(SharedDrive drive) => new() { ["kind"] = "drive#drive", ["id"] = drive.Id, ["name"] = drive.Name };

    private static IResult Error(int code, string message, string reason) => Results.Json(new JsonObject
    {
        ["error"] = new JsonObject
        {
            ["code"] = code, ["message"] = message,
            ["errors"] = new JsonArray(new JsonObject { ["message"] = message, ["domain"] = "global", ["reason"] = reason }),
        },
    }, statusCode: code);

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    /// <summary>
    /// The file list's query language, as far as the connector writes it: terms "name contains 'v'", "name = 'v'",
    /// "mimeType = 'v'", "mimeType != 'v'", "'id' in parents", "trashed = false", joined by "and"/"or" ("and" binds
    /// tighter), with brackets. Quotes and backslashes in a value are escaped with a backslash.
    /// </summary>
    private sealed class Query(string text, Func<string, string> resolve)
    {
        private int _pos;

        public Func<Item, bool> Parse()
        {
            var filter = Or();
            Skip();
            if (_pos < text.Length)
                throw new FormatException($"Invalid Value: unexpected '{text[_pos..]}' in query");
            return filter;
        }

        private Func<Item, bool> Or()
        {
            var left = And();
            while (Keyword("or"))
            {
                var l = left; var r = And();
                left = i => l(i) || r(i);
            }
            return left;
        }

        private Func<Item, bool> And()
        {
            var left = Term();
            while (Keyword("and"))
            {
                var l = left; var r = Term();
                left = i => l(i) && r(i);
            }
            return left;
        }

        private Func<Item, bool> Term()
        {
            Skip();
            if (Symbol("("))
            {
                var inner = Or();
                if (!Symbol(")"))
                    throw new FormatException("Invalid Value: missing ')' in query");
                return inner;
            }
            if (Peek() == '\'')
            {
                var id = resolve(Literal());
                if (!Keyword("in") || !Keyword("parents"))
                    throw new FormatException("Invalid Value: expected 'in parents' in query");
                return i => i.ParentId == id;
            }
            var field = Word();
            if (field == "trashed")
            {
                if (!Symbol("=") || !Keyword("false"))
                    throw new FormatException("Invalid Value: only 'trashed = false' is served");
                // No item is ever trashed here, so this term matches everything; Drive uses it to
                // leave out items in the trash.
                return _ => true;
            }
            Func<Item, string> get = field switch
            {
                "name" => i => i.Name,
                "mimeType" => i => i.MimeType,
                _ => throw new FormatException($"Invalid Value: field '{field}' is not served"),
            };
            if (Keyword("contains"))
            {
                var value = Literal();
                return i => get(i).Contains(value, StringComparison.OrdinalIgnoreCase);
            }
            if (Symbol("!="))
            {
                var value = Literal();
                return i => get(i) != value;
            }
            if (Symbol("="))
            {
                var value = Literal();
                return i => get(i) == value;
            }
            throw new FormatException($"Invalid Value: unknown operator after '{field}'");
        }

        private void Skip()
        {
            while (_pos < text.Length && char.IsWhiteSpace(text[_pos])) _pos++;
        }

        private char Peek() => _pos < text.Length ? text[_pos] : '\0';

        private bool Symbol(string symbol)
        {
            Skip();
            if (string.CompareOrdinal(text, _pos, symbol, 0, symbol.Length) != 0) return false;
            _pos += symbol.Length;
            return true;
        }

        private bool Keyword(string keyword)
        {
            Skip();
            var start = _pos;
            if (Word() == keyword) return true;
            _pos = start;
            return false;
        }

        private string Word()
        {
            Skip();
            var start = _pos;
            while (_pos < text.Length && char.IsLetter(text[_pos])) _pos++;
            return text[start.._pos];
        }

        private string Literal()
        {
            Skip();
            if (Peek() != '\'')
                throw new FormatException("Invalid Value: expected a quoted value in query");
            _pos++;
            var value = new System.Text.StringBuilder();
            while (_pos < text.Length && text[_pos] != '\'')
            {
                if (text[_pos] == '\\' && _pos + 1 < text.Length) _pos++;
                value.Append(text[_pos++]);
            }
            if (_pos >= text.Length)
                throw new FormatException("Invalid Value: unterminated value in query");
            _pos++;
            return value.ToString();
        }
    }
}
