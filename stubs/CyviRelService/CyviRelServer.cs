// Stand-in for the CyviRel vault web service (its REST interface), which cannot be reached from here. It serves the
// calls 129's connector makes through 220's MfwsClient, on 127.0.0.1, in the client's own data contracts (JSON as
// DataContractJsonSerializer writes them): POST server/authenticationtokens logs a user in (the owner's user name and
// password; else the service's error body), GET server/vaults lists the vault with its vault token, GET
// structure/classes/{id}, structure/properties and structure/objecttypes answer the vault structure its owner gives,
// POST files keeps an uploaded file for the next object, POST objects/{type} creates an object from its property
// values and uploaded files, GET valuelists/{id}/items answers the value list items the owner added. Vault calls
// need the vault token in X-Authentication.
using System.Runtime.Serialization.Json;
using CyviRel.WebApi.Models;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;

namespace Stubs.CyviRelService;

/// <summary>
/// Holds in memory the vault structure and value lists that its owner fills through the public
/// collections, plus the uploads and created objects, and serves them through a slim ASP.NET Core
/// app on a free loopback port; BaseUrl is set only once StartAsync has started the app. Every
/// request is first recorded in Requests. A login gives a server token, which only GET
/// server/vaults accepts, and the vault token that route returns unlocks the other routes. An
/// upload is taken out of the pending uploads when an object creation names it, so each file goes
/// to one object. All bodies are read and written with DataContractJsonSerializer.
/// </summary>
public sealed class CyviRelServer : IAsyncDisposable
{
    public record StoredObject(int Type, int Id, PropertyValue[] Properties, IReadOnlyList<(string Name, byte[] Content)> Files);

    private readonly string _serverToken = Guid.NewGuid().ToString("N");
    private readonly string _vaultToken = Guid.NewGuid().ToString("N");
    private readonly Dictionary<int, byte[]> _uploads = new();
    private readonly List<StoredObject> _objects = new();
    private readonly WebApplication _app;

    public string Username { get; }

    public string Password { get; }

