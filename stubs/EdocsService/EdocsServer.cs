// Stand-in for an eDOCS DM REST API server, which cannot be reached from here. It serves, on 127.0.0.1 under
// /edocsapi/v1.0/ (the connector's Service URL is the server root), the calls of 235's EdocsClient that the eDocs REST
// connector (178) makes:
// - POST connect ({library, userid, password}): a session token in the X-DM-DST header, or 401 (an error body) for
//   other credentials and 404 for another library; every other call needs the token (401 without);
// - GET libraries; GET forms/{form}/columns: the profile columns of a form a test added;
// - POST documents (multipart: "data" = the profile JSON, "file"): the file and its profile are kept under a new
//   document number (400 for a column the form does not hold); the answer lists the new document with its VERSION_ID;
// - POST searches/evaluation ({form_name, criteria}): the stored documents whose profile values match every criterion
//   ("*" wildcards, case-insensitive; ITEM_TYPE=D means documents), sorted by the "ascending" column;
// - GET folders/{id}: the documents filed in that folder; GET documents/{id}/profile, documents/{id}/versions and
//   documents/{id}/versions/{version} (the content).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.EdocsService;

public sealed class EdocsServer : IAsyncDisposable
{
    private const string ROOT = "/edocsapi/v1.0/";

    /// <summary>A stored document: its profile values by column name, its folder and its file.</summary>
    public sealed class StoredDocument
    {
        public required string Number { get; init; }
        public required string FormName { get; init; }
        public required string FolderId { get; init; }
        public required string FileName { get; init; }
        public required byte[] Content { get; init; }
        public required Dictionary<string, string> Profile { get; init; }
    }

    private readonly WebApplication _app;
    private readonly string _library;
    private readonly string _userId;
    private readonly string _password;
    private readonly HashSet<string> _sessions = [];
    private int _nextNumber = 1000;

    /// <summary>The profile forms: the columns each holds, with their types (String, Integer, Date, ...).</summary>
    public Dictionary<string, Dictionary<string, string>> Forms { get; } = new(StringComparer.OrdinalIgnoreCase);

    public List<StoredDocument> Documents { get; } = [];

    /// <summary>The server root, which the connector's Service URL names.</summary>
    public string ServiceUrl { get; private set; } = string.Empty;

    private EdocsServer(string library, string user_id, string password)
    {
        (_library, _userId, _password) = (library, user_id, password);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            var path = context.Request.Path.Value ?? "";
            if (!path.Equals(ROOT + "connect", StringComparison.OrdinalIgnoreCase)
                && !_sessions.Contains(context.Request.Headers["X-DM-DST"].ToString()))
            {
                await Error(StatusCodes.Status401Unauthorized, "Not signed in").ExecuteAsync(context);
                return;
            }
            if (context.Request.Query.TryGetValue("library", out var library) && !string.Equals(library, _library, StringComparison.OrdinalIgnoreCase)
                && !path.Equals(ROOT + "connect", StringComparison.OrdinalIgnoreCase))
            {
                await Error(StatusCodes.Status404NotFound, $"Library '{library}' does not exist").ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapPost(ROOT + "connect", Connect);
        _app.MapGet(ROOT + "libraries", () => Json(List([new JsonObject { ["id"] = _library, ["type"] = "libraries" }])));
        _app.MapGet(ROOT + "forms/{form}/columns", (string form) => Forms.TryGetValue(form, out var columns)
            ? Json(new JsonObject(columns.Select(column => KeyValuePair.Create(column.Key, (JsonNode?)new JsonObject { ["type"] = column.Value }))))
            : Error(StatusCodes.Status404NotFound, $"Form '{form}' does not exist"));
        _app.MapPost(ROOT + "documents", Store);
        _app.MapPost(ROOT + "searches/evaluation", Search);
        _app.MapGet(ROOT + "folders/{id}", (string id) => Json(List(Documents.Where(d => d.FolderId == id).Select(ItemJson))));
        _app.MapGet(ROOT + "documents/{id}/profile", (string id) => WithDocument(id, document => Json(ItemJson(document))));
        _app.MapGet(ROOT + "documents/{id}/versions", (string id) => WithDocument(id, document =>
            Json(List([new JsonObject { ["id"] = document.Number, ["VERSION"] = 1, ["VERSION_ID"] = document.Number + "1", ["VERSION_LABEL"] = "1" }]))));
        _app.MapGet(ROOT + "documents/{id}/versions/{version}", (string id, string version) => WithDocument(id, document =>
            version == document.Number + "1" ? Results.File(document.Content, "application/octet-stream", document.FileName) : Error(StatusCodes.Status404NotFound, "No such version")));
    }

    public static async Task<EdocsServer> StartAsync(string library, string user_id, string password)
    {
        var server = new EdocsServer(library, user_id, password);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/";
        return server;
    }

    /// <summary>Adds a profile form with these columns (name, type).</summary>
    public void AddForm(string name, params (string Name, string Type)[] columns) =>
        Forms[name] = columns.ToDictionary(column => column.Name, column => column.Type, StringComparer.OrdinalIgnoreCase);

    private async Task<IResult> Connect(HttpRequest request, HttpResponse response)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        var library = body?["library"]?.GetValue<string>() ?? request.Query["library"].ToString();
        if (!string.Equals(library, _library, StringComparison.OrdinalIgnoreCase))
        {
            return Error(StatusCodes.Status404NotFound, $"Library '{library}' does not exist");
        }
        if (!string.Equals(body?["userid"]?.GetValue<string>(), _userId, StringComparison.OrdinalIgnoreCase) || body?["password"]?.GetValue<string>() != _password)
        {
            return Error(StatusCodes.Status401Unauthorized, "Invalid user name or password");
        }
        var token = Guid.NewGuid().ToString("N");
        _sessions.Add(token);
        response.Headers["X-DM-DST"] = token;
        return Json(new JsonObject { ["library"] = _library, ["userid"] = _userId });
    }

