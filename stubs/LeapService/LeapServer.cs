// Stand-in for the LEAP Legal Software API, which cannot be reached from here. It serves the calls 146's connector
// makes when it uploads a document and searches matters (through 143's LeapClient), on 127.0.0.1, over the matters
// its owner added (Add) and the documents and folders it is sent: POST documents stores the multipart upload (its
// "document" part, the document's JSON, and its "file" part) for a matter it holds and answers the new document's id
// ("documentId"); GET matters/{id}/folders answers the matter's folder tree (each folder with its documents' ids and
// its child folders); POST matters/{id}/folders adds the folders sent (under their parentId, or at the top level) and
// answers them; POST matters/{id}/folders/{folderId}/documents files the documents named in "docs" into that folder;
// POST matters/search answers the matters whose fields match every search term (termName, the matter's field;
// termOption "ExactMatch" compares whole values, "AllowWildcard" looks for the value inside, case ignored; any other
// option gets 400); POST cards/search answers the cards whose fields hold every search term's value (TermName, the
// card's field; TermValue, case ignored). A request without the API key in x-api-key and the access token as its bearer gets 401; an
// unknown matter or folder gets 404.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.LeapService;

public sealed class LeapServer : IAsyncDisposable
{
    public record Matter(Guid MatterId, Guid FirmId, string FileNumber, string FirstDescription, string CustomDescription, string MatterType, string MatterStatus, string State)
    {
        /// <summary>The matter's fields under the API's names (those of the search terms and the search items).</summary>
        public Dictionary<string, string> Fields => new(StringComparer.OrdinalIgnoreCase)
        {
            ["matterId"] = MatterId.ToString(), ["firmid"] = FirmId.ToString(), ["filenumber"] = FileNumber, ["firstdesc"] = FirstDescription,
            ["firstdesclong"] = FirstDescription, ["customdesc"] = CustomDescription, ["mattertype"] = MatterType, ["matterstatus"] = MatterStatus, ["state"] = State,
        };
    }

    public record Card(Guid CardId, string Fullname, string Emailaddress)
    {
        /// <summary>The card's fields under the API's names (those of the search terms and the search items).</summary>
        public Dictionary<string, string> Fields => new(StringComparer.OrdinalIgnoreCase)
        {
            ["cardid"] = CardId.ToString(), ["fullname"] = Fullname, ["emailaddress"] = Emailaddress,
        };
    }

    public record StoredDocument(Guid DocumentId, string FileName, byte[] Content, JsonObject Document);

    public sealed class Folder
    {
        public required string FolderId { get; init; }
        public required string FolderName { get; init; }
        public string? ParentId { get; init; }
        public List<string> Documents { get; } = new();
        public List<Folder> Folders { get; } = new();

        public IEnumerable<Folder> Flatten() => Folders.SelectMany(folder => folder.Flatten()).Prepend(this);

        public JsonObject ToJson() => new()
        {
            ["folderId"] = FolderId, ["folderName"] = FolderName, ["parentId"] = ParentId,
            ["documents"] = new JsonArray(Documents.Select(id => (JsonNode)id).ToArray()),
            ["folders"] = new JsonArray(Folders.Select(folder => (JsonNode)folder.ToJson()).ToArray()),
        };
    }

    private readonly object _lock = new();
    private readonly List<Matter> _matters = new();
    private readonly List<Card> _cards = new();
    private readonly Dictionary<Guid, List<Folder>> _folders = new();
    private readonly List<StoredDocument> _documents = new();
    private readonly string _apiKey;
    private readonly string _accessToken;
    private readonly WebApplication _app;

    public string BaseUrl { get; private set; } = string.Empty;

    public IReadOnlyList<StoredDocument> Documents => _documents;

    /// <summary>A matter's top-level folders.</summary>
    public IReadOnlyList<Folder> FoldersOf(Guid matter_id)
    {
        lock (_lock) return _folders.TryGetValue(matter_id, out var folders) ? folders : [];
    }

    public List<string> Requests { get; } = new();

