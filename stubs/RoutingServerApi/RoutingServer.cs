// Stand-in for the routing server's web API (the server of 094/110 with 190's web services, not built yet),
// serving on 127.0.0.1 the part of its contract (163's models) that the web app's PriraTor server
// integration calls: the route list (GET api/routes), a route's import queue (POST api/routes/{uid}/import,
// multipart "file" parts), the document queues (GET api/queues) and a queue's new item (POST
// api/queues/{id}/items, an "item" JSON part and "file" parts, as 130's client sends it). With an API key set,
// a request must carry it in "X-Api-Key" (190's scheme) or gets 401. What it receives is recorded.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using PriraTor.Server.Api.Contracts.Models;
using PriraTor.Server.Api.Contracts.Requests;
using PriraTor.Server.Api.Contracts.Responses;
using ContractsFileInfo = PriraTor.Server.Api.Contracts.Models.FileInfo;

namespace Stubs.RoutingServerApi;

public sealed class RoutingServer : IAsyncDisposable
{
    public record Received(string Target, string Subject, string FileName, byte[] Content);

    private readonly WebApplication _app;
    private readonly List<Route> _routes = new();
    private readonly List<DocumentQueue> _queues = new();

    public string ApiKey { get; }

    public string BaseUrl { get; private set; }

    /// <summary>Every file received, with the route uid or queue id it was sent to.</summary>
    public List<Received> Files { get; } = new();

    private RoutingServer(string apiKey)
    {
        ApiKey = apiKey;
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls("http://127.0.0.1:0");
        _app = builder.Build();
        _app.Use(async (context, next) =>
        {
            if (!string.IsNullOrEmpty(ApiKey) && context.Request.Headers["X-Api-Key"] != ApiKey)
            {
                await json(context, new ApiError("Unauthorized"), StatusCodes.Status401Unauthorized);
                return;
            }
            await next();
        });
        _app.MapGet("/api/routes", (HttpContext c) => json(c, new RouteListResponse(_routes)));
        _app.MapPost("/api/routes/{uid}/import", async (HttpContext c, string uid) =>
        {
            if (_routes.All(r => r.Uid != uid))
            {
                await json(c, new ApiError($"Route {uid} not found"), StatusCodes.Status404NotFound);
                return;
            }
            var files = await receive(c, uid, null);
            await json(c, new AddFilesToImportQueueResponse(files.Select(f => new ContractsFileInfo { Path = f.FileName, Length = f.Content.Length })));
        });
        _app.MapGet("/api/queues", (HttpContext c) => json(c, new ApiCollectionResponse<DocumentQueue>(_queues)));
        _app.MapPost("/api/queues/{id:guid}/items", async (HttpContext c, Guid id) =>
        {
            if (_queues.All(q => q.Id != id))
            {
                await json(c, new ApiError($"Queue {id} not found"), StatusCodes.Status404NotFound);
                return;
            }
            var form = await c.Request.ReadFormAsync();
            var item = JsonConvert.DeserializeObject<CreateDocumentQueueItemRequest>(form["item"].ToString());
            var files = await receive(c, id.ToString(), item?.Subject);
            var itemId = Guid.NewGuid();
            await json(c, new DocumentQueueItem
            {
                Id = itemId, QueueId = id, CreatedTime = DateTimeOffset.UtcNow, ModifiedTime = DateTimeOffset.UtcNow,
                Subject = item?.Subject, ItemCount = files.Count,
                Files = files.Select(f => new DocumentQueueItemFile
                {
                    Id = Guid.NewGuid(), QueueItemId = itemId, CreatedTime = DateTimeOffset.UtcNow, ModifiedTime = DateTimeOffset.UtcNow,
                    Name = f.FileName, Size = f.Content.Length
                }).ToList()
            });
        });
    }

    private async Task<List<Received>> receive(HttpContext context, string target, string subject)
    {
        var form = await context.Request.ReadFormAsync();
        var received = new List<Received>();
        foreach (var file in form.Files.Where(f => f.Name == "file"))
        {
            using var buffer = new MemoryStream();
            await file.CopyToAsync(buffer);
            received.Add(new Received(target, subject, file.FileName, buffer.ToArray()));
        }
        lock (Files) Files.AddRange(received);
        return received;
    }

    private static Task json(HttpContext context, object body, int status = StatusCodes.Status200OK)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        return context.Response.WriteAsync(JsonConvert.SerializeObject(body));
    }

    public Route AddRoute(string name)
    {
        var route = new Route { Uid = Guid.NewGuid().ToString(), Name = name, Enabled = true };
        _routes.Add(route);
        return route;
    }

    public DocumentQueue AddQueue(string name)
    {
        var queue = new DocumentQueue { Id = Guid.NewGuid(), Name = name, CreatedTime = DateTimeOffset.UtcNow, ModifiedTime = DateTimeOffset.UtcNow, ItemCount = 0 };
        _queues.Add(queue);
        return queue;
    }

    public static async Task<RoutingServer> StartAsync(string apiKey)
    {
        var server = new RoutingServer(apiKey);
        await server._app.StartAsync();
        server.BaseUrl = server._app.Urls.First().TrimEnd('/');
        return server;
    }

    public async ValueTask DisposeAsync() => await _app.DisposeAsync();
}
