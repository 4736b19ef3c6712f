// Stand-in for a QuabeVex Content Manager Service API server, which cannot be reached from here. It serves, on
// 127.0.0.1, the calls 221's connector makes to store a document as a record and find it again (every call needs the
// basic sign-in the server was started with; any other gets 401 with a ResponseStatus body):
// - GET Version; GET RecordType/{uri or name}; GET FieldDefinition?q=forRecords={uri or name} (the user fields of the
//   record types, each with its search clause name and format);
// - POST UploadFile (multipart: the file, under any field name; answered with the FilePath it is kept under);
// - POST Record (a new record as JSON: Title, RecordType, Container, Fields by search clause name, FilePath of an
//   uploaded file; stored under a new Uri and record number, answered as the created record);
// - GET Record?q= (a search: terms "name:value" or "name=value" joined by " and " or " & ", "*" a wildcard; names are
//   uri, number, title/typedTitle, recordType/type, container and the user fields' search clause names); GET
//   Record/{uri}; GET Record/{uri}/File/Document (the stored file).
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ContentManagerService;

public sealed class ContentManagerServer : IAsyncDisposable
{
    /// <summary>A record type and its user fields (name, search clause name, format).</summary>
    public record RecordType(long Uri, string Name, IReadOnlyList<(string Name, string SearchClauseName, string Format)> Fields);

    /// <summary>A stored record: its number, title, type, container, user field values (by search clause name) and document.</summary>
    public record StoredRecord(long Uri, string Number, string Title, long RecordTypeUri, long? ContainerUri,
        IReadOnlyDictionary<string, string> Fields, string FileName, byte[] Content, string User);

    private readonly WebApplication _app;
    private readonly string _username;
    private readonly string _password;
    private readonly List<RecordType> _recordTypes = [];
    private readonly List<StoredRecord> _records = [];
    private readonly Dictionary<string, (string FileName, byte[] Content)> _uploads = [];
    private long _nextUri = 1000;

    public string ServiceUrl { get; private set; } = string.Empty;

    public IReadOnlyList<StoredRecord> Records { get { lock (_records) return _records.ToList(); } }

