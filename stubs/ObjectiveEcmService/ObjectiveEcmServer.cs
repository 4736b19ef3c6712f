// Stand-in for the Objective ECM server's REST API, which cannot be reached from here. It serves, on 127.0.0.1, the
// calls 156's API client (lib/PriraTor.ObjectiveEcmApi) makes to upload a document with its catalogue fields and find
// it again; every call needs the Basic credentials it was started with (else 401 and a {"message"} body):
// - GET api/users/me; GET api/objects/{id}, api/folders/{id}, api/documents/{id} (a stored document with its fields);
// - GET api/definitions[?page&size] and api/definitions/{id} (the "document" and "folder" types);
// - GET api/catalogues[?page&size] and api/catalogues/{id} (one catalogue, "Records", with its field views);
// - GET api/fields (the searchable field definitions), api/searchoperators (labels per field type);
// - POST api/documents (multipart: "document" JSON with name, parentId, definitionId, catalogues; "content" file):
//   the document is kept with its field values under a new id;
// - POST api/search: the stored documents of the definitions asked for that match the filter (conditions on a
//   catalogue field or the parent, joined by and/or, with the operators "is exactly", "contains", "begins", "ends").
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ObjectiveEcmService;

public sealed class ObjectiveEcmServer : IAsyncDisposable
{
    /// <summary>A stored document: its id, name, parent, type, field values (field id to value) and file.</summary>
    public record StoredDocument(string Id, string Name, string ParentId, string DefinitionId, Dictionary<string, string> Fields,
        string FileName, byte[] Content);

    public const string PARENT_FIELD_ID = "tsysA45";
    public const string FOLDER_ID = "fA17";
    public const string CATALOGUE_NAME = "Records";

    // The catalogue's fields: id, name.
    private static readonly (string Id, string Name)[] FIELDS = [("tA1", "Reference"), ("tA2", "Owner")];
    private static readonly (string Id, string Label)[] OPERATORS = [("op1", "is exactly"), ("op2", "contains"), ("op3", "begins"), ("op4", "ends")];

    private readonly WebApplication _app;
    private readonly string _authorization;
    private readonly string _username;
    private int _nextId = 100;

    public List<StoredDocument> Documents { get; } = new();

    /// <summary>The connector's ServerUrl setting.</summary>
    public string ServerUrl { get; private set; } = string.Empty;

    private ObjectiveEcmServer(string username, string password)
    {
        _username = username;
        _authorization = "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes($"{username}:{password}"));

        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        builder.Logging.ClearProviders();
        _app = builder.Build();

        _app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != _authorization)
            {
                await Reply(context, 401, new JsonObject { ["message"] = "Invalid username or password" });
                return;
            }

