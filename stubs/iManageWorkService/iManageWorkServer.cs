// Stand-in for an iManage Work server's REST API (v2), which cannot be reached from here. It serves, on 127.0.0.1
// under api/v2/customers/{customer}/libraries/{library}/ (the connector's Service URL is the server's root), the calls
// of 227's client that the connectors make to file and find a document; every call needs the access token the test
// gave in X-Auth-Token (401 without it), and another customer or library answers 404:
// - GET folders/{id}, folders/{id}/security: the folders a test added (their trustees: the folder's owner, full access);
// - POST folders/{id}/documents (multipart: the "profile" JSON and the "file"): the file and its profile are kept as
//   a new document of the folder, numbered in order ("{library}!{number}.1");
// - POST documents/search ({filters: {name, custom1, custom2, document_number, container_id ...}, limit}): the stored
//   documents whose profile matches every text or number filter given ('*' matches any run of characters,
//   case-insensitive; the flags such as exclude_emails are search options);
// - GET documents/{id}: a stored document's profile;
// - GET documents/{id}/download: a stored document's file;
// - GET captions?alias=: the caption a test set for a database property (none otherwise);
// - GET classes: the library's document classes;
// - PUT api/v1/session/login ({user_id, password, persona}, no token needed): the access token, for the user and
//   password a test allowed (AllowLogin); any other gets 401.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.iManageWorkService;

public sealed class iManageWorkServer : IAsyncDisposable
{
    public record Folder(string Id, string Name, string Owner);

    /// <summary>A stored document: its profile as sent (name, author, class, customN ...), its file and folder.</summary>
    public sealed class StoredDocument
    {
        public required string Id { get; init; }
        public required int Number { get; init; }
        public required string FolderId { get; init; }
        public required string FileName { get; init; }
        public required byte[] Content { get; init; }
        public required JsonObject Profile { get; init; }
    }

    private readonly WebApplication _app;
    private readonly string _customer;
    private readonly string _library;
    private readonly string _accessToken;
    private (string UserId, string Password)? _login;

    public List<Folder> Folders { get; } = [];

    public List<StoredDocument> Documents { get; } = [];

    /// <summary>Captions of database properties by alias (e.g. "custom1").</summary>
    public Dictionary<string, string> Captions { get; } = new(StringComparer.OrdinalIgnoreCase);

    public string ServiceUrl { get; private set; } = string.Empty;

    /// <summary>The calls received ("POST /api/v2/... " and, for a search, its body).</summary>
    public List<string> Requests { get; } = [];

