// Stand-in for an AlraVia Content Server REST API, which cannot be reached from here. It serves, on 127.0.0.1 under
// /otcs/cs.exe/api/ (the connector's Server Address), the calls of 213's clients that the Content Server connector (241)
// makes (snake_case JSON):
// - POST v1/auth (form: username, password, domain): a ticket, or 401 with an error for other credentials; every other
//   call needs the ticket in the OTCSTicket header (401 without); GET v1/auth: the signed-in user;
// - GET v2/volumes; GET v2/nodes/{id}: a node's properties (the Enterprise Workspace 2000 and the folders a test adds);
// - GET v2/nodes/{id}/nodes (where_name, page, limit): the children of a node, matched by name;
// - POST v2/nodes (multipart: name, description, parent_id, type, roles, file): a new folder or document under its
//   parent (400 "An item with the name ... already exists." for a taken name); POST v2/nodes/{id}/versions: a new
//   version of a document with the file; PUT v2/nodes/{id}/nicknames; DELETE v2/nodes/{id}; GET v2/nodes/{id}/content.
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.ContentServerService;

/// <summary>
/// Keeps every node in memory in the public Nodes list, seeded with the Enterprise Workspace, and
/// serves it through a slim ASP.NET Core app bound to a free loopback port, so ServerAddress holds
/// the real port only once StartAsync has started the app. A middleware lets only POST v1/auth
/// through without a ticket that SignIn issued. Each node route then finds its id through WithNode,
/// which answers 404 for an unknown id. Nodes made by Create and by AddFolder take their ids from
/// one shared counter, so the first new node gets 3001.
/// </summary>
public sealed class ContentServerServer : IAsyncDisposable
{
    private const string ROOT = "/otcs/cs.exe/api/";
    public const long ENTERPRISE_WORKSPACE = 2000;
    public const long ENTERPRISE_VOLUME = -2000;

    /// <summary>A node: a workspace, folder or document, with its description, nickname, category roles and versions.</summary>
    public sealed class Node
    {
        public required long Id { get; init; }
        public required string Name { get; init; }
        public required int Type { get; init; }
        public required long ParentId { get; init; }
        public string? Description { get; set; }
        public string? Nickname { get; set; }
        public string? Roles { get; set; }
        public List<(string FileName, byte[] Content)> Versions { get; } = [];
    }

    private readonly WebApplication _app;
    private readonly string _userName;
    private readonly string _password;
    private readonly HashSet<string> _tickets = [];
    private long _nextId = 3000;

    public List<Node> Nodes { get; } = [new Node { Id = ENTERPRISE_WORKSPACE, Name = "Enterprise Workspace", Type = 141, ParentId = -1 }];

    /// <summary>The Server Address the connector is given.</summary>
    public string ServerAddress { get; private set; } = string.Empty;