    private ContentManagerServer(string username, string password)
    {
        _username = username;
        _password = password;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (!SignedIn(context.Request))
            {
                await Error(context.Response, 401, "Unauthorized", "The user name or password is incorrect.");
                return;
            }
            await next();
        });
        _app.MapGet("/Version", () => Results.Json(new { SoftwareVersion = "24.4" }));
        _app.MapGet("/RecordType/{id}", (string id) => Results.Json(Page(_recordTypes.Where(type => type.Uri.ToString() == id || type.Name.Equals(id, StringComparison.OrdinalIgnoreCase)).Select(RecordTypeJson))));
        _app.MapGet("/FieldDefinition", (HttpRequest request) => FieldDefinitions(request));
        _app.MapPost("/UploadFile", UploadFile);
        _app.MapPost("/Record", PostRecord);
        _app.MapGet("/Record", (HttpRequest request) => Results.Json(Page(Search(request.Query["q"].ToString()).Select(RecordJson))));
        _app.MapGet("/Record/{uri:long}", (long uri) => Results.Json(Page(Search("uri:" + uri).Select(RecordJson))));
        _app.MapGet("/Record/{uri:long}/File/Document", (long uri) =>
        {
            var record = Records.FirstOrDefault(r => r.Uri == uri);
            return record == null ? Results.NotFound() : Results.File(record.Content, "application/octet-stream", record.FileName);
        });
    }

    public static async Task<ContentManagerServer> StartAsync(string username, string password)
    {
        var server = new ContentManagerServer(username, password);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    /// <summary>Adds a record type with its user fields (name, search clause name, format such as String or Date).</summary>
    public RecordType AddRecordType(string name, params (string Name, string SearchClauseName, string Format)[] fields)
    {
        lock (_records)
        {
            var type = new RecordType(++_nextUri, name, fields);
            _recordTypes.Add(type);
            return type;
        }
    }

    private bool SignedIn(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            return false;
        var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header[6..].Trim())).Split(':', 2);
        return pair.Length == 2 && pair[0] == _username && pair[1] == _password;
    }

    private static Task Error(HttpResponse response, int status, string code, string message)
    {
        response.StatusCode = status;
        return response.WriteAsJsonAsync(new { ResponseStatus = new { ErrorCode = code, Message = message } });
    }

    private static object Page(IEnumerable<object> results)
    {
        var list = results.ToList();
        return new { Results = list, TotalResults = list.Count, Count = list.Count, HasMoreItems = false };
    }

    private static object Text(string value) => new { Value = value };

    private static object RecordTypeJson(RecordType type) => new { Uri = type.Uri, Name = Text(type.Name) };

    private object RecordJson(StoredRecord record) => new
    {
        Uri = record.Uri,
        Number = Text(record.Number),
        Title = Text(record.Title),
        TypedTitle = Text(record.Title),
        IsContainer = new { Value = _records.Any(r => r.ContainerUri == record.Uri) },
        RecordType = RecordTypeJson(_recordTypes.First(type => type.Uri == record.RecordTypeUri)),
    };

    private IResult FieldDefinitions(HttpRequest request)
    {
        var query = request.Query["q"].ToString();
        var type_id = query.StartsWith("forRecords=", StringComparison.OrdinalIgnoreCase) ? query["forRecords=".Length..] : string.Empty;
        var type = _recordTypes.FirstOrDefault(t => t.Uri.ToString() == type_id || t.Name.Equals(type_id, StringComparison.OrdinalIgnoreCase));
        var fields = type?.Fields ?? [];
        return Results.Json(Page(fields.Select((field, index) => (object)new
        {
            Uri = type!.Uri * 100 + index,
            Name = Text(field.Name),
            SearchClauseName = Text(field.SearchClauseName),
            Format = new { Value = field.Format },
            Length = new { Value = 100 },
        })));
    }

    private async Task<IResult> UploadFile(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        var file = form.Files.FirstOrDefault();
        if (file == null)
            return Results.Json(new { ResponseStatus = new { ErrorCode = "NoFile", Message = "No file was uploaded." } }, statusCode: 400);
        using var buffer = new MemoryStream();
        await file.CopyToAsync(buffer);
        var path = $"upload-{Guid.NewGuid():N}{Path.GetExtension(file.FileName)}";
        lock (_records) _uploads[path] = (file.FileName, buffer.ToArray());
        return Results.Json(new { FilePath = path });
    }

    private async Task<IResult> PostRecord(HttpRequest request)
    {
        var body = JsonNode.Parse(await new StreamReader(request.Body).ReadToEndAsync())?.AsObject() ?? [];
        var title = Value(body["Title"]);
        if (string.IsNullOrEmpty(title))
            return Results.Json(new { ResponseStatus = new { ErrorCode = "TitleRequired", Message = "A record needs a title." } }, statusCode: 400);
        lock (_records)
        {
            var type = _recordTypes.FirstOrDefault(t => Reference(body["RecordType"], t.Uri, t.Name)) ?? _recordTypes.FirstOrDefault();
            if (type == null)
                return Results.Json(new { ResponseStatus = new { ErrorCode = "NoRecordType", Message = "No record type." } }, statusCode: 400);
            var container = body["Container"] is JsonObject ? _records.FirstOrDefault(r => Reference(body["Container"], r.Uri, r.Number)) : null;
            var fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var (name, value) in body["Fields"] as JsonObject ?? [])
            {
                if (!type.Fields.Any(field => field.SearchClauseName.Equals(name, StringComparison.OrdinalIgnoreCase)))
                    return Results.Json(new { ResponseStatus = new { ErrorCode = "UnknownField", Message = $"Record type '{type.Name}' has no field '{name}'." } }, statusCode: 400);
                fields[name] = Value(value) ?? string.Empty;
            }
            var file_path = Value(body["FilePath"]);
            (string FileName, byte[] Content) upload = (string.Empty, []);
            if (!string.IsNullOrEmpty(file_path) && !_uploads.Remove(file_path, out upload))
                return Results.Json(new { ResponseStatus = new { ErrorCode = "NoUpload", Message = $"No uploaded file '{file_path}'." } }, statusCode: 400);
            var uri = ++_nextUri;
            var user = Encoding.UTF8.GetString(Convert.FromBase64String(request.Headers.Authorization.ToString()[6..].Trim())).Split(':')[0];
            var record = new StoredRecord(uri, $"REC/{uri}", title, type.Uri, container?.Uri, fields, upload.FileName, upload.Content, user);
            _records.Add(record);
            return Results.Json(Page([RecordJson(record)]));
        }
    }

    /// <summary>The records a text query finds.</summary>
    private List<StoredRecord> Search(string query)
    {
        var terms = Regex.Split(query.Trim(), @"\s+(?:and|&)\s+", RegexOptions.IgnoreCase).Where(term => term.Length > 0).ToList();
        lock (_records)
            return _records.Where(record => terms.All(term => Matches(record, term))).ToList();
    }

    private bool Matches(StoredRecord record, string term)
    {
        var match = Regex.Match(term, @"^(?<name>[A-Za-z]+)\s*[:=]\s*(?<value>.*)$");
        if (!match.Success)
            return false;
        var value = Regex.Unescape(match.Groups["value"].Value.Trim().Trim('"'));
        var name = match.Groups["name"].Value.ToLowerInvariant();
        string?[] candidates = name switch
        {
            "uri" => [record.Uri.ToString()],
            "number" => [record.Number],
            "title" or "typedtitle" => [record.Title],
            "recordtype" or "type" => [record.RecordTypeUri.ToString(), _recordTypes.First(t => t.Uri == record.RecordTypeUri).Name],
            "container" => [record.ContainerUri?.ToString(), _records.FirstOrDefault(r => r.Uri == record.ContainerUri)?.Number],
            _ => [record.Fields.TryGetValue(name, out var field) ? field : null],
        };
        var values = value.Split(',');
        return candidates.Any(candidate => candidate != null && values.Any(v => Like(candidate, v)));
    }

    private static bool Like(string text, string pattern) =>
        Regex.IsMatch(text, "^" + Regex.Escape(pattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);

    private static bool Reference(JsonNode? reference, long uri, string name) =>
        reference is JsonObject obj && ((obj["Uri"] is JsonValue u && u.ToString() == uri.ToString() && uri != 0) || (Value(obj["FindBy"]) is { } find_by && find_by.Equals(name, StringComparison.OrdinalIgnoreCase)));

    /// <summary>A property's value: a plain value, or an object with a Value member.</summary>
    private static string? Value(JsonNode? node) => node switch
    {
        null => null,
        JsonObject obj => Value(obj["Value"]),
        JsonValue value when value.GetValueKind() == JsonValueKind.String => value.GetValue<string>(),
        _ => node.ToJsonString(),
    };
}
