// Stand-in for a FentaRen Altus ECM server's REST interface, which cannot be reached from here. It serves, on 127.0.0.1,
// the calls 145's connector makes to sign in, store a document and find it again:
// - POST oauth/token: a form with grant_type, client_id and client_secret; the client the server was started with gets
//   a bearer token, any other gets 401 and an OAuth2 error body;
// - under rest/ (every call needs that bearer token; the EcmUserId header names the user the call runs as):
//   GET hello; GET folders/hierarchy?parentrecid= (the folders under that folder, the top ones without it); GET
//   folders/folderid/{id} (one folder; a folder's id is its record id here);
//   GET folders?searchstring= (folders whose name or number holds the text); POST docs (multipart: "meta", the record as
//   JSON, and "file"; the record is kept with its file under a new id, answered as the "documentId" message);
//   GET docs?folderrecid= (the documents filed in that folder, by its record id or number) and GET docs?searchstring=
//   (documents whose summary, reference or name holds the text); GET docs/{id}; GET docs/{id}/attachments; GET
//   docs/{id}/attachments/{path} (the file); DELETE docs/{id}.
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.FentaRenAltusEcmService;

public sealed class FentaRenAltusEcmServer : IAsyncDisposable
{
    /// <summary>A stored document: its record as the connector sent it (with the server's fields added), its file name and bytes, and the user who stored it.</summary>
    public record StoredDocument(string RecId, JsonObject Record, string FileName, string MimeType, byte[] Content, string User);

    /// <summary>A folder the server holds.</summary>
    public record Folder(string RecId, string FolderNumber, string FolderName, string ParentRecId);

    private readonly WebApplication _app;
    private readonly string _clientId;
    private readonly string _clientSecret;
    private readonly string _token = Guid.NewGuid().ToString("N");
    private int _nextId = 1000;

    public List<StoredDocument> Documents { get; } = new();

    public List<Folder> Folders { get; } = new();

    /// <summary>The connector's Service URL.</summary>
    public string ServiceUrl { get; private set; } = string.Empty;

