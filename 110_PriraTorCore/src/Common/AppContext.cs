/*
 * Holds the application-wide settings, services and state in one object, and hands them to other
 * code through several provider interfaces. Start-up needs a fixed order of calls.
 * OnLoggingInitialised comes first: it stores the logger and creates a silent audit writer, the
 * AuthorityServer context, the concurrent licence and the throughput context. AppConfig and
 * CommonDataFolder must then be set before Initialise builds the lookups, integrations, the
 * configured audit writer and the remaining services. Dispose tears down integrations, the
 * concurrent licence and the lookups, then blocks until queued saves finish.
 */
using PriraTor.AuthorityServer;
using PriraTor.Configuration.Models;
using PriraTor.Core.Abstractions.Integrations;
using PriraTor.Core.AuthorityServer;
using PriraTor.Core.Auditing;
using PriraTor.Core.Common.Identity;
using PriraTor.Core.Common.Notifications;
using PriraTor.Core.Data;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Plugins;
using PriraTor.Core.LineItems;
using PriraTor.Core.Recognition.Discovery;
using PriraTor.Core.Settings;
using PriraTor.Core.StartupAndExit;
using PriraTor.Core.Threading.Tasks;
using PriraTor.Data.CsvDb;
using PriraTor.Integrations.Authentication.Abstractions;
using PriraTor.Integrations.Connectors;
using PriraTor.Integrations.Connectors.Client;
using PriraTor.Integrations.Licensing;
using PriraTor.Integrations.Plugins;
using PriraTor.Kfis.Relationships;
using PriraTor.Settings;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.Common;

