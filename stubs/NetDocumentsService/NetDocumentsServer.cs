// Stand-in for the NetDocuments REST API, which cannot be reached from here. It serves, on 127.0.0.1, the calls the
// NetDocuments connector (102, through its API client 186) makes to file a document in a cabinet or folder with its
// profile and to browse for it again. Every call needs the bearer token the server was started with (else 401 and an
// "error" body); an unknown cabinet or container is a 404.
// - GET v2/user/membership (the repositories and, by repository, the cabinets the server holds);
// - GET v1/cabinet/{id}/info (the cabinet), GET v1/cabinet/{id}/customAttributes (the profile attributes it defines);
// - GET v2/cabinet/{id}/folders (its top-level folders), GET v2/container/{id} (a folder's contents, as a list view;
//   filter "extension eq X" keeps items of that extension), GET v2/container/{id}/info (one folder or document);
// - GET v1/search/{cabinet}?q==11(ext) (the cabinet's items of that extension, as the workspace search answers them);
// - POST v1/document/upload (multipart: "file" and the document's parameters as text parts: Destination (a folder) or
//   Cabinet, Name, Extension, Profile (a JSON list of {Id, Value})): the document is kept with its profile values under a
//   new id and answered as the API's document.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.NetDocumentsService;

public sealed class NetDocumentsServer : IAsyncDisposable
{
    /// <summary>A cabinet, in a repository, with the profile attributes (id to name) its documents carry.</summary>
    public record Cabinet(string Id, string Name, string RepositoryId, IReadOnlyDictionary<string, string> Attributes);

    /// <summary>A folder or document: its container (a cabinet or folder id), name, extension, profile values and content.</summary>
    public record Item(string Id, string CabinetId, string ParentId, string Name, string Ext, IReadOnlyDictionary<string, string> Profile, byte[] Content, string CreatedBy);

    private readonly WebApplication _app;
    private readonly string _token;
    private int _nextId = 4820_0000;

    public List<Cabinet> Cabinets { get; } = new();

    public List<Item> Items { get; } = new();

    public IEnumerable<Item> Documents => Items.Where(item => item.Ext != "ndfld");

    /// <summary>The connector's Service URL.</summary>
    public string ServiceUrl { get; private set; } = string.Empty;

    private NetDocumentsServer(string access_token)
    {
        _token = access_token;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != "Bearer " + _token)
            {
                await Error(401, "Invalid access token").ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapGet("/v1/cabinet/{id}/info", (string id) =>
            FindCabinet(id) is { } c ? Json(new JsonObject { ["id"] = c.Id, ["name"] = c.Name, ["repositoryId"] = c.RepositoryId }) : NotFound(id));
        _app.MapGet("/v1/cabinet/{id}/customAttributes", (string id) =>
            FindCabinet(id) is { } c
                ? Json(new JsonArray(c.Attributes.Select(a => (JsonNode)new JsonObject { ["id"] = a.Key, ["name"] = a.Value, ["type"] = "String" }).ToArray()))
                : NotFound(id));
        _app.MapGet("/v2/cabinet/{id}/folders", (string id) =>
            FindCabinet(id) is { } c ? ListView(Items.Where(i => i.ParentId == c.Id && i.Ext == "ndfld")) : NotFound(id));
        _app.MapGet("/v2/container/{id}/info", (string id) => FindItem(id) is { } i ? Json(ItemJson(i)) : NotFound(id));
        _app.MapGet("/v2/container/{id}", (string id, string? filter) =>
        {
            if (FindItem(id) is not { } folder)
                return NotFound(id);
            var ext = filter is null ? null : Regex.Match(filter, @"^extension eq (\S+)$").Groups[1].Value;
            return ListView(Items.Where(i => i.ParentId == folder.Id && (ext is null || i.Ext == ext)));
        });
        _app.MapGet("/v1/search/{cabinet}", (string cabinet, string? q) =>
        {
            if (FindCabinet(cabinet) is not { } c)
                return NotFound(cabinet);
            var ext = Regex.Match(q ?? "", @"^=11\((\w+)\)$").Groups[1].Value;
            return Json(new JsonObject
            {
                ["workspaces"] = new JsonArray(Items.Where(i => i.CabinetId == c.Id && i.Ext == ext).Select(i => (JsonNode)new JsonObject
                {
                    ["id"] = i.Id, ["envId"] = i.Id, ["name"] = i.Name, ["extension"] = i.Ext, ["size"] = i.Content.Length, ["createdBy"] = i.CreatedBy,
                }).ToArray()),
            });
        });
        _app.MapGet("/v2/user/membership", () => Json(new JsonObject
        {
            ["repositories"] = new JsonArray(Cabinets.GroupBy(c => c.RepositoryId).Select(r => (JsonNode)new JsonObject
            {
                ["id"] = r.Key, ["cabinets"] = new JsonArray(r.Select(CabinetJson).ToArray()),
            }).ToArray()),
            ["cabinets"] = new JsonObject(Cabinets.GroupBy(c => c.RepositoryId)
                .Select(r => KeyValuePair.Create(r.Key, (JsonNode?)new JsonArray(r.Select(CabinetJson).ToArray())))),
        }));
        _app.MapPost("/v1/document/upload", Upload);
    }

