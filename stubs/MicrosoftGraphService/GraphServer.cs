// Stand-in for the Microsoft Graph v1.0 API (graph.microsoft.com), which cannot be reached from here. It serves, on
// 127.0.0.1, the calls stubs/Microsoft.Graph.V4 makes for the OneDrive (137) and Office 365 Outlook (107/136)
// connectors, keeping everything in memory:
// - users ("me" is the first user added) and their default drives: drive and item information, children (with
//   $filter "folder ne null" / "file ne null"), folder create, rename, delete, content download and replace, search
//   by name, and createUploadSession on a ":/name:" path with the byte-range PUTs to the session's upload URL;
// - sites/root with its drives;
// - mail: folders (well-known names inbox and msgfolderroot), child folders, messages (list with $filter, $orderby,
//   $top/$skip paging and $count, create, get, update, delete, move) and their attachments.
// Every call must carry the bearer token the server was made with (upload URLs excepted, as Graph's are
// pre-authorised); others get 401. Errors answer Graph's {"error":{"code","message"}} shape.
// It also serves the identity platform's token endpoint ({tenant}/oauth2/v2.0/token) for the refresh grant: the refresh
// token the server was made with gets the access token it accepts; any other gets invalid_grant.
using System.Globalization;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.MicrosoftGraphService;

public sealed class GraphServer : IAsyncDisposable
{
    public sealed class DriveItem
    {
        public required string Id { get; init; }
        public required string DriveId { get; init; }
        public required string Name { get; set; }
        public string? ParentId { get; set; }
        public bool IsFolder { get; init; }
        public byte[] Content { get; set; } = [];
        public string? MimeType { get; set; }
        public DateTimeOffset Created { get; init; } = DateTimeOffset.UtcNow;
        public DateTimeOffset Modified { get; set; } = DateTimeOffset.UtcNow;
    }

    public sealed class MailFolder
    {
        public required string Id { get; init; }
        public required string UserId { get; init; }
        public required string DisplayName { get; set; }
        public string? ParentId { get; set; }
    }

    /// <summary>A message as Graph JSON (its attachments kept apart, with their content), in a folder.</summary>
    public sealed class Message
    {
        public required string Id { get; init; }
        public required string UserId { get; init; }
        public required string FolderId { get; set; }
        public required JsonObject Json { get; init; }
        public List<JsonObject> Attachments { get; } = new();
    }

    public sealed record User(string Id, string DisplayName, string Mail, string DriveId, string RootId);

    private readonly object _lock = new();
    private readonly List<User> _users = new();
    private readonly Dictionary<string, DriveItem> _items = new();
    private readonly Dictionary<string, MailFolder> _folders = new();
    private readonly Dictionary<string, Message> _messages = new();
    private readonly Dictionary<string, (DriveItem Parent, string Name, MemoryStream Data)> _sessions = new();
    private readonly WebApplication _app;
    private readonly string _token;
    private readonly string? _refresh_token;
    private int _next_id = 1000;

    public string BaseUrl { get; private set; } = string.Empty;

    public List<string> Requests { get; } = new();

    private GraphServer(string token, string? refresh_token)
    {
        _token = token;
        _refresh_token = refresh_token;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Run(HandleAsync);
    }