    private LeapServer(string api_key, string access_token)
    {
        _apiKey = api_key;
        _accessToken = access_token;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        // Typed as Funcs so the answer is written (a plain HttpContext -> Task lambda would bind as a RequestDelegate).
        _app.MapPost("/documents", (Func<HttpContext, Task<IResult>>)(c => Answer(c, async () =>
        {
            var form = await c.Request.ReadFormAsync();
            var file = form.Files["file"];
            if (file == null || JsonNode.Parse(form["document"].ToString()) is not JsonObject document)
                return Error("A document needs its model and its file", StatusCodes.Status400BadRequest);
            if (!Guid.TryParse((string?)document["matterId"], out var matter_id) || FindMatter(matter_id) == null)
                return Error($"Matter '{document["matterId"]}' was not found", StatusCodes.Status404NotFound);

            using var content = new MemoryStream();
            await file.CopyToAsync(content);
            var stored = new StoredDocument(Guid.NewGuid(), file.FileName, content.ToArray(), document);
            lock (_lock) _documents.Add(stored);
            return Json(new JsonObject { ["documentId"] = stored.DocumentId.ToString() });
        })));
        _app.MapGet("/matters/{matterId:guid}/folders", (Func<HttpContext, Guid, Task<IResult>>)((c, matterId) => Answer(c, () =>
        {
            if (FindMatter(matterId) == null)
                return Task.FromResult(Error($"Matter '{matterId}' was not found", StatusCodes.Status404NotFound));
            lock (_lock)
                return Task.FromResult(Json(new JsonArray(FoldersOf(matterId).Select(folder => (JsonNode)folder.ToJson()).ToArray())));
        })));
        _app.MapPost("/matters/{matterId:guid}/folders", (Func<HttpContext, Guid, Task<IResult>>)((c, matterId) => Answer(c, async () =>
        {
            if (FindMatter(matterId) == null)
                return Error($"Matter '{matterId}' was not found", StatusCodes.Status404NotFound);
            if (await JsonNode.ParseAsync(c.Request.Body) is not JsonArray sent)
                return Error("The folders are a list", StatusCodes.Status400BadRequest);

            var added = new JsonArray();
            lock (_lock)
            {
                if (!_folders.TryGetValue(matterId, out var top))
                    _folders[matterId] = top = new List<Folder>();
                foreach (var item in sent.OfType<JsonObject>())
                {
                    var folder = new Folder { FolderId = (string?)item["folderId"] ?? Guid.NewGuid().ToString(), FolderName = (string?)item["folderName"] ?? string.Empty, ParentId = (string?)item["parentId"] };
                    var siblings = folder.ParentId == null ? top : top.SelectMany(f => f.Flatten()).FirstOrDefault(f => f.FolderId == folder.ParentId)?.Folders;
                    if (siblings == null)
                        return Error($"Folder '{folder.ParentId}' was not found", StatusCodes.Status404NotFound);
                    siblings.Add(folder);
                    added.Add(folder.ToJson());
                }
            }
            return Json(added);
        })));
        _app.MapPost("/matters/{matterId:guid}/folders/{folderId}/documents", (Func<HttpContext, Guid, string, Task<IResult>>)((c, matterId, folderId) => Answer(c, async () =>
        {
            var request = await JsonNode.ParseAsync(c.Request.Body) as JsonObject;
            lock (_lock)
            {
                var folder = FoldersOf(matterId).SelectMany(f => f.Flatten()).FirstOrDefault(f => f.FolderId == folderId);
                if (folder == null)
                    return Error($"Folder '{folderId}' was not found in matter '{matterId}'", StatusCodes.Status404NotFound);
                var docs = (request?["docs"] as JsonArray)?.Select(doc => (string?)doc).ToList() ?? [];
                if (docs.Any(doc => !_documents.Any(d => d.DocumentId.ToString() == doc)))
                    return Error("A document to file was not found", StatusCodes.Status404NotFound);
                folder.Documents.AddRange(docs!);
            }
            return Json(new JsonObject { ["Code"] = 0, ["Message"] = "Documents added" });
        })));
        _app.MapPost("/matters/search", (Func<HttpContext, Task<IResult>>)(c => Answer(c, async () =>
        {
            var terms = ((await JsonNode.ParseAsync(c.Request.Body))?["SearchTerms"] as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
            if (terms.Any(term => (string?)term["termOption"] is not ("AllowWildcard" or "ExactMatch")))
                return Error("A search term's option is AllowWildcard or ExactMatch", StatusCodes.Status400BadRequest);
            List<Matter> found;
            lock (_lock)
                found = _matters.Where(matter => terms.All(term => Matches(matter, term))).ToList();

            return Json(new JsonArray(found.Select(matter =>
            {
                var item = new JsonObject();
                foreach (var (name, value) in matter.Fields)
                    item[name] = value;
                return (JsonNode)item;
            }).ToArray()));
        })));
        _app.MapPost("/cards/search", (Func<HttpContext, Task<IResult>>)(c => Answer(c, async () =>
        {
            var terms = ((await JsonNode.ParseAsync(c.Request.Body))?["SearchTerms"] as JsonArray)?.OfType<JsonObject>().ToList() ?? [];
            List<Card> found;
            lock (_lock)
                found = _cards.Where(card => terms.All(term => Holds(card, term))).ToList();

            return Json(new JsonArray(found.Select(card => (JsonNode)new JsonObject(card.Fields.Select(field => KeyValuePair.Create(field.Key, (JsonNode?)field.Value)))).ToArray()));
        })));
    }

    private static bool Holds(Card card, JsonObject term)
        => card.Fields.TryGetValue((string?)term["TermName"] ?? string.Empty, out var field) &&
           field.Contains((string?)term["TermValue"] ?? string.Empty, StringComparison.OrdinalIgnoreCase);

    private static bool Matches(Matter matter, JsonObject term)
    {
        var value = (string?)term["termValue"] ?? string.Empty;
        if (!matter.Fields.TryGetValue((string?)term["termName"] ?? string.Empty, out var field))
            return false;
        return (string?)term["termOption"] == "ExactMatch"
            ? string.Equals(field, value, StringComparison.OrdinalIgnoreCase)
            : field.Contains(value, StringComparison.OrdinalIgnoreCase);
    }

    private Matter? FindMatter(Guid matter_id)
    {
        lock (_lock) return _matters.FirstOrDefault(matter => matter.MatterId == matter_id);
    }

    private static IResult Json(JsonNode body, int status_code = StatusCodes.Status200OK) => Results.Text(body.ToJsonString(), "application/json", statusCode: status_code);

    private static IResult Error(string message, int status_code) => Json(new JsonObject { ["code"] = status_code, ["message"] = message }, status_code);

    public void Add(Matter matter)
    {
        lock (_lock) _matters.Add(matter);
    }

    public void Add(Card card)
    {
        lock (_lock) _cards.Add(card);
    }

    private async Task<IResult> Answer(HttpContext context, Func<Task<IResult>> result)
    {
        lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path + context.Request.QueryString);
        var headers = context.Request.Headers;
        if (headers["x-api-key"] != _apiKey || headers.Authorization != "Bearer " + _accessToken)
            return Error("The API key or the access token is not valid", StatusCodes.Status401Unauthorized);

        return await result();
    }

    public static async Task<LeapServer> StartAsync(string api_key, string access_token)
    {
        var server = new LeapServer(api_key, access_token);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
