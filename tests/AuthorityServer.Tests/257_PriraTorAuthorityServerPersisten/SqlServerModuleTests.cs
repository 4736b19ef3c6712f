/*
 * Checks how Startup picks a database module from the configured provider name. ConfigureServices
 * builds the settings, context and in-memory configuration that Startup needs, then returns the
 * service collection without building it. The SQL Server test inspects the registrations, resolves
 * the repositories from a scope and asks EF Core's migrator for its SQL script, which is produced
 * without opening a connection. The second test confirms that SQLite is chosen when named, and
 * that an unrecognised provider name is refused.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using PriraTor.AuthorityServer;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using PriraTor.AuthorityServer.Users.Database;
using PriraTor_Authority.Database;
using PriraTor.AuthorityServer.Persistence.SqlServer;
using PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;
using PriraTor.AuthorityServer.Settings.IniSerialisers;
using PriraTor.AuthorityServer.Settings.Models;
using PriraTor.Settings;

namespace AuthorityServer.Tests;

/// <summary>
/// The database module is chosen by the ConnectionStrings:DefaultConnection settings that Startup
/// reads. SQL Server does not run here, so the SQL Server path is followed up to the SQL its
/// migrations would run.
/// </summary>
public class SqlServerModuleTests
{
    /// <summary>
    /// Fills the settings through the INI serialiser and gives Startup a temporary folder as the
    /// data path. The unbuilt collection is returned so tests can inspect the registrations or
    /// build a provider.
    /// </summary>
    private static IServiceCollection ConfigureServices(string provider_name)
    {
        var settings = new ServerSettings();
        IniSerialiser.Deserialise(settings, new IniConfig(NullLogger.Instance));
        var context = new AuthorityServerContext { ServerDataPath = Path.GetTempPath(), Settings = settings };
        var server_info = new AuthorityServerInfo { ProductName = "p", ProductVersion = "1", ServerNameWithDomain = "host", TenantId = "" };
        // These two keys are how Startup learns the provider and connection string. The connection
        // string is never used to connect here.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:DefaultConnection:ProviderName"] = provider_name,
            ["ConnectionStrings:DefaultConnection:ConnectionString"] = "Server=127.0.0.1;Database=Authority;Trusted_Connection=False;Encrypt=False",
        }).Build();

        var services = new ServiceCollection();
        // Logging is added before Startup registers its services, so the built provider can supply
        // logging services.
        services.AddLogging();
        new Startup(NullLogger.Instance, context, server_info, configuration).ConfigureServices(services);
        return services;
    }

    [Fact]
    public void Sql_server_provider_selects_the_sql_server_module_and_its_migration_creates_the_schema()
    {
        var services = ConfigureServices("Microsoft.EntityFrameworkCore.SqlServer");

        // Single requires exactly one module registration. ImplementationInstance is set only when
        // the module was registered as an instance.
        var module = services.Single(d => d.ServiceType == typeof(IDatabaseModule)).ImplementationInstance;
        // The type is compared by name as a string, not by type reference.
        Assert.Equal("SqlServerModule", module!.GetType().Name);

        using var provider = services.BuildServiceProvider();
        // Services are resolved from a scope, as they would be inside a request.
        using var scope = provider.CreateScope();
        Assert.IsType<SqlServerTablesRepository>(scope.ServiceProvider.GetRequiredService<ITablesRepository>());
        foreach (var service in new[] { typeof(IAuditRepository), typeof(ILicensingRepository), typeof(IThroughputRepository), typeof(ICountersRepository),
                                        typeof(IResourceLockRepository), typeof(IUserSettingsRepository), typeof(IBackupsRepository),
                                        typeof(IDiscoveryUnitOfWork), typeof(ILineItemsUnitOfWork) })
        {
            // Each repository or unit of work must come from the SQL Server persistence namespace,
            // so none falls back to another provider's class.
            Assert.StartsWith("PriraTor.AuthorityServer.Persistence.SqlServer", scope.ServiceProvider.GetRequiredService(service).GetType().Namespace);
        }

        var db_context = scope.ServiceProvider.GetRequiredService<ApplicationDbContext>();
        Assert.Equal("Microsoft.EntityFrameworkCore.SqlServer", db_context.Database.ProviderName);
        // GenerateScript with no arguments returns the SQL for every migration from an empty
        // database.
        var script = db_context.GetService<IMigrator>().GenerateScript();
        // Square-bracket identifiers are SQL Server syntax, so finding them shows that the script
        // targets SQL Server.
        Assert.Contains("CREATE TABLE [AspNetUsers]", script);
        Assert.Contains("CREATE TABLE [IDCounters]", script);
    }

    [Fact]
    public void Sqlite_provider_selects_the_sqlite_module_and_an_unknown_provider_is_refused()
    {
        var services = ConfigureServices("Microsoft.EntityFrameworkCore.Sqlite");
        Assert.Equal("SqliteModule", services.Single(d => d.ServiceType == typeof(IDatabaseModule)).ImplementationInstance!.GetType().Name);

        // An unrecognised provider name makes Startup throw NotSupportedException while services
        // are being configured.
        var error = Assert.Throws<NotSupportedException>(() => ConfigureServices("Oracle"));
        // The message quotes the refused provider name.
        Assert.Contains("'Oracle'", error.Message);
    }
}
