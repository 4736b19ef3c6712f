// Written for the build (not shipped; no part declares the routing server's web host): the web API the
// routing service (RouteService) hosts on ServerSettings.BaseAddress when EnableWebService is set. It answers
// from the running route server: identification, status, metrics, routes and the file log settings, as the
// models of the server API contracts (163). Calls need the service API key when one is set. Document queues
// (130's client) and the connection-profile/token endpoints are not served (see the build notes).
using System.Text.Json;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Integrations.TokenServices.Persistence;
using PriraTor.Routing;
using PriraTor.Server.Api.Contracts.Models;
using PriraTor.Server.Api.Contracts.Responses;
using PriraTor.Server.Events;
using PriraTor.Server.Metrics;
using PriraTor.Core.Server.Web.ConnectionProfiles;
using PriraTor.WebServices;
using PriraTor.WebServices.Authentication.ApiKey;
using Route = PriraTor.Server.Api.Contracts.Models.Route;

namespace PriraTor.Server.Web;

public sealed class DocumentQueuesConfiguration
{
    public string SqliteDatabasePath { get; init; } = string.Empty;
    public string FileStoreDirectory { get; init; } = string.Empty;
    public TimeSpan ClaimsExpireAfter { get; init; }
}

public sealed class ServiceConfiguration
{
    public AuthenticationOptions AuthenticationOptions { get; init; } = new();
    public DocumentQueuesConfiguration DocumentQueues { get; init; } = new();
    public string WebContentFolder { get; init; } = string.Empty;
    public string? HostPathBase { get; init; }
}

public sealed class Startup
{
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
    }

    private bool RequiresApiKey => !string.IsNullOrEmpty(_configuration.AuthenticationOptions.ServiceApiKey);

    public void ConfigureServices(IServiceCollection services)
    {
        services.AddRouting();
        services.AddSingleton(_identification);
        services.AddSingleton(_routeServer);
        services.AddSingleton(_routeStore);
        services.AddSingleton(_eventBus);
        services.AddSingleton(_metrics);
        if (RequiresApiKey)
        {
            services.AddAuthentication(ApiKeyAuthenticationOptions.AuthenticationScheme)
                .AddApiKey(_configuration.AuthenticationOptions.ServiceApiKey!);
            services.AddAuthorization();
        }
    }

    public void Configure(IApplicationBuilder app)
    {
        if (!string.IsNullOrEmpty(_configuration.HostPathBase))
        {
            app.UsePathBase(_configuration.HostPathBase);
        }

        app.UseRouting();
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
            Map(endpoints, "api/routes", () => new RouteListResponse(_routeStore.Routes.Select(r => new Route
            {
                Uid = r.Meta.Uid,
                Name = r.Name,
                Enabled = r.Enabled
            }).ToList()));
            Map(endpoints, "api/logging/file", () => new FileLoggerInfo
            {
                Enabled = _fileLogger.Enabled,
                MinimumLevel = _fileLogger.MinSeverity,
                LogDirectory = _fileLogger.LogDirectory,
                CurrentFilePath = _fileLogger.CurrentFilePath
            });
        });
        _logger.LogInformation("Routing web API configured for server {Name}", _identification.Name);
    }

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

    private ServerIdentificationDto Identification() => new()
    {
        Name = _identification.Name,
        Description = _identification.Description,
        InstanceNumber = _identification.InstanceNumber
    };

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
