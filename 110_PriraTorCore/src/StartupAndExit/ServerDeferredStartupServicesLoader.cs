/*
 * Hosted lifecycle service that does its startup work in the host's starting phase. It builds the
 * integrations catalogue and loads the connector and plugin assemblies, plus the built-in
 * connectors, into the shared AppContext. For the Routing service type only, it also resets
 * connection-profile tokens, migrates the SQLite application database and the global counters, and
 * creates a memory event listener. Every other lifecycle callback completes at once.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Core.Abstractions;
using PriraTor.Core.Common;
using PriraTor.Core.Documents.Persistence;
using PriraTor.Core.Integrations;
using PriraTor.Core.Integrations.Connectors;
using PriraTor.Core.Integrations.Connectors.CsvLookups;
using PriraTor.Core.Server;
using PriraTor.Persistence.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;

namespace PriraTor.Core.StartupAndExit;

public sealed class ServerDeferredStartupServicesLoader : IHostedLifecycleService
{
    private readonly PriraTor.Core.Common.AppContext _appContext;
    private readonly IServiceProvider _serviceProvider;
    private readonly ILogger _logger;

    public ServerDeferredStartupServicesLoader(PriraTor.Core.Common.AppContext app_context,
        IServiceProvider service_provider,
        ILogger logger)
    {
        _appContext = app_context;
        _serviceProvider = service_provider;
        _logger = logger;
    }

    public Task StartAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }

    public Task StartedAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// The host calls StartingAsync on lifecycle services before any hosted service's StartAsync,
    /// so this loading finishes before RouteService starts.
    /// </summary>
    public async Task StartingAsync(CancellationToken cancellation_token)
    {
        // Ensure we have loaded the catalogue at the point that services are starting and WinForms
        // is available (i.e. after GUI Hosts have been created)
        var catalogue_factory = new IntegrationsCatalogueFactory(_appContext, _logger);
        var catalogue = catalogue_factory.Create();

        // Load the Connectors
        _logger.LogInformation("Connectors - loading");
        _appContext.Integrations.Connectors.LoadFromCatalogue(catalogue.ConnectorAssemblies);
        // These built-in connectors are constructed here instead of coming from the catalogue
        // assemblies.
        IConnector[] internal_connectors =
        [
            new RunCommandConnector(new NotSupportedRunCommandBrowseHandler(), _logger),
            new PrintDocumentConnector(),
            new ChecksumConnector(_logger),
            new CsvLookupsConnector(_appContext)
        ];
        // Loaded after the catalogue connectors.
        _appContext.Integrations.Connectors.LoadInternalConnectors(internal_connectors);

        // Load the Plugins
        _logger.LogInformation("Plugins - loading");
        _appContext.Integrations.Plugins.LoadFromCatalogue(catalogue.PluginAssemblies);

        // The Integration service type skips the token reset, the migrations and the memory
        // listener.
        if (_appContext.Startup.ServiceType == AppServiceType.Routing)
        {
            var connection_profile_service = new ConnectionProfileService(_appContext.ConnectorServices,
                _appContext, _logger);
            await connection_profile_service.ResetTokensForStartup(cancellation_token).ConfigureAwait(false);

            // The scope lets scoped services such as the DbContext be resolved, and it is disposed
            // when StartingAsync returns.
            using var scope = _serviceProvider.CreateScope();
            await ApplyApplicationDbMigrations(scope.ServiceProvider)
                .ConfigureAwait(false);

            new Common.MemoryEventListener(
                scope.ServiceProvider.GetRequiredService<IMemoryServices>(),
                Common.ApplicationInstance.Errors,
                _logger);
        }
    }

    /// <summary>
    /// Schema migrations run first, and the counter migration runs second, once the database schema
    /// is up to date.
    /// </summary>
    private async Task ApplyApplicationDbMigrations(IServiceProvider service_provider)
    {
        _logger.LogInformation("Ensuring Application DB");
        var application_db_context = service_provider
            .GetRequiredService<SqliteApplicationDbContext>();
        // EF Core's MigrateAsync applies any pending migrations and creates the database if it
        // does not exist.
        await application_db_context.Database.MigrateAsync().ConfigureAwait(false);
        var global_counter_service = service_provider
            .GetRequiredService<IGlobalCountersService>();
        var global_counter_migrator =
            new GlobalCountersConfigToDatabaseMigrator(_appContext, global_counter_service,
                TimeProvider.System, _logger);
        await global_counter_migrator.MigrateAsync().ConfigureAwait(false);
    }

    public Task StopAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }

    public Task StoppedAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }

    public Task StoppingAsync(CancellationToken cancellation_token)
    {
        return Task.CompletedTask;
    }
}