    public static async Task<NetDocumentsServer> StartAsync(string access_token)
    {
        var server = new NetDocumentsServer(access_token);
        await server._app.StartAsync();
        server.ServiceUrl = server._app.Urls.First() + "/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    public Cabinet AddCabinet(string id, string name, string repository_id, params (string Id, string Name)[] attributes)
    {
        var cabinet = new Cabinet(id, name, repository_id, attributes.ToDictionary(a => a.Id, a => a.Name));
        Cabinets.Add(cabinet);
        return cabinet;
    }

    /// <summary>Adds a folder under a cabinet or folder; a folder's id has the API's folder form (nnnn-nnnn-nnnn).</summary>
    public Item AddFolder(string parent_id, string name)
    {
        var cabinet_id = FindCabinet(parent_id)?.Id ?? FindItem(parent_id)!.CabinetId;
        var folder = new Item(NewId(), cabinet_id, parent_id, name, "ndfld", new Dictionary<string, string>(), [], "admin");
        Items.Add(folder);
        return folder;
    }

    private async Task<IResult> Upload(HttpRequest request)
    {
        if (!request.HasFormContentType)
            return Error(400, "A multipart body is expected");
        var form = await request.ReadFormAsync();
        var file = form.Files["file"];
        if (file is null)
            return Error(400, "The file part is required");
        string? Value(string name) => form.TryGetValue(name, out var value) ? value.ToString() : null;

        // The document goes into its destination folder, else at the top of its cabinet.
        var parent_id = Value("Destination") ?? Value("Cabinet");
        var cabinet = FindCabinet(parent_id ?? "") ?? (FindItem(parent_id ?? "") is { Ext: "ndfld" } folder ? FindCabinet(folder.CabinetId) : null);
        if (cabinet is null)
            return Error(404, $"No cabinet or folder {parent_id}");

        var profile = new Dictionary<string, string>();
        foreach (var attribute in JsonNode.Parse(Value("Profile") ?? "[]")!.AsArray())
        {
            var id = attribute?["Id"]?.ToString() ?? attribute?["id"]?.ToString();
            if (id is null || !cabinet.Attributes.ContainsKey(id))
                return Error(400, $"The cabinet has no attribute {id}");
            profile[id] = attribute?["Value"]?.ToString() ?? attribute?["value"]?.ToString() ?? "";
        }

        using var content = new MemoryStream();
        await file.CopyToAsync(content);
        var ext = Value("Extension") ?? Path.GetExtension(file.FileName).TrimStart('.');
        var document = new Item(NewId(), cabinet.Id, parent_id!, Value("Name") ?? Path.GetFileNameWithoutExtension(file.FileName), ext, profile, content.ToArray(), "connector");
        Items.Add(document);
        return Json(ItemJson(document));
    }

    private string NewId()
    {
        var n = Interlocked.Increment(ref _nextId).ToString("D12");
        return $"{n[..4]}-{n[4..8]}-{n[8..]}";
    }

    private static JsonNode CabinetJson(Cabinet cabinet) => new JsonObject { ["id"] = cabinet.Id, ["name"] = cabinet.Name };

    private Cabinet? FindCabinet(string id) => Cabinets.FirstOrDefault(c => c.Id == id);

    private Item? FindItem(string id) => Items.FirstOrDefault(i => i.Id == id);

    private JsonObject ItemJson(Item item)
    {
        var cabinet = FindCabinet(item.CabinetId)!;
        var ancestors = new JsonArray();
        for (var parent = FindItem(item.ParentId); parent != null; parent = FindItem(parent.ParentId))
            ancestors.Add(new JsonObject { ["id"] = parent.Id, ["name"] = parent.Name, ["type"] = "Folder" });
        return new JsonObject
        {
            ["id"] = item.Id, ["docId"] = item.Id, ["envId"] = item.Id,
            ["attributes"] = new JsonObject { ["id"] = item.Id, ["name"] = item.Name, ["ext"] = item.Ext, ["size"] = item.Content.Length, ["createdBy"] = item.CreatedBy },
            ["customAttributes"] = new JsonArray(item.Profile.Select(p => (JsonNode)new JsonObject { ["id"] = p.Key, ["value"] = p.Value }).ToArray()),
            ["locations"] = new JsonObject
            {
                ["cabinets"] = new JsonArray(new JsonObject { ["guid"] = cabinet.Id, ["name"] = cabinet.Name }),
                ["repositories"] = new JsonArray(new JsonObject { ["guid"] = cabinet.RepositoryId }),
            },
            ["ancestors"] = ancestors,
        };
    }

    private IResult ListView(IEnumerable<Item> items)
    {
        var results = items.Select(i => (JsonNode)ItemJson(i)).ToArray();
        return Json(new JsonObject { ["totalFound"] = results.Length, ["results"] = new JsonArray(results) });
    }

    private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    private static IResult NotFound(string id) => Error(404, $"No cabinet, folder or document {id}");

    private static IResult Error(int status, string message) =>
        Results.Text(new JsonObject { ["error"] = message }.ToJsonString(), "application/json", statusCode: status);
}
