// Stand-in for the routing server's integration-services API (the BRILELIN service of 110, whose web API is not
// shipped), serving on 127.0.0.1 the instance and upload parts of the contract that 005's client calls (the paths are
// the client's): the integration types with their connection settings (GET types, GET types/{id}/settings) and the
// instances configured on it (GET integrations, GET integrations/{id}; 404 for another id), an integration type's
// upload actions (GET integrations/{id}/upload) and their default properties
// (POST integrations/{id}/upload/{action}/properties/default), and upload tasks (POST tasks, POST
// tasks/{id}/files?fileName=, POST tasks/{id}/start, GET tasks/{id}, GET tasks?after=), and a user's sign-in check
// (POST integrations/{id}/auth/check, answered SUCCESS). A started task with a file is handed to the route's import
// queue (status AwaitingImport); one without a file fails. With an API key set, a request must carry it in
// "X-Api-Key" or gets 401. What it receives is recorded.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using PriraTor.IntegrationServices.Client;

namespace Stubs.IntegrationServicesApi;

public sealed class IntegrationServicesServer : IAsyncDisposable
{
    public record IntegrationType(string Id, ActionInfo UploadAction, List<UploadField> Fields, List<Setting>? Settings = null);

    private static readonly JsonSerializerSettings _json = new() { Converters = { new StringEnumConverter() } };
    private readonly WebApplication _app;
    private readonly Dictionary<Guid, UploadTask> _tasks = new();

    public string ApiKey { get; }

    public string BaseUrl { get; private set; } = string.Empty;

    public List<IntegrationType> Types { get; } = new();

    public List<IntegrationDescription> Integrations { get; } = new();

    /// <summary>The sign-in checks received: the integration id of the path and the request.</summary>
    public List<(string Id, CheckUserAuthRequest Request)> AuthChecks { get; } = new();

    /// <summary>The files received, by task id.</summary>
    public Dictionary<Guid, (string Name, byte[] Content)> Files { get; } = new();

    private IntegrationServicesServer(string api_key)
    {
        ApiKey = api_key;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (!string.IsNullOrEmpty(ApiKey) && context.Request.Headers["X-Api-Key"] != ApiKey)
            {
                context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                return;
            }
            await next();
        });
        _app.MapGet("/types", () => Json(Types.Select(t => new IntegrationTypeDescription { Id = t.Id, DisplayName = t.Id, Uploadable = true }).ToList()));
        _app.MapGet("/types/{id}/settings", (string id) => Json(Types.FirstOrDefault(t => t.Id == id)?.Settings ?? []));
        _app.MapGet("/integrations", () => Json(Integrations));
        _app.MapGet("/integrations/{id:guid}", (Guid id) => Integrations.FirstOrDefault(i => i.Id == id) is { } found ? Json(found) : Results.NotFound());
        _app.MapGet("/integrations/{id}/upload", (string id) =>
            Json(Types.Where(t => t.Id == id).Select(t => t.UploadAction).ToList()));
        _app.MapPost("/integrations/{id}/upload/{action}/properties/default", (string id, string action) =>
        {
            var type = Types.FirstOrDefault(t => t.Id == id && t.UploadAction.Id == action);
            return Json(type == null
                ? new GetDefaultUploadPropertiesResponse { StatusCode = StatusCode.NOTFOUND, Errors = [$"Unknown action {id}/{action}"] }
                : new GetDefaultUploadPropertiesResponse { StatusCode = StatusCode.SUCCESS, Errors = [], BuiltinFields = type.Fields, FieldTypes = ["Text"], UploadSettings = [] });
        });
        _app.MapPost("/tasks", async (HttpRequest request) =>
        {
            var task = JsonConvert.DeserializeObject<UploadTask>(await new StreamReader(request.Body).ReadToEndAsync(), _json)!;
            if (Types.All(t => t.Id != task.IntegrationId || t.UploadAction.Id != task.ActionId))
                return Results.NotFound();
            task.Id = Guid.NewGuid();
            task.StatusCode = UploadTaskStatus.Created;
            task.Updated = DateTime.UtcNow;
            lock (_tasks) _tasks[task.Id.Value] = task;
            return Json(task);
        });
        _app.MapPost("/tasks/{id:guid}/files", async (Guid id, string fileName, HttpRequest request) =>
        {
            if (!_tasks.ContainsKey(id))
                return Results.NotFound();
            using var content = new MemoryStream();
            await request.Body.CopyToAsync(content);
            lock (Files) Files[id] = (fileName, content.ToArray());
            return Results.Ok();
        });
        _app.MapPost("/tasks/{id:guid}/start", (Guid id) =>
        {
            if (!_tasks.TryGetValue(id, out var task))
                return Results.NotFound();
            var has_file = Files.TryGetValue(id, out var file) && task.Files?.Any(f => f.Name == file.Name) == true;
            task.StatusCode = has_file ? UploadTaskStatus.AwaitingImport : UploadTaskStatus.Error;
            task.StatusMessage = has_file ? $"{file.Name} added to the import queue" : "The task has no file";
            task.Updated = DateTime.UtcNow;
            return Results.Ok();
        });
        _app.MapGet("/tasks/{id:guid}", (Guid id) => _tasks.TryGetValue(id, out var task) ? Json(task) : Results.NotFound());
        _app.MapGet("/tasks", (DateTime? after) => Json(_tasks.Values.Where(t => after == null || t.Updated >= after).ToList()));
        _app.MapPost("/integrations/{id}/auth/check", async (string id, HttpRequest request) =>
        {
            var check = JsonConvert.DeserializeObject<CheckUserAuthRequest>(await new StreamReader(request.Body).ReadToEndAsync(), _json)!;
            lock (AuthChecks) AuthChecks.Add((id, check));
            return Json(new CheckUserAuthResponse { StatusCode = StatusCode.SUCCESS, Errors = [] });
        });
    }

    private static IResult Json(object value) => Results.Content(JsonConvert.SerializeObject(value, _json), "application/json");

    public static async Task<IntegrationServicesServer> StartAsync(string api_key = "")
    {
        var server = new IntegrationServicesServer(api_key);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First();
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
