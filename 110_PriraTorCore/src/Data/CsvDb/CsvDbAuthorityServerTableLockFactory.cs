using PriraTor.Core.AuthorityServer;
using PriraTor.Data.CsvDb;

namespace PriraTor.Core.Data.CsvDb;

/// <summary>
/// A factory for creating locks to prevent concurrent csv tables table actions across servers
/// </summary>
/// <param name="authority_server">The AuthorityServer to negotiate with to obtain the locks</param>
public class CsvDbAuthorityServerTableLockFactory(AuthorityServerContext authority_server) : ICsvDbTableLockFactory
{
    /// <summary>
    /// All returned locks share one group lock, so locking any of them locks every named table on
    /// the server together.
    /// </summary>
    public IEnumerable<CsvDbTableLock> CreateLocks(IEnumerable<string> tables)
    {
        // Materialised once so the shared lock and the per-table locks see the same names.
        var table_names = tables.ToArray();
        // The Select below is lazy, but every enumeration still wraps this same shared lock
        // instance.
        var shared_lock = new CsvDbAuthorityServerSharedTableLock(_authorityServer, table_names);
        // Create individual locks for each table, that use the shared lock behind the scenes
        return table_names.Select(n => new CsvDbAuthorityServerTableLock(n, shared_lock));
    }

    private readonly AuthorityServerContext _authorityServer = authority_server;
}
