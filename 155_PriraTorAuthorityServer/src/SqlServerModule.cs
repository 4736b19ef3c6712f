/*
 * Registers a SQL Server–backed persistence layer with dependency injection. It builds one scoped
 * ApplicationDbContext per scope from the stored connection string, maps repository and
 * unit-of-work interfaces to their implementations, and points Identity stores and a health check
 * at that same context. DoMigrations applies pending EF Core migrations before seeding users and
 * roles.
 */
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Identity;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.AuthorityServer.Persistence.SqlServer;
using PriraTor.AuthorityServer.Persistence.SqlServer.Repositories;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using PriraTor.AuthorityServer.Settings;
using PriraTor.AuthorityServer.Users.Database;
using PriraTor_Authority.Database;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.AuthorityServer
{
    class SqlServerModule : IDatabaseModule
    {
        /// <summary>
        /// Read only inside the context factory, so each new scope builds its context from this
        /// value.
        /// </summary>
        private readonly string _connectionString;

        /// <summary>
        /// The string is stored without checks, so a bad value shows up only when a context first
        /// opens a connection.
        /// </summary>
        public SqlServerModule(string connection_string)
        {
            _connectionString = connection_string;
        }

        public void ConfigureServices(IServiceCollection services)
        {
            // Needed for SqliteBackupsRepository to compile.
            services.AddSingleton<SqliteDatabasePaths>();
            // Database (s)
            services.AddScoped<ApplicationDbContext>(sp => new ApplicationDbContext(sp.GetRequiredService<ILoggerFactory>(), _connectionString));

            // Repositories
            services.AddScoped<IAuditRepository, SqlServerAuditRepository>();
            // Scoped lifetime means repositories resolved in the same scope share one
            // ApplicationDbContext instance.
            services.AddScoped<IBackupsRepository, SqlServerBackupsRepository>();
            services.AddScoped<ICountersRepository, SqlServerCountersRepository>();
            services.AddScoped<ILicensingRepository, SqlServerLicensingRepository>();
            services.AddScoped<IResourceLockRepository, SqlServerResourceLockRepository>();
            services.AddScoped<ITablesRepository, SqlServerTablesRepository>();
            services.AddScoped<IThroughputRepository, SqlServerThroughputRepository>();
            services.AddScoped<IUserSettingsRepository, SqlServerUserSettingsRepository>();

            // Unit of Works
            services.AddScoped<IDiscoveryUnitOfWork, DiscoveryUnitOfWork>();
            services.AddScoped<ILineItemsUnitOfWork, LineItemsUnitOfWork>();
        }

        public IdentityBuilder AddEntityFrameworkStores(IdentityBuilder builder)
        {
            // Identity's user and role stores persist through the same ApplicationDbContext as the
            // repositories.
            return builder.AddEntityFrameworkStores<ApplicationDbContext>();
        }

        public void DoMigrations(IServiceProvider service_provider, int current_version)
        {
            // Migrate blocks until the schema is current, which must happen before seeding so the
            // tables it writes to exist.
            service_provider.GetRequiredService<ApplicationDbContext>().Database.Migrate();

            // Now run the SeedUsersAndRoles class to ensure the users are in the database.
            service_provider.GetRequiredService<SeedUsersAndRoles>().ExecuteAsync().GetAwaiter().GetResult();
        }

        public Microsoft.Extensions.DependencyInjection.IHealthChecksBuilder AddHealthChecks(Microsoft.Extensions.DependencyInjection.IHealthChecksBuilder health_checks_builder)
        {
            // The registered check reports healthy only when the context can reach the database.
            return health_checks_builder.AddDbContextCheck<ApplicationDbContext>();
        }

    }
}
