// Written for the build (not shipped; no part declares the routing server's web host): the web API the
// routing service (RouteService) hosts on ServerSettings.BaseAddress when EnableWebService is set. It answers
// from the running route server: identification, status, metrics, routes and the file log settings, as the
// models of the server API contracts (163), takes files into a route's import folder (api/routes/{uid}/import,
// multipart "file" parts, where the route loop reads them), and the document queues of 130's client (api/queues,
// kept by the DocumentQueueStore in ServiceConfiguration.DocumentQueues). Calls need the service API key when one is set. The
// connection-profile/token endpoints are not served (see the build notes).
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.TokenServices.Persistence;
using PriraTor.Routing;
using PriraTor.Server.Api.Contracts.Models;
using PriraTor.Server.Api.Contracts.Requests;
using PriraTor.Server.Api.Contracts.Responses;
using PriraTor.Server.DocumentQueues;
using PriraTor.Server.Events;
using PriraTor.Server.Metrics;
using PriraTor.Core.Server.Web.ConnectionProfiles;
using PriraTor.WebServices;
using PriraTor.WebServices.Authentication.ApiKey;
using Route = PriraTor.Server.Api.Contracts.Models.Route;

namespace PriraTor.Server.Web;

/// <summary>
/// Every property is init-only, and the object-typed ones default to new instances, so Startup can
/// read AuthenticationOptions and DocumentQueues without null checks. A null or empty HostPathBase
/// means no path base.
/// </summary>
public sealed class ServiceConfiguration
{
    public AuthenticationOptions AuthenticationOptions { get; init; } = new();
    public DocumentQueuesConfiguration DocumentQueues { get; init; } = new();
    public string WebContentFolder { get; init; } = string.Empty;
    public string? HostPathBase { get; init; }
}

/// <summary>
/// It is built once with all the route-server services, and the host then calls ConfigureServices
/// and then Configure. The service API key decides whether authentication middleware runs and
/// whether every mapped endpoint requires authorization.
/// </summary>
public sealed class Startup
{
    /// <summary>
    /// Uses the web defaults, which give camelCase names and case-insensitive reading. The same
    /// options serve request bodies and replies, so both sides agree on names.
    /// </summary>
    private static readonly JsonSerializerOptions JsonOptions = new(JsonSerializerDefaults.Web);

    private readonly ILogger _logger;
    private readonly ServiceConfiguration _configuration;
    private readonly IFileLogger _fileLogger;
    private readonly IServerIdentification _identification;
    private readonly IRouteServer _routeServer;
    private readonly IRouteStore _routeStore;
    private readonly IRouteImportFolderProvider _importFolderProvider;
    private readonly IRoutePathsProvider _pathsProvider;
    private readonly RoutingEventBus _eventBus;
    private readonly IRouteServerMetrics _metrics;
    private readonly RouteChainManager _chainManager;
    private readonly IConnectionSettingsManagerProvider _connectionSettingsManagerProvider;
    private readonly IConnectionProfileRepository _connectionProfileRepository;
    private readonly ITokenRepositoryFactory _tokenRepositoryFactory;
    private readonly object _tokenManagerServiceFactory;
    private readonly DocumentQueueStore _documentQueues;

    public Startup(ILogger logger, ServiceConfiguration configuration, IFileLogger file_logger, IServerIdentification identification,
        IRouteServer route_server, IRouteStore route_store, IRouteImportFolderProvider import_folder_provider, IRoutePathsProvider paths_provider,
        RoutingEventBus event_bus, IRouteServerMetrics metrics, RouteChainManager chain_manager,
        IConnectionSettingsManagerProvider connection_settings_manager_provider, IConnectionProfileRepository connection_profile_repository,
        ITokenRepositoryFactory token_repository_factory, object token_manager_service_factory)
    {
        _logger = logger;
        _configuration = configuration;
        _fileLogger = file_logger;
        _identification = identification;
        _routeServer = route_server;
        _routeStore = route_store;
        _importFolderProvider = import_folder_provider;
        _pathsProvider = paths_provider;
        _eventBus = event_bus;
        _metrics = metrics;
        _chainManager = chain_manager;
        _connectionSettingsManagerProvider = connection_settings_manager_provider;
        _connectionProfileRepository = connection_profile_repository;
        _tokenRepositoryFactory = token_repository_factory;
        _tokenManagerServiceFactory = token_manager_service_factory;
        // The queue store is created once per Startup from the configured settings, and every
        // queue endpoint works on this one instance.
        _documentQueues = new DocumentQueueStore(configuration.DocumentQueues);
    }