/// <summary>
/// Each provider interface is implemented explicitly by a getter that forwards to the public
/// property of the same name, so code holding only the interface gets read access while this class
/// keeps the setters.
/// </summary>
public class AppContext : IApplicationSettingsProvider, IConfigFileProvider, ICsvLookupsProvider, ICurrentUserQuery,
    ICommonDataFolderAccessor, IDisposable
{
    public bool HasConsole { get; set; }
    public IConfigFile? ConfigFile { get; set; }

    IConfigFile? IConfigFileProvider.ConfigFile => ConfigFile;

    public ApplicationConfiguration? AppConfig { get; set; }

    ApplicationConfiguration? IApplicationSettingsProvider.AppConfig => AppConfig;

    public StartupContext Startup { get; } = new();

    public string CommonDataFolder { get; set; } = string.Empty;

    /// <summary>
    /// Blocks the calling thread until SaveTaskManager's wait completes; Dispose calls it as its
    /// last teardown step.
    /// </summary>
    public void WaitForPendingSaves()
    {
        // Needs OnLoggingInitialised to have run first, because _logger is null until then.
        _logger.LogInformation("Waiting for pending saves");
        SaveTaskManager?.WaitAsync(false).GetAwaiter().GetResult();
        _logger.LogInformation("Finished waiting for pending saves");
    }

    /// <summary>
    /// Created with the context and never replaced, so every caller queues onto the same chain and
    /// WaitForPendingSaves waits on all of them.
    /// </summary>
    public TaskExecuteLastOnlyChain SaveTaskManager { get; } = new();

    // Integrations Manager
    public IntegrationManager Integrations { get; private set; }

    // Temporary storage for recently referenced documents received from an integration
    // E.g. for KFI document reference lookups
    public IIntegrationDocumentReferences DocumentReferences { get; set; }

    /// <summary>
    /// AuthorityServer context that allows access to application level authorities (config, lookups, etc...)
    /// </summary>
    public AuthorityServerContext AuthorityServer { get; private set; }

    public DiscoveryServices DiscoveryServices { get; private set; }

    // LineItems Services
    public LineItemsServices LineItemsServices { get; private set; }

    public IdCounterService IdCounterService { get; private set; }

    /// <summary>
    /// Services for the plugin integration (like upload and KFI)
    /// </summary>
    public PluginServices PluginServices { get; private set; }

    /// <summary>
    /// Services for the connectors (like DMS search)
    /// </summary>
    public ConnectorServices ConnectorServices { get; private set; }

    /// <summary>
    /// Throughput context, for handling multi-client throughput
    /// </summary>
    public ThroughputContext Throughput { get; private set; }

    /// <summary>
    /// Concurrent licence context.
    /// </summary>
    public ConcurrentLicense ConcurrentLicense { get; private set; }

    /// <summary>
    /// A dependency graph of dependencies, used for solving KFI input relationships (and UI display)
    /// </summary>
    public DependencyGraphManager DependencyGraphManager { get; private set; }

    /// <summary>
    /// Swaps in a fresh reference store rather than emptying the current one, so code that kept the
    /// old instance still sees its entries.
    /// </summary>
    public void ClearDocumentReferences()
    {
        _logger.LogInformation("Clearing integration recent document references");
        DocumentReferences = new IntegrationDocumentReferences(string.Empty);
    }

    /// <summary>
    /// Null until InitialiseLookups runs.
    /// </summary>
    public CsvDatabase? Lookups { get; private set; }

    CsvDatabase? ICsvLookupsProvider.Lookups => Lookups;

    /// <summary>
    /// Licence
    /// </summary>
    public ApplicationLicense License { get; } = new();

    public bool LegacyTwain { get; set; }

    /// <summary>
    /// Must run before Initialise and before anything that logs, because it is the only place
    /// _logger, AuthorityServer, ConcurrentLicense and Throughput are set.
    /// </summary>
    public void OnLoggingInitialised(ILogger logger, AuthorityServerClientFactoryOptions default_authority_server_client_factory_options)
    {
        _logger = logger;

        // Initialise with null implementation until AuditDatabase is set (establishes a "silent" logging sink to prevent null ref exceptions)
        AuditDatabaseWriter = new AuditDatabaseWriter(NullAuditDatabaseProvider.Instance, logger);
        // AuditDatabase is assigned only here, so it keeps this instance for the life of the
        // context, while AuditDatabaseWriter is replaced later in Initialise.
        AuditDatabase = new AuditDatabase(logger);

        // InitialiseLookups and IdCounterService both read AuthorityServer, so it has to exist
        // before Initialise is called.
        AuthorityServer = new AuthorityServerContext(default_authority_server_client_factory_options, logger);

        ConcurrentLicense = new ConcurrentLicense(logger);
        Throughput = new ThroughputContext(logger);
    }

    /// <summary>
    /// Returns false if any step throws, after logging the exception; the steps after the failing
    /// one are skipped, so their properties keep their previous values (null on a first run) while
    /// the earlier ones stay set.
    /// </summary>
    public bool Initialise(
        IDesktopSignInHandlerFactory sign_in_handler_factory,
        IWebView2EnvironmentFactory? web_view_environment_factory,
        IEventNotifier event_notifier)
    {
        try
        {
            // Lookups and integrations are built before the audit writer is replaced; until that
            // replacement, audit output still goes to the silent provider.
            InitialiseLookups();
            InitialiseIntegrations(sign_in_handler_factory, web_view_environment_factory, event_notifier);

            // The configured audit database replaces the silent one set when logging started.
            AuditDatabaseWriter = new AuditDatabaseWriter(SelectAuditDatabase.ProviderFrom(this, _logger), _logger);

            // StoreSettingsCommand receives this context, so discovery settings are stored through
            // the same AppContext that owns the services.
            DiscoveryServices = new DiscoveryServices(
                _logger, this, new StoreSettingsCommand(this, _logger), AuthorityServer,
                AuthorityServer, ApplicationInstance.ApplicationInfo.Version.Revision);
            LineItemsServices = new LineItemsServices(_logger);

            DependencyGraphManager = new DependencyGraphManager(_logger);

            IdCounterService = new IdCounterService(AuthorityServer, AuthorityServer, _logger);
            return true;
        }
        catch (Exception ex)
        {
            // The whole exception is logged through the {ex} placeholder, so its stack trace is
            // recorded as well.
            _logger.LogError("{ex}", ex);
            return false;
        }
    }

    /// <summary>
    /// Reads AppConfig without a null check, so AppConfig must be set first, and it places the
    /// lookups under CommonDataFolder\Lookups.
    /// </summary>
    public void InitialiseLookups()
    {
        _logger.LogInformation("Initialising Lookups with {backing} backing", AppConfig.LookupsBackingDatabase);

        var lookups_factory = new LookupsFactory(_logger);
        Lookups = lookups_factory.Create(AppConfig.LookupsBackingDatabase, AppFolderPaths.Lookups(this));

        if (AppConfig.UseAuthorityServerTables)
        {
            // The configured number of seconds becomes the cache lifetime; for example, a setting
            // of 300 gives a TimeSpan of five minutes before server-backed lookup tables are
            // fetched again.
            var expiration_time = TimeSpan.FromSeconds(AppConfig.AuthorityServerLookupTablesCacheExpirationTimeInSeconds);
            lookups_factory.RegisterAuthorityServerSource(Lookups, AuthorityServer, expiration_time);
        }
    }

    /// <summary>
    /// Builds one DocumentCombinerFactory and shares it with the plugin manager, the connector
    /// service collection factory and the connector factory; License is likewise shared by the
    /// plugin manager and the connector licence query.
    /// </summary>
    internal void InitialiseIntegrations(
        IDesktopSignInHandlerFactory sign_in_handler_factory,
        IWebView2EnvironmentFactory? web_view_environment_factory,
        IEventNotifier event_notifier)
    {
        var document_combiner_factory = new DocumentCombinerFactory(event_notifier, _logger);
        var local_settings_store_factory = new LocalSettingsStoreFactory(this, _logger);

        var plugin_manager = new PluginsManager(_logger, License, document_combiner_factory);
        // PluginServices must exist before IntegrationManager is built, because it is passed into
        // that constructor.
        PluginServices = new PluginServices(_logger, this, this);

        var connector_service_collection_factory = new ConnectorServiceCollectionFactory(
            this, web_view_environment_factory, document_combiner_factory);
        var connector_license_manager = new ConnectorLicenseQuery(License);
        var connectors_factory = new ConnectorFactory(
            connector_license_manager, connector_service_collection_factory,
            document_combiner_factory, local_settings_store_factory, _logger);
        var connector_manager = new ConnectorsManager(_logger, connectors_factory, connector_service_collection_factory);

        // connector_manager is shared by IntegrationManager and ConnectorServices, so both act on
        // the same set of connectors.
        Integrations = new IntegrationManager(plugin_manager, PluginServices, connector_manager, _logger);
        ConnectorServices = new ConnectorServices(this, connector_manager, sign_in_handler_factory, _logger);
    }

    public int KeystrokesCounter { get; set; }

    public AuditDatabaseWriter AuditDatabaseWriter { get; private set; }

    public AuditDatabase AuditDatabase { get; private set; }

    public LogTargets LogTargets { get; set; }

    /// <summary>
    /// MemberwiseClone makes a shallow copy: the clone shares every service instance,
    /// SaveTaskManager, License and CurrentUser with this context, so disposing either context
    /// disposes services the other still holds.
    /// </summary>
    public AppContext Clone()
    {
        return MemberwiseClone() as AppContext;
    }

    /// <summary>
    /// Current user
    /// </summary>
    public UserIdentity CurrentUser { get; set; } = new();

    UserIdentity ICurrentUserQuery.CurrentUser => CurrentUser;

    /// <summary>
    /// Order matters: integrations, the concurrent licence and the lookups are released first, then
    /// the call blocks on pending saves.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (!_disposed)
        {
            if (disposing)
            {
                Integrations?.Dispose();
                // Not null-checked, so disposal relies on OnLoggingInitialised having run.
                ConcurrentLicense.Dispose();
                Lookups?.Dispose();

                WaitForPendingSaves();
            }

            // Set even when disposing is false, so any later Dispose call does nothing.
            _disposed = true;
        }
    }

    public void Dispose()
    {
        Dispose(true);
    }

    private bool _disposed;
    private ILogger? _logger;
}
