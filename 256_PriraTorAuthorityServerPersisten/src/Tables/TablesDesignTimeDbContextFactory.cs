/*
 * Gives the EF Core design-time tools a tables context over ":memory:", SQLite's in-memory
 * database name, with a logger factory that discards all logs.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Tables
{
    internal class TablesDesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqliteTablesDbContext>
    {
        public SqliteTablesDbContext CreateDbContext(string[] args)
        {
            return new SqliteTablesDbContext(":memory:", NullLoggerFactory.Instance);
        }
    }
}
