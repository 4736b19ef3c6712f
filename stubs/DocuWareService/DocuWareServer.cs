// Stand-in for a DocuWare Platform service, which cannot be reached from here. It serves, on 127.0.0.1 under
// /DocuWare/Platform/ (the Service URL), the JSON calls of stubs/DocuWare.Platform.ServerClient (the stand-in client
// 148's connector uses):
// - POST Account/Logon ({UserName, Password, Organization}, or {Windows: true}): a session token, or 401 for other
//   credentials or organisation (Windows sign-in is not served: 401); every other call needs the token (401 without);
// - GET FileCabinets, FileCabinets/{id}, FileCabinets/{id}/Dialogs/{id}: the cabinets a test added, with their fields
//   and their one store dialog;
// - POST FileCabinets/{id}/Documents: the file and its index values are kept under a new document id (400 for a field
//   the cabinet does not hold);
// - POST FileCabinets/{id}/Dialogs/{id}/SelectList: the distinct values stored in that field, newest first (Limit > 0
//   keeps that many);
// - GET FileCabinets/{id}/Documents/{id}[/LatestVersion], PUT .../Action, POST .../CheckOut and POST CheckIn: the
//   version calls (a check-in stores the file as the document's next version, with its index values).
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.DocuWareService;

public sealed class DocuWareServer : IAsyncDisposable
{
    private const string ROOT = "/DocuWare/Platform/";

    public record Field(string DBFieldName, string DWFieldType = "Text");

    public record Cabinet(string Id, string Name, string DialogId, string DialogName, IReadOnlyList<Field> Fields);

    /// <summary>A stored document (or version): its index values by field name, its file and version state.</summary>
    public sealed class StoredDocument
    {
        public required int Id { get; init; }
        public required string CabinetId { get; init; }
        public required string FileName { get; init; }
        public required byte[] Content { get; init; }
        public required Dictionary<string, string?> Fields { get; init; }
        public int Major { get; set; } = 1;
        public bool CheckedOut { get; set; }
        public int LatestId { get; set; }
    }

    private readonly WebApplication _app;
    private readonly string _userName;
    private readonly string _password;
    private readonly string _organization;
    private readonly HashSet<string> _sessions = [];
    private int _nextId = 1;

    public List<Cabinet> Cabinets { get; } = [];

    public List<StoredDocument> Documents { get; } = [];

    public string ServiceUrl { get; private set; } = string.Empty;

