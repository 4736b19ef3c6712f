/*
 * Runs the deferred second stage of desktop startup. It first refreshes a JSON catalogue of
 * connector and plugin assemblies, then loads connectors from that catalogue and from a fixed
 * built-in set, and then loads plugins. Only in authority-server mode does it also reset
 * connection tokens, migrate the application database and create a memory event listener.
 * ExecuteAsync drives these steps in that order. The database work resolves its services from a DI
 * scope created from the injected provider.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using PriraTor.Persistence.Sqlite;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Common;
using PriraTor.Core.StartupAndExit;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.CsvLookups;
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Desktop.Integrations.Connectors;
using PriraTor.Desktop.Integrations.Connectors.UI;
using PriraTor.Integrations;

namespace PriraTor.Desktop.StartupAndExit;

internal sealed class DesktopDeferredStartupServicesLoader
{
    private readonly ILogger _logger;
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly IServiceProvider _serviceProvider;

    public DesktopDeferredStartupServicesLoader(PriraTor.Core.Common.AppContext app_context,
                                               IServiceProvider service_provider,
                                               ILogger logger)
    {
        _appContext = app_context;
        _serviceProvider = service_provider;
        _logger = logger;
    }

    /// <summary>
    /// The cancellation token is used only for the token reset. The loading and migration steps
    /// receive no token.
    /// </summary>
    public async Task ExecuteAsync(CancellationToken cancellation_token)
    {
        var connector_catalogue_file = new CatalogueFile(Path.Combine(_appContext.CommonDataFolder, "IntegrationsCatalogue.json"),
                                                        _appContext.Startup.LoadAllConnectors,
                                                        _logger);                                                            
        // The catalogue is loaded, refreshed against the connectors folder and both plugin
        // folders, then saved. Only after that are its ConnectorAssemblies and PluginAssemblies
        // lists read below, so both loaders see the refreshed lists.
        connector_catalogue_file.Load();
        connector_catalogue_file.RefreshConnectorAssemblies(ApplicationInstance.ApplicationFolders.ConnectorsFolder);
        connector_catalogue_file.RefreshPluginAssemblies(ApplicationInstance.ApplicationFolders.InternalPluginsFolder, ApplicationInstance.ApplicationFolders.PluginsFolder);
        connector_catalogue_file.Save();

        _logger.LogInformation("Connectors - loading");
        _appContext.Integrations.Connectors.LoadFromCatalogue(connector_catalogue_file.ConnectorAssemblies);

        // These built-in connectors are constructed directly rather than found through the
        // catalogue. They are registered after the catalogue connectors have been loaded.
        var internal_rest_connectors = new IConnector[] {new Core.Integrations.Connectors.RunCommandConnector(new RunCommandBrowseHandler(_logger),
                                                                                                              _logger),
                                                        new PrintDocumentConnector(),
                                                        new SendToSecondViewerConnector(_appContext),                                                        
                                                        new ChecksumConnector(_logger),
                                                        new CsvLookupsConnector(_appContext),
        };
        _appContext.Integrations.Connectors.LoadInternalConnectors(internal_rest_connectors);

        _logger.LogInformation("Plugins - loading");
        _appContext.Integrations.Plugins.LoadFromCatalogue(connector_catalogue_file.PluginAssemblies);

        // Every mode other than AuthorityServer skips the token reset, the database migrations and
        // the memory listener.
        if (_appContext.Startup.Mode == ExecutionMode.AuthorityServer)
        {
            var connection_profile_service = new ConnectionProfileService(_appContext.ConnectorServices, _appContext, _logger);
            await connection_profile_service.ResetTokensForStartup(cancellation_token).ConfigureAwait(false);

            // The scope is disposed when ExecuteAsync returns, which happens after the migrations
            // and the listener construction below.
            using var scope = _serviceProvider.CreateScope();
            await ApplyApplicationDbMigrations(scope.ServiceProvider).ConfigureAwait(false);

            // The listener is discarded rather than stored, so this method keeps no reference to
            // it.
            _ = new MemoryEventListener(scope.ServiceProvider.GetRequiredService<IMemoryServices>(),
                                        ApplicationInstance.Errors,
                                        _logger);
        }
    }

    /// <summary>
    /// The schema migrations on the SQLite application DbContext are awaited before the global
    /// counters migrator is created and run. The migrator is given the system clock.
    /// </summary>
    private async Task ApplyApplicationDbMigrations(IServiceProvider service_provider)
    {
        _logger.LogInformation("Ensuring Application DB");

        var application_db = service_provider.GetRequiredService<SqliteApplicationDbContext>();
        await application_db.Database.MigrateAsync().ConfigureAwait(false);

        var counter = service_provider.GetRequiredService<IGlobalCountersService>();
        var migrator = new PriraTor.Core.StartupAndExit.GlobalCountersConfigToDatabaseMigrator(_appContext,
                                                                                              counter,
                                                                                              TimeProvider.System,
                                                                                              _logger);
        await migrator.MigrateAsync().ConfigureAwait(false);
    }
}
