/*
 * EF Core context over the SQLite file at the given path, exposing TableDto rows through Tables
 * with the mapping from TableEntityTypeConfiguration.
 */
using Microsoft.Extensions.Logging;
using Microsoft.EntityFrameworkCore;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using PriraTor.AuthorityServer.Persistence.Sqlite.Tables.Models;
using System.Reflection;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables;

public class SqliteTablesDbContext: DbContext
{
    private readonly string _databasePath;
    private readonly ILoggerFactory _loggerFactory;

    #region Properties

    public string DatabasePath { get { return _databasePath; } }

    public DbSet<TableDto> Tables { get; set; }

    #endregion

    #region Constructor

    public SqliteTablesDbContext(string database_path, ILoggerFactory logger_factory)
    {
        _databasePath = database_path;
        _loggerFactory = logger_factory;
    }

    #endregion

    #region DbContext

    /// <summary>
    /// Builds the connection string from the path alone and looks for migrations in this assembly.
    /// Queries default to NoTracking, so entities read here are not tracked and must be attached,
    /// for example with Update, before SaveChanges writes changes to them.
    /// </summary>
    protected override void OnConfiguring(DbContextOptionsBuilder options_builder)
    {
        var connectionStringBuilder = new SqliteConnectionStringBuilder
        {
            DataSource = _databasePath
        };
        options_builder.UseLoggerFactory(_loggerFactory);
        options_builder.UseSqlite(connectionStringBuilder.ToString(),
            options => options.MigrationsAssembly(Assembly.GetExecutingAssembly().FullName));
        options_builder.UseQueryTrackingBehavior(QueryTrackingBehavior.NoTracking);
    }

    /// <summary>
    /// This is called to create the model, it is good practice to put the Fluent API config here.
    /// </summary>
    /// <param name="model_builder"></param>
    protected override void OnModelCreating(ModelBuilder model_builder)
    {
        // Applies the configuration directly rather than scanning assemblies, so TableDto is the
        // only configured entity.
        new TableEntityTypeConfiguration().Configure(model_builder.Entity<TableDto>());
    }

    #endregion
}
