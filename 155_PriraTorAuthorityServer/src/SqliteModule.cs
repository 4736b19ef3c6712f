/*
 * Registers the SQLite persistence layer for the authority server: six scoped database contexts,
 * each opened on a path from a shared SqliteDatabasePaths singleton, plus the repositories and
 * units of work built on them, and the Dapper type handlers. DoMigrations brings the databases up
 * to date in a fixed order. It starts with the authority database and identity data, then the
 * audit, backups and tables databases, then the Entity Framework migrations for discovery and line
 * items, and finally licence migrations. AddHealthChecks reports on the same six contexts.
 */
using System;
using System.Linq;
using Dapper;
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Identity;
using PriraTor.AuthorityServer.IdCounters.Database;
using PriraTor.AuthorityServer.LineItems;
using PriraTor.AuthorityServer.Licensing;
using PriraTor.AuthorityServer.Licensing.Database;
using PriraTor.AuthorityServer.LookupTables.Database;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit;
using PriraTor.AuthorityServer.Persistence.Sqlite.Authority;
using PriraTor.AuthorityServer.Persistence.Sqlite.Backups;
using PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;
using PriraTor.AuthorityServer.Persistence.Sqlite.LineItems;
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables;
using PriraTor.AuthorityServer.Persistence.Sqlite.TypeHandlers;
using PriraTor.AuthorityServer.ResourceLocks.Database;
using PriraTor.AuthorityServer.Settings;
using PriraTor.AuthorityServer.Users.Database;
using PriraTor_Authority.Database;
using Microsoft.AspNetCore.Identity;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer
{
    internal class SqliteModule : IDatabaseModule
    {
        public void ConfigureServices(IServiceCollection services)
        {
            // One SqliteDatabasePaths instance is shared by every context factory below, so all
            // scopes open the same files.
            services.AddSingleton<SqliteDatabasePaths>();

            // Use TypeHandlers for Dapper to handle certain DBTypes more gracefully
            SqlMapper.AddTypeHandler(new BooleanTypeHandler());
            // These handlers, like the boolean one above, are registered on Dapper's static
            // SqlMapper, so they apply process-wide to every Dapper query, not only to this
            // service collection.
            SqlMapper.AddTypeHandler(new DateTimeTypeHandler());
            SqlMapper.AddTypeHandler(new DateTimeOffsetTypeHandler());

            // Inject Context using scope, the connection should then be tied into SqliteTransactionScope in ConnectDatabase
            services.AddScoped<SqliteAuthorityDbContext>(sp =>
            {
                // Each scope gets its own authority context opened on the authority database path
                // with the container's logger factory; the other five contexts follow the same
                // pattern with their own paths.
                var paths = sp.GetRequiredService<SqliteDatabasePaths>();
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new SqliteAuthorityDbContext(paths.AuthorityDatabasePath, logger_factory);
            });
            services.AddScoped<SqliteAuditDbContext>(sp =>
            {
                var paths = sp.GetRequiredService<SqliteDatabasePaths>();
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new SqliteAuditDbContext(paths.AuditDatabasePath, logger_factory);
            });
            services.AddScoped<SqliteBackupsDbContext>(sp =>
            {
                var paths = sp.GetRequiredService<SqliteDatabasePaths>();
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new SqliteBackupsDbContext(paths.BackupsDatabasePath, logger_factory);
            });
            services.AddScoped<SqliteTablesDbContext>(sp =>
            {
                var paths = sp.GetRequiredService<SqliteDatabasePaths>(); 
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new SqliteTablesDbContext(paths.TablesDatabasePath, logger_factory);
            });
            services.AddScoped<DiscoveryDbContext>(sp =>
            {
                var paths = sp.GetRequiredService<SqliteDatabasePaths>();
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new DiscoveryDbContext(paths.DiscoveryDatabasePath, logger_factory);
            });
            services.AddScoped<LineItemsDbContext>(sp =>
            {
                var paths = sp.GetRequiredService<SqliteDatabasePaths>();
                var logger_factory = sp.GetRequiredService<ILoggerFactory>();
                return new LineItemsDbContext(paths.LineItemsDatabasePath, logger_factory);
            });

            // DI for Repositories
            services.AddScoped<IAuditRepository, SqliteAuditRepository>();
            services.AddScoped<IBackupsRepository, SqliteBackupsRepository>();
            services.AddScoped<ICountersRepository, SqliteCountersRepository>();
            services.AddScoped<ILicensingRepository, SqliteLicensingRepository>();
            services.AddScoped<IResourceLockRepository, SqliteResourceLockRepository>();
            services.AddScoped<ITablesRepository, SqliteTablesRepository>();
            services.AddScoped<IThroughputRepository, SqliteThroughputRepository>();
            services.AddScoped<IUserSettingsRepository, SqliteUserSettingsRepository>();
            services.AddScoped<IDiscoveryUnitOfWork, DiscoveryUnitOfWork>();
            services.AddScoped<ILineItemsUnitOfWork, LineItemsUnitOfWork>();
        }

        public IdentityBuilder AddEntityFrameworkStores(IdentityBuilder builder)
        {
            // Identity's user and role stores are backed by the authority context, so identity
            // data lives in the authority database.
            return builder.AddEntityFrameworkStores<SqliteAuthorityDbContext>();
        }

        public void DoMigrations(IServiceProvider service_provider, int current_version)
        {
            var logger = service_provider.GetRequiredService<ILogger<SqliteModule>>();

            // Database migrations finish before licence migrations start; the latter are created
            // through ActivatorUtilities so their constructor arguments come from the provider.
            EnsureDatabases(logger, service_provider, current_version);
            ActivatorUtilities.CreateInstance<LicenseMigrations>(service_provider).Migrate(current_version);
        }

        private static void EnsureDatabases(ILogger logger, IServiceProvider service_provider, int migration_number)
        {
            // The authority database is migrated first; its result is the collection of migrated
            // users that is checked below.
            var migrated_users = ActivatorUtilities.CreateInstance<AuthorityDatabaseMigrations>(service_provider).Migrate(migration_number);

            var seeder = service_provider.GetRequiredService<SeedUsersAndRoles>();
            // Seeding is asynchronous but is blocked on here because DoMigrations is synchronous.
            seeder.ExecuteAsync().GetAwaiter().GetResult();

            // User migrations run only when the authority migration returned no users; for
            // example, if it returned two users, this step is skipped for that start.
            if (!migrated_users.Any())
            {
                // We cant really do this all the time as we would be updating the password for every restart
                ActivatorUtilities.CreateInstance<Persistence.Sqlite.Authority.UserMigrations>(service_provider).DoMigrations();
            }

            // Both services come from the given provider; the context is the scoped authority
            // context registered in ConfigureServices.
            var normaliser = service_provider.GetRequiredService<ILookupNormalizer>();
            var context = service_provider.GetRequiredService<SqliteAuthorityDbContext>();
            RefreshAspNetUsersNormalisation(logger, context, normaliser);

            // The audit, backups and tables databases are migrated to the same migration number,
            // in that order.
            ActivatorUtilities.CreateInstance<PriraTor.AuthorityServer.Persistence.Sqlite.Audit.AuditDatabaseMigrations>(service_provider).Migrate(migration_number);
            ActivatorUtilities.CreateInstance<PriraTor.AuthorityServer.Persistence.Sqlite.Backups.BackupsDatabaseMigrations>(service_provider).Migrate(migration_number);
            ActivatorUtilities.CreateInstance<PriraTor.AuthorityServer.Persistence.Sqlite.Tables.TablesDatabaseMigrations>(service_provider).Migrate(migration_number);

            // Discovery and line items use Entity Framework migrations instead, so the migration
            // number does not apply to them.
            service_provider.GetRequiredService<DiscoveryDbContext>().Database.Migrate();
            service_provider.GetRequiredService<LineItemsDbContext>().Database.Migrate();
        }

        private static void RefreshAspNetUsersNormalisation(ILogger logger, SqliteAuthorityDbContext application_db_context, ILookupNormalizer lookup_normalizer)
        {
            logger.LogInformation("Refreshing AspNetUsers normalisation");

            // AsTracking keeps the edits below tracked even if the context defaults to no-tracking
            // queries, so the single SaveChanges call writes them all.
            var users = application_db_context.Users.AsTracking();
            foreach (var user in users)
            {
                // Every user is renormalised on each start; for example, with the default Identity
                // normaliser a user name of "admin" gets "ADMIN". An empty table leaves
                // SaveChanges with nothing to write.
                user.NormalizedUserName = lookup_normalizer.NormalizeName(user.UserName);
            }
            application_db_context.SaveChanges();
        }

        public Microsoft.Extensions.DependencyInjection.IHealthChecksBuilder AddHealthChecks(Microsoft.Extensions.DependencyInjection.IHealthChecksBuilder health_checks_builder)
        {
            // One Entity Framework context check is added per database, covering the same six
            // contexts registered in ConfigureServices, and the builder is returned for chaining.
            health_checks_builder.AddDbContextCheck<SqliteAuthorityDbContext>();
            health_checks_builder.AddDbContextCheck<SqliteAuditDbContext>();
            health_checks_builder.AddDbContextCheck<SqliteBackupsDbContext>();
            health_checks_builder.AddDbContextCheck<SqliteTablesDbContext>();
            health_checks_builder.AddDbContextCheck<DiscoveryDbContext>();
            health_checks_builder.AddDbContextCheck<LineItemsDbContext>();
            return health_checks_builder;
        }
    }
}
