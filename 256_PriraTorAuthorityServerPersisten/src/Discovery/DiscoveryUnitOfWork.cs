/*
 * Groups the two discovery repositories over one context. The constructor hands the same
 * DiscoveryDbContext to the base and to both repositories, so their changes belong to one change
 * set.
 */
using PriraTor.AuthorityServer.Discovery;
using Microsoft.Extensions.Logging;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;

public class DiscoveryUnitOfWork : UnitOfWork, IDiscoveryUnitOfWork
{
    public DiscoveryUnitOfWork(DiscoveryDbContext db_context, ILogger<DiscoveryUnitOfWork> logger) : base(db_context, logger)
    {
        DiscoveryProfileSets = new DiscoveryProfileSetsRepository(db_context);
        DiscoveryProfiles = new DiscoveryProfilesRepository(db_context);
    }

    public IDiscoveryProfileSetsRepository DiscoveryProfileSets { get; }

    public IDiscoveryProfilesRepository DiscoveryProfiles { get; }
}
