using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.IntegrationServices;
using PriraTor.Core.Kfis.Persistence;
using PriraTor.Core.Logging;
using PriraTor.Core.Routing;
using PriraTor.Core.Server;
using PriraTor.Core.StartupAndExit;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Serilog;

using CoreAppContext = PriraTor.Core.Common.AppContext;
using CoreLoggerFactory = PriraTor.Core.Logging.LoggerFactory;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace PriraTor.Desktop.Routing.UI;

internal sealed class RouteFormServiceHostFactory
{
    /// <summary>
    /// Keys tying each hosted service to its own service lock registration.
    /// </summary>
    private const string ROUTING_SERVICE_KEY = "EDS";
    private const string INTEGRATION_SERVICE_KEY = "BRILELIN";

    private readonly CoreAppContext _appContext;
    private readonly IRouteTimeoutMonitor _timeoutMonitor;
    private readonly IMediator _mediator;
    private readonly IEventNotifier _eventNotifier;
    private readonly ILogger _logger;

    public RouteFormServiceHostFactory(
        CoreAppContext app_context,
        IRouteTimeoutMonitor timeout_monitor,
        IMediator mediator,
        IEventNotifier event_notifier,
        ILogger logger
    )
    {
        _appContext = app_context;
        _timeoutMonitor = timeout_monitor;
        _mediator = mediator;
        _eventNotifier = event_notifier;
        _logger = logger;
    }

    /// <summary>
    /// Creates an <see cref="IHost"/> for the route form.
    /// </summary>
    /// <remarks>
    /// The IHost is also a MS DI container itself so that the <see cref="RouteService"/> can get
    /// hold of <see cref="RouteFormRouteEventSink"/> in order to push IRoutingEvent
    /// to the route form for it to display.
    /// </remarks>
    public IHost Create(RouteFormRouteEventSink event_sink, RouteFormHostLifetime host_lifetime)
    {
        var builder = new HostBuilder();

        builder.ConfigureLogging((logging) =>
        {
            // "Hook" into Serilog, on any messages from the "PriraTor"
            // log source, and call into Serilog to handle them.
            logging.AddSerilog();
        });

        builder.ConfigureServices(services =>
        {
            // Replaces the default host lifetime so the host does not hook console or process
            // shutdown signals.
            services.AddSingleton<IHostLifetime>(host_lifetime);

            services.AddCommonCoreServices(
                _appContext,
                _eventNotifier,
                CoreLoggerFactory.Instance,
                _logger);

            // Required by Routing and Integration Service, only one instance
            // across all the application so can be added as singleton
            services.AddSingleton<AppServiceHost>();
            // Background service failures are discarded through the null notifier instead of being
            // reported.
            services.AddSingleton<INotifyBackgroundServiceFailure>(_ => NullNotifyBackgroundServiceFailure.Instance);

            services.AddSingleton<IRouteTimeoutMonitor>(_timeoutMonitor);
            services.AddSingleton(_mediator);

            // The integration service is registered only when enabled in config; the routing
            // service below is always registered.
            if (_appContext.AppConfig.IntegrationServices.Enabled)
            {
                // Provide a specific service key and description for the integration service.
                services.AddTransient<IntegrationServiceLockFactory>();
                services.AddKeyedTransient(INTEGRATION_SERVICE_KEY,
                    (sp, key) => sp.GetRequiredService<IntegrationServiceLockFactory>().Create());

                // The integration service requires the keyed service lock,
                // Note: cannot use builder.AddScoped<IHostedService, IntegrationService> because
                // the RouteService also requires it. This allows multiple instances of IHostedService.
                // See https://learn.microsoft.com/en-us/dotnet/core/extensions/generic-host?tabs=appbuilder#ihostedservice 
                services.AddTransient<IHostedService>(sp =>
                {
                    var logger = sp.GetRequiredService<ILogger>();
                    var app_context = sp.GetRequiredService<CoreAppContext>();
                    var host = sp.GetRequiredService<AppServiceHost>();
                    var exception_handler = sp.GetRequiredService<INotifyBackgroundServiceFailure>();
                    var event_notifier = sp.GetRequiredService<IEventNotifier>();
                    // Resolves a fresh lock per call because the keyed registration is transient.
                    var service_lock = sp.GetRequiredKeyedService<ServiceLock>(INTEGRATION_SERVICE_KEY);
                    return new IntegrationService(app_context, host, service_lock, exception_handler, event_notifier, logger);
                });
            }

            // Provide a specific service key and description for the routing service.
            services.AddTransient<RouteServiceLockFactory>();
            services.AddKeyedTransient(ROUTING_SERVICE_KEY,
                (sp, key) => sp.GetRequiredService<RouteServiceLockFactory>().Create());

            // The routing service requires the keyed service lock
            // and is added as a hosted service.
            // See https://learn.microsoft.com/en-us/dotnet/core/extensions/generic-host?tabs=appbuilder#standard-service-lifetimes 
            services.AddTransient<IHostedService>(sp =>
            {
                var logger = sp.GetRequiredService<ILogger>();
                var memory_services = sp.GetRequiredService<IMemoryServices>();
                var app_context = sp.GetRequiredService<CoreAppContext>();
                var host = sp.GetRequiredService<AppServiceHost>();
                var exception_handler = sp.GetRequiredService<INotifyBackgroundServiceFailure>();
                var event_notifier = sp.GetRequiredService<IEventNotifier>();
                var timeout_monitor = sp.GetRequiredService<IRouteTimeoutMonitor>();
                var lifetime = sp.GetRequiredService<IHostApplicationLifetime>();
                var mediator = sp.GetRequiredService<IMediator>();
                var service_lock = sp.GetRequiredKeyedService<ServiceLock>(ROUTING_SERVICE_KEY);
                var global_counters_service = sp.GetRequiredService<IGlobalCountersService>();
                var kfi_globals_service = sp.GetRequiredService<IKfiGlobalsService>();

                var service = new RouteService(app_context, global_counters_service, kfi_globals_service, host, service_lock,
                    exception_handler, event_notifier, timeout_monitor, lifetime, mediator, memory_services, logger);

                // Send route events to the route_form
                service.EventBus.Subscribe(event_sink);
                return service;
            });
        });

        // The built host is returned unstarted; starting and stopping it are left to the caller.
        return builder.Build();
    }
}
