using System.Reflection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Logging;
using PriraTor.Core.Routing;
using PriraTor.Core.StartupAndExit;
using PriraTor.Kfis.Session.Extensions;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server.Events;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Server.Tests.Core;

/// <summary>
/// A route made for the run, routed by Core's RouteLoop from behind its licence check: the context is
/// set up as the console start sets it up (application info, logging, the common services with the
/// toolkit licensing proxies, settings, AppContext.Initialise, the core and routing server services),
/// then the loop's own AcquireBatch (import) and RouteBatch (routing and output) run for the route.
/// No licence is loaded and the check is not called. Rendering goes through the ImagXpress face (127)
/// over its engine stand-in, whose unlock refuses the keys Core's licensing sets; a test that routes a
/// document to the output registers toolkit licensing that sets no key, so it begins behind the unlock.
/// </summary>
public sealed class RouteTests : IDisposable
{
    private readonly string _root = Directory.CreateTempSubdirectory("route-").FullName;

    public void Dispose() => Directory.Delete(_root, true);

    [Fact]
    public async Task A_document_the_route_cannot_render_is_picked_up_and_its_copy_moved_to_the_routes_errors_folder()
    {
        using var run = new RouteRun(_root, RoutingModes.KFI);

        // A file of a type the route imports that no renderer can read.
        File.WriteAllText(Path.Combine(run.Input, "letter.png"), "not an image");

        await run.Acquire();

        // Import picked the file up, staged a copy in a batch, failed to render it and moved the copy
        // to the route's errors folder (a dated subfolder); the batch is deleted, nothing is left to
        // route and nothing reaches the output.
        Assert.Null(run.RouteContext.BatchContext);
        Assert.Empty(Directory.GetFiles(run.Output));
        var moved = Assert.Single(Directory.GetFiles(run.Errors, "letter.png", SearchOption.AllDirectories));
        Assert.Equal("not an image", File.ReadAllText(moved));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(run.CommonData, "Batches")));
    }

    [Fact]
    public async Task A_tiff_dropped_in_the_input_is_routed_by_its_kfi_and_written_to_the_output_under_its_key_field()
    {
        // The toolkit licensing is one that sets no key: the test begins behind the engine's unlock.
        using var run = new RouteRun(_root, RoutingModes.KFI, new NoUnlock());

        // A one-page bitonal TIFF whose name carries the account number.
        WriteTiff(Path.Combine(run.Input, "ACC-7731.tif"), 400, 200);

        await run.Acquire();
        await run.RouteBatch();

        // The original was moved out of the input into the batch; the KFI's key field took the
        // import file name without its extension, the rule named the document after it and the KFI
        // wrote its index file beside it; nothing went to the errors folder and the batch is gone.
        Assert.Empty(Directory.GetFiles(run.Input));
        Assert.Equal(["Invoice-ACC-7731.tif", "Invoice-ACC-7731.txt"], Directory.GetFiles(run.Output).Select(Path.GetFileName).Order());
        using (var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(Path.Combine(run.Output, "Invoice-ACC-7731.tif"), "r"))
        {
            Assert.Equal((400, 200, 1), (tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH)[0].ToInt(),
                tiff.GetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH)[0].ToInt(), (int)tiff.NumberOfDirectories()));
        }
        var index = File.ReadAllText(Path.Combine(run.Output, "Invoice-ACC-7731.txt")).Trim().Split(',');
        Assert.Equal(("\"Invoice-ACC-7731.tif\"", "\"ACC-7731\""), (index.First(), index.Last()));
        Assert.Empty(Directory.GetFiles(run.Errors, "*", SearchOption.AllDirectories));
        Assert.Empty(Directory.GetFileSystemEntries(Path.Combine(run.CommonData, "Batches")));
    }

    [Fact]
    public async Task A_batch_stopped_before_its_documents_are_routed_keeps_its_saved_state_for_recovery()
    {
        using var run = new RouteRun(_root, RoutingModes.KFI, new NoUnlock());
        WriteTiff(Path.Combine(run.Input, "ACC-7731.tif"), 400, 200);

        await run.Acquire();
        await run.RouteBatch(new CancellationToken(true));

        // Nothing was routed, so the batch and its saved state stay for the next start to resume.
        Assert.NotNull(run.RouteContext.BatchContext);
        Assert.Empty(Directory.GetFiles(run.Output));
        Assert.NotEmpty(Directory.GetFileSystemEntries(Path.Combine(run.CommonData, "Batches")));
    }

    [Fact]
    public void A_kfi_whose_second_index_file_cannot_be_written_hands_back_the_first_one_it_wrote()
    {
        using var run = new RouteRun(_root, RoutingModes.KFI);
        var kfi = run.App.AppConfig.Kfis[0];
        // The second index file's folder lies under a file, so it cannot be made.
        File.WriteAllText(Path.Combine(_root, "Blocked"), string.Empty);
        var blocked = Path.Combine(_root, "Blocked", "Index");
        kfi.IndexFiles.Add(new KfiIndexFileConfiguration { OutputFolder = new PathSetting(blocked) { Value = blocked } });
        var kfi_context = PriraTor.Core.Kfis.Contexts.KfiContext.FromKfi(kfi, new PriraTor.Kfis.Models.BatchSummary { BaseImportFolder = run.Input }, new PriraTor.Kfis.Models.DocumentSummary(1, null!, null!),
            run.RouteContext.KfiSessions.GetOrAddFromKfi(kfi), null!, run.App.Integrations, run.App.DependencyGraphManager, new NullWindowReference(), null!, new PriraTor.Core.Settings.JobOrRoute(run.Route), NullLogger.Instance);

        var result = PriraTor.Core.Kfis.Managers.KfiOutputManager.ProcessOutput(kfi_context, PriraTor.Core.Kfis.Managers.KfiOutputManager.CreateOutput(kfi_context),
            new RoutePlaceholderReplacerFactory(run.App, NullLogger.Instance).Create(run.Route), new PriraTor.Kfis.KfiOutputSettings { RootFolderPath = run.Output, OutputBaseName = "Invoice-1",
                ProfileExtension = ".tif", DestinationFolder = run.Output, SaveFileName = "Invoice-1.tif", IndexesOutputType = PriraTor.Kfis.Managers.IndexesOutputType.KfiOutputIndexFiles }, new NullWindowReference(), run.App, NullLogger.Instance);

        Assert.False(result.Success);
        Assert.Equal([Path.Combine(run.Output, "Invoice-1.txt")], result.IndexFilePathsCombined());
        Assert.True(File.Exists(Path.Combine(run.Output, "Invoice-1.txt")));
    }

    private static void WriteTiff(string path, int width, int height)
    {
        using var tiff = BitMiracle.LibTiff.Classic.Tiff.Open(path, "w");
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGEWIDTH, width);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.IMAGELENGTH, height);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.BITSPERSAMPLE, 1);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.SAMPLESPERPIXEL, 1);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.PHOTOMETRIC, BitMiracle.LibTiff.Classic.Photometric.MINISWHITE);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.XRESOLUTION, 200.0);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.YRESOLUTION, 200.0);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.RESOLUTIONUNIT, BitMiracle.LibTiff.Classic.ResUnit.INCH);
        tiff.SetField(BitMiracle.LibTiff.Classic.TiffTag.ROWSPERSTRIP, height);
        var row = new byte[(width + 7) / 8];
        for (var y = 0; y < height; y++)
        {
            // A black bar across the middle of the page.
            Array.Fill(row, y >= height * 2 / 5 && y < height * 3 / 5 ? (byte)0xFF : (byte)0);
            tiff.WriteScanline(row, y);
        }
    }

    /// <summary>
    /// The toolkit licensing a test begins behind: it unlocks nothing (no key is set), so the engine
    /// stand-in runs as it does before any unlock.
    /// </summary>
    private sealed class NoUnlock : PriraTor.Core.Common.IExternalLicensing
    {
        public void Unlock(Drarivan.ImagXpressSdk.ImagXpress imagxpress) { }
        public void Unlock(Drarivan.ScanFixXpressSdk.ScanFix scanfix) { }
        public void Unlock(Drarivan.PrintProSdk.PrintPro printpro) { }
    }

    /// <summary>
    /// The context, services, route and loop the console start builds, and what Execute builds for the
    /// route before its licence check.
    /// </summary>
    private sealed class RouteRun : IDisposable
    {
        private static readonly List<bool> Registered = new();
        private readonly List<IDisposable> _owned = new();
        public readonly string Input, Output, Errors, CommonData;
        public readonly RouteConfiguration Route;
        public readonly AppContext App;
        public readonly RouteLoop Loop;
        public readonly PriraTor.Core.Routing.Contexts.RouteContext RouteContext;
        public readonly IntegrationUnauthorisedAlertEventHandler IntegrationEvents;
        private readonly ConsecutiveErrorCounters _errorCounters = new();

        private readonly PriraTor.Core.Common.IExternalLicensing _registeredLicensing;

        public RouteRun(string root, RoutingModes routing_type, PriraTor.Core.Common.IExternalLicensing toolkit_licensing = null)
        {
            Input = Directory.CreateDirectory(Path.Combine(root, "In")).FullName;
            Output = Directory.CreateDirectory(Path.Combine(root, "Out")).FullName;
            Errors = Directory.CreateDirectory(Path.Combine(root, "Errors")).FullName;
            CommonData = Directory.CreateDirectory(Path.Combine(root, "CommonData")).FullName;

            // The engine stand-in behind the ImagXpress face (127) that the renderers create.
            Drarivan.ImagXpressEngine.ImagXpressEngine.Install();

            // The start's own steps (RoutingConsole.Start / Initialise), up to where it loads the licence.
            ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());
            var logger = new ApplicationLoggerFactory(new NullEventLogPropertiesListener(), new ServerEventLoggersFactory()).Create("RouteTests");
            var app_context = App = new AppContext { HasConsole = true, CommonDataFolder = CommonData };
            app_context.OnLoggingInitialised(logger, PriraTor.Core.AuthorityServer.AuthorityServerClientFactoryOptionsDefaults.ForServer());
            var event_notifier = new EventNotifierWithLogging(logger, new NullEventNotifier());
            // The start registers the licensing proxies and recognition engines once per process.
            lock (Registered)
            {
                if (Registered.Count == 0)
                    StartupCompositionRoot.RegisterCommonServices(logger, app_context.Startup);
                Registered.Add(true);
            }
            _registeredLicensing = PriraTor.Core.Common.ExternalLicensingProxy.Instance;
            if (toolkit_licensing != null)
                PriraTor.Core.Common.ExternalLicensingProxy.RegisterProxy(toolkit_licensing);

            var kfi = new KfiConfiguration { Name = "Invoice" };
            kfi.Meta.Uid = Guid.NewGuid().ToString("D");
            // The key field is filled, while empty, with the import file name without its extension.
            kfi.Fields.Add(new KfiFieldConfiguration
            {
                Name = "Account",
                ChecksumValidation = ChecksumValidationTypes.None,
                ReplaceInputStringFrom = "E_M_P_T_Y",
                ReplaceInputStringTo = "<<S6(-EXT)>>",
            });
            Route = new RouteConfiguration
            {
                Name = "Invoices",
                RoutingType = routing_type,
                SourcePath = new PathSetting(Input) { Value = Input },
                ErrorPath = new PathSetting(Errors) { Value = Errors },
                SecondsToIgnoreFile = 0,
                // No enhancement: the engine stand-in runs no image processing.
                EnhancementProfiles = new(),
            };
            Route.Kfi = new NamedObjectReference<KfiConfiguration> { Name = kfi.Name, Uid = kfi.Meta.Uid };
            Route.RoutingRules[0].TargetPath = new PathSetting(Output) { Value = Output };
            Route.RoutingRules[0].BaseFileName = "Invoice-<<F1>>";
            app_context.AppConfig = new ApplicationConfiguration();
            app_context.AppConfig.Kfis.Add(kfi);
            app_context.AppConfig.Routes.Add(Route);
            Assert.True(app_context.Initialise(new PriraTor.Core.Integrations.Connectors.NotSupportedDesktopSignInHandlerFactory(), new PriraTor.Core.Integrations.Connectors.NotSupportedWebView2EnvironmentFactory(), event_notifier));

            var scope = new ServiceCollection()
                .AddCoreServices(app_context, new MutexCollection(logger), event_notifier, PriraTor.Core.Logging.LoggerFactory.Instance, logger)
                .AddRoutingServerServices(logger)
                .BuildServiceProvider()
                .CreateScope();
            _owned.Add(scope);
            var provider = scope.ServiceProvider;

            // The route service's metrics for the configured routes (a route and its rules).
            var metrics = (RouteServerMetrics)typeof(RouteService).GetMethod("BuildServerMetrics", BindingFlags.Static | BindingFlags.NonPublic)!
                .Invoke(null, [app_context.AppConfig.Routes])!;
            var server_context = new RouteServerContext(metrics);
            _owned.Add(server_context);
            var kfi_sessions = new PriraTor.Kfis.Session.KfiSessions();
            _owned.Add(kfi_sessions);
            var events = new RoutingEventsAdapter(new RoutingEventBus(), metrics);
            var aborting = new PriraTor.Core.Routing.Notifications.NotificationHandlerFactory(app_context, ApplicationInstance.ApplicationInfo, event_notifier, logger).CreateAbortingNotificationHandler();
            Loop = new RouteLoop(app_context,
                provider.GetRequiredService<PriraTor.Core.Documents.Persistence.IGlobalCountersService>(),
                provider.GetRequiredService<PriraTor.Core.Kfis.Persistence.IKfiGlobalsService>(),
                new RouteChainManager(new List<RouteUid>()), server_context, events, ApplicationInstance.Errors,
                new PriraTor.Core.Abstractions.Progress.NullItemProgressFactory(logger), null!, aborting,
                provider.GetRequiredService<IMediator>(), event_notifier,
                provider.GetRequiredService<PriraTor.Core.Abstractions.IMemoryServices>(), logger);

            var errors_folder_path = ErrorsFolderPath.ForRoute(app_context, Route, logger);
            RouteContext = new PriraTor.Core.Routing.Contexts.RouteContext
            {
                Route = Route,
                Metrics = metrics.Routes[Route.Name],
                ItemProgressFactory = new PriraTor.Core.Abstractions.Progress.NullItemProgressFactory(logger),
                EventNotifier = event_notifier,
                KfiSessions = kfi_sessions,
                AuditLogger = (PriraTor.Core.Routing.Logging.AuditLogger)Private("CreateAuditLogger").Invoke(Loop, [Route])!,
                ErrorsFolderPath = errors_folder_path,
                ErrorLogger = new PriraTor.Core.Routing.Logging.ErrorLogger(errors_folder_path, logger),
                ConsecutiveErrorCounter = _errorCounters.ForRoute(Route),
            };
            IntegrationEvents = new IntegrationUnauthorisedAlertEventHandler(app_context, Route, event_notifier, logger);
        }

        public void Dispose()
        {
            _owned.ForEach(owned => owned.Dispose());
            PriraTor.Core.Common.ExternalLicensingProxy.RegisterProxy(_registeredLicensing);
        }

        public Task Acquire()
        {
            var acquire = Private("AcquireBatch");
            var import_folder_options = Activator.CreateInstance(acquire.GetParameters()[6].ParameterType)!;
            return (Task)acquire.Invoke(Loop, [CancellationToken.None, null, RouteContext, Route, IntegrationEvents, _errorCounters, import_folder_options])!;
        }

        public Task RouteBatch(CancellationToken cancel_token = default) =>
            (Task)Private("RouteBatch").Invoke(Loop, [cancel_token, RouteContext, IntegrationEvents, Route])!;
    }

    private static MethodInfo Private(string name) =>
        typeof(RouteLoop).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)!;
}