            await next();
        });

        _app.MapGet("/api/users/me", context => Reply(context, 200, new JsonObject { ["id"] = "uA1", ["type"] = "user", ["name"] = _username }));
        _app.MapGet("/api/objects/{id}", context => Object(context, (string) context.Request.RouteValues["id"]!));
        _app.MapGet("/api/folders/{id}", context => Object(context, (string) context.Request.RouteValues["id"]!));
        _app.MapGet("/api/documents/{id}", context => Object(context, (string) context.Request.RouteValues["id"]!));
        _app.MapGet("/api/definitions", context => Reply(context, 200, Page(context, [Definition("dotdA9", "document"), Definition("dotdA3", "folder")])));
        _app.MapGet("/api/definitions/{id}", context =>
        {
            var id = (string) context.Request.RouteValues["id"]!;
            return id switch
            {
                "dotdA9" => Reply(context, 200, Definition("dotdA9", "document")),
                "dotdA3" => Reply(context, 200, Definition("dotdA3", "folder")),
                _ => Reply(context, 404, new JsonObject { ["message"] = $"Definition {id} not found" })
            };
        });
        _app.MapGet("/api/catalogues", context => Reply(context, 200, Page(context, [Catalogue()])));
        _app.MapGet("/api/catalogues/{id}", context => (string) context.Request.RouteValues["id"]! == "cA1"
            ? Reply(context, 200, Catalogue())
            : Reply(context, 404, new JsonObject { ["message"] = "Catalogue not found" }));
        _app.MapGet("/api/fields", context => Reply(context, 200, Page(context, FIELDS.Select(f => (JsonNode) Field(f.Id, f.Name)).ToArray())));
        _app.MapGet("/api/searchoperators", context => Reply(context, 200, Page(context, OPERATORS.Select(o => (JsonNode) new JsonObject
        {
            ["id"] = o.Id, ["label"] = o.Label, ["fieldType"] = new JsonObject { ["id"] = "string" }
        }).ToArray())));
        _app.MapPost("/api/documents", CreateDocument);
        _app.MapPost("/api/search", Search);
    }

    public static async Task<ObjectiveEcmServer> StartAsync(string username, string password)
    {
        var server = new ObjectiveEcmServer(username, password);
        await server._app.StartAsync();
        server.ServerUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();

    private static JsonObject Definition(string id, string name) => new() { ["id"] = id, ["type"] = "definition", ["name"] = name, ["internalName"] = name };

    private static JsonObject Field(string id, string name) => new()
    {
        ["id"] = id, ["type"] = "field", ["name"] = name, ["definition"] = new JsonObject { ["id"] = "string" }
    };

    private static JsonObject Catalogue() => new()
    {
        ["id"] = "cA1", ["type"] = "catalogue", ["name"] = CATALOGUE_NAME,
        ["fieldViews"] = new JsonArray(FIELDS.Select(f => (JsonNode) new JsonObject
        {
            ["id"] = "fv" + f.Id, ["type"] = "fieldview", ["name"] = f.Name, ["field"] = Field(f.Id, f.Name)
        }).ToArray())
    };

    /// <summary>A listing page: page and size from the query (page 0 of 50 when not given).</summary>
    private static JsonObject Page(HttpContext context, JsonNode[] items)
    {
        var page = int.TryParse(context.Request.Query["page"], out var p) ? p : 0;
        var size = int.TryParse(context.Request.Query["size"], out var s) && s > 0 ? s : 50;
        return new JsonObject
        {
            ["content"] = new JsonArray(items.Skip(page * size).Take(size).Select(i => i.DeepClone()).ToArray()),
            ["totalElements"] = items.Length
        };
    }

    private JsonObject DocumentJson(StoredDocument document) => new()
    {
        ["id"] = document.Id, ["type"] = "document", ["name"] = document.Name,
        ["parent"] = new JsonObject { ["id"] = document.ParentId, ["type"] = "folder", ["name"] = "Rates" },
        ["definition"] = new JsonObject { ["id"] = document.DefinitionId, ["type"] = "definition" },
        ["extension"] = Path.GetExtension(document.FileName).TrimStart('.'),
        ["fields"] = new JsonArray(new JsonObject
        {
            ["id"] = "cv" + document.Id, ["type"] = "catalogueValue", ["catalogue"] = new JsonObject { ["id"] = "cA1", ["type"] = "catalogue" },
            ["fieldValues"] = new JsonArray(document.Fields.Select(f => (JsonNode) new JsonObject
            {
                ["field"] = new JsonObject { ["id"] = f.Key, ["type"] = "field", ["name"] = FIELDS.FirstOrDefault(x => x.Id == f.Key).Name },
                ["values"] = new JsonArray(new JsonObject { ["value"] = f.Value })
            }).ToArray())
        })
    };

    private Task Object(HttpContext context, string id)
    {
        if (id == FOLDER_ID)
        {
            return Reply(context, 200, new JsonObject { ["id"] = FOLDER_ID, ["type"] = "folder", ["name"] = "Rates" });
        }

        var document = Documents.FirstOrDefault(d => d.Id == id);
        return document == null
            ? Reply(context, 404, new JsonObject { ["message"] = $"Object {id} not found" })
            : Reply(context, 200, DocumentJson(document));
    }

    private async Task CreateDocument(HttpContext context)
    {
        var form = await context.Request.ReadFormAsync();
        var metadata = JsonNode.Parse(form["document"].ToString())!;
        var file = form.Files["content"];

        var parent_id = (string?) metadata["parentId"];
        var definition_id = (string?) metadata["definitionId"];
        if (parent_id != FOLDER_ID || definition_id != "dotdA9")
        {
            await Reply(context, 400, new JsonObject { ["message"] = $"Unknown parent {parent_id} or definition {definition_id}" });
            return;
        }

        var fields = new Dictionary<string, string>();
        foreach (var catalogue in metadata["catalogues"]?.AsArray() ?? [])
        {
            foreach (var field in catalogue!["fields"]?.AsArray() ?? [])
            {
                var field_id = (string) field!["id"]!;
                if (!FIELDS.Any(f => f.Id == field_id) || (string?) catalogue["id"] != "cA1")
                {
                    await Reply(context, 400, new JsonObject { ["message"] = $"Unknown field {field_id}" });
                    return;
                }

                fields[field_id] = string.Join(",", field["values"]!.AsArray().Select(v => (string?) v!["value"]));
            }
        }

        using var content = new MemoryStream();
        if (file != null)
        {
            await file.CopyToAsync(content);
        }

        var document = new StoredDocument("A" + Interlocked.Increment(ref _nextId), (string) metadata["name"]!, parent_id, definition_id, fields,
            file?.FileName ?? string.Empty, content.ToArray());
        lock (Documents)
        {
            Documents.Add(document);
        }

        await Reply(context, 200, DocumentJson(document));
    }

    private async Task Search(HttpContext context)
    {
        var request = JsonNode.Parse(await new StreamReader(context.Request.Body).ReadToEndAsync())!;
        var definitions = request["definitions"]?.AsArray().Select(d => (string?) d!["id"]).ToHashSet() ?? [];
        var start = (int?) request["start"] ?? 0;
        var size = (int?) request["size"] ?? 50;

        List<StoredDocument> matches;
        lock (Documents)
        {
            matches = Documents.Where(d => (definitions.Count == 0 || definitions.Contains(d.DefinitionId)) && Matches(d, request["filter"])).ToList();
        }

        await Reply(context, 200, new JsonObject
        {
            ["hitCount"] = matches.Count,
            ["hits"] = new JsonArray(matches.Skip(start).Take(size).Select(d => (JsonNode) new JsonObject { ["result"] = DocumentJson(d) }).ToArray())
        });
    }

    private static bool Matches(StoredDocument document, JsonNode? filter)
    {
        if (filter == null)
        {
            return true;
        }

        switch ((string?) filter["type"])
        {
            case "group":
                return Matches(document, filter["expression"]);
            case "conjunction":
                var parts = filter["expressions"]!.AsArray().Select(e => Matches(document, e));
                return (string?) filter["conjunction"] == "or" ? parts.Any(x => x) : parts.All(x => x);
            case "condition":
                var field_id = (string) filter["field"]!["id"]!;
                var value = (string?) filter["value"]?["value"] ?? string.Empty;
                var actual = field_id == PARENT_FIELD_ID ? document.ParentId : document.Fields.GetValueOrDefault(field_id);
                if (actual == null)
                {
                    return false;
                }

                // The parent condition's operator is "is/in" (id 1).
                return ((string?) filter["operator"]?["id"]) switch
                {
                    "1" or "op1" => string.Equals(actual, value, StringComparison.OrdinalIgnoreCase),
                    "op2" => actual.Contains(value, StringComparison.OrdinalIgnoreCase),
                    "op3" => actual.StartsWith(value, StringComparison.OrdinalIgnoreCase),
                    "op4" => actual.EndsWith(value, StringComparison.OrdinalIgnoreCase),
                    _ => false
                };
            default:
                return false;
        }
    }

    private static async Task Reply(HttpContext context, int status, JsonNode body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        await context.Response.WriteAsync(body.ToJsonString());
    }
}
