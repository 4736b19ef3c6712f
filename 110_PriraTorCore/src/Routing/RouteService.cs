/*
 * Runs the routing server as a background service. On start it can switch to the configured
 * primary route, then builds the route chain, per-route metrics and an event adapter, and wires
 * them into a `RouteServer`. When enabled, it also starts a web service host, passing it the same
 * server, event bus, metrics and chain manager. After starting the route server it waits until the
 * stopping token fires, then stops the route server and waits for it, and finally stops the web
 * host. `RouteServer.Aborting` is mapped to `RouteServiceKiller` calls, so a fatal error or an
 * exit request inside routing ends the whole application.
 */
using PriraTor.Configuration;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Email;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Placeholders;
using PriraTor.Core.Routing.Web;
using PriraTor.Core.Server;
using PriraTor.Core.Server.DocumentStorage;
using PriraTor.Core.Server.Web.ConnectionProfiles;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server;
using PriraTor.Server.DocumentQueues;
using PriraTor.Server.Events;
using PriraTor.Server.Metrics;
using PriraTor.Server.Web;
using PriraTor.WebServices;
using PriraTor.WebServices.Hosting;
using MediatR;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Serilog.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;
using AppContext = PriraTor.Core.Common.AppContext;

namespace PriraTor.Core.Routing;

public sealed class RouteService : AppServiceBase, IDisposable
{
    private readonly IGlobalCountersService _globalCounters;
    private readonly IKfiGlobalsService _kfiGlobalVariables;
    private readonly IRouteTimeoutMonitor _timeoutMonitor;
    private readonly IHostApplicationLifetime _applicationLifetime;
    private readonly IMediator _mediator;
    private readonly RouteServiceKiller _routeServiceKiller;
    private readonly IMemoryServices _memoryServices;

    /// <summary>
    /// Shared bus: `RoutingEventsAdapter` publishes routing progress onto it, and the web `Startup`
    /// receives the same instance, so web endpoints see the same events.
    /// </summary>
    public RoutingEventBus EventBus { get; } = new();

    /// <summary>
    /// The base constructor runs before this body, so `_serviceFailureNotifier` already holds the
    /// `service_failure_notifier` argument when the killer is built from it.
    /// </summary>
    public RouteService(AppContext app_context, IGlobalCountersService global_counters, IKfiGlobalsService kfi_global_variables,
        AppServiceHost service_host, ServiceLock service_lock, INotifyBackgroundServiceFailure service_failure_notifier,
        IEventNotifier event_notifier, IRouteTimeoutMonitor timeout_monitor, IHostApplicationLifetime application_lifetime,
        IMediator mediator, IMemoryServices memory_services, ILogger logger)
        : base(app_context, service_host, service_lock, service_failure_notifier, event_notifier, logger)
    {
        _globalCounters = global_counters;
        _kfiGlobalVariables = kfi_global_variables;
        _mediator = mediator;
        _memoryServices = memory_services;
        _timeoutMonitor = timeout_monitor;
        _applicationLifetime = application_lifetime;
        _routeServiceKiller = new RouteServiceKiller(application_lifetime, _serviceFailureNotifier);
    }