    private ContentServerServer(string user_name, string password)
    {
        (_userName, _password) = (user_name, password);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            var signing_in = context.Request.Method == HttpMethods.Post && context.Request.Path.Value == ROOT + "v1/auth";
            if (!signing_in && !_tickets.Contains(context.Request.Headers["OTCSTicket"].ToString()))
            {
                await Error(StatusCodes.Status401Unauthorized, "Authentication required.").ExecuteAsync(context);
                return;
            }
            await next(context);
        });
        _app.MapPost(ROOT + "v1/auth", SignIn);
        _app.MapGet(ROOT + "v1/auth", () => Json(new JsonObject { ["data"] = new JsonObject { ["id"] = 1000, ["name"] = _userName } }));
        _app.MapGet(ROOT + "v2/volumes", () => Json(new JsonObject { ["results"] = new JsonArray(Result(Nodes[0])) }));
        _app.MapGet(ROOT + "v2/nodes/{id:long}", (long id) => WithNode(id, node => Json(new JsonObject { ["results"] = Result(node) })));
        _app.MapGet(ROOT + "v2/nodes/{id:long}/nodes", Children);
        _app.MapPost(ROOT + "v2/nodes", Create);
        _app.MapPost(ROOT + "v2/nodes/{id:long}/versions", AddVersion);
        _app.MapPut(ROOT + "v2/nodes/{id:long}/nicknames", async (long id, HttpRequest request) =>
        {
            var form = await request.ReadFormAsync();
            return WithNode(id, node => { node.Nickname = form["nickname"].ToString(); return Json(new JsonObject()); });
        });
        _app.MapDelete(ROOT + "v2/nodes/{id:long}", (long id) => WithNode(id, node => { Nodes.Remove(node); return Json(new JsonObject()); }));
        _app.MapGet(ROOT + "v2/nodes/{id:long}/content", (long id) => WithNode(id, node =>
            node.Versions.Count == 0 ? Error(StatusCodes.Status400BadRequest, "The node has no content.") : Results.Bytes(node.Versions[^1].Content, "application/octet-stream")));
    }

    public static async Task<ContentServerServer> StartAsync(string user_name, string password)
    {
        var server = new ContentServerServer(user_name, password);
        await server._app.StartAsync();
        server.ServerAddress = server._app.Urls.First() + ROOT;
        return server;
    }

    /// <summary>Adds a folder under the given node.</summary>
    public Node AddFolder(string name, long parent_id = ENTERPRISE_WORKSPACE)
    {
        var folder = new Node { Id = ++_nextId, Name = name, Type = 0, ParentId = parent_id };
        Nodes.Add(folder);
        return folder;
    }

    private async Task<IResult> SignIn(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        if (form["username"].ToString() != _userName || form["password"].ToString() != _password)
        {
            return Error(StatusCodes.Status401Unauthorized, "Invalid username/password specified.");
        }
        var ticket = Guid.NewGuid().ToString("N");
        _tickets.Add(ticket);
        return Json(new JsonObject { ["ticket"] = ticket });
    }

    private IResult Children(long id, HttpRequest request) => WithNode(id, parent =>
    {
        var name = request.Query["where_name"].ToString();
        var children = Nodes.Where(node => node.ParentId == parent.Id && (name.Length == 0 || node.Name.Equals(name, StringComparison.OrdinalIgnoreCase))).ToList();
        var limit = int.TryParse(request.Query["limit"], out var l) && l > 0 ? l : 25;
        var page = int.TryParse(request.Query["page"], out var p) && p > 0 ? p : 1;
        var pages = Math.Max(1, (children.Count + limit - 1) / limit);
        var results = new JsonArray(children.Skip((page - 1) * limit).Take(limit).Select(node => (JsonNode)Result(node)).ToArray());
        return Json(new JsonObject
        {
            ["results"] = results,
            ["collection"] = new JsonObject { ["paging"] = new JsonObject { ["page"] = page, ["page_total"] = pages, ["limit"] = limit, ["total_count"] = children.Count } },
        });
    });

    private async Task<IResult> Create(HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        if (!long.TryParse(form["parent_id"], out var parent_id) || !int.TryParse(form["type"], out var type))
        {
            return Error(StatusCodes.Status400BadRequest, "A parent_id and type are required.");
        }
        var name = form["name"].ToString();
        return WithNode(parent_id, parent =>
        {
            if (Nodes.Any(node => node.ParentId == parent_id && node.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
            {
                return Error(StatusCodes.Status400BadRequest, $"An item with the name '{name}' already exists.");
            }
            var file = form.Files["file"];
            if (type == 144 && file is null)
            {
                return Error(StatusCodes.Status400BadRequest, "A document needs a file.");
            }
            var node = new Node { Id = ++_nextId, Name = name, Type = type, ParentId = parent_id, Description = NullIfEmpty(form["description"]), Roles = NullIfEmpty(form["roles"]) };
            if (file is not null)
            {
                node.Versions.Add((file.FileName, Read(file)));
            }
            Nodes.Add(node);
            return Json(new JsonObject { ["results"] = Result(node) });
        });
    }

    private async Task<IResult> AddVersion(long id, HttpRequest request)
    {
        var form = await request.ReadFormAsync();
        return WithNode(id, node =>
        {
            var file = form.Files["file"];
            if (node.Type != 144 || file is null)
            {
                return Error(StatusCodes.Status400BadRequest, "A version needs a document and a file.");
            }
            node.Versions.Add((file.FileName, Read(file)));
            node.Description = NullIfEmpty(form["description"]) ?? node.Description;
            return Json(new JsonObject { ["results"] = Result(node) });
        });
    }

    private static byte[] Read(IFormFile file)
    {
        using var content = new MemoryStream();
        file.CopyTo(content);
        return content.ToArray();
    }

    private static string? NullIfEmpty(string? value) => string.IsNullOrEmpty(value) ? null : value;

    private IResult WithNode(long id, Func<Node, IResult> answer)
    {
        var node = Nodes.FirstOrDefault(n => n.Id == id);
        return node is null ? Error(StatusCodes.Status404NotFound, $"Node {id} does not exist.") : answer(node);
    }

    private static JsonObject Result(Node node) => new()
    {
        ["data"] = new JsonObject
        {
            ["properties"] = new JsonObject
            {
                ["id"] = node.Id,
                ["name"] = node.Name,
                ["description"] = node.Description,
                ["type"] = node.Type,
                ["type_name"] = node.Type switch { 141 => "Enterprise Workspace", 0 => "Folder", 144 => "Document", _ => "Item" },
                ["parent_id"] = node.ParentId,
                ["volume_id"] = ENTERPRISE_VOLUME,
                ["container"] = node.Type != 144,
                ["hidden"] = false,
                ["mime_type"] = node.Versions.Count == 0 ? null : "application/pdf",
            },
        },
    };

    private static IResult Json(JsonNode node) => Results.Text(node.ToJsonString(), "application/json");

    private static IResult Error(int status, string message) =>
        Results.Text(new JsonObject { ["error"] = message }.ToJsonString(), "application/json", statusCode: status);

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
