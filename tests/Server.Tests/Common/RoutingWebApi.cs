// Core's routing web API (Startup, hosted by 190's WebServiceHost) started in-process as RouteService starts it,
// for the tests that call it (also linked into tests/WebApps.Integrations.Tests).
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.Configuration.Models;
using PriraTor.Core.Common;
using PriraTor.Core.Routing;
using PriraTor.Core.Routing.Web;
using PriraTor.Core.Server;
using PriraTor.Routing;
using PriraTor.Routing.Metrics;
using PriraTor.Server.Api.Client;
using PriraTor.Server.DocumentQueues;
using PriraTor.Server.Events;
using PriraTor.Server.Web;
using PriraTor.WebServices;
using PriraTor.WebServices.Hosting;
using AppContext = PriraTor.Core.Common.AppContext;

namespace Server.Tests.Common;

/// <summary>
/// Writes the given settings, on a free loopback port, to PriraTor.cfg in the common data folder, loads and validates
/// them as the console does (the validation adds the "_Default" route and makes it current), and hosts the web API
/// over Core's route store, import folders, route paths, file logger, the server identification from the settings
/// and a route server that is not routing (routing is behind the licence).
/// </summary>
internal sealed class RoutingWebApi : IDisposable
{
    private readonly ILoggerFactory _loggerFactory = LoggerFactory.Create(_ => { });
    private readonly WebServiceHost _host;

    public RoutingWebApi(string common_data, ApplicationConfiguration settings, TimeSpan? claims_expire_after = null)
    {
        ApplicationInstance.SetApplicationInfo("PriraTor", ExecutableInfo.GetCurrent());
        var logger = NullLogger.Instance;
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        settings.ServerSettings.BaseAddress = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/";
        listener.Stop();
        var file = Path.Combine(Directory.CreateDirectory(common_data).FullName, "PriraTor.cfg");
        Assert.True(PriraTor.Core.Settings.SettingsUtil.SerialiseAndSave(settings, "1.0.0.0",
            new PriraTor.Settings.RobustIniConfig(logger) { FilePath = file }, logger));

        AppContext = new AppContext { CommonDataFolder = common_data, ConfigFile = new PriraTor.Settings.RobustIniConfig(logger), AppConfig = new ApplicationConfiguration() };
        AppContext.ConfigFile.Load(file);
        Assert.True(new PriraTor.Settings.Serialisers.IniSerialisers.IniSerialiser(AppContext.ConfigFile, logger).Deserialise(AppContext.AppConfig).Succeeded);
        PriraTor.Configuration.Validation.SettingsValidator.ValidateFullConfig(AppContext.AppConfig, true);

        var server_config = AppContext.AppConfig.ServerSettings;
        var identification = ServerIdentificationFromSettings.Instance.Create(server_config);
        Metrics = (RouteServerMetrics)RouteServiceMethod("BuildServerMetrics").Invoke(null, [AppContext.AppConfig.Routes])!;
        var chain_manager = new RouteChainManager(new RouteChainBuilder(logger, AppContext.AppConfig).FromConfiguration().RouteUids);
        var event_bus = new RoutingEventBus();
        var route_server = new RouteServer(identification, AppContext, null!, new PriraTor.Core.Kfis.Persistence.KfiGlobalsService(null!),
            new AppServiceHost(AppContext, logger), chain_manager, new RoutingEventsAdapter(event_bus, Metrics), Metrics, null!, null!, null!, null!, null!, logger);
        var service_configuration = new ServiceConfiguration
        {
            AuthenticationOptions = (AuthenticationOptions)RouteServiceMethod("GetAuthenticationOptions").Invoke(null, [server_config])!,
            DocumentQueues = new DocumentQueuesConfiguration
            {
                SqliteDatabasePath = Path.Combine(common_data, "DocumentQueues.db"),
                FileStoreDirectory = Path.Combine(common_data, "DocumentQueues", "Files"),
                ClaimsExpireAfter = claims_expire_after ?? TimeSpan.FromMinutes(10)
            }
        };
        var startup = new Startup(logger, service_configuration, new FileLoggerManager(), route_server.Identification, route_server,
            new RouteStore(AppContext, logger), new RouteImportFolderProvider(AppContext, logger), new RoutePathsProvider(AppContext, logger),
            event_bus, route_server.Metrics, chain_manager, null!, null!, null!, null!);
        _host = new WebServiceHost(_loggerFactory);
        _host.Start(new StartOptions { BaseAddress = server_config.BaseAddress }, startup.ConfigureServices, startup.Configure);
        BaseAddress = server_config.BaseAddress;
    }

    public AppContext AppContext { get; }

    public RouteServerMetrics Metrics { get; }

    public string BaseAddress { get; }

    /// <summary>130's document-queue client for this API, sending the service API key of its settings.</summary>
    public DocumentQueuesClient Queues() =>
        new(new Uri(BaseAddress), new ApiKeyHandler(AppContext.AppConfig.ServerSettings.ServiceApiKey), NullLogger.Instance);

    private sealed class ApiKeyHandler(string api_key) : DelegatingHandler(new SocketsHttpHandler())
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellation_token)
        {
            request.Headers.Add("X-Api-Key", api_key);
            return base.SendAsync(request, cancellation_token);
        }
    }

    private static MethodInfo RouteServiceMethod(string name) =>
        typeof(RouteService).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic)!;

    public void Dispose()
    {
        _host.Stop();
        _host.Dispose();
        _loggerFactory.Dispose();
    }
}
