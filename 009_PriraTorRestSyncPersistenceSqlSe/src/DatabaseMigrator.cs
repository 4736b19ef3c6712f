/*
 * Brings a SQL Server database up to date in a fixed order. It creates the database if it is
 * absent, then the shared schema if it is absent. It then moves a migrations history table left in
 * dbo into that schema and applies pending migrations. The schema and table checks run raw
 * queries, and a NULL result means the object is missing.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.Extensions.Logging;

namespace PriraTor.RestSync.Persistence.SqlServer;

public class DatabaseMigrator
{
    private readonly AppDbContext _dbContext;
    private readonly ILogger<DatabaseMigrator> _logger;
    public DatabaseMigrator(AppDbContext db_context, ILogger<DatabaseMigrator> logger)
    {
        _dbContext = db_context;
        _logger = logger;
    }

    /// <summary>
    /// The schema must exist before the history table is created in it. The history must be moved
    /// before Migrate, so that migrations already applied are not run again.
    /// </summary>
    public void Migrate()
    {
        CreateDatabase();
        EnsureSchemaExists();
        MoveExistingHistoryToSchema();
        _dbContext.Database.Migrate();
    }

    private void CreateDatabase()
    {
        var databaseCreator = _dbContext.Database.GetService<IRelationalDatabaseCreator>();
        if (!databaseCreator.Exists())
        {
            _logger.LogInformation("Creating database");
            databaseCreator.Create();
        }

    }

    private void EnsureSchemaExists()
    {
        if (!SchemaExists(AppDbContext.Schema))
        {
            _logger.LogInformation("Creating schema in database");
            CreateSchema(AppDbContext.Schema);
        }
    }
    
    private bool SchemaExists(string name)
    {
        _logger.LogInformation($"SELECT SCHEMA_ID('{name}') AS [Value]");
        // EF Core maps a scalar raw query through a column named Value. SCHEMA_ID returns NULL for
        // an unknown schema, which makes id null.
        var id = _dbContext.Database.SqlQueryRaw<int?>($"SELECT SCHEMA_ID('{name}') AS [Value]").FirstOrDefault();
        return id != null;
    }

    private void CreateSchema(string name)
    {
        _logger.LogInformation($"CREATE SCHEMA [{name}]");
        _dbContext.Database.ExecuteSqlRaw($"CREATE SCHEMA [{name}]");
    }

    private void MoveExistingHistoryToSchema()
    {
        if (TableExists("__EFMigrationsHistory"))
        {
            _logger.LogInformation("Moving migrations history table to new schema");
            TransferTableToSchema("__EFMigrationsHistory", AppDbContext.Schema);
        }
    }

    private bool TableExists(string name)
    {
        _logger.LogInformation($"SELECT OBJECT_ID('{name}') AS [Value]");
        // The name is unqualified, so OBJECT_ID looks it up in the user's default schema, while
        // the copy below reads from dbo.
        var id = _dbContext.Database.SqlQueryRaw<int?>($"SELECT OBJECT_ID('{name}') AS [Value]")
            .FirstOrDefault();
        return id != null;
    }

    private void TransferTableToSchema(string name, string schema)
    {
        // The create, copy and drop run in one transaction. Either the history ends up only in the
        // new schema, or on any error it stays untouched in dbo and the exception is rethrown.
        using var transaction = _dbContext.Database.BeginTransaction();

        try
        {
            var historyRepository = _dbContext.Database.GetService<IHistoryRepository>();

            // The history repository's create script builds the table in the configured schema,
            // which matches MigrationsHistoryTable in AppDbContext.
            ExecuteSqlRaw(historyRepository.GetCreateScript());

            ExecuteSqlRaw(
                $"""
                INSERT INTO [{schema}].[{name}] 
                    (
                        MigrationId,
                        ProductVersion
                    )
                    SELECT
                        MigrationId,
                        ProductVersion
                    FROM [dbo].[{name}];
                """);

            ExecuteSqlRaw(
                $"DROP TABLE [dbo].[{name}];");

            transaction.Commit();
        }
        catch (Exception)
        {
            transaction.Rollback();
            throw;
        }
    }

    private void ExecuteSqlRaw(FormattableString sql)
    {
        _logger.LogInformation(sql.Format, sql.GetArguments());
        _dbContext.Database.ExecuteSqlRaw(sql.ToString());
    }

    private void ExecuteSqlRaw(string sql)
    {
        _logger.LogInformation(sql);
        _dbContext.Database.ExecuteSqlRaw(sql);
    }

    
}
