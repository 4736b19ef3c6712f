using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Authority;

// Have to do this because the SqliteAuthorityDbContext requires a LoggerFactory to be passed to the constructor
#pragma warning disable EF1001 // Internal EF Core API usage.
internal class AuthorityDesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqliteAuthorityDbContext>
{
    /// <summary>
    /// Used only by EF design-time tools. An in-memory database with a null logger factory is
    /// enough to build the model.
    /// </summary>
    public SqliteAuthorityDbContext CreateDbContext(string[] args)
    {
        return new SqliteAuthorityDbContext(":memory:", NullLoggerFactory.Instance);
    }
}
#pragma warning restore EF1001 // Internal EF Core API usage.