    private async Task<IResult> Store(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        var file = form.Files["file"];
        var data = JsonNode.Parse(form["data"].ToString())?.AsObject();
        if (file is null || data is null)
        {
            return Error(StatusCodes.Status400BadRequest, "A file and its profile are required");
        }
        var settings = data["_restapi"]?.AsObject();
        var form_name = settings?["form_name"]?.GetValue<string>() ?? "DEFAULT";
        if (!Forms.TryGetValue(form_name, out var columns))
        {
            return Error(StatusCodes.Status400BadRequest, $"Form '{form_name}' does not exist");
        }
        var profile = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var (name, value) in data)
        {
            if (name == "_restapi" || value is null)
            {
                continue;
            }
            if (!columns.ContainsKey(name) && name != "DEFAULT_RIGHTS")
            {
                return Error(StatusCodes.Status400BadRequest, $"Column '{name}' is not on form '{form_name}'");
            }
            profile[name] = value.ToString();
        }
        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        var document = new StoredDocument
        {
            Number = (++_nextNumber).ToString(),
            FormName = form_name,
            FolderId = settings?["ref"]?["id"]?.GetValue<string>() ?? "public",
            FileName = file.FileName,
            Content = content.ToArray(),
            Profile = profile,
        };
        Documents.Add(document);
        var item = ItemJson(document);
        item["VERSION_ID"] = document.Number + "1";
        return Json(List([item]));
    }

    private async Task<IResult> Search(HttpRequest request)
    {
        var body = (await JsonNode.ParseAsync(request.Body))?.AsObject();
        var criteria = body?["criteria"]?.AsObject() ?? [];
        var hits = Documents.Where(document => criteria.All(criterion =>
        {
            var pattern = criterion.Value?.GetValue<string>() ?? "";
            if (criterion.Key == "ITEM_TYPE")
            {
                return pattern == "D";
            }
            var value = criterion.Key == "DOCNUM" ? document.Number : document.Profile.GetValueOrDefault(criterion.Key, "");
            return Regex.IsMatch(value, "^" + string.Join(".*", pattern.Split('*').Select(Regex.Escape)) + "$", RegexOptions.IgnoreCase);
        }));
        var ascending = request.Query["ascending"].ToString();
        if (ascending.Length > 0)
        {
            hits = hits.OrderBy(document => document.Profile.GetValueOrDefault(ascending, ""), StringComparer.OrdinalIgnoreCase);
        }
        return Json(List(hits.Select(ItemJson)));
    }

    private IResult WithDocument(string number, Func<StoredDocument, IResult> answer)
    {
        var document = Documents.FirstOrDefault(d => d.Number == number);
        return document is null ? Error(StatusCodes.Status404NotFound, $"Document {number} does not exist") : answer(document);
    }

    private static JsonObject ItemJson(StoredDocument document)
    {
        var item = new JsonObject { ["id"] = document.Number, ["type"] = "documents" };
        foreach (var (name, value) in document.Profile)
        {
            item[name] = value;
        }
        return item;
    }

    private static JsonObject List(IEnumerable<JsonObject> items)
    {
        var list = new JsonArray(items.Select(item => (JsonNode)item).ToArray());
        return new JsonObject { ["data"] = list, ["set"] = new JsonObject { ["start"] = 0, ["max"] = list.Count, ["total"] = list.Count } };
    }

    private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    private static IResult Error(int status, string message) =>
        Results.Text(new JsonObject { ["error"] = new JsonObject { ["code"] = status, ["message"] = message } }.ToJsonString(), "application/json", statusCode: status);

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
