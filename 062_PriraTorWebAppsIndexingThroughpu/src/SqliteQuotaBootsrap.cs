/*
 * Prepares quota storage at startup: the repository's migrations run first so the tables exist,
 * then the pool updater gets the license manager's license and quota to set up pools.
 */
using PriraTor.WebApps.Licensing.Contracts;
using Microsoft.Data.Sqlite;

namespace PriraTor.WebApps.Indexing.Throughput;

/// <summary>
/// Provides a SQLite-based implementation for bootstrapping quota management and pool initialization.
/// </summary>
public class SqliteQuotaBootsrap : IQuotaBootstrap
{
    private readonly SqliteQuotaRepository _repository;
    private readonly IPoolUpdater _updater;
    private readonly License.ILicenseManager _licenseManager;
    
    public SqliteQuotaBootsrap(SqliteQuotaRepository repository, IPoolUpdater updater, License.ILicenseManager licenseManager)
    {
        _repository = repository;
        _updater = updater;
        _licenseManager = licenseManager;
    }
    
    public async Task Bootstrap(CancellationToken cancellationToken)
    {
        // Update writes through the schema, so migration must finish first; the cancellation token
        // reaches only the update step.
        await _repository.Migrate();
        
        await _updater.Update(_licenseManager.License, _licenseManager.LicenseQuota, cancellationToken);
    }
}