    /// <summary>
    /// Every check reads this one property, so the auth services, the middleware and each
    /// endpoint's requirement are switched on or off together. A null or empty key turns all of
    /// them off.
    /// </summary>
    private bool RequiresApiKey => !string.IsNullOrEmpty(_configuration.AuthenticationOptions.ServiceApiKey);

    public void ConfigureServices(IServiceCollection services)
    {
        services.AddRouting();
        // Registers the same instances that Startup holds, so anything resolved from the container
        // sees the objects the handlers here use.
        services.AddSingleton(_identification);
        services.AddSingleton(_routeServer);
        services.AddSingleton(_routeStore);
        services.AddSingleton(_eventBus);
        services.AddSingleton(_metrics);
        if (RequiresApiKey)
        {
            // The API-key scheme becomes the default scheme, which is what RequireAuthorization on
            // the endpoints then challenges with.
            services.AddAuthentication(ApiKeyAuthenticationOptions.AuthenticationScheme)
                .AddApiKey(_configuration.AuthenticationOptions.ServiceApiKey!);
            services.AddAuthorization();
        }
    }

    public void Configure(IApplicationBuilder app)
    {
        // The path base is applied before UseRouting, so routes match once the base is stripped.
        // For example, with "/router" set, a request to "/router/api/routes" matches "api/routes".
        if (!string.IsNullOrEmpty(_configuration.HostPathBase))
        {
            app.UsePathBase(_configuration.HostPathBase);
        }

        app.UseRouting();
        // Authentication and authorization must sit between UseRouting and UseEndpoints to see
        // each endpoint's authorization requirement.
        if (RequiresApiKey)
        {
            app.UseAuthentication();
            app.UseAuthorization();
        }

        app.UseEndpoints(endpoints =>
        {
            Map(endpoints, "api/server", () => Identification());
            Map(endpoints, "api/server/status", () => new { status = _routeServer.Status.ToString() });
            Map(endpoints, "api/metrics", () => Metrics());
            // Only the uid, name and enabled flag of each stored route are returned.
            Map(endpoints, "api/routes", () => new RouteListResponse(_routeStore.Routes.Select(r => new Route
            {
                Uid = r.Meta.Uid,
                Name = r.Name,
                Enabled = r.Enabled
            }).ToList()));
            Secure(endpoints.MapPost("api/routes/{uid}/import", async (string uid, HttpContext context) =>
            {
                // An unknown uid gets a 404 before any folder is created or the form is read.
                if (_routeStore.FindByUid(uid) is not { } route)
                {
                    return Error(StatusCodes.Status404NotFound, "Route not found");
                }
                // Creates the route's import folder when it is missing and uses its full path
                // otherwise.
                var folder = Directory.CreateDirectory(_importFolderProvider.ForRoute(route).Path).FullName;
                var files = new List<PriraTor.Server.Api.Contracts.Models.FileInfo>();
                // Only form parts named "file" are stored, and other parts are ignored. A form
                // with none of them still returns 200 with an empty list.
                foreach (var file in (await context.Request.ReadFormAsync(context.RequestAborted)).Files.Where(f => f.Name == "file"))
                {
                    // Path.GetFileName keeps only the last segment of the client's name, so
                    // "scans/a.pdf" becomes "a.pdf" inside the route folder. The path the
                    // generator returns is the one written and reported.
                    var path = new PriraTor.IO.UniqueFilePathGenerator(_logger).GenerateVersionedFilePath(Path.Combine(folder, Path.GetFileName(file.FileName)));
                    // The target file is closed before its entry is added, so each reported path
                    // refers to a fully written file. A failed copy ends the request before the
                    // entry is added.
                    await using (var target = File.Create(path))
                    {
                        await file.CopyToAsync(target, context.RequestAborted);
                    }
                    files.Add(new PriraTor.Server.Api.Contracts.Models.FileInfo { Path = path, Length = file.Length });
                }
                return Results.Json(new AddFilesToImportQueueResponse(files), JsonOptions);
            }));
            Map(endpoints, "api/logging/file", () => new FileLoggerInfo
            {
                Enabled = _fileLogger.Enabled,
                MinimumLevel = _fileLogger.MinSeverity,
                LogDirectory = _fileLogger.LogDirectory,
                CurrentFilePath = _fileLogger.CurrentFilePath
            });
            MapDocumentQueues(endpoints);
        });
        _logger.LogInformation("Routing web API configured for server {Name}", _identification.Name);
    }