    private FentaRenAltusEcmServer(string client_id, string client_secret)
    {
        _clientId = client_id;
        _clientSecret = client_secret;

        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.MapPost("/oauth/token", Token);
        _app.Use(async (context, next) =>
        {
            if (context.Request.Path.StartsWithSegments("/rest") && context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
            {
                await Results.Json(new { error = "invalid_token", error_description = "Not authorised" }, statusCode: 401).ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapGet("/rest/hello", () => Results.Text("Hello"));
        _app.MapGet("/rest/folders/hierarchy", (string? parentrecid) =>
            Json(new JsonArray(Folders.Where(f => f.ParentRecId == (parentrecid ?? "")).Select(FolderJson).ToArray())));
        _app.MapGet("/rest/folders", (string? searchstring) =>
            Json(new JsonArray(Folders.Where(f => Holds(f.FolderName, searchstring) || Holds(f.FolderNumber, searchstring)).Select(FolderJson).ToArray())));
        _app.MapGet("/rest/folders/folderid/{id}", (string id) =>
            Folders.FirstOrDefault(f => f.RecId == id) is { } f ? Json(FolderJson(f)) : Error(404, $"No folder {id}"));
        _app.MapPost("/rest/docs", Store);
        _app.MapGet("/rest/docs", (string? folderrecid, string? searchstring) =>
        {
            IEnumerable<StoredDocument> found = Documents;
            if (folderrecid != null)
                found = found.Where(d => InFolder(d, folderrecid));
            if (searchstring != null)
                found = found.Where(d => new[] { "summary", "refNo", "name" }.Any(n => Holds(d.Record[n]?.ToString(), searchstring)));
            return Json(new JsonArray(found.Select(d => (JsonNode)d.Record.DeepClone()).ToArray()));
        });
        _app.MapGet("/rest/docs/{id}", (string id) =>
            Documents.FirstOrDefault(d => d.RecId == id) is { } d ? Json(d.Record.DeepClone()) : NotFound(id));
        _app.MapGet("/rest/docs/{id}/attachments", (string id) =>
            Documents.FirstOrDefault(d => d.RecId == id) is { } d
                ? Json(new JsonArray(new JsonObject { ["recId"] = d.RecId + "-1", ["attType"] = "FILE", ["mimeType"] = d.MimeType, ["name"] = d.FileName, ["serverPath"] = d.RecId + "-1" }))
                : NotFound(id));
        _app.MapGet("/rest/docs/{id}/attachments/{path}", (string id, string path) =>
            Documents.FirstOrDefault(d => d.RecId == id && path == d.RecId + "-1") is { } d ? Results.File(d.Content, d.MimeType, d.FileName) : NotFound(id));
        _app.MapDelete("/rest/docs/{id}", (string id) => Documents.RemoveAll(d => d.RecId == id) > 0 ? Results.Ok() : NotFound(id));
    }

    public static async Task<FentaRenAltusEcmServer> StartAsync(string client_id, string client_secret)
    {
        var server = new FentaRenAltusEcmServer(client_id, client_secret);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    /// <summary>Adds a folder under the given parent (the top when empty) and returns it.</summary>
    public Folder AddFolder(string folder_number, string folder_name, string parent_rec_id = "")
    {
        var folder = new Folder("F" + Interlocked.Increment(ref _nextId), folder_number, folder_name, parent_rec_id);
        Folders.Add(folder);
        return folder;
    }

    private async Task<IResult> Token(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        if (form["client_id"] != _clientId || form["client_secret"] != _clientSecret)
            return Results.Json(new { error = "invalid_client", error_description = "Bad client credentials" }, statusCode: 401);
        return Results.Json(new { access_token = _token, token_type = "bearer", expires_in = 3600 });
    }

    private async Task<IResult> Store(HttpRequest request)
    {
        if (!request.HasFormContentType)
            return Error(400, "A multipart body is expected");
        var form = await request.ReadFormAsync();
        var file = form.Files["file"];
        if (JsonNode.Parse(form["meta"].ToString()) is not JsonObject record || file == null)
            return Error(400, "The meta and file parts are required");

        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        var rec_id = "D" + Interlocked.Increment(ref _nextId);
        record["recId"] = rec_id;
        record["name"] = file.FileName;
        record["mimeType"] = file.ContentType;
        record["createdBy"] = request.Headers["EcmUserId"].ToString();
        Documents.Add(new StoredDocument(rec_id, record, file.FileName, file.ContentType ?? "application/octet-stream", content.ToArray(), request.Headers["EcmUserId"].ToString()));

        return Json(new JsonObject { ["message"] = "Created", ["messages"] = new JsonArray(new JsonObject { ["parameter"] = "documentId", ["message"] = rec_id }) });
    }

    private bool InFolder(StoredDocument document, string folder)
    {
        var numbers = Folders.Where(f => f.RecId == folder || f.FolderNumber == folder).SelectMany(f => new[] { f.RecId, f.FolderNumber }).ToHashSet();
        return document.Record["folders"] is JsonArray folders && folders.Any(f => f?["folder"]?.ToString() is { } value && numbers.Contains(value));
    }

    private static bool Holds(string? value, string? text) =>
        string.IsNullOrEmpty(text) || (value?.Contains(text, StringComparison.OrdinalIgnoreCase) ?? false);

    private static JsonNode FolderJson(Folder folder) => new JsonObject
    {
        ["recId"] = folder.RecId, ["folderId"] = folder.RecId, ["parentRecId"] = folder.ParentRecId, ["folderNo"] = folder.FolderNumber,
        ["folderName"] = folder.FolderName, ["hasChildren"] = "true"
    };

    private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    private static IResult NotFound(string id) => Error(404, $"No document {id}");

    private static IResult Error(int status, string message) =>
        Results.Text(new JsonObject { ["message"] = message }.ToJsonString(), "application/json", statusCode: status);
}
