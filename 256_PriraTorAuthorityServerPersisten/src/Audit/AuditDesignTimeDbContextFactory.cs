using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.AuthorityServer.Persistence.Sqlite.Audit;

/// <summary>
/// This design time db context factory is only used when doing neccessary migration tasks.
/// </summary>
internal class AuditDesignTimeDbContextFactory : IDesignTimeDbContextFactory<SqliteAuditDbContext>
{
    #region Public Methods

    /// <summary>
    /// Uses an in-memory database so design-time tooling can build the model without touching a
    /// real file.
    /// </summary>
    public SqliteAuditDbContext CreateDbContext(string[] args)
    {
        return new SqliteAuditDbContext(":memory:", NullLoggerFactory.Instance);
    }
    #endregion Public Methods
}