    private iManageWorkServer(string customer, string library, string access_token)
    {
        (_customer, _library, _accessToken) = (customer, library, access_token);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            Requests.Add($"{context.Request.Method} {context.Request.Path}{context.Request.QueryString}");
            if (context.Request.Path == "/api/v1/session/login")
            {
                await next(context);
                return;
            }
            if (context.Request.Headers["X-Auth-Token"].ToString() != _accessToken)
            {
                await Error(StatusCodes.Status401Unauthorized, "Access token is missing, invalid or expired").ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapPut("/api/v1/session/login", (Delegate)Login);
        var root = "/api/v2/customers/{customer}/libraries/{library}/";
        _app.MapGet(root + "folders/{id}", (string customer, string library, string id) =>
            InLibrary(customer, library, () => WithFolder(id, folder => Data(FolderJson(folder)))));
        _app.MapGet(root + "folders/{id}/security", (string customer, string library, string id) =>
            InLibrary(customer, library, () => WithFolder(id, folder => Json(new JsonObject
            {
                ["data"] = new JsonArray(new JsonObject { ["id"] = folder.Owner, ["type"] = "user", ["access_level"] = "full_access" }),
                ["default_security"] = "private",
            }))));
        _app.MapPost(root + "folders/{id}/documents", (string customer, string library, string id, HttpRequest request) =>
            InLibraryAsync(customer, library, () => Store(id, request)));
        _app.MapPost(root + "documents/search", (string customer, string library, HttpRequest request) =>
            InLibraryAsync(customer, library, () => Search(request)));
        _app.MapGet(root + "documents/{id}", (string customer, string library, string id) =>
            InLibrary(customer, library, () => Documents.FirstOrDefault(d => d.Id == id) is { } document
                ? Data(DocumentJson(document)) : Error(StatusCodes.Status404NotFound, $"Document '{id}' not found")));
        _app.MapGet(root + "documents/{id}/download", (string customer, string library, string id) =>
            InLibrary(customer, library, () => Documents.FirstOrDefault(d => d.Id == id) is { } document
                ? Results.Bytes(document.Content, "application/octet-stream") : Error(StatusCodes.Status404NotFound, $"Document '{id}' not found")));
        _app.MapGet(root + "captions", (string customer, string library, string alias) =>
            InLibrary(customer, library, () => Data(Captions.TryGetValue(alias, out var label)
                ? new JsonArray(new JsonObject { ["id"] = alias, ["label"] = label, ["locale"] = "1033", ["type"] = "custom", ["database"] = _library })
                : new JsonArray())));
        _app.MapGet(root + "classes", (string customer, string library) =>
            InLibrary(customer, library, () => Data(new JsonArray(new JsonObject { ["id"] = "DOC", ["description"] = "Document" }))));
    }

    public static async Task<iManageWorkServer> StartAsync(string customer, string library, string access_token)
    {
        var server = new iManageWorkServer(customer, library, access_token);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/";
        return server;
    }

    /// <summary>Lets this user sign in with this password (PUT api/v1/session/login gives the access token).</summary>
    public void AllowLogin(string user_id, string password) => _login = (user_id, password);

    private async Task<IResult> Login(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        var (user_id, password) = ((string?)body?["user_id"], (string?)body?["password"]);
        return _login is { } login && login.UserId == user_id && login.Password == password
            ? Json(new JsonObject { ["X-Auth-Token"] = _accessToken, ["max_age"] = 3600, ["user"] = new JsonObject { ["id"] = user_id } })
            : Error(StatusCodes.Status401Unauthorized, "Invalid user name or password");
    }

    public Folder AddFolder(string name, string owner)
    {
        var folder = new Folder($"{_library}!{1000 + Folders.Count + 1}", name, owner);
        Folders.Add(folder);
        return folder;
    }

    private IResult InLibrary(string customer, string library, Func<IResult> call) =>
        customer == _customer && library.Equals(_library, StringComparison.OrdinalIgnoreCase)
            ? call() : Error(StatusCodes.Status404NotFound, $"Library '{library}' of customer '{customer}' not found");

    private Task<IResult> InLibraryAsync(string customer, string library, Func<Task<IResult>> call) =>
        customer == _customer && library.Equals(_library, StringComparison.OrdinalIgnoreCase)
            ? call() : Task.FromResult(Error(StatusCodes.Status404NotFound, $"Library '{library}' of customer '{customer}' not found"));

    private IResult WithFolder(string id, Func<Folder, IResult> found) =>
        Folders.FirstOrDefault(f => f.Id == id) is { } folder ? found(folder) : Error(StatusCodes.Status404NotFound, $"Folder '{id}' not found");

    private async Task<IResult> Store(string folder_id, HttpRequest request)
    {
        if (!request.HasFormContentType)
            return Error(StatusCodes.Status400BadRequest, "A multipart profile and file are required");
        var form = await request.ReadFormAsync();
        var file = form.Files["file"];
        if (file is null || !form.TryGetValue("profile", out var profile_text))
            return Error(StatusCodes.Status400BadRequest, "A multipart profile and file are required");
        return await Task.FromResult(WithFolder(folder_id, folder =>
        {
            var profile = JsonNode.Parse(profile_text.ToString())?["doc_profile"] as JsonObject;
            if (profile?["name"] is null)
                return Error(StatusCodes.Status400BadRequest, "The profile's name is required");
            using var content = new MemoryStream();
            file.CopyTo(content);
            var number = Documents.Count + 1;
            var document = new StoredDocument
            {
                Id = $"{_library}!{number}.1", Number = number, FolderId = folder.Id, FileName = file.FileName,
                Content = content.ToArray(), Profile = (JsonObject)profile.DeepClone(),
            };
            Documents.Add(document);
            return Data(DocumentJson(document));
        }));
    }

    private async Task<IResult> Search(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        Requests.Add("search " + body?.ToJsonString());
        var filters = body?["filters"] as JsonObject ?? [];
        var limit = body?["limit"]?.GetValue<int>() ?? int.MaxValue;
        // Flags (exclude_emails, include_subtree ...) are search options, not profile filters: stored documents are no
        // e-mails and have no subtree.
        var profile_filters = filters.Where(filter => filter.Value?.GetValueKind() is System.Text.Json.JsonValueKind.String or System.Text.Json.JsonValueKind.Number).ToList();
        var found = Documents.Where(document => profile_filters.All(filter => Matches(document, filter.Key, filter.Value?.ToString()))).Take(limit);
        return Data(new JsonArray(found.Select(d => (JsonNode)DocumentJson(d)).ToArray()));
    }

    private static bool Matches(StoredDocument document, string field, string? pattern)
    {
        if (string.IsNullOrEmpty(pattern))
            return true;
        var value = field switch
        {
            "document_number" => document.Number.ToString(),
            "container_id" => document.FolderId,
            _ => document.Profile[field]?.ToString(),
        };
        return value is not null && Regex.IsMatch(value, "^" + string.Join(".*", pattern.Split('*').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase);
    }

    private JsonObject FolderJson(Folder folder) => new()
    {
        ["id"] = folder.Id, ["name"] = folder.Name, ["wstype"] = "folder", ["folder_type"] = "regular", ["database"] = _library,
        ["default_security"] = "private", ["owner"] = folder.Owner, ["has_subfolders"] = false,
    };

    private JsonObject DocumentJson(StoredDocument document)
    {
        var json = (JsonObject)document.Profile.DeepClone();
        json["id"] = document.Id;
        json["document_number"] = document.Number;
        json["version"] = 1;
        json["wstype"] = "document";
        json["database"] = _library;
        json["extension"] = Path.GetExtension(document.FileName).TrimStart('.');
        json["size"] = document.Content.Length;
        return json;
    }

    private static IResult Data(JsonNode data) => Json(new JsonObject { ["data"] = data });

    private static IResult Json(JsonObject json) => Results.Text(json.ToJsonString(), "application/json");

    private static IResult Error(int status, string message) =>
        Results.Text(new JsonObject { ["error"] = new JsonObject { ["code"] = status.ToString(), ["message"] = message } }.ToJsonString(), "application/json", statusCode: status);

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