    public string VaultName { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    /// <summary>The vault structure the connector reads: classes (with their properties), property definitions, object types.</summary>
    public Dictionary<int, AssociatedPropertyDef[]> Classes { get; } = new();

    public List<PropertyDef> Properties { get; } = new();

    public List<ObjType> ObjectTypes { get; } = new();

    public Dictionary<int, List<ValueListItem>> ValueLists { get; } = new();

    public IReadOnlyList<StoredObject> Objects => _objects;

    public List<string> Requests { get; } = new();

    private CyviRelServer(string username, string password, string vault_name)
    {
        (Username, Password, VaultName) = (username, password, vault_name);
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            lock (Requests) Requests.Add(context.Request.Method + " " + context.Request.Path + context.Request.QueryString);
            await next();
        });
        _app.MapPost("/REST/server/authenticationtokens", async (HttpContext c) =>
        {
            var login = await Read<Authentication>(c);
            return login.Username == Username && login.Password == Password && !login.WindowsUser
                ? Json(new PrimitiveType<string> { Value = _serverToken })
                : Error(StatusCodes.Status403Forbidden, "Login to the server failed: the user name or password is wrong");
        });
        _app.MapGet("/REST/server/vaults", (HttpContext c) => c.Request.Headers["X-Authentication"] == _serverToken
            ? Json(new[] { new Vault { Name = VaultName, GUID = "{6A1A2F0E-0000-4000-8000-000000000001}", Authentication = _vaultToken } })
            : Error(StatusCodes.Status401Unauthorized, "Not logged in"));
        _app.MapGet("/REST/structure/classes/{id:int}", (HttpContext c, int id) => Vault(c, () => Classes.TryGetValue(id, out var properties)
            ? Json(new ExtendedObjectClass { AssociatedPropertyDefs = properties, Templates = [] })
            : Error(StatusCodes.Status404NotFound, $"Class {id} not found")));
        _app.MapGet("/REST/structure/properties", (HttpContext c) => Vault(c, () => Json(Properties.ToArray())));
        _app.MapGet("/REST/structure/objecttypes", (HttpContext c) => Vault(c, () => Json(ObjectTypes.ToArray())));
        _app.MapPost("/REST/files", async (HttpContext c) =>
        {
            if (c.Request.Headers["X-Authentication"] != _vaultToken) return Error(StatusCodes.Status401Unauthorized, "Not logged in to the vault");
            using var content = new MemoryStream();
            await c.Request.Body.CopyToAsync(content);
            lock (_uploads)
            {
                var id = _uploads.Count + 1;
                _uploads[id] = content.ToArray();
                return Json(new UploadInfo { UploadID = id, Size = content.Length });
            }
        });
        _app.MapPost("/REST/objects/{type:int}", async (HttpContext c, int type) =>
        {
            if (c.Request.Headers["X-Authentication"] != _vaultToken) return Error(StatusCodes.Status401Unauthorized, "Not logged in to the vault");
            var info = await Read<ObjectCreationInfo>(c);
            var class_id = info.PropertyValues?.FirstOrDefault(p => p.PropertyDef == (int)MFBuiltInPropertyDef.MFBuiltInPropertyDefClass)?.TypedValue?.Lookup?.Item;
            if (class_id is null || !Classes.TryGetValue(class_id.Value, out var class_properties))
            {
                return Error(StatusCodes.Status400BadRequest, "The object has no class the vault holds");
            }
            var missing = class_properties.Where(p => p.Required && info.PropertyValues!.All(v => v.PropertyDef != p.PropertyDef)).ToList();
            if (missing.Count > 0)
            {
                return Error(StatusCodes.Status400BadRequest, $"Required property {missing[0].PropertyDef} has no value");
            }
            var files = (info.Files ?? []).Select(f =>
            {
                lock (_uploads) return (Name: $"{f.Title}.{f.Extension}", Content: _uploads.Remove(f.UploadID, out var bytes) ? bytes : throw new BadHttpRequestException($"Upload {f.UploadID} not found"));
            }).ToList();
            lock (_objects)
            {
                var stored = new StoredObject(type, _objects.Count + 1, info.PropertyValues!, files);
                _objects.Add(stored);
                return Json(new ObjectVersion { ObjVer = new ObjVer { Type = type, ID = stored.Id, Version = 1 }, Class = class_id.Value, Title = files.FirstOrDefault().Name ?? string.Empty });
            }
        });
        _app.MapGet("/REST/valuelists/{id:int}/items", (HttpContext c, int id) => Vault(c, () =>
        {
            var size = int.TryParse(c.Request.Query["pagesize"], out var s) ? s : int.MaxValue;
            var items = ValueLists.TryGetValue(id, out var list) ? list : [];
            return Json(new Results<ValueListItem> { Items = items.Take(size).ToArray(), MoreResults = items.Count > size });
        }));
    }

    private IResult Vault(HttpContext context, Func<IResult> result) =>
        context.Request.Headers["X-Authentication"] == _vaultToken ? result() : Error(StatusCodes.Status401Unauthorized, "Not logged in to the vault");

    private static async Task<T> Read<T>(HttpContext context)
    {
        using var content = new MemoryStream();
        await context.Request.Body.CopyToAsync(content);
        content.Position = 0;
        return (T)new DataContractJsonSerializer(typeof(T)).ReadObject(content)!;
    }

    private static IResult Json<T>(T value, int status = StatusCodes.Status200OK)
    {
        using var content = new MemoryStream();
        new DataContractJsonSerializer(typeof(T)).WriteObject(content, value);
        return Results.Text(System.Text.Encoding.UTF8.GetString(content.ToArray()), "application/json", statusCode: status);
    }

    private static IResult Error(int status, string message) =>
        Json(new WebServiceError { Exception = new ExceptionInfo { Message = message } }, status);

    public static async Task<CyviRelServer> StartAsync(string username, string password, string vault_name)
    {
        var server = new CyviRelServer(username, password, vault_name);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/') + "/REST/";
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
