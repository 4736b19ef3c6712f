using System.Reflection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Logging;
using PriraTor.Core.Routing;
using PriraTor.Core.StartupAndExit;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server.Events;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Server.Tests.Core;

/// <summary>
/// A route made for the run, routed by Core's RouteLoop from behind its licence check: the context is
/// set up as the console start sets it up (application info, logging, settings, AppContext.Initialise,
/// the core and routing server services), then the loop's own AcquireBatch runs for the route. No licence
/// is loaded and the check is not called. Rendering imported images goes through the ImagXpress engine
/// (127), which needs its native worker library; a file no renderer can read takes the error path
/// wherever the test runs.
/// </summary>
public sealed class RouteTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("route-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task A_document_the_route_cannot_render_is_picked_up_and_its_copy_moved_to_the_routes_errors_folder()
    {
        var input = Directory.CreateDirectory(Path.Combine(_root, "In")).FullName;
        var output = Directory.CreateDirectory(Path.Combine(_root, "Out")).FullName;
        var errors = Directory.CreateDirectory(Path.Combine(_root, "Errors")).FullName;
        var common_data = Directory.CreateDirectory(Path.Combine(_root, "CommonData")).FullName;

        // The start's own steps (RoutingConsole.Start / Initialise), up to where it loads the licence.
        ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());
        var logger = new ApplicationLoggerFactory(new NullEventLogPropertiesListener(), new ServerEventLoggersFactory()).Create("RouteTests");
        var app_context = new AppContext { HasConsole = true, CommonDataFolder = common_data };
        app_context.OnLoggingInitialised(logger, PriraTor.Core.AuthorityServer.AuthorityServerClientFactoryOptionsDefaults.ForServer());
        var event_notifier = new EventNotifierWithLogging(logger, new NullEventNotifier());

        var kfi = new KfiConfiguration { Name = "Invoice" };
        kfi.Fields.Add(new KfiFieldConfiguration { Name = "Account", DefaultValue = "ACC42" });
        var route = new RouteConfiguration
        {
            Name = "Invoices",
            RoutingType = RoutingModes.KFI,
            SourcePath = new PathSetting(input) { Value = input },
            ErrorPath = new PathSetting(errors) { Value = errors },
            SecondsToIgnoreFile = 0,
        };
        route.Kfi = new NamedObjectReference<KfiConfiguration> { Name = kfi.Name, Uid = kfi.Meta.Uid };
        route.RoutingRules[0].TargetPath = new PathSetting(output) { Value = output };
        route.RoutingRules[0].BaseFileName = "<Account>";
        app_context.AppConfig = new ApplicationConfiguration();
        app_context.AppConfig.Kfis.Add(kfi);
        app_context.AppConfig.Routes.Add(route);
        Assert.True(app_context.Initialise(new PriraTor.Core.Integrations.Connectors.NotSupportedDesktopSignInHandlerFactory(), new PriraTor.Core.Integrations.Connectors.NotSupportedWebView2EnvironmentFactory(), event_notifier));

        var services = new ServiceCollection()
            .AddCoreServices(app_context, new MutexCollection(logger), event_notifier, PriraTor.Core.Logging.LoggerFactory.Instance, logger)
            .AddRoutingServerServices(logger)
            .BuildServiceProvider();
        using var scope = services.CreateScope();
        var provider = scope.ServiceProvider;

        // A file of a type the route imports that no renderer can read.
        File.WriteAllText(Path.Combine(input, "letter.png"), "not an image");

        var metrics = new RouteServerMetrics();
        metrics.Routes.Add(route.Name, new RouteMetrics(route.Name));
        using var server_context = new RouteServerContext(metrics);
        var events = new RoutingEventsAdapter(new RoutingEventBus(), metrics);
        var aborting = new PriraTor.Core.Routing.Notifications.NotificationHandlerFactory(app_context, ApplicationInstance.ApplicationInfo, event_notifier, logger).CreateAbortingNotificationHandler();
        var loop = new RouteLoop(app_context,
            provider.GetRequiredService<PriraTor.Core.Documents.Persistence.IGlobalCountersService>(),
            provider.GetRequiredService<PriraTor.Core.Kfis.Persistence.IKfiGlobalsService>(),
            new RouteChainManager(new List<RouteUid>()), server_context, events, ApplicationInstance.Errors,
            new PriraTor.Core.Abstractions.Progress.NullItemProgressFactory(logger), null!, aborting,
            provider.GetRequiredService<IMediator>(), event_notifier,
            provider.GetRequiredService<PriraTor.Core.Abstractions.IMemoryServices>(), logger);

        // What Execute builds for the route before its licence check.
        var errors_folder_path = ErrorsFolderPath.ForRoute(app_context, route, logger);
        var error_counters = new ConsecutiveErrorCounters();
        using var kfi_sessions = new PriraTor.Kfis.Session.KfiSessions();
        var route_context = new PriraTor.Core.Routing.Contexts.RouteContext
        {
            Route = route,
            Metrics = metrics.Routes[route.Name],
            ItemProgressFactory = new PriraTor.Core.Abstractions.Progress.NullItemProgressFactory(logger),
            EventNotifier = event_notifier,
            KfiSessions = kfi_sessions,
            AuditLogger = (PriraTor.Core.Routing.Logging.AuditLogger)Private("CreateAuditLogger").Invoke(loop, [route])!,
            ErrorsFolderPath = errors_folder_path,
            ErrorLogger = new PriraTor.Core.Routing.Logging.ErrorLogger(errors_folder_path, logger),
            ConsecutiveErrorCounter = error_counters.ForRoute(route),
        };
        var integration_events = new IntegrationUnauthorisedAlertEventHandler(app_context, route, event_notifier, logger);
        var acquire = Private("AcquireBatch");
        var import_folder_options = Activator.CreateInstance(acquire.GetParameters()[6].ParameterType)!;

        await (Task)acquire.Invoke(loop, [CancellationToken.None, null, route_context, route, integration_events, error_counters, import_folder_options])!;

        // Import picked the file up, staged a copy in a batch, failed to render it and moved the copy
        // to the route's errors folder (a dated subfolder); the batch is deleted, nothing is left to
        // route and nothing reaches the output.
        Assert.Null(route_context.BatchContext);
        Assert.Empty(Directory.GetFiles(output));
        var moved = Assert.Single(Directory.GetFiles(errors, "letter.png", SearchOption.AllDirectories));
        Assert.Equal("not an image", File.ReadAllText(moved));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(common_data, "Batches")));
    }

    private static MethodInfo Private(string name) =>
        typeof(RouteLoop).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)!;
}