    private DocuWareServer(string user_name, string password, string organization)
    {
        (_userName, _password, _organization) = (user_name, password, organization);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            var path = context.Request.Path.Value ?? "";
            if (!path.Equals(ROOT + "Account/Logon", StringComparison.OrdinalIgnoreCase)
                && !_sessions.Contains(context.Request.Headers["X-DocuWare-Session"].ToString()))
            {
                await Results.Text("Not signed in", statusCode: StatusCodes.Status401Unauthorized).ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapPost(ROOT + "Account/Logon", Logon);
        _app.MapPost(ROOT + "Account/Logoff", (HttpRequest request) => { _sessions.Remove(request.Headers["X-DocuWare-Session"].ToString()); return Results.Ok(); });
        _app.MapGet(ROOT + "FileCabinets", () => Results.Text(new JsonArray(Cabinets.Select(c => (JsonNode)CabinetJson(c)).ToArray()).ToJsonString(), "application/json"));
        _app.MapGet(ROOT + "FileCabinets/{id}", (string id) => WithCabinet(id, cabinet => Json(CabinetJson(cabinet))));
        _app.MapGet(ROOT + "FileCabinets/{id}/Dialogs/{dialog}", (string id, string dialog) =>
            WithCabinet(id, cabinet => cabinet.DialogId == dialog ? Json(DialogJson(cabinet)) : Results.NotFound()));
        _app.MapPost(ROOT + "FileCabinets/{id}/Dialogs/{dialog}/SelectList", SelectList);
        _app.MapPost(ROOT + "FileCabinets/{id}/Documents", Store);
        _app.MapGet(ROOT + "FileCabinets/{id}/Documents/{document}", (string id, int document) => WithDocument(id, document, d => Json(DocumentJson(d))));
        _app.MapGet(ROOT + "FileCabinets/{id}/Documents/{document}/LatestVersion", (string id, int document) =>
            WithDocument(id, document, d => Json(DocumentJson(Documents.Single(v => v.Id == d.LatestId)))));
        // The request body is never read. Whatever DocumentAction the client names, this stub only
        // clears the checkout flag, whereas the platform carries out the named action.
        _app.MapPut(ROOT + "FileCabinets/{id}/Documents/{document}/Action", (string id, int document) =>
            WithDocument(id, document, d => { d.CheckedOut = false; return Results.Ok(); }));
        _app.MapPost(ROOT + "FileCabinets/{id}/Documents/{document}/CheckOut", (string id, int document) =>
            WithDocument(id, document, d =>
            {
                if (d.CheckedOut)
                {
                    return Results.Text("Document is checked out", statusCode: StatusCodes.Status409Conflict);
                }
                d.CheckedOut = true;
                return Json(new JsonObject { ["EncodedFileName"] = $"{id}.{document}.checkout" });
            }));
        _app.MapPost(ROOT + "CheckIn", CheckIn);
    }

    public static async Task<DocuWareServer> StartAsync(string user_name, string password, string organization)
    {
        var server = new DocuWareServer(user_name, password, organization);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + ROOT;
        return server;
    }

    /// <summary>Adds a file cabinet with these fields and one store dialog showing them.</summary>
    public Cabinet AddCabinet(string name, string dialog_name, params Field[] fields)
    {
        var cabinet = new Cabinet(Guid.NewGuid().ToString(), name, Guid.NewGuid().ToString(), dialog_name, fields);
        Cabinets.Add(cabinet);
        return cabinet;
    }

    private async Task<IResult> Logon(HttpRequest request)
    {
        var body = await JsonNode.ParseAsync(request.Body);
        var organization = body?["Organization"]?.GetValue<string>() ?? "";
        if (body?["Windows"]?.GetValue<bool>() == true
            || body?["UserName"]?.GetValue<string>() != _userName || body?["Password"]?.GetValue<string>() != _password
            || (organization.Length > 0 && organization != _organization))
        {
            return Results.Text("Logon failed: wrong user name, password or organization", statusCode: StatusCodes.Status401Unauthorized);
        }
        var token = Guid.NewGuid().ToString();
        _sessions.Add(token);
        return Json(new JsonObject { ["Token"] = token, ["Organizations"] = new JsonArray(_organization) });
    }

    private async Task<IResult> Store(string id, HttpRequest request)
    {
        var body = (await JsonNode.ParseAsync(request.Body))!;
        return WithCabinet(id, cabinet =>
        {
            var fields = new Dictionary<string, string?>(StringComparer.OrdinalIgnoreCase);
            foreach (var field in body["Fields"]!.AsArray())
            {
                var name = field!["FieldName"]!.GetValue<string>();
                if (!cabinet.Fields.Any(f => f.DBFieldName.Equals(name, StringComparison.OrdinalIgnoreCase)))
                {
                    return Results.Text($"No field {name} in the file cabinet", statusCode: StatusCodes.Status400BadRequest);
                }
                fields[name] = field["Value"] is JsonValue value ? value.ToString() : field["Value"]?.ToJsonString();
            }
            var document = new StoredDocument
            {
                Id = _nextId++, CabinetId = id, FileName = body["FileName"]!.GetValue<string>(),
                Content = Convert.FromBase64String(body["Content"]!.GetValue<string>()), Fields = fields
            };
            document.LatestId = document.Id;
            Documents.Add(document);
            return Json(DocumentJson(document));
        });
    }

    private async Task<IResult> SelectList(string id, string dialog, HttpRequest request)
    {
        var body = (await JsonNode.ParseAsync(request.Body))!;
        var field_name = body["FieldName"]!.GetValue<string>();
        var limit = body["Limit"]?.GetValue<int>() ?? 0;
        return WithCabinet(id, cabinet =>
        {
            if (cabinet.DialogId != dialog || !cabinet.Fields.Any(f => f.DBFieldName.Equals(field_name, StringComparison.OrdinalIgnoreCase)))
            {
                return Results.NotFound();
            }
            var values = Documents.Where(d => d.CabinetId == id).Reverse()
                .Select(d => d.Fields.GetValueOrDefault(field_name)).Where(v => v != null).Distinct();
            if (limit > 0)
            {
                values = values.Take(limit);
            }
            return Json(new JsonObject { ["Value"] = new JsonArray(values.Select(v => (JsonNode?)JsonValue.Create(v)).ToArray()) });
        });
    }

    private async Task<IResult> CheckIn(HttpRequest request)
    {
        var body = (await JsonNode.ParseAsync(request.Body))!;
        var parts = body["EncodedFileName"]!.GetValue<string>().Split('.');
        var original = Documents.SingleOrDefault(d => parts.Length == 3 && d.CabinetId == parts[0] && d.Id.ToString() == parts[1] && d.CheckedOut);
        if (original == null)
        {
            return Results.Text("No such checkout", statusCode: StatusCodes.Status404NotFound);
        }
        var version = new StoredDocument
        {
            Id = _nextId++, CabinetId = original.CabinetId, FileName = original.FileName,
            Content = Convert.FromBase64String(body["Content"]!.GetValue<string>()), Fields = new(original.Fields, StringComparer.OrdinalIgnoreCase),
            Major = body["Major"]?.GetValue<int>() ?? original.Major + 1
        };
        version.LatestId = version.Id;
        Documents.Add(version);
        foreach (var document in Documents.Where(d => d.LatestId == original.LatestId))
        {
            document.LatestId = version.Id;
        }
        original.CheckedOut = false;
        var answer = DocumentJson(version);
        answer["FileCabinetId"] = version.CabinetId;
        return Json(answer);
    }

    private IResult WithCabinet(string id, Func<Cabinet, IResult> action)
    {
        var cabinet = Cabinets.SingleOrDefault(c => c.Id == id);
        return cabinet == null ? Results.Text("No such file cabinet", statusCode: StatusCodes.Status404NotFound) : action(cabinet);
    }

    private IResult WithDocument(string id, int document_id, Func<StoredDocument, IResult> action)
    {
        var document = Documents.SingleOrDefault(d => d.CabinetId == id && d.Id == document_id);
        return document == null ? Results.Text("No such document", statusCode: StatusCodes.Status404NotFound) : action(document);
    }

    private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    /// <summary>
    /// Every field is reported with its database name as display name, length 100, no precision and
    /// public scope, since Field holds only a name and a type. The platform reports each field's
    /// own settings.
    /// </summary>
    private static JsonArray FieldsJson(Cabinet cabinet) => new(cabinet.Fields.Select(f => (JsonNode)new JsonObject
    {
        ["DisplayName"] = f.DBFieldName, ["DBFieldName"] = f.DBFieldName, ["DWFieldType"] = f.DWFieldType, ["Length"] = 100, ["Scope"] = "Public"
    }).ToArray());

    private static JsonObject DialogJson(Cabinet cabinet) => new() { ["Id"] = cabinet.DialogId, ["DisplayName"] = cabinet.DialogName, ["Fields"] = FieldsJson(cabinet) };

    private static JsonObject CabinetJson(Cabinet cabinet) => new()
    {
        ["Id"] = cabinet.Id, ["Name"] = cabinet.Name, ["Fields"] = FieldsJson(cabinet),
        ["Dialogs"] = new JsonArray(new JsonObject { ["Id"] = cabinet.DialogId, ["DisplayName"] = cabinet.DialogName })
    };

    /// <summary>
    /// Every document is reported as application/pdf, whatever file was stored, and without its
    /// index values or minor version. The platform's document answer carries these.
    /// </summary>
    private static JsonObject DocumentJson(StoredDocument document) => new()
    {
        ["Id"] = document.Id, ["ContentType"] = "application/pdf", ["Major"] = document.Major, ["CheckedOut"] = document.CheckedOut
    };

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }
}