    /// <summary>
    /// Returns early only when the primary route cannot be found. Otherwise it completes only after
    /// `stopping_token` is cancelled and the route server has fully stopped.
    /// </summary>
    protected override async Task ExecuteCoreAsync(CancellationToken stopping_token)
    {
        // An empty primary route name means no switch is made and routing keeps the current
        // configuration.
        if (!string.IsNullOrEmpty(_appContext.AppConfig.InitialServiceRoute.Name))
        {
            var route_reference = _appContext.AppConfig.InitialServiceRoute;
            _logger.LogInformation("Switching to Primary Service Route '{Name}', Uid='{Uid}'", route_reference.Name, route_reference.Uid);

            // The lookup goes through the named reference, which carries both a name and a Uid;
            // null means no configured route matched.
            var first_route = _appContext.AppConfig.Routes.ItemOrNullByNamedReference(route_reference);

            if (first_route is not null)
            {
                // The chosen route is recorded as current and saved to settings before its name
                // references are validated.
                _appContext.AppConfig.CurrentRoutingName = first_route.Name;
                SettingsUtil.SerialiseAndSaveAppSettings(_appContext, _logger);
                ConfigurationReferenceValidator.ValidateNameReferencesOnRoute(_appContext.AppConfig, first_route, _logger);
            }
            else
            {
                // With no matching route, it raises a warning and a service failure and then
                // returns without building the route server or the web host.
                _eventNotifier.NotifyWarning(new NotificationEvent($"Could not find primary route '{route_reference.Name}', Uid='{route_reference.Uid}'"));
                _serviceFailureNotifier.Notify();
                return;
            }
        }

        var chain_manager = new RouteChainManager(
            new RouteChainBuilder(_logger, _appContext.AppConfig)
                .FromConfiguration()
                .RouteUids
        );

        // Metrics are prefilled with one entry per configured route and rule. The same object is
        // read by the events adapter, the route server and the web `Startup`.
        var server_metrics = BuildServerMetrics(_appContext.AppConfig.Routes);
        var events_adapter = new RoutingEventsAdapter(EventBus, server_metrics);
        var server_config = AppContext.AppConfig.ServerSettings;

        var server_identification = new ServerIdentification(server_config.Name, server_config.Description,
            ApplicationInstance.ApplicationInfo.InstanceNumber);

        var route_server = new RouteServer(server_identification, AppContext, _globalCounters, _kfiGlobalVariables, Host,
            chain_manager, events_adapter, server_metrics, _timeoutMonitor, _routeServiceKiller, _mediator, _eventNotifier,
            _memoryServices, _logger);

        // Subscribing before `Start` means an abort raised during start-up still reaches the
        // handler.
        route_server.Aborting += RouteServer_Aborting;
        // These stay null unless the web service is started, which is how the outer `finally`
        // decides whether there is anything to shut down.
        SerilogLoggerFactory? logger_factory = null;
        WebServiceHost? host = null;

        try
        {
            // The web service is skipped in run-once routing mode even if it is enabled in
            // settings.
            if (server_config.EnableWebService && !_appContext.Startup.RunRoutingOnceOnly)
            {
                logger_factory = new SerilogLoggerFactory();
                var hosted_logger = logger_factory.CreateLogger(string.Empty);
                var file_logger = new FileLoggerManager();
                IRouteStore route_store = new RouteStore(_appContext, _logger);
                IRouteImportFolderProvider route_import_folder_provider = new RouteImportFolderProvider(_appContext, _logger);
                IRoutePathsProvider route_paths_provider = new RoutePathsProvider(_appContext, _logger);
                // The connector and plugin providers each get their own placeholder replacer
                // session, built from the same user session adaptor and server identification.
                var configuration_connection_settings_provider = new ConnectorConnectionSettingsProvider(_appContext,
                    PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext),
                        ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger),
                    _appContext.Integrations.Connectors, _logger);
                var plugin_connection_settings_provider = new PluginConnectionSettingsProvider(_appContext,
                    PlaceholderReplacerFactory.CreateSession(new UserSessionDetailsAdaptor(_appContext),
                        ServerIdentificationFromSettings.Instance.Create(_appContext.AppConfig.ServerSettings), _logger),
                    _appContext.Integrations.Plugins, _logger);
                var connection_settings_manager_provider =
                    new ConnectionSettingsManagerProvider(configuration_connection_settings_provider, plugin_connection_settings_provider);
                var connection_profile_repository = new ConnectionProfileRepository(_appContext);

                var host_options = new StartOptions
                {
                    BaseAddress = server_config.BaseAddress,
                    SslCertificateFile = server_config.SslCertificateFile,
                    SslCertificatePassword = server_config.SslCertificatePassword
                };

                // Document queue data (a SQLite database and a file store) lives under the common
                // data folder. Queue claims expire after 10 minutes.
                var service_configuration = new ServiceConfiguration
                {
                    AuthenticationOptions = GetAuthenticationOptions(server_config),
                    DocumentQueues = new DocumentQueuesConfiguration
                    {
                        SqliteDatabasePath = Path.Combine(_appContext.CommonDataFolder, "DocumentQueues.db"),
                        FileStoreDirectory = Path.Combine(_appContext.CommonDataFolder, "DocumentQueues", "Files"),
                        ClaimsExpireAfter = TimeSpan.FromMinutes(10)
                    },
                    WebContentFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Content", "Server"),
                    HostPathBase = server_config.PathBase
                };

                // The web `Startup` receives the live route server, event bus, metrics and chain
                // manager rather than copies, so the web API acts on the running routing state.
                var startup = new PriraTor.Server.Web.Startup(hosted_logger, service_configuration, file_logger, route_server.Identification, route_server,
                    route_store, route_import_folder_provider, route_paths_provider, EventBus, route_server.Metrics, chain_manager,
                    connection_settings_manager_provider, connection_profile_repository, AppContext.ConnectorServices.TokenRepositoryFactory,
                    AppContext.ConnectorServices.TokenManagerServiceFactory);

                host = new WebServiceHost(logger_factory);
                // The web host is started before the route server, so it is already listening when
                // routing begins.
                host.Start(host_options, startup.ConfigureServices, startup.Configure);
            }