    /// <summary>
    /// Maps a GET that serializes the answer by its runtime type, so anonymous objects and derived
    /// types keep all their members. The answer must not be null, because GetType would throw.
    /// </summary>
    private void Map(IEndpointRouteBuilder endpoints, string pattern, Func<object> answer)
    {
        var builder = endpoints.MapGet(pattern, (HttpContext context) =>
        {
            var value = answer();
            context.Response.ContentType = "application/json";
            return context.Response.WriteAsync(JsonSerializer.Serialize(value, value.GetType(), JsonOptions));
        });
        if (RequiresApiKey)
        {
            builder.RequireAuthorization();
        }
    }

    private void MapDocumentQueues(IEndpointRouteBuilder endpoints)
    {
        Secure(endpoints.MapPost("api/queues", async (HttpContext context) =>
        {
            // Malformed JSON gives null, and with it a 400. The created queue comes back with 201.
            var request = await ReadJsonAsync<CreateDocumentQueueRequest>(context.Request.Body);
            return request is null ? Error(StatusCodes.Status400BadRequest, "Invalid queue request")
                : Results.Json(_documentQueues.CreateQueue(request.Name), JsonOptions, statusCode: StatusCodes.Status201Created);
        }));
        Secure(endpoints.MapGet("api/queues", () =>
            Results.Json(new ApiCollectionResponse<DocumentQueue>(_documentQueues.GetQueues()), JsonOptions)));
        // The guid constraint means a non-GUID id matches no route at all, so routing answers 404
        // and QueueNotFound is never reached.
        Secure(endpoints.MapGet("api/queues/{queue_id:guid}", (Guid queue_id) =>
            _documentQueues.GetQueue(queue_id) is { } queue ? Results.Json(queue, JsonOptions) : QueueNotFound()));
        Secure(endpoints.MapDelete("api/queues/{queue_id:guid}", (Guid queue_id) =>
            _documentQueues.DeleteQueue(queue_id) ? Results.NoContent() : QueueNotFound()));

        Secure(endpoints.MapPost("api/queues/{queue_id:guid}/items", async (Guid queue_id, HttpContext context) =>
        {
            // ReadFormAsync needs form content, so other content types are turned away here with a
            // 400.
            if (!context.Request.HasFormContentType)
            {
                return Error(StatusCodes.Status400BadRequest, "Expected multipart form content");
            }
            var form = await context.Request.ReadFormAsync(context.RequestAborted);
            // The "item" field carries the request as JSON text. A missing field becomes an empty
            // string, which fails to parse and returns a 400.
            var request = await ReadJsonAsync<CreateDocumentQueueItemRequest>(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(form["item"].ToString())));
            if (request is null)
            {
                return Error(StatusCodes.Status400BadRequest, "Invalid item request");
            }
            // Each "file" part is passed as its client file name with an open read stream. A null
            // item from the store means the queue does not exist.
            var files = form.Files.Where(f => f.Name == "file").Select(f => (f.FileName, f.OpenReadStream())).ToList();
            var item = await _documentQueues.CreateItemAsync(queue_id, request.Subject, files, context.RequestAborted);
            return item is null ? QueueNotFound() : Results.Json(item, JsonOptions, statusCode: StatusCodes.Status201Created);
        }));
        Secure(endpoints.MapGet("api/queues/{queue_id:guid}/items", (Guid queue_id) =>
            _documentQueues.GetItems(queue_id) is { } items
                ? Results.Json(new ApiCollectionResponse<DocumentQueueItem>(items), JsonOptions) : QueueNotFound()));
        Secure(endpoints.MapGet("api/queues/{queue_id:guid}/items/{item_id:guid}", (Guid queue_id, Guid item_id) =>
            _documentQueues.GetItem(queue_id, item_id) is { } item ? Results.Json(item, JsonOptions) : ItemNotFound()));
        // The claim_id parameter is not in the route template, so it is bound from the query
        // string. Deleted gives 204, NotClaimed gives 409, and every other outcome gives 404.
        Secure(endpoints.MapDelete("api/queues/{queue_id:guid}/items/{item_id:guid}", (Guid queue_id, Guid item_id, Guid claim_id) =>
            _documentQueues.DeleteItem(queue_id, item_id, claim_id) switch
            {
                DeleteItemResult.Deleted => Results.NoContent(),
                DeleteItemResult.NotClaimed => Error(StatusCodes.Status409Conflict, "Item is not held by this claim"),
                _ => ItemNotFound()
            }));
        // The stored file name is sent as the download name, with a generic binary content type.
        Secure(endpoints.MapGet("api/queues/{queue_id:guid}/items/{item_id:guid}/files/{file_id:guid}", (Guid queue_id, Guid item_id, Guid file_id) =>
            _documentQueues.OpenFile(queue_id, item_id, file_id) is { } file
                ? Results.Stream(file.Content, "application/octet-stream", file.Name) : Error(StatusCodes.Status404NotFound, "File not found")));

