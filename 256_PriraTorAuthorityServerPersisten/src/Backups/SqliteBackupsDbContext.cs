/*
 * Gives EF Core access to a backups SQLite database at a path chosen by the caller, exposing
 * Backup and BackupRun rows as DbSets. The connection, logging and query defaults are set up in
 * OnConfiguring. Column mappings come from two configuration classes applied in OnModelCreating.
 */
using System.Reflection;
using PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Configurations;
using PriraTor.AuthorityServer.Persistence.Sqlite.Backups.Models;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Backups
{
    public class SqliteBackupsDbContext : DbContext
    {
        private readonly string _databasePath;
        private readonly ILoggerFactory _loggerFactory;

        public SqliteBackupsDbContext(string database_path, ILoggerFactory logger_factory)
        {
            _databasePath = database_path;
            _loggerFactory = logger_factory;
        }

        public string DatabasePath => _databasePath;

        public DbSet<BackupDto> Backups { get; set; }

        public DbSet<BackupRunDto> BackupRuns { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
        {
            // The connection string is built from the path alone, so the builder takes care of
            // formatting the Data Source value.
            var builder = new SqliteConnectionStringBuilder();
            builder.DataSource = _databasePath;

            options_builder.UseLoggerFactory(_loggerFactory);
            // Migrations are looked up in the assembly that contains this context, which is where
            // InitialCreate lives.
            options_builder.UseSqlite(builder.ToString(), options => options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName));
            // LINQ queries return entities the context does not track unless a query asks
            // otherwise, so edits made to such results are not saved by SaveChanges alone.
            options_builder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
        }

        protected override void OnModelCreating(ModelBuilder model_builder)
        {
            // Column names, types and defaults for both tables come from these configuration
            // classes rather than from attributes on the DTOs.
            new BackupEntityTypeConfiguration().Configure(model_builder.Entity<BackupDto>());
            new BackupRunEntityTypeConfiguration().Configure(model_builder.Entity<BackupRunDto>());
        }
    }
}
