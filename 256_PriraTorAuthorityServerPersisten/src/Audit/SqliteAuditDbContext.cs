/*
 * Entity Framework Core context for the SQLite audit database, built from a file path and a logger
 * factory. It exposes the license request log set and applies that entity's configuration when the
 * model is built.
 */
using System.Reflection;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Configurations;
using PriraTor.AuthorityServer.Persistence.Sqlite.Audit.Models;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;

#pragma warning disable CS8618 // Non-nullable field must contain a non-null value when exiting constructor. Consider declaring as nullable.

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit;

public class SqliteAuditDbContext : DbContext
{
    #region Constructors
    public SqliteAuditDbContext(string database_path, ILoggerFactory logger_factory)
    {
        _databasePath = database_path;
        _loggerFactory = logger_factory;
    }

    #endregion Constructors

    #region Public Properties

    public string DatabasePath => _databasePath;

    /// <summary>
    /// Entity Framework assigns this set when the context is constructed, which is why the nullable
    /// warning is disabled above.
    /// </summary>
    public DbSet<LicenseRequestLogDto> LicenseRequests { get; set; }

    #endregion Public Properties

    #region Protected Methods

    /// <summary>
    /// A path of ":memory:" becomes an in-memory database. Migrations are looked up in the assembly
    /// that contains this context.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
    {
        var connection_string_builder = new SqliteConnectionStringBuilder
        {
            DataSource = _databasePath
        };

        options_builder.UseLoggerFactory(_loggerFactory);

        options_builder.UseSqlite(
            connection_string_builder.ToString(),
            options => options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName)
        );

        // Queries return untracked entities, so a changed query result is not saved unless it is
        // attached or updated explicitly.
        options_builder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
    }

    protected override void OnModelCreating(ModelBuilder model_builder)
    {
        new LicenseRequestLogEntityTypeConfiguration().Configure(model_builder.Entity<LicenseRequestLogDto>());
    }
    #endregion Protected Methods

    #region Private Fields

    private readonly string _databasePath;
    private readonly ILoggerFactory _loggerFactory;

    #endregion Private Fields
}