    public static async Task<GraphServer> StartAsync(string token, string? refresh_token = null)
    {
        var server = new GraphServer(token, refresh_token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/') + "/v1.0";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    #region state a test sets up and reads
    private string NextId(string prefix) => prefix + "-" + Interlocked.Increment(ref _next_id);

    /// <summary>Adds a user with a default drive (root folder) and the mailbox's root, Inbox and Sent Items.</summary>
    public User AddUser(string display_name, string mail)
    {
        lock (_lock)
        {
            var id = NextId("user");
            var drive_id = NextId("drive");
            var root = new DriveItem { Id = NextId("item"), DriveId = drive_id, Name = "root", IsFolder = true, Modified = DateTimeOffset.UtcNow.AddDays(-1) };
            _items[root.Id] = root;
            var user = new User(id, display_name, mail, drive_id, root.Id);
            _users.Add(user);
            var mailbox_root = new MailFolder { Id = NextId("folder"), UserId = id, DisplayName = "Top of Information Store" };
            _folders[mailbox_root.Id] = mailbox_root;
            foreach (var name in new[] { "Inbox", "Sent Items" })
            {
                var folder = new MailFolder { Id = NextId("folder"), UserId = id, DisplayName = name, ParentId = mailbox_root.Id };
                _folders[folder.Id] = folder;
            }
            return user;
        }
    }

    public DriveItem AddFolder(User user, string name, string? parent_id = null) => AddItem(user, name, parent_id, true, [], null, DateTimeOffset.UtcNow.AddHours(-1));

    public DriveItem AddFile(User user, string name, byte[] content, string? parent_id = null, DateTimeOffset? modified = null) =>
        AddItem(user, name, parent_id, false, content, "application/octet-stream", modified ?? DateTimeOffset.UtcNow.AddHours(-1));

    private DriveItem AddItem(User user, string name, string? parent_id, bool folder, byte[] content, string? mime_type, DateTimeOffset modified)
    {
        lock (_lock)
        {
            var item = new DriveItem { Id = NextId("item"), DriveId = user.DriveId, Name = name, ParentId = parent_id ?? user.RootId, IsFolder = folder, Content = content, MimeType = mime_type, Modified = modified };
            _items[item.Id] = item;
            return item;
        }
    }

    public IReadOnlyList<DriveItem> Items
    {
        get { lock (_lock) return _items.Values.ToList(); }
    }

    /// <summary>Adds a mail folder below the mailbox's root (or below the given folder).</summary>
    public MailFolder AddMailFolder(User user, string display_name, MailFolder? parent = null)
    {
        lock (_lock)
        {
            var folder = new MailFolder { Id = NextId("folder"), UserId = user.Id, DisplayName = display_name, ParentId = parent?.Id ?? MailFolderOf(user, "msgfolderroot").Id };
            _folders[folder.Id] = folder;
            return folder;
        }
    }

    public MailFolder Folder(User user, string display_name)
    {
        lock (_lock) return _folders.Values.Single(f => f.UserId == user.Id && f.DisplayName == display_name);
    }

    public IReadOnlyList<Message> Messages
    {
        get { lock (_lock) return _messages.Values.ToList(); }
    }

    /// <summary>Delivers a message (Graph JSON, attachments under "attachments") to a folder, as mail arriving.</summary>
    public Message Deliver(MailFolder folder, JsonObject message)
    {
        lock (_lock) return StoreMessage(folder, message, DateTimeOffset.UtcNow.AddMinutes(-5));
    }
    #endregion

    #region HTTP
    private static IResult Error(int status, string code, string message) =>
        Results.Json(new JsonObject { ["error"] = new JsonObject { ["code"] = code, ["message"] = message } }, statusCode: status);

    private sealed class GraphError(int status, string code, string message) : Exception(message)
    {
        public IResult Result { get; } = Error(status, code, message);
    }

    private static GraphError NotFound(string what) => new(404, "itemNotFound", what + " is not found");

    private async Task HandleAsync(HttpContext context)
    {
        var path = context.Request.Path.Value ?? string.Empty;
        lock (_lock) Requests.Add(context.Request.Method + " " + path + context.Request.QueryString);
        IResult result;
        try
        {
            if (path.StartsWith("/upload/", StringComparison.Ordinal))
                result = await UploadAsync(path["/upload/".Length..], context);
            else if (path.EndsWith("/oauth2/v2.0/token", StringComparison.Ordinal))
                result = await TokenAsync(context);
            else if (context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
                result = Error(401, "InvalidAuthenticationToken", "Access token is empty or invalid.");
            else if (!path.StartsWith("/v1.0/", StringComparison.Ordinal))
                result = Error(400, "BadRequest", "Unsupported version");
            else
                result = await RouteAsync(Uri.UnescapeDataString(path["/v1.0/".Length..]), context);
        }
        catch (GraphError e)
        {
            result = e.Result;
        }
        await result.ExecuteAsync(context);
    }

    private async Task<IResult> TokenAsync(HttpContext context)
    {
        var form = await context.Request.ReadFormAsync();
        if (form["grant_type"] != "refresh_token" || _refresh_token is null || form["refresh_token"] != _refresh_token)
            return Results.Json(new JsonObject { ["error"] = "invalid_grant", ["error_description"] = "The refresh token is not valid." }, statusCode: 400);
        return Results.Json(new JsonObject { ["token_type"] = "Bearer", ["access_token"] = _token, ["expires_in"] = 3600, ["refresh_token"] = _refresh_token });
    }

    private static async Task<JsonObject> BodyAsync(HttpContext context) =>
        (await JsonNode.ParseAsync(context.Request.Body))?.AsObject() ?? new JsonObject();

    private async Task<IResult> RouteAsync(string path, HttpContext context)
    {
        var method = context.Request.Method;
        var query = context.Request.Query;

        // An item addressed by path below another: ".../items/{id}:/a/b.pdf:/rest"
        string? item_path = null;
        var colon = path.IndexOf(":/", StringComparison.Ordinal);
        if (colon >= 0)
        {
            var end = path.IndexOf(':', colon + 2);
            item_path = end < 0 ? path[(colon + 2)..] : path[(colon + 2)..end];
            path = path[..colon] + "/$path" + (end < 0 ? string.Empty : path[(end + 1)..]);
        }
        var s = path.Split('/', StringSplitOptions.RemoveEmptyEntries);

        if (s is ["users"] && method == "GET")
        {
            List<User> users;
            lock (_lock) users = _users.ToList();
            // Users are filtered with $search even without the ConsistencyLevel: eventual header,
            // which Graph requires for $search on users.
            return Page(context, users.Select(UserJson).Where(u => Matches(u, query["$filter"], query["$search"])).ToList());
        }
        if (s is ["sites", "root", ..])
            return SiteRoot(query["$expand"].ToString());

        if (s.Length == 0) throw NotFound("Resource");
        User user;
        string[] rest;
        lock (_lock)
        {
            if (s[0] == "me")
            {
                user = _users.FirstOrDefault() ?? throw NotFound("User");
                rest = s[1..];
            }
            else if (s[0] == "users" && s.Length > 1)
            {
                user = _users.FirstOrDefault(u => u.Id == s[1] || string.Equals(u.Mail, s[1], StringComparison.OrdinalIgnoreCase)) ?? throw NotFound("User " + s[1]);
                rest = s[2..];
            }
            else throw NotFound("Resource");
        }

        switch (rest)
        {
            case [] when method == "GET":
                return Results.Json(UserJson(user));
            case ["drives"] when method == "GET":
                return Page(context, [DriveJson(user, query["$expand"].ToString().Contains("root"))]);
            case ["drive"] when method == "GET":
                return Results.Json(DriveJson(user, query["$expand"].ToString().Contains("root")));
            case ["drives", var drive_id] when method == "GET":
                if (drive_id != user.DriveId) throw NotFound("Drive " + drive_id);
                return Results.Json(DriveJson(user, query["$expand"].ToString().Contains("root")));
            case ["drive", ..]:
                return await DriveItemAsync(user, rest[1..], item_path, context);
            case ["drives", var drive_id, ..]:
                if (drive_id != user.DriveId) throw NotFound("Drive " + drive_id);
                return await DriveItemAsync(user, rest[2..], item_path, context);
            case ["mailFolders", ..] or ["messages", ..]:
                return await MailAsync(user, rest, context);
        }
        throw NotFound("Resource");
    }
    #endregion

    #region drives
    private JsonObject UserJson(User user) => new() { ["id"] = user.Id, ["displayName"] = user.DisplayName, ["mail"] = user.Mail, ["userPrincipalName"] = user.Mail };

    private JsonObject DriveJson(User user, bool expand_root)
    {
        var drive = new JsonObject
        {
            ["id"] = user.DriveId, ["name"] = "OneDrive", ["driveType"] = "business",
            ["owner"] = new JsonObject { ["user"] = new JsonObject { ["id"] = user.Id, ["displayName"] = user.DisplayName } },
        };
        if (expand_root)
            lock (_lock) drive["root"] = ItemJson(_items[user.RootId]);
        return drive;
    }

    private IResult SiteRoot(string expand)
    {
        var site = new JsonObject { ["id"] = "root-site", ["name"] = "root", ["displayName"] = "Communication site", ["webUrl"] = BaseUrl + "/sites/root" };
        if (expand.Contains("sites")) site["sites"] = new JsonArray();
        if (expand.Contains("drives")) site["drives"] = new JsonArray();
        return Results.Json(site);
    }

    private JsonObject ItemJson(DriveItem item)
    {
        var json = new JsonObject
        {
            ["id"] = item.Id, ["name"] = item.Name,
            ["createdDateTime"] = item.Created.ToString("o"), ["lastModifiedDateTime"] = item.Modified.ToString("o"),
            ["webUrl"] = BaseUrl + "/items/" + item.Id,
            ["parentReference"] = new JsonObject { ["driveId"] = item.DriveId, ["driveType"] = "business", ["id"] = item.ParentId },
        };
        if (item.IsFolder)
        {
            json["folder"] = new JsonObject { ["childCount"] = _items.Values.Count(i => i.ParentId == item.Id) };
            json["size"] = 0;
        }
        else
        {
            json["file"] = new JsonObject { ["mimeType"] = item.MimeType ?? "application/octet-stream" };
            json["size"] = item.Content.Length;
        }
        if (item.ParentId == null) json["root"] = new JsonObject();
        return json;
    }

    private DriveItem Item(User user, string id)
    {
        if (id == "root") return _items[user.RootId];
        return _items.TryGetValue(id, out var item) && item.DriveId == user.DriveId ? item : throw NotFound("Item " + id);
    }

    private DriveItem? Child(DriveItem parent, string name) =>
        _items.Values.FirstOrDefault(i => i.ParentId == parent.Id && string.Equals(i.Name, name, StringComparison.OrdinalIgnoreCase));

    private DriveItem ByPath(DriveItem start, string path)
    {
        var item = start;
        foreach (var name in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            item = Child(item, name) ?? throw NotFound("Item " + path);
        return item;
    }

    private static string? MimeType(string name) => Path.GetExtension(name).ToLowerInvariant() switch
    {
        ".pdf" => "application/pdf",
        ".txt" => "text/plain",
        ".tif" or ".tiff" => "image/tiff",
        ".xml" => "application/xml",
        _ => "application/octet-stream",
    };

    /// <summary>rest: "root" or "items/{id}", optionally "$path" (the ":/path:" part), then the item's own segment.</summary>
    private async Task<IResult> DriveItemAsync(User user, string[] rest, string? item_path, HttpContext context)
    {
        var method = context.Request.Method;
        DriveItem? item;
        string[] tail;
        lock (_lock)
        {
            (item, tail) = rest switch
            {
                ["root", .. var t] => (_items[user.RootId], t),
                ["items", var id, .. var t] => (Item(user, id), t),
                _ => throw NotFound("Resource"),
            };
        }

        if (tail is ["$path", .. var after_path])
        {
            tail = after_path;
            if (tail is ["createUploadSession"] && method == "POST")
            {
                var body = await BodyAsync(context);
                lock (_lock)
                {
                    var parent = item;
                    var segments = item_path!.Split('/', StringSplitOptions.RemoveEmptyEntries);
                    foreach (var name in segments[..^1])
                        parent = Child(parent, name) ?? throw NotFound("Folder " + name);
                    var file_name = segments[^1];
                    var conflict = (string?)body["item"]?["@microsoft.graph.conflictBehavior"] ?? "replace";
                    if (conflict == "fail" && Child(parent, file_name) != null)
                        throw new GraphError(409, "nameAlreadyExists", "An item with the same name already exists");
                    var session = NextId("session");
                    _sessions[session] = (parent, file_name, new MemoryStream());
                    return Results.Json(new JsonObject { ["uploadUrl"] = BaseUrl[..^"/v1.0".Length] + "/upload/" + session, ["expirationDateTime"] = DateTimeOffset.UtcNow.AddHours(1).ToString("o") });
                }
            }
            lock (_lock) item = ByPath(item, item_path!);
        }

        switch (tail)
        {
            case [] when method == "GET":
                lock (_lock) return Results.Json(ItemJson(item));
            case [] when method == "PATCH":
            {
                var body = await BodyAsync(context);
                lock (_lock)
                {
                    if ((string?)body["name"] is { Length: > 0 } name) item.Name = name;
                    item.Modified = DateTimeOffset.UtcNow;
                    return Results.Json(ItemJson(item));
                }
            }
            case [] when method == "DELETE":
                lock (_lock)
                {
                    // The item and every descendant are removed for good here, whereas Graph moves
                    // a deleted drive item to the recycle bin.
                    foreach (var id in Descendants(item).Select(i => i.Id).ToList()) _items.Remove(id);
                    return Results.NoContent();
                }
            case ["children"] when method == "GET":
                lock (_lock) return Page(context, _items.Values.Where(i => i.ParentId == item.Id).OrderBy(i => !i.IsFolder).ThenBy(i => i.Name).Select(ItemJson).ToList());
            case ["children"] when method == "POST":
            {
                var body = await BodyAsync(context);
                lock (_lock)
                {
                    var name = (string?)body["name"] ?? throw new GraphError(400, "invalidRequest", "A name is required");
                    if (Child(item, name) != null) throw new GraphError(409, "nameAlreadyExists", "An item with the same name already exists");
                    var created = new DriveItem { Id = NextId("item"), DriveId = item.DriveId, Name = name, ParentId = item.Id, IsFolder = body["folder"] != null, MimeType = body["folder"] != null ? null : MimeType(name) };
                    _items[created.Id] = created;
                    return Results.Json(ItemJson(created), statusCode: 201);
                }
            }
            case ["content"] when method == "GET":
                lock (_lock) return item.IsFolder ? throw new GraphError(400, "invalidRequest", "A folder has no content") : Results.Bytes(item.Content.ToArray(), item.MimeType);
            case ["content"] when method == "PUT":
            {
                using var data = new MemoryStream();
                await context.Request.Body.CopyToAsync(data);
                lock (_lock)
                {
                    item.Content = data.ToArray();
                    item.Modified = DateTimeOffset.UtcNow;
                    return Results.Json(ItemJson(item));
                }
            }
            case [var search] when method == "GET" && search.StartsWith("search(q='", StringComparison.Ordinal):
            {
                // Only a case-insensitive substring of item names below the addressed item is
                // matched here, whereas Graph's drive search also matches file content and
                // metadata.
                var term = search["search(q='".Length..^2].Replace("''", "'");
                lock (_lock)
                    return Page(context, Descendants(item).Where(i => i != item && i.Name.Contains(term, StringComparison.OrdinalIgnoreCase)).Select(ItemJson).ToList());
            }
        }
        throw NotFound("Resource");
    }

    private IEnumerable<DriveItem> Descendants(DriveItem item)
    {
        yield return item;
        foreach (var child in _items.Values.Where(i => i.ParentId == item.Id).ToList())
            foreach (var d in Descendants(child)) yield return d;
    }

    /// <summary>A byte-range PUT to an upload session; the last range creates the item (201).</summary>
    private async Task<IResult> UploadAsync(string session_id, HttpContext context)
    {
        using var data = new MemoryStream();
        await context.Request.Body.CopyToAsync(data);
        var range = context.Request.Headers.ContentRange.ToString();
        lock (_lock)
        {
            if (!_sessions.TryGetValue(session_id, out var session)) return Error(404, "itemNotFound", "The upload session is not found");
            var m = Regex.Match(range, @"bytes (\d+)-(\d+)/(\d+)");
            long total = m.Success ? long.Parse(m.Groups[3].Value) : data.Length;
            // Graph rejects a chunk without a Content-Range header, but this stub treats a missing
            // or unparsed header as one chunk that holds the whole file from offset zero.
            session.Data.Position = m.Success ? long.Parse(m.Groups[1].Value) : 0;
            data.Position = 0;
            data.CopyTo(session.Data);
            if (session.Data.Length < total)
                return Results.Json(new JsonObject { ["nextExpectedRanges"] = new JsonArray(session.Data.Length + "-") }, statusCode: 202);
            _sessions.Remove(session_id);
            // An existing file with the same name is deleted and a new item with a new id is
            // created here, whereas Graph keeps the existing item's id and replaces its content.
            var existing = Child(session.Parent, session.Name);
            if (existing != null) _items.Remove(existing.Id);
            var item = new DriveItem { Id = NextId("item"), DriveId = session.Parent.DriveId, Name = session.Name, ParentId = session.Parent.Id, Content = session.Data.ToArray(), MimeType = MimeType(session.Name) };
            _items[item.Id] = item;
            return Results.Json(ItemJson(item), statusCode: 201);
        }
    }
    #endregion

    #region mail
    private Message StoreMessage(MailFolder folder, JsonObject json, DateTimeOffset received)
    {
        var message = new Message { Id = NextId("message"), UserId = folder.UserId, FolderId = folder.Id, Json = json };
        json.Remove("id");
        if (json["attachments"] is JsonArray attachments)
        {
            json.Remove("attachments");
            foreach (var attachment in attachments.OfType<JsonObject>())
            {
                attachment["id"] = NextId("attachment");
                attachment["size"] ??= (attachment["contentBytes"] is JsonValue bytes ? Convert.FromBase64String((string)bytes!).Length : 0);
                attachment["isInline"] ??= false;
                message.Attachments.Add((JsonObject)attachment.DeepClone());
            }
        }
        json["hasAttachments"] = message.Attachments.Count > 0;
        json["receivedDateTime"] ??= received.ToString("o");
        json["createdDateTime"] = DateTimeOffset.UtcNow.ToString("o");
        json["isRead"] ??= false;
        _messages[message.Id] = message;
        return message;
    }

    private JsonObject MessageJson(Message message, bool with_attachments)
    {
        var json = (JsonObject)message.Json.DeepClone();
        json["id"] = message.Id;
        json["parentFolderId"] = message.FolderId;
        if (with_attachments)
        {
            json["attachments"] = new JsonArray(message.Attachments.Select(a =>
            {
                var copy = (JsonObject)a.DeepClone();
                copy.Remove("contentBytes");
                return (JsonNode)copy;
            }).ToArray());
        }
        return json;
    }

    private JsonObject FolderJson(MailFolder folder) => new()
    {
        ["id"] = folder.Id, ["displayName"] = folder.DisplayName, ["parentFolderId"] = folder.ParentId,
        ["childFolderCount"] = _folders.Values.Count(f => f.ParentId == folder.Id),
        ["totalItemCount"] = _messages.Values.Count(m => m.FolderId == folder.Id),
        ["unreadItemCount"] = _messages.Values.Count(m => m.FolderId == folder.Id && m.Json["isRead"]?.GetValue<bool>() != true),
    };

    private MailFolder MailFolderOf(User user, string id)
    {
        var root = _folders.Values.Single(f => f.UserId == user.Id && f.ParentId == null);
        // Only msgfolderroot, inbox and sentitems resolve as well-known names here. Graph also
        // accepts names such as drafts and deleteditems, which this stub looks up as plain ids and
        // so answers with 404.
        return id.ToLowerInvariant() switch
        {
            "msgfolderroot" => root,
            "inbox" => _folders.Values.Single(f => f.UserId == user.Id && f.ParentId == root.Id && f.DisplayName == "Inbox"),
            "sentitems" => _folders.Values.Single(f => f.UserId == user.Id && f.ParentId == root.Id && f.DisplayName == "Sent Items"),
            _ => _folders.TryGetValue(id, out var folder) && folder.UserId == user.Id ? folder : throw NotFound("Folder " + id),
        };
    }

    private async Task<IResult> MailAsync(User user, string[] rest, HttpContext context)
    {
        var method = context.Request.Method;
        var expand_attachments = context.Request.Query["$expand"].ToString().Contains("attachments", StringComparison.OrdinalIgnoreCase);
        var body = method is "POST" or "PATCH" ? await BodyAsync(context) : null;
        lock (_lock)
        {
            var root = MailFolderOf(user, "msgfolderroot");
            switch (rest)
            {
                case ["mailFolders"] when method == "GET":
                    return Page(context, _folders.Values.Where(f => f.ParentId == root.Id).Select(FolderJson).ToList());
                case ["mailFolders"] when method == "POST":
                    return CreateFolder(user, root, body!);
                case ["mailFolders", var id] when method == "GET":
                    return Results.Json(FolderJson(MailFolderOf(user, id)));
                case ["mailFolders", var id, "childFolders"] when method == "GET":
                {
                    var parent = MailFolderOf(user, id);
                    return Page(context, _folders.Values.Where(f => f.ParentId == parent.Id).Select(FolderJson).ToList());
                }
                case ["mailFolders", var id, "childFolders"] when method == "POST":
                    return CreateFolder(user, MailFolderOf(user, id), body!);
                case ["mailFolders", var id, "messages"] when method == "GET":
                {
                    var folder = MailFolderOf(user, id);
                    return Page(context, _messages.Values.Where(m => m.FolderId == folder.Id).Select(m => MessageJson(m, expand_attachments)).ToList());
                }
                case ["mailFolders", var id, "messages"] when method == "POST":
                {
                    // The body is stored as given, with receivedDateTime defaulting to now,
                    // whereas Graph creates a draft with isDraft true when a message is posted to
                    // a folder.
                    var message = StoreMessage(MailFolderOf(user, id), body!, DateTimeOffset.UtcNow);
                    return Results.Json(MessageJson(message, true), statusCode: 201);
                }
                case ["messages"] when method == "GET":
                    return Page(context, _messages.Values.Where(m => m.UserId == user.Id).Select(m => MessageJson(m, expand_attachments)).ToList());
            }

            if (rest is not ["messages", var message_id, .. var tail]) throw NotFound("Resource");
            var found = _messages.TryGetValue(message_id, out var msg) && msg.UserId == user.Id ? msg : throw NotFound("Message " + message_id);
            switch (tail)
            {
                case [] when method == "GET":
                    return Results.Json(MessageJson(found, expand_attachments));
                case [] when method == "PATCH":
                    // Every property in the body is copied onto the message, whereas Graph accepts
                    // only its updatable properties.
                    foreach (var (name, value) in body!) found.Json[name] = value?.DeepClone();
                    return Results.Json(MessageJson(found, false));
                case [] when method == "DELETE":
                    // The message is removed outright here, unlike Graph, which moves a deleted
                    // message to Deleted Items; AddUser creates no such folder.
                    _messages.Remove(found.Id);
                    return Results.NoContent();
                case ["move"] when method == "POST":
                    // The moved message keeps its id here, whereas in Graph a move generally gives
                    // the message a new id.
                    found.FolderId = MailFolderOf(user, (string?)body!["destinationId"] ?? string.Empty).Id;
                    return Results.Json(MessageJson(found, false), statusCode: 201);
                case ["attachments"] when method == "GET":
                    return Page(context, found.Attachments.Select(a => (JsonObject)a.DeepClone()).ToList());
                case ["attachments", var attachment_id] when method == "GET":
                    return Results.Json(found.Attachments.FirstOrDefault(a => (string?)a["id"] == attachment_id)?.DeepClone() ?? throw NotFound("Attachment " + attachment_id));
                case ["attachments", var attachment_id, "$value"] when method == "GET":
                {
                    var attachment = found.Attachments.FirstOrDefault(a => (string?)a["id"] == attachment_id) ?? throw NotFound("Attachment " + attachment_id);
                    return Results.Bytes(Convert.FromBase64String((string?)attachment["contentBytes"] ?? string.Empty), (string?)attachment["contentType"] ?? "application/octet-stream");
                }
            }
            throw NotFound("Resource");
        }
    }

    private IResult CreateFolder(User user, MailFolder parent, JsonObject body)
    {
        var name = (string?)body["displayName"] ?? throw new GraphError(400, "ErrorInvalidRequest", "A display name is required");
        if (_folders.Values.Any(f => f.ParentId == parent.Id && string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase)))
            throw new GraphError(409, "ErrorFolderExists", "A folder with the specified name already exists.");
        var folder = new MailFolder { Id = NextId("folder"), UserId = user.Id, DisplayName = name, ParentId = parent.Id };
        _folders[folder.Id] = folder;
        return Results.Json(FolderJson(folder), statusCode: 201);
    }
    #endregion

    #region collections: $filter, $search, $orderby, $count and paging
    /// <summary>
    /// Applies the query to a collection: $filter (clauses joined by and/or: contains/startsWith/endsWith(field,'v'),
    /// not ..., field eq|ne|lt|le|gt|ge value, with null/true/false/numbers/dates/'strings'), $orderby (one field,
    /// asc/desc), $count, and pages of $top (default 100) with "@odata.nextLink" carrying $skip.
    /// </summary>
    private IResult Page(HttpContext context, List<JsonObject> all)
    {
        var query = context.Request.Query;
        var items = all.Where(i => Matches(i, query["$filter"], query["$search"])).ToList();
        if (query["$orderby"].ToString() is { Length: > 0 } order_by)
        {
            var parts = order_by.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var ordered = items.OrderBy(i => Value(i, parts[0]), Comparer<object?>.Create(Compare));
            items = (parts.Length > 1 && parts[1] == "desc" ? items.OrderByDescending(i => Value(i, parts[0]), Comparer<object?>.Create(Compare)) : ordered).ToList();
        }
        var skip = int.TryParse(query["$skip"], out var s) ? s : 0;
        // Without $top a page holds 100 entries, whereas Graph's default page size depends on the
        // resource, for example 10 for messages. Paging also goes by $skip for drive items, whose
        // nextLink in Graph carries a $skiptoken instead.
        var top = int.TryParse(query["$top"], out var t) ? t : 100;
        var page = new JsonObject { ["value"] = new JsonArray(items.Skip(skip).Take(top).Select(i => (JsonNode)i).ToArray()) };
        if (query["$count"] == "true") page["@odata.count"] = items.Count;
        if (skip + top < items.Count)
        {
            var next = query.Where(q => q.Key != "$skip").Select(q => Uri.EscapeDataString(q.Key) + "=" + Uri.EscapeDataString(q.Value.ToString())).Append("$skip=" + (skip + top));
            page["@odata.nextLink"] = BaseUrl[..^"/v1.0".Length] + context.Request.Path + "?" + string.Join("&", next);
        }
        return Results.Json(page);
    }

    private static bool Matches(JsonObject item, string? filter, string? search)
    {
        if (!string.IsNullOrEmpty(search))
        {
            // "field:value" terms joined by AND / OR (contains matching).
            var terms = Regex.Matches(search, "\"([^:\"]+):([^\"]*)\"").Select(m => (Value(item, m.Groups[1].Value)?.ToString() ?? string.Empty).Contains(m.Groups[2].Value, StringComparison.OrdinalIgnoreCase)).ToList();
            if (terms.Count > 0 && !(search.Contains(" OR ") ? terms.Any(x => x) : terms.All(x => x))) return false;
        }
        if (string.IsNullOrEmpty(filter)) return true;
        var or_groups = Regex.Split(filter, @"\s+or\s+(?=(?:[^']*'[^']*')*[^']*$)");
        return or_groups.Any(group => Regex.Split(group, @"\s+and\s+(?=(?:[^']*'[^']*')*[^']*$)").All(clause => Clause(item, clause.Trim())));
    }

    private static bool Clause(JsonObject item, string clause)
    {
        var negate = clause.StartsWith("not ", StringComparison.Ordinal);
        if (negate) clause = clause[4..].Trim();
        bool result;
        var function = Regex.Match(clause, @"^(contains|startsWith|endsWith)\(([\w/]+),\s*'((?:[^']|'')*)'\)$");
        if (function.Success)
        {
            var value = Value(item, function.Groups[2].Value)?.ToString() ?? string.Empty;
            var operand = function.Groups[3].Value.Replace("''", "'");
            result = function.Groups[1].Value switch
            {
                "contains" => value.Contains(operand, StringComparison.OrdinalIgnoreCase),
                "startsWith" => value.StartsWith(operand, StringComparison.OrdinalIgnoreCase),
                _ => value.EndsWith(operand, StringComparison.OrdinalIgnoreCase),
            };
        }
        else
        {
            var comparison = Regex.Match(clause, @"^([\w/]+)\s+(eq|ne|lt|le|gt|ge)\s+(.+)$");
            if (!comparison.Success) throw new GraphError(400, "BadRequest", "Unsupported filter clause: " + clause);
            var left = Value(item, comparison.Groups[1].Value);
            var operand = comparison.Groups[3].Value.Trim();
            object? right = operand switch
            {
                "null" => null,
                "true" => true,
                "false" => false,
                _ when operand.StartsWith('\'') => operand[1..^1].Replace("''", "'"),
                _ when decimal.TryParse(operand, NumberStyles.Any, CultureInfo.InvariantCulture, out var number) => number,
                _ when DateTimeOffset.TryParse(operand, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date) => date,
                _ => throw new GraphError(400, "BadRequest", "Unsupported filter value: " + operand),
            };
            var order = Compare(left, right);
            result = comparison.Groups[2].Value switch
            {
                "eq" => order == 0,
                "ne" => order != 0,
                "lt" => left != null && order < 0,
                "le" => left != null && order <= 0,
                "gt" => left != null && order > 0,
                _ => left != null && order >= 0,
            };
        }
        return negate ? !result : result;
    }

    /// <summary>A member by (case-insensitive) name or a/b path: strings, booleans, numbers and dates as such, objects as themselves.</summary>
    private static object? Value(JsonObject item, string path)
    {
        JsonNode? node = item;
        foreach (var name in path.Split('/'))
            node = node is JsonObject o ? o.FirstOrDefault(p => string.Equals(p.Key, name, StringComparison.OrdinalIgnoreCase)).Value : null;
        return node switch
        {
            null => null,
            JsonValue v when v.TryGetValue<bool>(out var b) => b,
            JsonValue v when v.TryGetValue<decimal>(out var d) => d,
            JsonValue v when v.TryGetValue<string>(out var s) => DateTimeOffset.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var date) && s.Contains('T') ? date : s,
            _ => node,
        };
    }

    private static int Compare(object? left, object? right) => (left, right) switch
    {
        (null, null) => 0,
        (null, _) => -1,
        (_, null) => 1,
        (DateTimeOffset l, DateTimeOffset r) => l.CompareTo(r),
        (decimal l, decimal r) => l.CompareTo(r),
        (bool l, bool r) => l.CompareTo(r),
        _ => string.Compare(left.ToString(), right.ToString(), StringComparison.OrdinalIgnoreCase),
    };
    #endregion
}
