/*
 * Repository for profile sets that overrides both read methods so that each set comes back with
 * its DiscoveryProfiles collection loaded through an Include.
 */
using PriraTor.AuthorityServer.Discovery;
using PriraTor.AuthorityServer.Discovery.Entities;
using System;
using Microsoft.EntityFrameworkCore;


namespace PriraTor.AuthorityServer.Persistence.Sqlite.Discovery;

public class DiscoveryProfileSetsRepository : EfRepository<DiscoveryProfileSet>, IDiscoveryProfileSetsRepository
{
    public DiscoveryProfileSetsRepository(DiscoveryDbContext db_context) : base(db_context)
    {
    }

    private IQueryable<DiscoveryProfileSet> QueryableIncludingProfiles =>
        DbContext.Set<DiscoveryProfileSet>().Include(p => p.DiscoveryProfiles);

    public override Task<DiscoveryProfileSet?> FindByIdAsync(Guid id)
    {
        // Yields null when no set has the id; a set that is found carries its profiles.
        return QueryableIncludingProfiles.FirstOrDefaultAsync(p => p.Id == id);
    }

    public override async Task<IEnumerable<DiscoveryProfileSet>> ListAsync()
    {
        return await QueryableIncludingProfiles.ToListAsync();
    }

}