        // A null claim covers both a missing item and one already claimed, so both give the same
        // 404.
        Secure(endpoints.MapPost("api/queues/{queue_id:guid}/items/{item_id:guid}/claim", (Guid queue_id, Guid item_id) =>
            _documentQueues.ClaimItem(queue_id, item_id) is { } claim ? Results.Json(claim, JsonOptions)
                : Error(StatusCodes.Status404NotFound, "Item not found or already claimed")));
        // Claims whichever item the store picks next. An empty queue, or one whose items are all
        // claimed, gives 404.
        Secure(endpoints.MapPost("api/queues/{queue_id:guid}/claims", (Guid queue_id) =>
            _documentQueues.ClaimNextItem(queue_id) is { } claim ? Results.Json(claim, JsonOptions)
                : Error(StatusCodes.Status404NotFound, "No unclaimed item in the queue")));
        Secure(endpoints.MapDelete("api/queues/{queue_id:guid}/claims/{claim_id:guid}", (Guid queue_id, Guid claim_id) =>
            _documentQueues.ReleaseClaim(queue_id, claim_id) ? Results.NoContent() : Error(StatusCodes.Status404NotFound, "Claim not found")));
    }

    /// <summary>
    /// Does the same as the tail of Map for builders mapped directly, so every POST, DELETE and
    /// queue GET gets the same key requirement as the Map routes.
    /// </summary>
    private void Secure(IEndpointConventionBuilder builder)
    {
        if (RequiresApiKey)
        {
            builder.RequireAuthorization();
        }
    }

    /// <summary>
    /// Only JsonException is turned into null, and other stream errors propagate. A body holding
    /// the JSON literal null also yields null.
    /// </summary>
    private static async Task<T?> ReadJsonAsync<T>(Stream body) where T : class
    {
        try
        {
            return await JsonSerializer.DeserializeAsync<T>(body, JsonOptions);
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Every error reply uses the same ApiError JSON body with the given status code.
    /// </summary>
    private static IResult Error(int status_code, string message) => Results.Json(new ApiError(message), JsonOptions, statusCode: status_code);

    private static IResult QueueNotFound() => Error(StatusCodes.Status404NotFound, "Queue not found");

    private static IResult ItemNotFound() => Error(StatusCodes.Status404NotFound, "Item not found");

    private ServerIdentificationDto Identification() => new()
    {
        Name = _identification.Name,
        Description = _identification.Description,
        InstanceNumber = _identification.InstanceNumber
    };

    /// <summary>
    /// A route's output count is the sum over its rules, and the server totals are summed from the
    /// mapped routes. For example, rules with 3 and 4 outputs give a route 7, and routes with 7 and
    /// 2 give a total of 9.
    /// </summary>
    private ServerMetrics Metrics()
    {
        var routes = _metrics.Routes.Select(r => new PriraTor.Server.Api.Contracts.Models.RouteMetrics
        {
            Name = r.Name,
            ImportedDocumentCount = r.ImportedDocumentCount,
            MovedToErrorsFolderCount = r.MovedToErrorsFolderCount,
            OutputDocumentCount = r.Rules.Sum(rule => rule.OutputDocumentCount),
            Rules = r.Rules.Select(rule => new PriraTor.Server.Api.Contracts.Models.RouteRuleMetrics
            {
                Name = rule.Name,
                OutputDocumentCount = rule.OutputDocumentCount
            }).ToList()
        }).ToList();
        return new ServerMetrics
        {
            StartedAt = _metrics.StartedAt,
            TotalImportedDocumentCount = routes.Sum(r => r.ImportedDocumentCount),
            TotalOutputDocumentCount = routes.Sum(r => r.OutputDocumentCount),
            TotalMovedToErrorsFolderCount = routes.Sum(r => r.MovedToErrorsFolderCount),
            Routes = routes
        };
    }
}