            route_server.Start();

            try
            {
                // Ensure our top level task remains active until the service is stopped (Task status mirrors that of the callee task)
                // This ensures we don't drop our route server on the floor! Essential for the RouteServer callback mechanism to function when running as a windows service.
                var stop_task = new TaskCompletionSource<object?>(TaskCreationOptions.RunContinuationsAsynchronously);

                // If the token is already cancelled, `Register` runs the callback at once, so the
                // await below finishes straight away. `RunContinuationsAsynchronously` keeps the
                // rest of this method from running inline on the thread that cancels the token.
                using var registration = stopping_token.Register(() => stop_task.SetResult(null));
                await stop_task.Task;
            }
            finally
            {
                // `Stop` only asks the server to stop. `Wait` with an infinite timeout blocks
                // shutdown until routing has actually finished.
                route_server.Stop();
                route_server.Wait(Timeout.InfiniteTimeSpan);
            }
        }
        finally
        {
            // The host is stopped before it is disposed, and the logger factory it logs through is
            // disposed after it.
            if (host is not null)
            {
                host.Stop();
                host.Dispose();
                logger_factory?.Dispose();
            }
        }
    }

    /// <summary>
    /// Copies the admin password and service API key directly from settings; identity management
    /// options are added only when that feature is enabled.
    /// </summary>
    private static AuthenticationOptions GetAuthenticationOptions(ServerSettings server_settings)
    {
        return new AuthenticationOptions
        {
            AdminPassword = server_settings.AdminPassword,
            IdentityManagement = GetIdentityManagementAuthenticationOptionsOrNull(server_settings.IdentityManagementAuthentication),
            ServiceApiKey = server_settings.ServiceApiKey
        };
    }

    /// <summary>
    /// Returns null when identity management is disabled, so no identity-management options are
    /// passed to the web service.
    /// </summary>
    private static PriraTor.WebServices.Authentication.IdentityManagement.IdentityManagementAuthenticationOptions? GetIdentityManagementAuthenticationOptionsOrNull(IdentityManagementAuthentication identity_settings)
    {
        return identity_settings.Enabled
            ? new PriraTor.WebServices.Authentication.IdentityManagement.IdentityManagementAuthenticationOptions
            {
                Authority = identity_settings.Authority,
                ClientId = identity_settings.ClientId,
                ClientSecret = identity_settings.ClientSecret
            }
            : null;
    }

    /// <summary>
    /// Builds one entry per configured route, keyed by route name. Each entry has its rule metrics
    /// already in place, so callers can read counts before any document is routed.
    /// </summary>
    private static RouteServerMetrics BuildServerMetrics(IEnumerable<RouteConfiguration> routes)
    {
        var server_metrics = new RouteServerMetrics();

        foreach (var route in routes)
        {
            server_metrics.Routes.Add(route.Name, BuildRouteMetrics(route));
        }

        return server_metrics;
    }

    /// <summary>
    /// Creates one `RouteRuleMetrics` per routing rule, keyed by rule name.
    /// </summary>
    private static RouteMetrics BuildRouteMetrics(RouteConfiguration route)
    {
        var route_metrics = new RouteMetrics(route.Name);

        foreach (var rule in route.RoutingRules)
        {
            route_metrics.Rules.Add(rule.Name, new RouteRuleMetrics(rule.Name));
        }

        return route_metrics;
    }

    /// <summary>
    /// `FatalError` reports a failure and stops the application, while `ExitRequested` only stops
    /// it; any other reason is ignored.
    /// </summary>
    private void RouteServer_Aborting(object? sender, AbortReason reason)
    {
        if (reason == AbortReason.FatalError)
        {
            _routeServiceKiller.Kill();
        }
        else if (reason == AbortReason.ExitRequested)
        {
            _routeServiceKiller.Shutdown();
        }
    }
}
